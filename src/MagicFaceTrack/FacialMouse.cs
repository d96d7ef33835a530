/*
 * Derives mouth scores from the 3D landmarks: opening (mouseSize), pout (mouseShape), left and
 * right grin (mouseGrinL, mouseGrinR) and lip shape (mouseLip), each clamped to 0–100. Init1
 * stores reference distances, and every score in Update1 is measured against them. Most scores
 * combine the current position with its frame-to-frame speed and change of speed, using last-frame
 * fields that each method updates after reading them. Update1's order matters: the pout score is
 * computed before MouseGrin, which zeroes both grins whenever a pout is present. That frame's open
 * size also decides whether a lopsided grin snaps to one side.
 */
using System;
using UnityEngine;
using LitJson;
using Random = System.Random;

namespace MagicFaceTrack
{
    /// <summary>
    /// 嘴巴张大闭合（开合幅度，速度）
    /// 噘嘴（噘的程度）
    /// 龇牙咧嘴（龇牙左右）
    /// 口型（发音）
    /// </summary>
    public class FacialMouse : FaceDataAlgorithm
    {
        /// <summary>
        /// 嘴巴大小
        /// </summary>
        private float initMouseOpenSize = 0;
        /// <summary>
        /// These hold last frame's curved open value and its speed, so the next frame can work out
        /// speed and change of speed.
        /// </summary>
        private float lastMouseOpenSize = 0;
        private float lastMouseOpenSpeed = 0;
        private float mouseOpenSpeed = 0;
        private float resultMouseOpenDis = 0;
        private float[] history_mouseOpen = new float[5];

        /// <summary>
        /// 嘴巴噘嘴
        /// </summary>
        private float initMosuePoutSize = 33.0f;
        private float lastMousePoutDis = 0;
        private float mousePoutSpeed = 0;
        private float lastMousePoutSpeed = 0;
        private float resultMousePout = 0;
        private int count_firstMousePout = 0;
        /// <summary>
        /// Window passed to WindowFilter to smooth the pout amount before it is curved.
        /// </summary>
        private float[] history_mousePouts = new float[10];
        private float[] minMaxMedian_Pouts = new float[3];

        /// <summary>
        /// 右咧嘴
        /// </summary>
        private float initRightMouseGrinDis = 20;
        private float lastRightMouseGrinDis = 0;
        private float rightMouseGrinSpeed = 0;
        private float lastRightMouseGrinSpeed = 0;
        private float resultRightMouseGrin = 0;
        /// <summary>
        /// Each side has its own window for WindowFilter on the grin amount.
        /// </summary>
        private float[] history_rightMouseGrin = new float[5];

        /// <summary>
        /// 左咧嘴
        /// </summary>
        private float initLeftMouseGrinDis = 20;
        private float lastLeftMouseGrinDis = 0;
        private float leftMouseGrinSpeed = 0;
        private float lastLeftMouseGrinSpeed = 0;
        private float resultLeftMouseGrin = 0;
        private float[] history_leftMouseGrin = new float[5];

        /// <summary>
        /// 嘴唇紧闭变化
        /// </summary>
        private float initMouseLipSize = 15;
        private float resultMouseLipSize = 0;
        private float mouseLipSpeed = 0;
        private float lastMouseLipSpeed = 0;
        private float lastMouseLipSize = 0;
        private float deltaMouseLipSpeed = 0;

        public FacialMouse()
        {
        }

        /// <summary>
        /// The baselines come from whatever landmarks are current when this is called. Until then
        /// the field initialisers are used: 0 for opening, 33 for pout, 15 for lips and 20 for each
        /// grin.
        /// </summary>
        public void Init1()
        {
            initMouseOpenSize = GetMouseOpenDictance();
            initMosuePoutSize = GetMousePoutDistance();
            initMouseLipSize = GetMouseLipDistance();
            initRightMouseGrinDis = GetMouseRightGrinDistance();
            initLeftMouseGrinDis = GetMouseLeftGrinDistance();
        }


        public void Update1()
        {
            GetMouseOpenSize();
            GetMousePoutSize();
            MouseGrin();
            GetMouseLipSize();
        }

