/*
 * Derives eye closure (eyeLipL/R), horizontal gaze (eyeBallL/R) and vertical gaze (eyeBallUp/Down)
 * as 0 or 100 flags from the shared eye points each frame. Update1 measures head motion as the
 * change of yaw+pitch+roll, then runs closure before gaze, because gaze reads the eyelipClose flag
 * and frame counter that closure sets. Both stages first fill a warm-up window to learn a per-user
 * baseline, then compare each new sample with it, refreshing the baseline only while the head is
 * nearly still. Single-eye closure uses the six lid points per eye, and double closure uses the 68
 * face landmarks.
 */
using UnityEngine;

namespace MagicFaceTrack
{
    /// <summary>
    /// Usage:
    /// 1.call UpdateData function
    /// 2.get the public data with the specific parameter
    /// </summary>
    public class FacialEye : FaceDataAlgorithm
    {
		/// <summary>
		/// Six-frame moving-average window for the vertical gaze offset.
		/// </summary>
		float[] normalHistoryEye_y = new float[6];
		/// <summary>
		/// The X and Y windows pair with the three-slot arrays that hold min, max and mean from
		/// BufferValue.
		/// </summary>
		float[] bufferEyeBall_X = new float[10];
		float[] medianEyeBall_X = new float[3];
		float[] bufferEyeBall_Y = new float[10];
		float[] medianEyeBall_Y = new float[3];
		/// <summary>
		/// Windows of predicted lid openings per eye; their median arrays hold statistics from
		/// EyeWeightBufferValue.
		/// </summary>
		float[] bufferEyeLip_left = new float[10];
		float[] bufferEyeLip_right = new float[10];
		float[] medianEyeLip_left = new float[3];
		float[] medianEyeLip_right = new float[3];
		/// <summary>
		/// Two-slot windows that smooth the predicted lid openings.
		/// </summary>
		float[] filterEyeLip_left = new float[2];
		float[] filterEyeLip_right = new float[2];
		float baseEye_Y;
		float leftEyeLength_Y;
		float rightEyeLength_Y;
		/// <summary>
		/// Recomputed each Update1 as the absolute change of yaw+pitch+roll since the previous
		/// frame.
		/// </summary>
		float headMoveSpeed = -1f;
		int count_firstEyeBall;
        public float baseLeftDis = 1;
        public float baseRightDis = 1;
        float resultLeftEyeLipSize = 0;
        float lastLeftEyeLipSize;
        float leftEyelipSpeed;
        float lastLeftEyelipSpeed;
        float resultRightEyeLipSize = 0;
        float lastRightEyeLipSize;
        float rightEyelipSpeed;
        float lastRightEyelipSpeed;
        /// <summary>
        /// Baselines are refreshed only while head motion is below this.
        /// </summary>
        float minSpeedUpdate = 1.5f;
        bool eyelipClose;
        float lastHeadMoveValue;
        float[] buffer68EyeLips = new float[10];
        float[] buffer68EyeCloseLips = new float[10];
        float[] minMaxMedian68_Eyelip = new float[3];
        float[] minMaxMedian68_EyeCloselip = new float[3];
        /// <summary>
        /// Frames with fresh eye data since the last closure; any closure resets it to 0, and gaze
        /// flags are raised only once it exceeds 3.
        /// </summary>
        float eyeBallCountStartTime;
        float eyeLipCountStartTime;
        int count_firstEye;
        int count_singleEye;
        int count_first68EyeLip;
        /// <summary>
        /// Result of the previous DoubleEyeLip; while true, the single-eye test is skipped.
        /// </summary>
        bool isDoubleEyeLipClose;
        /// <summary>
        /// Left-eye centroids from the last frame, used to skip frames whose points did not change.
        /// </summary>
        Vector3 leftEyeCenPoint1last;
        Vector3 leftEyeCenPoint2last;
        /// <summary>
        /// Set when gaze leaves centre, so the X window can be reset on return.
        /// </summary>
        bool eye_ball_change;
        /// <summary>
        /// True while |yaw| exceeds 60; dropping back below restarts both warm-ups.
        /// </summary>
        bool eyeBallHeadYawBig;
        
