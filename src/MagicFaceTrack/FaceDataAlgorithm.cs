/*
 * Holds the latest face-tracking frame in static arrays and turns it into static expression
 * values. UpdateData copies the flat float inputs into 2D and 3D point arrays and the head
 * rotation, then runs the head, mouth, eyebrow, eye and nose objects in that order, each reading
 * the shared arrays and writing the public static fields. FacialEye.Init1 reads the eye points, so
 * its baselines come from whatever UpdateData last stored. The protected helpers give subclasses
 * sliding-window statistics and smoothing over history arrays the caller owns.
 */
using UnityEngine;

namespace MagicFaceTrack
{
    /// <summary>
    /// Usage:
    /// 1.call UpdateData function
    /// 2.get the public data with the specific parameter
    /// </summary>
    public class FaceDataAlgorithm  
    {
		//头部九轴数据取一个
		public static float pitch;
		public static float yaw;
		public static float roll;

		//嘴部五个数据取一个
		public static float mouseSize;
		public static float mouseShape;
		public static float mouseGrinL;
		public static float mouseGrinR;
		public static float mouseLip;

		//眉毛的三个轴数据都取
		public static float eyeBrowUpL;
		public static float eyeBrowUpR;
		public static float eyeBrowDown;

		//眼睛数据
		public static float eyeLipL;
		public static float eyeLipR;
		public static float eyeBallL;
		public static float eyeBallR;
		public static float eyeBallUp;
		public static float eyeBallDown;

        //鼻子数据
        public static float sniff;

		public static bool isHaveFace = false;

		/// <summary>
		/// One static instance per part, shared by every caller; Init and Update call them in fixed
		/// orders.
		/// </summary>
		private static FacialMouse mouseClass = new FacialMouse();
        private static FacialHead headClass = new FacialHead();
        private static FacialEye eyeClass = new FacialEye();
		private static FacialEyeBrow eyeBrowClass = new FacialEyeBrow();
		private static FacialSniff sniffClass = new FacialSniff();

        // 点2D数据
        protected static Vector2[] positions = new Vector2[68];
		protected static Vector3[] points3D = new Vector3[68];
		/// <summary>
		/// Six points per eye built from consecutive x,y,z triples, so each lid array needs at
		/// least 18 values.
		/// </summary>
		protected static Vector3[] leftEyes6Points3D = new Vector3[6];
		protected static Vector3[] rightEyes6Points3D = new Vector3[6];
        /// <summary>
        /// 28 points per eye, so each eyeball array needs at least 84 values.
        /// </summary>
        protected static Vector3[] leftEyes28Points3D = new Vector3[28];
        protected static Vector3[] rightEyes28Points3D = new Vector3[28];


        // 头部旋转数据
        protected static float[] headRadian = new float[3];



		public static void Init()
		{
			mouseClass.Init1 ();
			headClass.Init1 ();
			eyeClass.Init1 ();
			eyeBrowClass.Init1 ();
			sniffClass.Init1 ();

		}

		private static void Update()
		{
			// FacialEye reads the static pitch, yaw and roll, so it sees whatever values they hold
			// when its turn comes in this order.
			headClass.Update1 ();
			mouseClass.Update1 ();
			eyeBrowClass.Update1 ();
			eyeClass.Update1 ();
			sniffClass.Update1 ();
		}
        

        /// <summary>
        /// Inputs are indexed without length checks, so a short array throws
        /// IndexOutOfRangeException before any part updates; all arrays are refreshed before Update
        /// runs.
        /// </summary>
        public static void UpdateData(float[] facial, float[] facial3D, float[] leftEyeLipPoints, float[] rightEyeLipPoints, float[] leftEyeBallPoints, float[] rightEyeBallPoints, float[] headRotate)
        {
            UpdateFacial(facial, facial3D);
            UpdateEyeLip(leftEyeLipPoints, rightEyeLipPoints);
            UpdateEyeBall(leftEyeBallPoints, rightEyeBallPoints);

            for (int i = 0; i < headRadian.Length; i++)
                headRadian[i] = headRotate[i];

            Update();
        }

