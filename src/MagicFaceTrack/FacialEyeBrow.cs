/*
 * Turns the 3D face landmarks into three eyebrow scores from 0 to 100. Each side compares its
 * brow-to-eye distance with a baseline, then smooths, scales and clamps the offset into eyeBrowUpL
 * or eyeBrowUpR. The two offsets together drive eyeBrowDown. Init1 takes the baselines from the
 * current landmarks, and until it runs both baselines are 55. Update1 must compute the left and
 * right offsets before GetEyeBrowDown, because that method reads them.
 */
using UnityEngine;
using LitJson;

namespace MagicFaceTrack
{
    public class FacialEyeBrow : FaceDataAlgorithm
    {
        /// <summary>
        /// Each side has its own history buffer for GetFilterHistaryValue, so the two brows are
        /// smoothed independently.
        /// </summary>
        private float[] eyeBrowDisL = new float[10];
        private float[] eyeBrowDisR = new float[10];
        private float eyeBrowL = 0.0f;
        private float eyeBrowR = 0.0f;

        private float baseEyeBrow_L = 55;
        private float baseEyeBrow_R = 55;

        public FacialEyeBrow()
        {
        }

        public void Init1()
        {
            baseEyeBrow_L = GetEyeBrowDis_L();
            baseEyeBrow_R = GetEyeBrowDis_R();
        }

        public void Update1()
        {
            GetEyeBrow_L();
            GetEyeBrow_R();
            GetEyeBrowDown();
        }

        /// <summary>
        /// 计算眉毛变化量
        /// </summary>
        public void GetEyeBrow_L()
        {
            eyeBrowL = GetEyeBrowDis_L() - baseEyeBrow_L;
            /// 平滑
            eyeBrowL = GetFilterHistaryValue(eyeBrowL, eyeBrowDisL);
            // A scale of 12 maps a smoothed offset of 5 to 60. Offsets above about 8.33 saturate
            // at 100, and a brow below its baseline gives 0.
            float tmpEyeBrowUp_L = eyeBrowL * 12;
            if (tmpEyeBrowUp_L > 100)
            {
                tmpEyeBrowUp_L = 100;
            }
            else if (tmpEyeBrowUp_L < 0)
            {
                tmpEyeBrowUp_L = 0;
            }
            eyeBrowUpL = tmpEyeBrowUp_L;
        }

        public void GetEyeBrow_R()
        {
            eyeBrowR = GetEyeBrowDis_R() - baseEyeBrow_R;
            /// 平滑
            eyeBrowR = GetFilterHistaryValue(eyeBrowR, eyeBrowDisR);

            float tmpEyeBrowUp_R = eyeBrowR * 12;
            if (tmpEyeBrowUp_R > 100)
            {
                tmpEyeBrowUp_R = 100;
            }
            else if (tmpEyeBrowUp_R < 0)
            {
                tmpEyeBrowUp_R = 0;
            }

            eyeBrowUpR = tmpEyeBrowUp_R;
        }

        /// <summary>
        /// 纠正低头眉毛判断问题
        /// </summary>
        public void GetEyeBrowDown()
        {
            // When the head pitch is below -55, the lowered-brow score is forced to 0 and the
            // offsets are ignored.
            if (pitch < -55)
            {
                eyeBrowDown = 0;
                return;
            }

            float tmpEyeBrowDown = 0;
            // Only a combined drop of more than 6 counts. For example, offsets of -4 and -4 sum to
            // -8 and give 96, while a sum of -10 gives 120, which is clamped to 100.
            if (eyeBrowL + eyeBrowR < -6)
            {
                tmpEyeBrowDown = -(eyeBrowL + eyeBrowR) * 12;
            }

            if (tmpEyeBrowDown > 100)
            {
                tmpEyeBrowDown = 100;
            }

            eyeBrowDown = tmpEyeBrowDown;
        }

        public float GetEyeBrowDis_L()
        {
            float dist_1 = GetDistance(points3D[40], points3D[19]);
            float dist_2 = GetDistance(points3D[41], points3D[20]);
            return (dist_1 + dist_2) / 2;
        }

        public float GetEyeBrowDis_R()
        {
            float dist_1 = GetDistance(points3D[24], points3D[47]);
            float dist_2 = GetDistance(points3D[23], points3D[46]);
            return (dist_1 + dist_2) / 2;
        }

        private float GetDistance(Vector3 pos1, Vector3 pos2)
        {
            return Vector3.Distance(pos1, pos2);
        }
    }
}