        #region 嘴巴张合
        public void GetMouseOpenSize()
        {
            float tmp_openSize;
            // Half of the baseline gap counts as closed, so a mouth at its resting gap scores 0.
            // The remaining gap is capped at 20.
            if(GetMouseOpenDictance()-initMouseOpenSize*0.5f<0f)
            {
                tmp_openSize=0.0f;
            }
            else
            {
                tmp_openSize = GetMouseOpenDictance()-initMouseOpenSize*0.5f;
            }

            if (tmp_openSize > 20)
            {
                tmp_openSize = 20;
            }
            if (tmp_openSize < 0)
            {
                tmp_openSize = 0;
            }

            // Below 10 the reshaping adds x²/10, so 5 becomes 7.5. From 10 up it gives 3x − x²/10,
            // so 10 becomes 20 and 15 becomes 22.5.
            if (tmp_openSize < 10)
            {
                tmp_openSize += (1 - (10 - tmp_openSize) / 10) * tmp_openSize;
            }
            else
            {
                tmp_openSize += (1 - (tmp_openSize - 10) / 10) * tmp_openSize;
            }
            
            /// 尽量以curValue为中心进行cosu的运动
            tmp_openSize = Mathf.Cos(Mathf.PI * (tmp_openSize / 20 + 1)) + 1;
            // The cosine step maps 0 to 0 and 20 to 2, and 7.5 to about 0.62. Speed is the
            // previous value minus the current one, so it is positive while the mouth is closing.
            mouseOpenSpeed = lastMouseOpenSize - tmp_openSize;
            float delta_mouseOpenSpeed = lastMouseOpenSpeed - mouseOpenSpeed;

            // With the mouth held still both speed terms are 0 and the score is the curved value
            // times 50. A curved value of 0.62 gives about 31, and 2 gives 100.
            resultMouseOpenDis = (tmp_openSize + mouseOpenSpeed * 0.4f + delta_mouseOpenSpeed * 0.16f) * 50;

            lastMouseOpenSize = tmp_openSize;
            lastMouseOpenSpeed = mouseOpenSpeed;
            if (resultMouseOpenDis > 100)
            {
                resultMouseOpenDis = 100;
            }
            else if (resultMouseOpenDis < 0)
            {
                resultMouseOpenDis = 0;
            }

            mouseSize = resultMouseOpenDis;
        }

        public float GetMouseOpenDictance()
        {
            // Averages three gaps between paired landmarks 61/67, 62/66 and 63/65.
            float dist_1 = GetDistance(points3D[61], points3D[67]);
            float dist_2 = GetDistance(points3D[62], points3D[66]);
            float dist_3 = GetDistance(points3D[63], points3D[65]);
            return (dist_1 + dist_2 + dist_3) / 3;
        }
        #endregion

        #region 嘴巴噘嘴、闭合
        /// <summary>
        /// 获取嘴型
        /// </summary>
        /// <returns></returns>
        private float GetMouseLipDistance()
        {
            // Averages the gaps for landmark pairs 67/58, 66/57 and 65/56. GetMouseLipSize
            // compares this average with its Init1 baseline.
            float dist_1 = GetDistance(points3D[67], points3D[58]);
            float dist_2 = GetDistance(points3D[66], points3D[57]);
            float dist_3 = GetDistance(points3D[65], points3D[56]);
            return (dist_1 + dist_2 + dist_3) / 3;
        }

        /// <summary>
        /// 获取右嘴角和右鼻翼的距离
        /// </summary>
        /// <returns></returns>
        public float GetMouseRightGrinDistance()
        {
            return GetDistance(points3D[54], points3D[35]);
        }

        /// <summary>
        /// 获取左嘴角和左鼻翼的距离
        /// </summary>
        /// <returns></returns>
        public float GetMouseLeftGrinDistance()
        {
            return GetDistance(points3D[48], points3D[31]);
        }

