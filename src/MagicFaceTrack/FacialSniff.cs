/*
 * Scores a sniff as 0 or 100 from the distance between landmarks 30 and 33. The first ten updates
 * only feed the buffer through EyeWeightBufferValue and leave sniff unassigned. After that, a
 * distance below 80% of medianSniff[2] counts as a sniff: with medianSniff[2] at 20 the bound is
 * 16, so a distance of 15 scores 100.
 */
using UnityEngine;
using LitJson;
namespace MagicFaceTrack
{
    public class FacialSniff : FaceDataAlgorithm
    {
        private int first_sniffCount = 0;
        private float[] bufferSniff = new float[10];
        private float[] medianSniff = new float[3];

        public FacialSniff()
        {
        }

        public void Init1()
        {
            first_sniffCount = 0;
        }

        public void Update1()
        {
            float tmp = GetSniffDistance();
            if (first_sniffCount < bufferSniff.Length)
            {
                first_sniffCount++;
                /// 对currentValue差值进行缓冲计算，更新最大最小值
                EyeWeightBufferValue(tmp, bufferSniff, ref medianSniff);
            }
            else
            {
                /// 中值下限
                float bound = medianSniff[2] * 0.8f;
                Debug.Log(tmp+" ==   "+bound);
                if (tmp < bound)
                {
                    sniff = 100;
                }
                else
                {
                    sniff = 0;
                    // Only non-sniff frames go into the buffer, so a held sniff doesn't pull the
                    // reference value down.
                    EyeWeightBufferValue(tmp, bufferSniff, ref medianSniff);
                }
            }
        }

        /// <summary>
        /// 计算鼻子两点间距
        /// </summary>
        /// <returns></returns>
        private float GetSniffDistance()
        {
            return Vector3.Distance(points3D[30], points3D[33]);
        }
    }
}