        private static void UpdateFacial(float[] facial, float[] facial3D)
        {            
            for (int i = 0; i < positions.Length; i++)      // 2D
                positions[i] = new Vector2(facial[2 * i], facial[2 * i + 1]);

            for (int i = 0; i < points3D.Length; i++)       // 3D
                points3D[i] = new Vector3(facial3D[i * 3] + 100, facial3D[i * 3 + 1], 0);
        }

        private static void UpdateEyeLip(float[] leftEyeLipPoints, float[] rightEyeLipPoints)
        {
            for (int i = 0; i < leftEyes6Points3D.Length; i++)
                leftEyes6Points3D[i] = new Vector3(leftEyeLipPoints[i * 3], leftEyeLipPoints[i * 3 + 1], leftEyeLipPoints[i * 3 + 2]);

            for (int i = 0; i < rightEyes6Points3D.Length; i++)
                rightEyes6Points3D[i] = new Vector3(rightEyeLipPoints[i * 3], rightEyeLipPoints[i * 3 + 1], rightEyeLipPoints[i * 3 + 2]);
        }

        private static void UpdateEyeBall(float[] leftEyeBallPoints, float[] rightEyeBallPoints)
        {
            for (int i = 0; i < leftEyes28Points3D.Length; i++)
                leftEyes28Points3D[i] = new Vector3(leftEyeBallPoints[i * 3], leftEyeBallPoints[i * 3 + 1], leftEyeBallPoints[i * 3 + 2]);

            for (int i = 0; i < rightEyes28Points3D.Length; i++)
                rightEyes28Points3D[i] = new Vector3(rightEyeBallPoints[i * 3], rightEyeBallPoints[i * 3 + 1], rightEyeBallPoints[i * 3 + 2]);
        }

		/// <summary>
		/// Shifts the window left by one, appends value, then writes min, max and arithmetic mean
		/// into minMaxMedian[0], [1] and [2]. With offValue non-zero, min and max are clamped to
		/// within offValue of the previous mean. Example: previous mean 10, offValue 0.8, window
		/// min 8 and max 12 give stored 9.2 and 10.8.
		/// </summary>
		protected void BufferValue(float value, float[] history, ref float[] minMaxMedian, float offValue = 0)
		{
			int len = history.Length;
			for (int i = 1; i < len; i++)
			{
				history[i - 1] = history[i];
			}
			history[len - 1] = value;
			float min = 1000, max = -1000, sumHistory = 0;

			for (int i = 0; i < len; i++)
			{
				sumHistory += history[i];
				if (history[i] < min)
				{
					min = history[i];
				}
				if (history[i] > max)
				{
					max = history[i];
				}
			}
			if (offValue != 0)
			{
				// Uses the mean from the previous call, since index 2 is only overwritten at the
				// end.
				float tempMax = minMaxMedian[2] + offValue;
				float tempMin = minMaxMedian[2] - offValue;
				minMaxMedian[0] = min < tempMin ? tempMin : min;
				minMaxMedian[1] = max > tempMax ? tempMax : max;
			}
			else
			{
				minMaxMedian[0] = min;
				minMaxMedian[1] = max;
			}
			minMaxMedian[2] = sumHistory / len;
		}