        public void GetMousePoutSize()
        {
            // Pout is how much the corner-to-corner distance (landmarks 48 to 54) has shrunk from
            // the baseline. A wider mouth gives 0, and the amount is capped at 8.
            float tmpDistance = initMosuePoutSize - GetMousePoutDistance();
            if (tmpDistance < 0)
            {
                tmpDistance = 0;
            }
            if (tmpDistance > 8)
            {
                tmpDistance = 8;
            }
            tmpDistance = WindowFilter(tmpDistance, history_mousePouts);

            // Uses the same reshaping as the open size, centred on 4 instead of 10. Narrowing by 2
            // becomes 3, curves to about 0.62 and scores about 31 when held still. Narrowing by 4
            // becomes 8, curves to 2 and scores 100.
            if (tmpDistance < 4)
            {
                tmpDistance += (1 - (4 - tmpDistance) / 4) * tmpDistance;
            }
            else
            {
                tmpDistance += (1 - (tmpDistance - 4) / 4) * tmpDistance;
            }

            /// 以curValue为中心进行cosu的运动
            tmpDistance = Mathf.Cos(Mathf.PI * (tmpDistance / 8 + 1)) + 1;

            mousePoutSpeed = lastMousePoutDis - tmpDistance;
            float delta_mouthOutSpeed = lastMousePoutSpeed - mousePoutSpeed;

            // Speed and change of speed are added at full weight here, where the open score uses
            // 0.4 and 0.16.
            resultMousePout = (tmpDistance + mousePoutSpeed + delta_mouthOutSpeed) * 50;

            lastMousePoutDis = tmpDistance;
            lastMousePoutSpeed = mousePoutSpeed;

            /// 限幅
            if (resultMousePout > 100)
            {
                resultMousePout = 100;
            }
            else if (resultMousePout < 0)
            {
                resultMousePout = 0;
            }

            // MouseGrin reads mouseShape, so any pout above 0 cancels both grins in the same
            // frame.
            mouseShape = resultMousePout;
        }

        public float GetMousePoutDistance()
        {
            return GetDistance(points3D[48], points3D[54]);
        }

        /// <summary>
        /// Measures the same brow-to-eye landmark pairs, averaged the same way, as FacialEyeBrow.
        /// </summary>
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

        /// <summary>
        /// 计算右咧嘴
        /// </summary>
        public void GetRightMouseGrin()
        {
            // Looking far down or any pout zeroes this side. The last distance and speed are left
            // as they were, so the next frame that passes the check measures speed against the
            // last frame that passed.
            if (pitch < -55 || resultMousePout > 0)
            {
                mouseGrinR = 0;
                resultRightMouseGrin = 0;
                return;
            }
            // The grin amount is how far the mouth corner has moved toward landmark 35 compared
            // with the baseline distance. Moving away counts as 0.
            float tmpDis = initRightMouseGrinDis - GetMouseRightGrinDistance();
            if (tmpDis < 0)
            {
                tmpDis = 0;
            }
            tmpDis = WindowFilter(tmpDis, history_rightMouseGrin);
            rightMouseGrinSpeed = lastRightMouseGrinDis - tmpDis;
            float delta_rightMouseGrinSpeed = lastRightMouseGrinSpeed - rightMouseGrinSpeed;

            // Held steady, a shortening of 3 scores 60, and a shortening of 5 or more scores 100.
            float tmpGrin = (tmpDis + rightMouseGrinSpeed * 0.1f + delta_rightMouseGrinSpeed * 0.01f) * 20;
            if (tmpGrin > 100) tmpGrin = 100;
            else if (tmpGrin < 0) tmpGrin = 0;
            lastRightMouseGrinDis = tmpDis;
            lastRightMouseGrinSpeed = rightMouseGrinSpeed;
            resultRightMouseGrin = tmpGrin;
        }

        /// <summary>
        /// 计算左咧嘴
        /// </summary>
        public void GetLeftMouseGrin()
        {
            if (pitch < -55 || resultMousePout > 0)
            {
                mouseGrinL = 0;
                resultLeftMouseGrin = 0;
                return;
            }

            float tmpDis = initLeftMouseGrinDis - GetMouseLeftGrinDistance();
            if (tmpDis < 0)
            {
                tmpDis = 0;
            }

            tmpDis = WindowFilter(tmpDis, history_leftMouseGrin);
            leftMouseGrinSpeed = lastLeftMouseGrinDis - tmpDis;
            float delta_leftMouseGrinSpeed = lastLeftMouseGrinSpeed - leftMouseGrinSpeed;

            float tmpGrin = (tmpDis + leftMouseGrinSpeed * 0.1f + delta_leftMouseGrinSpeed * 0.01f) * 20;
            if (tmpGrin > 100) tmpGrin = 100;
            else if (tmpGrin < 0) tmpGrin = 0;

            lastLeftMouseGrinDis = tmpDis;
            lastLeftMouseGrinSpeed = leftMouseGrinSpeed;
            resultLeftMouseGrin = tmpGrin;
        }