        /// <summary>
        /// Resets warm-up counters and sums two vertical spans, one horizontal span and one depth
        /// span of the six lid points into baseLeftDis and baseRightDis. baseEye_Y takes the eye
        /// lengths left by the last EyeBallFunc, which are zero before it has run.
        /// </summary>
        public void Init1()
        {
            count_firstEyeBall = 0;
            count_firstEye = 0;

            // 根据生物数据，计算基础左右眼宽度
            baseLeftDis = leftEyes6Points3D[5].y - leftEyes6Points3D[1].y + leftEyes6Points3D[4].y - leftEyes6Points3D[2].y;
            baseLeftDis = baseLeftDis + leftEyes6Points3D[3].x - leftEyes6Points3D[0].x;
            baseLeftDis = baseLeftDis + leftEyes6Points3D[3].z - leftEyes6Points3D[5].z;

            baseRightDis = rightEyes6Points3D[5].y - rightEyes6Points3D[1].y + rightEyes6Points3D[4].y - rightEyes6Points3D[2].y;
            baseRightDis = baseRightDis + rightEyes6Points3D[3].x - rightEyes6Points3D[0].x;
            baseRightDis = baseRightDis + rightEyes6Points3D[3].z - rightEyes6Points3D[5].z;

            baseEye_Y = leftEyeLength_Y + rightEyeLength_Y;
        }

        public void Update1()
        {
            // A summed angle means a turn on one axis offset by an opposite turn on another reads
            // as still; for example yaw +2 and pitch -2 give no motion.
            float valuew = FaceDataAlgorithm.yaw + FaceDataAlgorithm.pitch + FaceDataAlgorithm.roll;
            headMoveSpeed = Mathf.Abs(valuew - lastHeadMoveValue);     // 计算头部运动速度（死区）
            EyeLipFunc();       // 眼泡
            EyeBallFunc();      // 眼球
            // Stored after both stages, so the next frame measures motion against this one.
            lastHeadMoveValue = valuew;
        }


        /// <summary>
        /// 计算眼泡信息
        /// </summary>
        private void EyeLipFunc()
        {
            // Above 2.3 per frame the closure flags keep their previous values.
            if (headMoveSpeed > 2.3f)
                return;
            SingleEyeLip(); //单眼
        }

