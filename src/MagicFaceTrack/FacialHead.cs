/*
 * Converts the tracker's head rotation, given in radians, into pitch, yaw and roll scores. Each
 * axis keeps its last non-zero input and smooths it through its own history buffer. The smoothed
 * value is converted to degrees and scaled by HeadRotateRate into -100..100. Init1 only raises
 * flags, and the next Update1 stores the current scores as the base pose, which is subtracted from
 * then on. Before Init1 the base stays 0, so the scores are absolute.
 */
using System;
using UnityEngine;
using LitJson;

namespace MagicFaceTrack
{
    /// <summary>
    /// 计算头部姿态，并转换成角度
    /// </summary>
    public class FacialHead : FaceDataAlgorithm
    {
        private float[] history_yaws = new float[3];
        private float[] history_Pitchs = new float[4];
        private float[] history_Rolls = new float[3];
        /// <summary>
        /// Factor that converts radians to degrees, about 57.2958.
        /// </summary>
        private float angle = 180 / (float)Math.PI;
        private bool boolYaw = false;
        private bool boolPitcth = false;
        private bool boolRoll = false;
        private float baseYaw = 0;
        private float basePitch = 0;
        private float baseRoll = 0;

        public FacialHead() { }

        public void Init1()
        {
            boolRoll = true;
            boolYaw = true;
            boolPitcth = true;
        }

        public void Update1()
        {
            // headRadian is read as pitch at index 0, yaw at index 1 and roll at index 2.
            GetPitch(headRadian[0], 0);
            GetYaw(headRadian[1], 0);
            GetRoll(headRadian[2], 0);
        }

        /// <summary>
        /// 计算偏航角度
        /// </summary>
        public void GetYaw(float curValue, float offsetAngle)
        {
            // A reading of exactly zero is treated as no data and the previous value is reused, so
            // a dropped frame doesn't snap the head back to centre.
            if (curValue != 0)
            {
                lastYaw = curValue;
            }
            /// 平滑
            float smoothYaw = GetFilterHistaryValue(lastYaw, history_yaws);
            smoothYaw = smoothYaw * angle + offsetAngle;
            float fact_yaw = HeadRotateRate(1, smoothYaw);

            if (boolYaw)
            {
                baseYaw = fact_yaw;
                boolYaw = false;
            }
            // The base is subtracted after clamping, so the result can range from -200 to 200 when
            // the captured base pose was off-centre.
            yaw = fact_yaw - baseYaw;
        }

        /// <summary>
        /// 计算俯仰角度
        /// </summary>
        public void GetPitch(float curValue, float offsetAngle)
        {
            if (curValue != 0)
            {
                lastPitch = curValue;
            }
            /// 平滑
            float smoothPitch = GetFilterHistaryValue(lastPitch, history_Pitchs);
            smoothPitch = smoothPitch * angle + offsetAngle;
            float fact_pitch = HeadRotateRate(0, smoothPitch);

            if (boolPitcth)
            {
                basePitch = fact_pitch;
                boolPitcth = false;
            }

            pitch = fact_pitch - basePitch;
        }

        /// <summary>
        /// 计算横滚角度
        /// </summary>
        public void GetRoll(float curValue, float offsetAngle)
        {
            if (curValue != 0)
            {
                lastRoll = curValue;
            }
            float smoothRoll = GetFilterHistaryValue(lastRoll, history_Rolls);
            smoothRoll = smoothRoll * angle + offsetAngle;
            float fact_roll = HeadRotateRate(2, smoothRoll);

            if (boolRoll)
            {
                baseRoll = fact_roll;
                boolRoll = false;
            }
            roll = fact_roll - baseRoll;
        }

        /// <summary>
        /// 头部三个方向旋转角度换算成-100到100的数
        /// </summary>
        private float HeadRotateRate(int key, float value)
        {
            float result = 0;
            if (key == 0)
            {
                // Pitch reaches full scale at ±26 degrees. For example, 13 degrees gives 50, and
                // 30 degrees gives about 115, which is clamped to 100.
                result = value / 26;
            }
            else if (key == 1)
            {
                // Yaw and roll reach full scale at ±22 degrees, so 11 degrees gives 50. A key
                // other than 0, 1 or 2 leaves the result at 0.
                result = value / 22;
            }
            else if (key == 2)
            {
                result = value / 22;
            }

            result *= 100;
            if (result > 100)
            {
                result = 100;
            }
            else if (result < -100)
            {
                result = -100;
            }
            return result;
        }

        private float lastYaw=0;
        private float lastPitch=0;
        private float lastRoll=0;
    }
}
