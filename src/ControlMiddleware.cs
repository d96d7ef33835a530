/*
 * Turns per-frame face-tracking output into a ControlDatasBean of expression, head and eye values.
 * Update passes DataCenter's face data through CalFaceBaseData each frame. That method copies 206
 * floats from a native library, scales the point pairs to a 750 by 1000 space and asks
 * ControlFaceModel1 for the individual measures. ControlShetou and ControlEyePos write tongue and
 * eye-direction values into the same dataBean object that CalFaceBaseData returns. They also read
 * the head-turn state RotateHeadX and RotateHeadY and the eyeX and eyeY fields that
 * CalFaceBaseData sets. When no face is seen, dataBean is replaced by a fresh object.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

//中间层  给外面提供平台数据
public class ControlMiddleware : SingletonWithMonBehaviour<ControlMiddleware> {
	
	//存储的面部关键点坐标
	public Vector2[] positions;
	//原始坐标数组
	private Vector2[] userPoints;

	//离开 清空bs的时间
	private float nullFaceTime;
	private float nullFaceNeedTime = 1.5f;
	//手动校正函数--用
	private float lastFaceCount = 0;		//原以为有效面部检测数量


	//——舌头————————
	private bool isTangue = false;
	private float curTangueTime = 0;
	private float curTangueCheckTime = 0;

	//是否左右  和 上下
	private string RotateHeadX = "normal";
	private string RotateHeadY = "normal";

	// 库内的数据都要使用该数据
	private ControlDatasBean dataBean = new ControlDatasBean ();

	public static ControlMiddleware   Instance {
		get
		{
			return mInstance;
		}
		set
		{
			mInstance=value;
		}
	}
		
	/// <summary>
	/// The buffer is reused every frame: indices 0 to 201 hold 101 x,y pairs, 202 to 204 roll, yaw
	/// and pitch, and 205 is zero when no face is present.
	/// </summary>
	private float[] arcsoftP = new float[206];
	[DllImport("native-lib")]
	public static extern IntPtr getDataOut();

	private void getArcsoftPoint(){
		// On a null pointer the copy is skipped, so the buffer keeps the previous frame's values
		// and CalFaceBaseData works on them.
		IntPtr ptr = getDataOut ();
		if (ptr != IntPtr.Zero) {
		} else {
			Debug.LogError ("*************null arcsoft pointer******************");
			return;
		}

		int length = 206;
		Marshal.Copy (ptr, arcsoftP, 0, length);
	}


	public void Start(){
		
	}


	//舌头
	void getTongue(){
		HongRuanUnityAPI.GetTongue();
	}
	//眼睛开合
	void geteyeopen(){
		HongRuanUnityAPI.GetEyeopenData();
	}
	//眼球距离
	void geteyeball(){
		HongRuanUnityAPI.GetEyeballData ();
	}
	void getdoubleeyeball(){
		HongRuanUnityAPI.GetDoubleEyeBallData ();
	}


	void Update(){
		
		#region 处理数据

		if (Singleton<DataCenter>.Instance.pubFaceData != null) {
			Singleton<DataCenter>.Instance.pubControlDatasBean = CalFaceBaseData (Singleton<DataCenter>.Instance.pubFaceData);
		}



		if (Input.GetKeyDown (KeyCode.Space)) {
			Singleton<ControlFaceModel1>.Instance.InitData ();
		}


		#endregion
	}


	//——————————面部算法接口—————————————
	#region  2018-年1月19日 算法接口
	public ControlDatasBean CalFaceBaseData(FaceDataModel fdb){
		
		Debug.Log ("fdb.points: " + fdb.points);
		getArcsoftPoint ();
		// fdb.points now refers to the shared buffer itself, so its contents change on the next
		// native copy.
		fdb.points = arcsoftP;		//先判断有没有人脸,顺便拿出来
		fdb.roll = arcsoftP [202];
		fdb.yaw = -arcsoftP [203];
		fdb.pitch = arcsoftP [204];

		if(arcsoftP[205] == 0)
			Singleton<ControlFaceModel1>.Instance.isHaveFace = false;
		else
			Singleton<ControlFaceModel1>.Instance.isHaveFace = true;

		//平台参数计算-----如果有面部   则去算面部数据
		if (fdb.points != null && fdb.points.Length > 1 && Singleton<ControlFaceModel1>.Instance.isHaveFace) {
			
			nullFaceTime = Time.time;

			//##修改后的（算法）数据。对应浏览器WH为 750 1000
			if (positions == null)
				this.positions = new Vector2[101];
			if (userPoints == null)
				this.userPoints = new Vector2[101];

			//#算法坐标的，还原到屏幕，还有转Y
			for (int i = 0; i < positions.Length; i++) {
				// Example: with imageWH of (480, 640), a point at (240, 320) maps to (240*750/480,
				// 320*1000/640) = (375, 500).
				positions [i] = new Vector2 (fdb.points [i * 2] * 750 / SuanfaManager.Instance.imageWH.x,
					fdb.points [i * 2 + 1] * 1000 / SuanfaManager.Instance.imageWH.y );
			}

			//#面部-2 (数据中心处理)
			Singleton<ControlFaceModel1>.Instance.UpdatePositions (positions, positions);

			//面部第一次出现 
			if (lastFaceCount == 0 && arcsoftP[205] > 0) {
				Singleton<ControlFaceModel1>.Instance.InitData ();			//刚检测到的时候矫正一下
			}
			Singleton<ControlFaceModel1>.Instance.CorrectFace ();		//矫正仅对平台参数起作用



			//#面部-3 算平台参数
			dataBean.pitch = -Singleton<ControlFaceModel1>.Instance.GetPitch (fdb.pitch);
			dataBean.yaw = -Singleton<ControlFaceModel1>.Instance.GetYaw (fdb.yaw);
			dataBean.mouse_size = Singleton<ControlFaceModel1>.Instance.GetMouseOpenSize ();
			dataBean.mouse_shape = Singleton<ControlFaceModel1>.Instance.GetMousePoutSize ();
			dataBean.mouseLip_Down = Singleton<ControlFaceModel1>.Instance.GetMouseLipSize ();
			//嘴角 -1 ~ 1
			float grin = Singleton<ControlFaceModel1>.Instance.getMyGrin();
			Debug.Log("fdb.yaw: " + fdb.yaw + " grin: " + grin);
			//#优化嘴角--在脸左右转得厉害的时候
			if (Mathf.Abs (fdb.yaw) < 30) { //脸部左右转不厉害的时候，把它转成0~100
				if (grin < 0) {	//左
					dataBean.mouseGrin_L = -grin;
					dataBean.mouseCrooked_L = -grin * 0.5f;
					dataBean.mouseGrin_R = 0;
					dataBean.mouseCrooked_R = 0;
				} else { 		//右
					dataBean.mouseGrin_L = 0;
					dataBean.mouseCrooked_L = 0;
					dataBean.mouseGrin_R = grin;
					dataBean.mouseCrooked_R = grin * 0.5f;
				}
			} else {
				dataBean.mouseGrin_L = 0;
				dataBean.mouseGrin_R = 0;
				dataBean.mouseCrooked_L = 0;
				dataBean.mouseCrooked_R = 0;
			}
		
			//笑容
			float smile = Singleton<ControlFaceModel1>.Instance.getMySmile();
			if (Mathf.Abs (fdb.yaw) < 30) {
				dataBean.mouseSmile = smile;
			} else {
				dataBean.mouseSmile = 0;
			}
				
			//脸左右侧 
			dataBean.roll = Singleton<ControlFaceModel1>.Instance.getMyRoll();
			fdb.roll = Singleton<ControlFaceModel1>.Instance.getMyRoll();

			//眼皮
			Singleton<ControlFaceModel1>.Instance.CalEyeLip ();
			// Left and right are crossed here, and in the brow values below, so eyelip_R comes
			// from GetEyelip_L.
			dataBean.eyelip_R = Singleton<ControlFaceModel1>.Instance.GetEyelip_L ();
			dataBean.eyelip_L = Singleton<ControlFaceModel1>.Instance.GetEyelip_R ();
			//眉毛  点头的时候有眉毛变动
			if (dataBean.eyelip_R != 0) {
				dataBean.eyeBrowUp_R = 0;
			} else {
				dataBean.eyeBrowUp_R = Singleton<ControlFaceModel1>.Instance.GetEyeBrow_L ();
			}
			if (dataBean.eyelip_L != 0) {
				dataBean.eyeBrowUp_L = 0;
			} else {
				dataBean.eyeBrowUp_L = Singleton<ControlFaceModel1>.Instance.GetEyeBrow_R ();
			}
			dataBean.eyeBrowDown = Singleton<ControlFaceModel1>.Instance.GetEyeBrowDown ();

			//改成根据脸左右来张，左右眼珠动。
			if (fdb.yaw > 0) {		//看左右
				dataBean.eyeRight = fdb.yaw;
				dataBean.eyeLeft = 0;
			} else {
				dataBean.eyeLeft = -fdb.yaw;
				dataBean.eyeRight = 0;
			}


			//Pitch向上为负，向下为正，Yaw左正右负


			//合成最终的 头 眼 胯部
			if(dataBean.pitch < -60){
				RotateHeadY = "up";
				//头不转眼球跟者集中
				eyeY = 40;
			}else if (dataBean.pitch > 60) {
				RotateHeadY = "down";
				eyeY = -40;
			}else{
				RotateHeadY = "normal";

			}

			if (dataBean.yaw < -35){
				RotateHeadX = "right";
				// Example: yaw -40 gives eyeX = -(35 - 40) = 5, then 50; yaw -50 gives 15, clamped
				// to 10, then 100. Positive yaw mirrors this to negative values.
				eyeX = -(35 + dataBean.yaw);
				if (eyeX > 10)
					eyeX = 10;
				eyeX *= 10;
			}else if(dataBean.yaw > 35){
				eyeX = -(dataBean.yaw - 35);
				if (eyeX < -10)
					eyeX = -10;
				eyeX *=10;
				RotateHeadX = "left";
			}else{
				RotateHeadX = "normal";
			}


		} else {
			// Without a face, each frame restarts the tongue delay, so ControlShetou reports
			// nothing until 1.5 s after a face is seen again.
			Singleton<ControlFaceModel1>.Instance.isHaveFace = false;
			RotateHeadY = "normal";
			RotateHeadX = "normal";
			dataBean = new ControlDatasBean ();
			positions = new Vector2[101];
			userPoints = new Vector2[101];
			for (int i = 0; i < positions.Length; i++) {
				positions [i] = Vector2.zero;
			}

			//舌头 用到，用perfect limit
			curTangueCheckTime = Time.time;
		}
			
		lastFaceCount = arcsoftP[205];		//用来判断手动校正


		return dataBean;
	}
		
	//舌头
	public void ControlShetou(TongueDataModel tdb){
		float tongueCount = 0;

		// Once a tongue is seen, tongue holds 100 until 1 s has passed since curTangueTime. It
		// then drops to 0 for one call and restarts the window, so a steady tongue gives 100 with
		// brief gaps.
		if ((Time.time - curTangueCheckTime) > 1.5f) {
			if (tdb.tongueState == 1) {
				isTangue = true;			//1s内检测到舌头直接吐出来
			}

			if (isTangue) {
				if ((Time.time - curTangueTime) > 1f) {
					isTangue = false;
					tongueCount = 0;
					curTangueTime = Time.time;
				}else{
					tongueCount = 100;
				}	
			} else {
				curTangueTime = Time.time;
			}

		}
		//face
		dataBean.tongue = tongueCount;
	}


	/// <summary>
	/// Shared with CalFaceBaseData, which sets them while the head is turned; ControlEyePos resets
	/// each to 0 while its axis is normal.
	/// </summary>
	float eyeX = 0;
	float eyeY = 0;

	float curHeadNormalTime = 0;

	int Xframe = 0;
	int Yframe = 0;

	public void ControlEyePos(DoubleEyeBallDataModel ebdb){


		// The ball distances are truncated to whole numbers before the threshold checks below.
		int ldx = (int)ebdb.leftEyeBallDistanceX;
		int ldy = (int)ebdb.leftEyeBallDistanceY;
		int rdx = (int)ebdb.rightEyeBallDistanceX;
		int rdy = (int)ebdb.rightEyeBallDistanceY;

		if (RotateHeadX == "normal") {

			//根据x来判断eyex work

			eyeX = 0;
			//0~0.5s 不运动
			if ((Time.time - curHeadNormalTime) > 0.5f) {
				// The vertical distances drive eyeX, and avgY is their sum, not their mean. It
				// must stay past a threshold for three calls in a row before eyeX is set; for
				// example, sums of -8 on three consecutive calls give -100 on the third.
				float avgY = ldy + rdy;
				if (avgY < -7) {
					Xframe++;
					if (Xframe > 2) {
						eyeX = -100;
					}
				} else if (avgY > 4) {
					Xframe++;
					if (Xframe > 2) {
						eyeX = 100;
					}
				} else {
					Xframe = 0;
				}
			}
		}else{
			
			Xframe = 0;
			curHeadNormalTime = Time.time;
		}

		//根据y来判断眼球 Y
		if(RotateHeadY == "normal"){
			eyeY = 0;
			// Both axes share curHeadNormalTime, so a turn on either axis restarts the 0.5 s
			// settle delay for both.
			if ((Time.time - curHeadNormalTime) > 0.5f) {
				float avgX = ldx + rdx;
				if (avgX <= -6) {
					Yframe++;
					if (Yframe > 2) {
						eyeY = -100;
					}
				} else if (avgX >= 100) {
					Yframe++;
					if (Yframe > 2) {
						eyeY = 100;
					}
				} else {
					Yframe = 0;  //去掉会快一些
				}
			}		
		}else{
			Yframe = 0;
			curHeadNormalTime = Time.time;
		}
			

		// Any nonzero eyelid value clears all four eye directions, whatever eyeX and eyeY hold.
		if (dataBean.eyelip_L != 0 || dataBean.eyelip_R != 0) {
			dataBean.eyeDown = 0;
			dataBean.eyeUp = 0;
			dataBean.eyeRight = 0;
			dataBean.eyeLeft = 0;		//脸Pitch头部动画和眼睛动画的转换
		} else {

			// Only the sign of eyeX matters here; a positive value means eyeLeft 100.
			if (eyeX > 0) {
				dataBean.eyeRight = 0;
				dataBean.eyeLeft = 100;
			} else if (eyeX < 0) {
				dataBean.eyeRight = 100;
				dataBean.eyeLeft = 0;
			} else {
				dataBean.eyeRight = 0;
				dataBean.eyeLeft = 0;
			}


			if (eyeY > 0) {
				dataBean.eyeUp = 100;
				dataBean.eyeDown = 0;
			} else if (eyeY < 0) {
				dataBean.eyeUp = 0;
				dataBean.eyeDown = 100;
			} else {
				dataBean.eyeUp = 0;
				dataBean.eyeDown = 0;
			}
		}
	}
	#endregion
}