        private void SingleEyeLip()
        {
            float leftEyeDis1 = Vector3.Distance(leftEyes6Points3D[5], leftEyes6Points3D[1]);//left 12
            float leftEyeDis2 = Vector3.Distance(leftEyes6Points3D[4], leftEyes6Points3D[2]);//left 11
            // Mean of the two upper-to-lower lid distances.
            float leftEyeWidthOriginValue = (leftEyeDis1 + leftEyeDis2) / 2; //left eye width

            leftEyelipSpeed = leftEyeWidthOriginValue - lastLeftEyeLipSize;                   // 眼泡速度
            float leftEyelip_a = leftEyelipSpeed - lastLeftEyelipSpeed;                        // 左眼加速度
            // Predicted opening is current plus velocity plus a quarter of acceleration, then a
            // two-frame average. Example: last 8, now 6, last speed 0 give speed -2, acceleration
            // -2 and 6 - 2 - 0.5 = 3.5.
            resultLeftEyeLipSize = leftEyeWidthOriginValue + leftEyelipSpeed + leftEyelip_a * 0.25f;
            resultLeftEyeLipSize = WindowFilter(resultLeftEyeLipSize, filterEyeLip_left);

            // History keeps the raw opening, not the prediction.
            lastLeftEyelipSpeed = leftEyelipSpeed;
            lastLeftEyeLipSize = leftEyeWidthOriginValue;

            //右眼变量
            float rightEyeDis1 = Vector3.Distance(rightEyes6Points3D[5], rightEyes6Points3D[1]);//right 12
            float rightEyeDis2 = Vector3.Distance(rightEyes6Points3D[4], rightEyes6Points3D[2]);//right 11
            float rightEyeWidthOriginValue = (rightEyeDis1 + rightEyeDis2) / 2; //right eye width
           
            rightEyelipSpeed = rightEyeWidthOriginValue - lastRightEyeLipSize;                   // 眼泡速度
            float rightEyelip_a = rightEyelipSpeed - lastRightEyelipSpeed;                        // 右眼加速度
            resultRightEyeLipSize = rightEyeWidthOriginValue + rightEyelipSpeed + rightEyelip_a * 0.25f;
            resultRightEyeLipSize = WindowFilter(resultRightEyeLipSize, filterEyeLip_right);

            lastRightEyelipSpeed = rightEyelipSpeed;
            lastRightEyeLipSize = rightEyeWidthOriginValue;

            // The first ten frames only fill the windows and leave the flags alone; EyeBallFunc
            // resets this counter when yaw comes back from a large turn.
            if (count_firstEye < bufferEyeLip_left.Length)
            {
                count_firstEye++;
                EyeWeightBufferValue(resultLeftEyeLipSize, bufferEyeLip_left, ref medianEyeLip_left);
                EyeWeightBufferValue(resultRightEyeLipSize, bufferEyeLip_right, ref medianEyeLip_right);
            }
            else
            {
                // Closure threshold is 85% of the weighted mean opening; for example, a mean of 10
                // gives 8.5.
                float leftEyeCloseThreshold = medianEyeLip_left[2] * 0.85f;
                float rightEyeCloseThreshold = medianEyeLip_right[2] * 0.85f;
                // A gap above 0.85 between the eyes means one eye is clearly narrower than the
                // other.
                float single_close = Mathf.Abs(resultLeftEyeLipSize - resultRightEyeLipSize);

                // The single-eye test runs only near a frontal pose, within 20 on every axis.
                if (Mathf.Abs(yaw) < 20 && Mathf.Abs(roll) < 20 && Mathf.Abs(pitch) < 20)
                {
                    if (resultLeftEyeLipSize < leftEyeCloseThreshold || resultRightEyeLipSize < rightEyeCloseThreshold)
                    {
                        if(!isDoubleEyeLipClose)
                        {
                            if (single_close > 0.85f)
                            {
                                // The counter starts at 0, so flags are first set on the fifth
                                // consecutive uneven frame; it resets only when the two openings
                                // come within 0.85.
                                if (count_singleEye > 3)
                                {
                                    // The narrower eye gets 100, and the frame counter reset holds
                                    // back gaze flags.
                                    if (resultLeftEyeLipSize > resultRightEyeLipSize)
                                    {
                                        eyeLipL = 0f;
                                        eyeLipR = 100f;
                                        eyeBallCountStartTime = 0;
                                        eyelipClose = true;
                                    }
                                    else
                                    {
                                        eyeLipR = 0f;
                                        eyeLipL = 100f;
                                        eyeBallCountStartTime = 0;
                                        eyelipClose = true;
                                    }
                                }
                                count_singleEye++;
                            }
                            else
                            {
                                count_singleEye = 0;
                                eyeLipL = 0f;
                                eyeLipR = 0f;
                                // When both openings are similar, the 68-landmark test decides.
                                DoubleEyeLip();
                            }
                        }
                        else
                        {
                            // After a double closure the single-eye test is bypassed until
                            // DoubleEyeLip reports the eyes open.
                            eyeLipL = 0f;
                            eyeLipR = 0f;
                            if (headMoveSpeed < minSpeedUpdate)        // 不运动，缓冲值
                            {
                                EyeWeightBufferValue(resultLeftEyeLipSize, bufferEyeLip_left, ref medianEyeLip_left);
                                EyeWeightBufferValue(resultRightEyeLipSize, bufferEyeLip_right, ref medianEyeLip_right);
                            }
                            DoubleEyeLip();
                        }
                    }
                    else
                    {
                        // Both eyes are above their thresholds; learn while still and re-run the
                        // double test.
                        eyeLipL = 0f;
                        eyeLipR = 0f;
                        if (headMoveSpeed < minSpeedUpdate)        // 不运动，缓冲值
                        {
                            EyeWeightBufferValue(resultLeftEyeLipSize, bufferEyeLip_left, ref medianEyeLip_left);
                            EyeWeightBufferValue(resultRightEyeLipSize, bufferEyeLip_right, ref medianEyeLip_right);
                        }
                        DoubleEyeLip();
                    }
                }
                else
                {
                    // With the head turned past 20 the single-eye test is not trusted, so only the
                    // double test runs.
                    eyeLipL = 0f;
                    eyeLipR = 0f;
                    if (headMoveSpeed < minSpeedUpdate)        // 不运动，缓冲值
                    {
                        EyeWeightBufferValue(resultLeftEyeLipSize, bufferEyeLip_left, ref medianEyeLip_left);
                        EyeWeightBufferValue(resultRightEyeLipSize, bufferEyeLip_right, ref medianEyeLip_right);
                    }
                    DoubleEyeLip();
                }
            }
        }