		/// <summary>
		/// Builds the same window and clamped min and max as BufferValue, then replaces the mean
		/// with a weighted mean. Each sample's weight falls linearly from 1 at the plain mean to 0
		/// at the clamped max or min.
		/// </summary>
		protected void EyeWeightBufferValue(float value, float[] history, ref float[] minMaxMedian, float offValue = 0)
		{
			int len = history.Length;
			for (int i = 1; i < len; i++)
			{
				history[i - 1] = history[i];
			}
			history[len - 1] = value;
			float min = 1000, max = -1000, sumHistory = 0;

			for (int i = 0; i < len; i++)
			{
				sumHistory += history[i];
				if (history[i] < min)
				{
					min = history[i];
				}
				if (history[i] > max)
				{
					max = history[i];
				}
			}

			if (offValue != 0)
			{
				float tempMax = minMaxMedian[2] + offValue;
				float tempMin = minMaxMedian[2] - offValue;
				minMaxMedian[0] = min < tempMin ? tempMin : min;
				minMaxMedian[1] = max > tempMax ? tempMax : max;
			}
			else
			{
				minMaxMedian[0] = min;
				minMaxMedian[1] = max;
			}
		
			minMaxMedian[2] = sumHistory / len;
			sumHistory = 0;
			float sumWeight = 0;
			// Nudging max and min off the mean avoids dividing by zero when all samples are equal.
			// Example: all samples 5 give bounds 5.000001 and 4.999999, every weight 1, result 5.
			if (minMaxMedian[1] == minMaxMedian[2]) minMaxMedian[1] = minMaxMedian[2] + 0.000001f;
			if (minMaxMedian[0] == minMaxMedian[2]) minMaxMedian[0] = minMaxMedian[2] - 0.000001f;
			for (int i = 0; i < len; i++)
			{
				if (history[i] > minMaxMedian[2])
				{
					float weight = 1 - (history[i] - minMaxMedian[2]) / (minMaxMedian[1] - minMaxMedian[2]);
					sumWeight += weight;
					sumHistory += weight * history[i];
				}
				else
				{
					float weight = 1 - (minMaxMedian[2] - history[i]) / (minMaxMedian[2] - minMaxMedian[0]);
					sumWeight += weight;
					sumHistory += weight * history[i];
				}
			}
			minMaxMedian[2] = sumHistory / sumWeight;
		}

		/// <summary>
		/// Appends value to the window and returns Filter over it.
		/// </summary>
		protected float GetFilterHistaryValue(float value, float[] history, float filterContant = 0.3f)
		{
			int len = history.Length;
			for (int i = 1; i < len; i++)
			{
				history[i - 1] = history[i];
			}
			history[len - 1] = value;
			return Filter(value, history, filterContant);
		}

		/// <summary>
		/// Exponentially weighted average of the history: the newest slot has weight 1, and each
		/// older slot gets exp(-age * filterContant * range). Range is the largest gap between
		/// value and the older slots, so steady input gives flat weights and a jump favours the
		/// newest sample. Example: two slots, range 1, constant 0.3 give weights 0.741 and 1.
		/// </summary>
		protected float Filter(float value, float[] normalizedValueHistory, float filterContant = 0.3f)
		{
			// filtering
			int len = normalizedValueHistory.Length;

			// calculating range
			float range = 0;
			// The last slot is skipped, since after GetFilterHistaryValue it holds value itself.
			for (int i = 0; i < len - 1; i++)
			{
				range = Mathf.Max(range, Mathf.Abs(value - normalizedValueHistory[i]));
			}

			// calculating weights
			float[] weights = new float[len];
			for (int i = 0; i < len; i++)
			{
				weights[i] = Mathf.Exp(-(len - 1 - i) * filterContant * range);
			}

			// sum of the weights
			float sumWeights = 0;
			for (int i = 0; i < len; i++)
			{
				sumWeights += weights[i];
			}

			// applying the normalized weights to calculate the value
			float res = 0;
			for (int i = 0; i < len; i++)
			{
				res += weights[i] * normalizedValueHistory[i] / sumWeights;
			}

			return res;
		}


		/// <summary>
		/// Plain moving average over the whole window, including zero-initialised slots. Example: a
		/// fresh two-slot window fed 4 returns 2.
		/// </summary>
		protected float WindowFilter(float value, float[] history)
		{
			int len = history.Length;
			for (int i = 1; i < len; i++)
			{
				history[i - 1] = history[i];
			}
			history[len - 1] = value;
			float res = 0;
			for (int i = 0; i < len; i++)
			{
				res += history[i] / len;
			}

			return res;
		}
	}
}