        /// <summary>
        /// 计算嘴角行为
        /// </summary>
        private void MouseGrin()
        {
            if (mouseShape > 0)
            {
                mouseGrinR = 0;
                mouseGrinL = 0;
                return;
            }

            GetRightMouseGrin();
            GetLeftMouseGrin();
            
            // If the sides differ by more than 9.5 and the mouth is nearly closed (mouseSize below
            // 3), the grin is treated as one-sided. For example, left 40 and right 20 become left
            // 100 and right 0. In every other case both raw side scores pass through unchanged.
            if(Mathf.Abs(resultLeftMouseGrin-resultRightMouseGrin)>9.5f)
            {
                if (mouseSize < 3)
                {
                    if (resultLeftMouseGrin > resultRightMouseGrin)
                    {
                        mouseGrinR = 0;
                        mouseGrinL = 100;
                    }
                    else
                    {
                        mouseGrinR = 100;
                        mouseGrinL = 0;
                    }
                }
                else
                {
                    mouseGrinR = 0;
                    mouseGrinL = 0;
                    mouseGrinL = resultLeftMouseGrin;
                    mouseGrinR = resultRightMouseGrin;
                }
            }
            else
            {
                mouseGrinR = 0;
                mouseGrinL = 0;

                mouseGrinL = resultLeftMouseGrin;
                mouseGrinR = resultRightMouseGrin;
            }

            Vector3 vect1 = points3D[58] - points3D[51];
            Vector3 vect2 = points3D[56] - points3D[51];

            float angle1 = GetVectAngle(points3D[51], points3D[58]);
            float angle2 = GetVectAngle(points3D[51], points3D[56]);
        }
        #endregion

        #region 嘴形
        public void GetMouseLipSize()
        {
            // Looking far down sets the lip score to 0 without updating the last-frame values.
            if (pitch < -55)
            {
                mouseLip = 0;
                return;
            }

            // Unlike the pout and grin amounts, this is the current distance minus the baseline,
            // so it rises as the lip gaps grow.
            float tmpDis = GetMouseLipDistance() - initMouseLipSize;
            mouseLipSpeed = lastMouseLipSize - tmpDis;
            deltaMouseLipSpeed = lastMouseLipSpeed - mouseLipSpeed;
            // The speed weights here are small (0.05 and 0.0025). Held steady, a gap 5 above
            // baseline scores 60.
            resultMouseLipSize = (tmpDis + mouseLipSpeed * 0.05f + deltaMouseLipSpeed * 0.0025f) * 12;

            lastMouseLipSpeed = mouseLipSpeed;
            lastMouseLipSize = tmpDis;

            /// 限幅
            if (resultMouseLipSize > 100)
            {
                resultMouseLipSize = 100;
            }
            else if (resultMouseLipSize < 0)
            {
                resultMouseLipSize = 0;
            }

            /// 抛出发音与噘嘴Uh冲突
            float tmp = resultMouseLipSize <= (15) ? 0 : (100 - resultMouseLipSize);

            // Scores at or below 15 pass through unchanged. Higher scores become 20 + 0.8 × score,
            // so 50 becomes 60 and 16 becomes 32.8. The output therefore jumps just above 15 and
            // never exceeds 100.
            resultMouseLipSize = resultMouseLipSize + tmp * 0.2f;
            mouseLip = resultMouseLipSize;
        }
        #endregion 

        #region 坐标计算
        private float GetDistance(Vector3 pos1, Vector3 pos2)
        {
            return Vector3.Distance(pos1, pos2);
        }

        /// <summary>
        /// 求夹角
        /// </summary>
        private float GetVectAngle(Vector3 vect1, Vector3 vect2)
        {
            //acons(p．q／|p||q|)
            Vector3 vector1 = vect1.normalized;
            // Both inputs are normalized first, so the lengths checked below are 1, or 0 for a
            // zero vector, in which case the method returns 0.
            Vector3 vector2 = vect2.normalized;
            float vect_1_length = vector1.magnitude;
            if (vect_1_length == 0)
            {
                return 0;
            }
            float vect_2_length = vector2.magnitude;
            if (vect_2_length == 0)
            {
                return 0;
            }
            float cos = Vector3.Dot(vector1, vector2) / (vect_1_length * vect_2_length);
            // Rounding can push the cosine slightly past ±1, where Acos would fail. Those cases
            // return 0 or 180 directly.
            if (cos > 1)
            {
                return 0;
            }
            if (cos < -1)
            {
                return 180;
            }
            // Acos returns radians, which are converted here to degrees in the range 0–180.
            return Mathf.Acos(cos) * (180 / Mathf.PI);
        }
        #endregion
    }
}