        private void DoubleEyeLip()
        {
            // Landmark pairs 37/41, 38/40, 43/47 and 44/46 are the upper and lower lid points of
            // both eyes in the standard 68-point layout.
            float eyeDis1 = Vector3.Distance(points3D[37], points3D[41]);
            float eyeDis2 = Vector3.Distance(points3D[38], points3D[40]);
            float eyeDis3 = Vector3.Distance(points3D[43], points3D[47]);
            float eyeDis4 = Vector3.Distance(points3D[44], points3D[46]);

            float EyeLip = (eyeDis1 + eyeDis2 + eyeDis3 + eyeDis4) / 4;

            // The first ten calls feed both windows the same samples to seed the open and closed
            // baselines.
            if(count_first68EyeLip < buffer68EyeLips.Length)
            {
                count_first68EyeLip++;
                BufferValue(EyeLip, buffer68EyeLips, ref minMaxMedian68_Eyelip, 0.8f);
                BufferValue(EyeLip, buffer68EyeCloseLips, ref minMaxMedian68_EyeCloselip, 0.8f);
            }
            else
            {
                float rollValue = Mathf.Abs(roll);
                // Closed if the gap is below 3, or if roll is under 30 and the gap is below 80% of
                // the open mean and 110% of the closed mean. Example: open mean 6, closed mean 3
                // and gap 3.2 give 3.2 < 4.8 and 3.2 < 3.3, so closed.
                if (EyeLip < 3 || (rollValue < 30 && EyeLip < minMaxMedian68_Eyelip[2] * 0.8f && EyeLip < minMaxMedian68_EyeCloselip[2] * 1.1))
                {
                    eyeLipR = 100;
                    eyeLipL = 100;
                    eyelipClose = true;
                    isDoubleEyeLipClose = true;
                    eyeBallCountStartTime = 0;
                    if (headMoveSpeed < minSpeedUpdate)
                    {
                        // While closed, only the closed window learns, so the open baseline is not
                        // pulled down.
                        BufferValue(EyeLip, buffer68EyeCloseLips, ref minMaxMedian68_EyeCloselip, 0.8f);
                    }
                }
                else
                {
                    eyeLipR = 0;
                    eyeLipL = 0;
                    eyelipClose = false;
                    isDoubleEyeLipClose = false;
                    if (headMoveSpeed < minSpeedUpdate) // 不运动的时候，缓冲值
                    {
                        // While open and still, both windows learn.
                        BufferValue(EyeLip, buffer68EyeCloseLips, ref minMaxMedian68_EyeCloselip, 0.8f);
                        BufferValue(EyeLip, buffer68EyeLips, ref minMaxMedian68_Eyelip, 0.8f);
                    }
                }
            }
        }
        /// <summary>
        /// Builds one upper and one lower centroid per eye from the 28-point sets, points 10–12 and
        /// 16–18 against 20–27. Their x difference, summed over both eyes, drives left/right gaze,
        /// and their y difference drives up/down.
        /// </summary>
        private void EyeBallFunc()
        {
            Vector3 leftEyeCenterUp = (leftEyes28Points3D[16] + leftEyes28Points3D[17] + leftEyes28Points3D[18]
                + leftEyes28Points3D[10] + leftEyes28Points3D[11] + leftEyes28Points3D[12]) / 6;
            Vector3 leftEyeCenterBottom = (leftEyes28Points3D[20] + leftEyes28Points3D[21] + leftEyes28Points3D[22]
                + leftEyes28Points3D[23]+ leftEyes28Points3D[24]+ leftEyes28Points3D[25]+ leftEyes28Points3D[26]+ leftEyes28Points3D[27]) / 8;

            // An unchanged left eye means no new data, so flags and the frame counter keep their
            // values.
            if(leftEyeCenPoint1last == leftEyeCenterUp && leftEyeCenPoint2last == leftEyeCenterBottom)
            {
                leftEyeCenPoint1last = leftEyeCenterUp;
                leftEyeCenPoint2last = leftEyeCenterBottom;
                return;
            }
            leftEyeCenPoint1last = leftEyeCenterUp;
            leftEyeCenPoint2last = leftEyeCenterBottom;

            Vector3 rightEyeCenterUp = (rightEyes28Points3D[16] + rightEyes28Points3D[17] + rightEyes28Points3D[18]
                + rightEyes28Points3D[10] + rightEyes28Points3D[11] + rightEyes28Points3D[12]) / 6;
            Vector3 rightEyeCenterBottom = (rightEyes28Points3D[20] + rightEyes28Points3D[21] + rightEyes28Points3D[22]
                + rightEyes28Points3D[23] + rightEyes28Points3D[24] + rightEyes28Points3D[25] + rightEyes28Points3D[26] + rightEyes28Points3D[27]) / 8;

            float leftEyeWidth = leftEyeCenterUp.x - leftEyeCenterBottom.x;
            float rightEyeWidth = rightEyeCenterUp.x - rightEyeCenterBottom.x;
            float bothEyeWidth = leftEyeWidth + rightEyeWidth;

            float eyeBallHorizontal = 0;
            float bufferEyeballHorizontal = 0;
            leftEyeLength_Y = leftEyeCenterUp.y - leftEyeCenterBottom.y;
            rightEyeLength_Y = rightEyeCenterUp.y - rightEyeCenterBottom.y;
            float bothEyeLength = leftEyeLength_Y + rightEyeLength_Y;

            float normalValue_y = 0;

            // Past 60 on either side of yaw, gaze is not trusted; coming back restarts both gaze
            // and closure warm-ups.
            if(Mathf.Abs(yaw) > 60)
            {
                eyeBallHeadYawBig = true;
            }
            else
            {
                if(eyeBallHeadYawBig)
                {
                    eyeBallHeadYawBig = false;
                    count_firstEyeBall = 0;
                    count_firstEye = 0;
                }
            }

            // Warm-up fills the X and Y windows, clamped within 0.9 of the previous mean.
            if (count_firstEyeBall < bufferEyeBall_X.Length)
            {

                count_firstEyeBall++;
                BufferValue(bothEyeWidth, bufferEyeBall_X, ref medianEyeBall_X, 0.9f);
                BufferValue(bothEyeLength, bufferEyeBall_Y, ref medianEyeBall_Y, 0.9f);
            }
            else
            {
                // Closure sets count_firstEyeBall to 0, so the X window re-buffers for ten frames
                // after each blink.
                if (!eyelipClose)
                {
                    eyeBallHorizontal = bothEyeWidth - medianEyeBall_X[2];
                    // Threshold is 1.56 times the window's spread, with the spread at least 0.3.
                    // Example: a spread of 0.2 becomes 0.3, giving a threshold of 0.468.
                    bufferEyeballHorizontal = medianEyeBall_X[1] - medianEyeBall_X[0];
                    bufferEyeballHorizontal = bufferEyeballHorizontal < 0.3f ? 0.3f : bufferEyeballHorizontal; //范围至少为0.3
                    float realRange;
                    realRange = 3.12f * bufferEyeballHorizontal / 2;
                    
                    if (eyeBallHorizontal > realRange)
                    {
                        if (eyeBallCountStartTime > medianEyeBall_X.Length)
                        {
                            eye_ball_change = true;
                            eyeBallL = 100;
                            eyeBallR = 0;
                        }
                    }
                    else if (eyeBallHorizontal < -realRange)
                    {
                        if (eyeBallCountStartTime > medianEyeBall_X.Length)
                        {
                            eye_ball_change = true;
                            eyeBallL = 0;
                            eyeBallR = 100;
                        }
                    }
                    else
                    {
                        if (eye_ball_change)
                        {
                            eye_ball_change = false;
                            // Filling the window with the current width lets the next BufferValue
                            // mean snap to the recentred gaze.
                            for (int i = 0; i < bufferEyeBall_X.Length; i++)
                                bufferEyeBall_X[i] = bothEyeWidth;
                        }
                        else if (headMoveSpeed < minSpeedUpdate)        // 不运动，缓冲值
                        {
                            BufferValue(bothEyeWidth, bufferEyeBall_X, ref medianEyeBall_X, 0.9f);
                        }
                        eyeBallL = 0;
                        eyeBallR = 0;
                    }
                    // Counts open frames with fresh data; once past 3 it releases the gaze flags.
                    eyeBallCountStartTime++;
                }
                else
                {
                    count_firstEyeBall = 0;
                    eyeBallR = 0;
                    eyeBallL = 0;
                    eyeBallUp = 0;
                    eyeBallDown = 0;
                }
            }
            // Vertical offset is taken against baseEye_Y from Init1 and smoothed over six frames;
            // ±5 decides up or down.
            normalValue_y = bothEyeLength - baseEye_Y;
            normalValue_y = WindowFilter(normalValue_y, normalHistoryEye_y);
            // Up and down also wait for the frame counter; with eyes closed both are cleared.
            if (!eyelipClose && normalValue_y > 5)  //往上
            {
                if (eyeBallCountStartTime > medianEyeBall_X.Length)
                {
                    eyeBallUp = 100;
                    eyeBallDown = 0;
                }
            }
            else if (!eyelipClose && normalValue_y < -5)
            {
                if (eyeBallCountStartTime > medianEyeBall_X.Length)
                {
                    eyeBallDown = 100;
                    eyeBallUp = 0;
                }
            }
            else
            {
                eyeBallUp = 0;
                eyeBallDown = 0;
            }

        }
    }
}
