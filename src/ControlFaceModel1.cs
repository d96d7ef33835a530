/*
 * Turns 2D face landmarks into expression and head-pose values, mostly scaled to 0..100 or
 * -100..100. UpdatePositions must supply standardPoints and userPoints first. InitData then
 * captures baseline distances for the current neutral face and re-arms the head-angle baselines,
 * and CorrectFace can refresh those baselines later. Each getter measures a distance or angle
 * between fixed landmark indices, compares it with its baseline, smooths the result with a
 * moving-average window or FloatUpate easing, and scales it. Several getters read state that other
 * getters leave behind (yaw, pitch, roll, myRoll, resultMouseOpenDis and the eyebrow values), so
 * the order of calls within a frame changes the results.
 */
using UnityEngine;

public class ControlFaceModel1 : Singleton<ControlFaceModel1>
{
	/// <summary>
	/// Multiplier applied to the raw angle passed to GetYaw, GetPitch and GetRoll; InitData resets
	/// it to 1.
	/// </summary>
	float angle=1.0f;

    private Vector2[] standardPoints;
    private Vector2[] userPoints;

    //初始化判断
    public bool isHaveFace;
    public bool isSetRight;


    //嘴巴宽度
    public float initMouthWidth = 150.0f;

    //嘴张开幅度
    private float initMouseOpenSize = 3.0f;
    /// <summary>
    /// The length of each history array sets the window of its moving average; more slots give a
    /// smoother but slower response.
    /// </summary>
    private float[] history_mouse = new float[4];

    //嘟嘴幅度
    private float[] history_mousePout = new float[5];


    //左右咧嘴幅度
    private float initRightMouseGrinDis = 10.0f;
    private float initLeftMouseGrinDis = 10.0f;

    //舌头
    private float initMouseLipSize = 7.0f;
    private float[] history_mouselip = new float[6];

    //眨眼
    private float[] history_eyelipL = new float[5];
    private float[] history_eyelipR = new float[5];

    //挑眉
    private float baseEyeBrow_L = 45;
    private float baseEyeBrow_R = 45;

    

    public ControlFaceModel1()
    {
       
    }

    public void UpdatePositions(Vector2[] _standardPoints, Vector2[] _userPoints)
    {
        standardPoints = _standardPoints;
        userPoints = _userPoints;
    }

    /// <summary>
    /// Needs userPoints with at least 98 entries and standardPoints with at least 94, since the
    /// highest indices read are 97 and 93.
    /// </summary>
    public void InitData()//获取基准值
    {
        angle = 1.0f;
        initMouseOpenSize = GetMouseOpenDictance();
        initMouthWidth = Vector2.Distance(userPoints[75], userPoints[81]);
        initMosuePoutSize = GetMousePoutDistance();
        initMouseLipSize = GetMouseLipDictance();
        initRightMouseGrinDis = GetMouseGrinDistance_R();
        initLeftMouseGrinDis = GetMouseGrinDistance_L();
        baseEyeBrow_L = GetEyeBrowDistance_L();
        baseEyeBrow_R = GetEyeBrowDistance_R();

        baseEyelip_L=GetEyeLipDistance_L();
        baseEyelip_R=GetEyeLipDistance_R();

        // Baseline angle between the mouth-corner line (75 to 81) and the line from point 9 to
        // point 97; getMyGrin compares against it.
        initGrin = Vector2.Angle(userPoints[81]-userPoints[75], userPoints[97]-userPoints[9]);
        // Arms the three head-angle getters so that each captures its zero point on its next call.
        boolPitch = true;
        boolRoll = true;
        boolYaw = true;
    }
	private float initGrin;
	private float RTGrin;
    public float getMyGrin()//微笑
    {
        
        // Ten times the drop in that angle; for example, a baseline of 5 degrees and a current 3
        // degrees give 20.
        RTGrin = 10 * (initGrin - Vector2.Angle(userPoints[81] - userPoints[75], userPoints[97] - userPoints[9]));
        
		
	    Debug.Log("RTGrin: " + RTGrin);
        // Reads myRoll from the most recent getMyRoll call, so call getMyRoll first in a frame; a
        // tilt beyond 10 forces 0.
        if (Mathf.Abs(myRoll) > 10)
        {
            RTGrin = 0;
        }
		
		return RTGrin;

    }
	private float RTSmile;
    //嘴巴距离
    public float getMySmile()
    {
		// Current mouth-corner distance minus the baseline; until InitData runs, the baseline is
		// the default 150.
		RTSmile = Vector2.Distance (userPoints[81], userPoints[75]) - initMouthWidth;
		Debug.Log("RTSmile: "+RTSmile);
        return RTSmile;
    }
	private float myRoll;
    public float getMyRoll()
    {
		// Unsigned slope of the line from point 9 to point 97 through Atan, scaled; a slope of 1
		// gives Atan 0.785, and 171.9 × 0.785 ≈ 135. Equal x values make the ratio infinite, so
		// Atan yields about 1.571 and the result about 270.
		myRoll = 171.9f * Mathf.Atan (Mathf.Abs (((userPoints [9] - userPoints [97]).y) / ((userPoints [9] - userPoints [97]).x)));
		// The sign comes from which point is lower in y: positive when point 97 has the larger y.
		if (userPoints [97].y > userPoints [9].y) 
		{
			myRoll = Mathf.Abs (myRoll);
		} else 
		{
			myRoll =-Mathf.Abs (myRoll);
		}
		return myRoll;
    }

	private float  GetMouseOpenDictance()
	{
		return GetDistance (standardPoints [89], standardPoints [93]);
	}
	
	private float GetMouseLipDictance()
	{
		return (GetDistance(userPoints[77], userPoints[88])+GetDistance(userPoints[78], userPoints[89])+GetDistance(userPoints[79], userPoints[90]))/3;
	}
	
	private float GetMousePoutDistance()
	{
		return GetDistance(userPoints[87], userPoints[91]);
	}
	
	private float GetMouseGrinDistance_L()
	{
		return GetDistance(userPoints[81], userPoints[96]);
	}
	private float GetMouseGrinDistance_R()
	{
		return GetDistance(userPoints[75], userPoints[95]);
	}
	private float GetEyeBrowDistance_L()
	{
		return GetDistance(userPoints[37], userPoints[96]);
	}
	private float GetEyeBrowDistance_R()
	{
		return GetDistance(userPoints[26], userPoints[95]);
	}
	private float GetEyeLipDistance_L()
	{
		return GetDistance(standardPoints[42], standardPoints[48]);
	}
	private float GetEyeLipDistance_R()
	{
		return GetDistance(standardPoints[54], standardPoints[60]);
	}

    private float yaw;
    private float lastyaw;
    private float initYaw;

    // 获取Yaw值
    public float GetYaw(float curValue,float offsetAngle = 0)
    {
		// The first call after InitData stores the adjusted value as the zero point, so that call
		// returns 0. Before InitData the flag is false and the zero point stays 0.
		curValue = curValue * angle+offsetAngle;
        if (boolYaw == true)
        {
            //初始化偏转角
			initYaw = curValue;
            boolYaw = false;
		}
		lastyaw = curValue-initYaw;
		// Scaled by HeadRotateRate, where 30 degrees maps to 100.
		yaw = HeadRotateRate("yaw",lastyaw);
		
		return yaw;
    }

    private float pitcth;
    private float lastpitcth;

    // 获取Pitch值
    public float GetPitch(float curValue, float offsetAngle = 0)
    {
		curValue = curValue*angle+offsetAngle;
        if (boolPitch == true)
        {
            //初始化俯仰角
			initPitch = curValue;
            boolPitch = false; // 初始化只运行一次
		}
		lastpitcth = curValue-initPitch;
		// Pitch maps 25 degrees to 100, so it saturates sooner than yaw or roll.
		pitcth=HeadRotateRate("pitch",lastpitcth);
    
		return pitcth;
    }

    private float roll;
    private float lastroll;

    // 获取Roll值
    public float GetRoll(float curValue, float offsetAngle)
    {
		curValue=curValue*angle+offsetAngle;
        if (boolRoll == true)
        {
            //初始化侧滑角
			initRoll = curValue;
            boolRoll = false; // 初始化只运行一次
		}
		lastroll = curValue-initRoll;
		roll=HeadRotateRate("roll",lastroll);
   
		return roll;
    }
	
	
	// 无表情时重新设定表情基准值
	public void CorrectFace()
	{
		// Re-baselines only when the last scaled yaw, roll and pitch are all within ±3 and the
		// last mouth-open result is below 3. initMouthWidth and initGrin are not refreshed here.
		if(Mathf.Abs(yaw) < 3 && Mathf.Abs(roll) < 3 && Mathf.Abs(pitcth) < 3 && resultMouseOpenDis < 3)
		{
			initMouseOpenSize = GetMouseOpenDictance();
			initMosuePoutSize = GetMousePoutDistance();
			initMouseLipSize = GetMouseLipDictance();
			initRightMouseGrinDis = GetMouseGrinDistance_R();
			initLeftMouseGrinDis = GetMouseGrinDistance_L();
			baseEyeBrow_L = GetEyeBrowDistance_L();
			baseEyeBrow_R = GetEyeBrowDistance_R();
			baseEyelip_L = GetEyeLipDistance_L();
			baseEyelip_R = GetEyeLipDistance_R();
			
		}
	}
	

	private float lastMouseOpenSize;
	private float lastMouseOpenSpeed;
	private float mouseOpenSpeed;
    private float resultMouseOpenDis;
	public float GetMouseOpenSize()
	{
		//注释：初始化时张嘴度为基准值，闭嘴为0
		float openSize = GetMouseOpenDictance() - initMouseOpenSize < 0?0:GetMouseOpenDictance() - initMouseOpenSize;
		openSize = WindowFilter(openSize, history_mouse);
		// Speed is previous minus current, so it is negative while the mouth opens. Example: with
		// an all-zero history and a gap 8 above baseline, the 4-slot average is 2, speed is -2 and
		// delta is 2, giving (2 - 1 + 0.5) × 3 = 4.5.
		mouseOpenSpeed = lastMouseOpenSize - openSize;
		float deltaMouseOpenSpeed = lastMouseOpenSpeed - mouseOpenSpeed;
		
		//real-time expression

        resultMouseOpenDis = (openSize + (mouseOpenSpeed * 0.5f + deltaMouseOpenSpeed * 0.25f)) * 3.0f;

		lastMouseOpenSize = openSize;
		lastMouseOpenSpeed = mouseOpenSpeed;
		
		// Capped at 100 above only; the stored resultMouseOpenDis keeps the uncapped value, which
		// GetMousePoutSize and CorrectFace read.
		return  (resultMouseOpenDis > 100.0f) ? 100.0f : resultMouseOpenDis;
	}
	
	private float initMosuePoutSize;
	private float lastMousePoutDis;
	private float mousePoutSpeed;
	private float lastMousePoutSpeed;
    private float resultMousePout;
	public  float GetMousePoutSize()
	{
		// Compares against the last scaled yaw from GetYaw; returning here leaves the pout history
		// and speeds untouched.
		if (Mathf.Abs(yaw) >55) {
			return 0;
		}
		// Positive when the measured lip gap shrinks below its baseline, floored at 0.
		float mousePoutSize = initMosuePoutSize - GetMousePoutDistance();
		if(mousePoutSize < 0) 
			mousePoutSize = 0;
		
		mousePoutSize = WindowFilter(mousePoutSize, history_mousePout);
		mousePoutSpeed = lastMousePoutDis  - mousePoutSize;
		float deltaMousePoutSpeed = lastMousePoutSpeed - mousePoutSpeed;
		
		Debug.Log("pout:  " + mousePoutSize);
		// Reads the last GetMouseOpenSize result. With the mouth wide open, speed carries more
		// weight and the overall gain is 4; otherwise the gain is 9 and the speed terms are small.
		if (resultMouseOpenDis > 60) {
			resultMousePout = (mousePoutSize + mousePoutSpeed * 0.3f + deltaMousePoutSpeed * 0.09f) * 4.0f;
		}else {
			resultMousePout = (mousePoutSize + mousePoutSpeed * 0.05f + deltaMousePoutSpeed * 0.0025f) * 9.0f;
		}
        
		lastMousePoutDis = mousePoutSize;
		lastMousePoutSpeed = mousePoutSpeed;
        if (resultMousePout > 100.0f)
        {
            resultMousePout = 100.0f;
        }
        else if (resultMousePout < 0.0f)
        {
            resultMousePout = 0.0f;
        }
        return resultMousePout;
	}
	private float rightMouseGrinDis;
	private float lastRightMouseGrinDis=10;
	private float rightMouseGrinSpeed;
	private float lastRightMouseGrinSpeed;
    private float resultRightMouseGrin;

	public float GetRightMouseGrin()//左右咧嘴
	{
        if (pitcth < -50)
        {
            return 0;
        }
        // Right-side grin: the baseline distance minus the current one, floored at 0. No window
        // filter is applied; smoothing comes from FloatUpate below.
        rightMouseGrinDis = initRightMouseGrinDis - GetMouseGrinDistance_R() < 0 ? 0 : initRightMouseGrinDis - GetMouseGrinDistance_R();
        // lastRightMouseGrinDis starts at 10, so the first call sees a speed of 10 minus the
        // measured value.
        rightMouseGrinSpeed = lastRightMouseGrinDis - rightMouseGrinDis;
        
        float deltaRightMouseGrinSpeed = lastRightMouseGrinSpeed - rightMouseGrinSpeed;
        
        float resultGrinDis = (rightMouseGrinDis + rightMouseGrinSpeed * 0.1f + deltaRightMouseGrinSpeed * 0.01f) * 6.0f;
        lastRightMouseGrinDis = rightMouseGrinDis;
        lastRightMouseGrinSpeed = rightMouseGrinSpeed;
        
        // Eases toward the new target by deltaTime × 7 of the gap; for example, 0 toward 50 with
        // deltaTime 0.02 moves to 7.
        resultRightMouseGrin = FloatUpate(resultRightMouseGrin, resultGrinDis, 7);
        
        return (resultRightMouseGrin > 100.0f) ? 100.0f : resultRightMouseGrin;
	}
	
	

    private float resultLeftMouseGrin;
	private float leftMouseGrinDis;
	private float lastLeftMouseGrinDis = 10;
	private float leftMouseGrinSpeed;
	private float lastLeftMouseGrinSpeed;
	public float GetLeftMouseGrin()//左咧嘴
	{
        if (pitcth<-50)
        {
            return 0;
        }
		// Same method as the right side, using points 81 and 96.
		leftMouseGrinDis = initLeftMouseGrinDis - GetMouseGrinDistance_L() < 0 ? 0 : initLeftMouseGrinDis - GetMouseGrinDistance_L();
		leftMouseGrinSpeed = lastLeftMouseGrinDis - leftMouseGrinDis;
		
		float deltaLeftMouseGrinSpeed = lastLeftMouseGrinSpeed - leftMouseGrinSpeed;
		
		float resultGrinDis = (leftMouseGrinDis + leftMouseGrinSpeed * 0.1f + deltaLeftMouseGrinSpeed * 0.01f) * 6.0f;
		lastLeftMouseGrinDis = leftMouseGrinDis;
		lastLeftMouseGrinSpeed = leftMouseGrinSpeed;

        
        resultLeftMouseGrin = FloatUpate(resultLeftMouseGrin, resultGrinDis, 7);
        
		return  (resultLeftMouseGrin> 100.0f) ? 100.0f : resultLeftMouseGrin;
		
	}
	
	private float resultMouseLipSize;
	private float mouseLipSpeed;
	private float lastMouseLipSpeed;
	private float lastMouseLipSize;
	private float deltaMouseLipSpeed;
	
	public float GetMouseLipSize()
	{
        if (pitcth < -55)
        {
            return 0;
        }
		// Mean of three vertical lip distances minus the baseline, put through a 6-slot window.
		float mouseLipSize = GetMouseLipDictance() - initMouseLipSize;
		
		mouseLipSize = WindowFilter(mouseLipSize, history_mouselip);
		mouseLipSpeed = lastMouseLipSize - mouseLipSize;
		deltaMouseLipSpeed = lastMouseLipSpeed - mouseLipSpeed;
		
		resultMouseLipSize = (mouseLipSize + mouseLipSpeed * 0.05f + deltaMouseLipSpeed * 0.0025f) * 10f;
		lastMouseLipSpeed = mouseLipSpeed;
		lastMouseLipSize = mouseLipSize;
		
		if(resultMouseLipSize > 100.0f)
		{
			resultMouseLipSize = 100.0f;
		}
		else if(resultMouseLipSize < 0.0f)
		{
			resultMouseLipSize = 0.0f;
		}

		// Clamped to 0..100 and then truncated; for example, 57.8 is returned as 57.
		return (int)resultMouseLipSize;
	}

	private float sizeEyelip_l;
	private float sizeEyelip_r;
	private float baseEyelip_L;
	private float baseEyelip_R;
    private int eyelipCount_L = 0;
    private int eyelipCount_R = 0;
    public void CalEyeLip()
    {
        // 小视角 梯形 两边向量夹角
        // 头顶标准线 与 左右眼轮廓线
        float l_value = 180 - GetVectAngle(standardPoints[39] - standardPoints[42], standardPoints[45] - standardPoints[42]);
        float r_value = 180 - GetVectAngle(standardPoints[51] - standardPoints[54], standardPoints[57] - standardPoints[54]);
        Debug.Log("L:" + (int)l_value + "   ,R:" + (int)r_value + "  ,l-r:" + Mathf.Abs((int)r_value - (int)l_value));
        // When both values are at most 12, both outputs become 100. This returns before the window
        // filters, so their histories skip this frame.
        if (l_value <= 12 && r_value <= 12)
        {
            sizeEyelip_l = 100;
            sizeEyelip_r = 100;
            eyelipCount_L = 0;
            eyelipCount_R = 0;
            return;
        }
        l_value=WindowFilter(l_value, history_eyelipL);
        r_value=WindowFilter(r_value, history_eyelipR);
        // 左右眨眼

        // 解决两眼数值差距较大时，眨启动时的比例同一问题
        if (Mathf.Abs(r_value - l_value) > 10f)
        {
            if (r_value > l_value)
            {
                sizeEyelip_l = 0;
                sizeEyelip_r = 100;
            }
            else
            {
                sizeEyelip_l = 100;
                sizeEyelip_r = 0;
            }

            return;
        }
        else
        {
            sizeEyelip_l = 0;
            sizeEyelip_r = 0;
            return;
        }
    }

    /// <summary>
    /// Returns what the last CalEyeLip call stored, so CalEyeLip must run first.
    /// </summary>
    public float GetEyelip_L()
    {
        return sizeEyelip_l;
    }
    public float GetEyelip_R()
    {
        return sizeEyelip_r;
    }
	
	private float[] history_eyebrowL = new float[10];
	private float[] history_eyebrowR = new float[10];
	private float eyeBrowL;
	private float eyeBrowR;
	
	public float GetEyeBrow_L()
	{
		float rtEyeBrowL = GetEyeBrowDistance_L() - baseEyeBrow_L;
		// The filtered value is kept in eyeBrowL for GetEyeBrowDown. A dead zone of 4 applies,
		// then a gain of 13; for example, 8 gives (8 - 4) × 13 = 52, capped at 100.
		eyeBrowL = WindowFilter(rtEyeBrowL, history_eyebrowL);
		if(eyeBrowL > 4.0f)
		{
			rtEyeBrowL = (eyeBrowL - 4.0f) * 13.0f;
		}
		else {
			rtEyeBrowL = 0.0f;
		}

		if(rtEyeBrowL > 100) rtEyeBrowL = 100;
		return rtEyeBrowL;
	}
	public float GetEyeBrow_R()
	{
		float rtEyeBrowR = GetEyeBrowDistance_R() - baseEyeBrow_R;

		eyeBrowR = WindowFilter(rtEyeBrowR, history_eyebrowR);
		if(eyeBrowR > 4.0f)
		{
			rtEyeBrowR = (eyeBrowR - 4.0f) * 13.0f;
		}
		else {
			rtEyeBrowR = 0.0f;
		}

		if(rtEyeBrowR > 100) rtEyeBrowR = 100;
		return rtEyeBrowR;		
	}
	
	public float GetEyeBrowDown()
	{
		// Uses the filtered values left by GetEyeBrow_L and GetEyeBrow_R, so those must run first.
		// For example, both at -8 give 16 and then (16 - 10) × 10 = 60.
		float browDown = -(eyeBrowL + eyeBrowR);
		if(browDown > 10)
		{
			browDown = (browDown - 10.0f) / 10.0f * 100.0f;
		}
		else browDown = 0;
		
		if(browDown > 100) browDown = 100;
		return browDown;
	}

	/// <summary>
	/// Exponential-style easing that moves a fraction deltaTime × speed of the remaining gap each
	/// call; a fraction of 1 or more jumps to or past the target.
	/// </summary>
	private static float FloatUpate(float currentValue, float targetValue,float speed)
	{
		float tmp = targetValue - currentValue;
		currentValue = currentValue + tmp * Time.deltaTime * speed;
		return currentValue;
	}
	
    // 窗口滤波器(滤波有延迟的过程)
    protected void BufferValue(float value, float[] history, ref float[] minMaxMedian, float offValue = 0)
    {
        int k = history.Length;
        for (int i = 1; i < k; ++i)
        {
            history[i - 1] = history[i];          //shift values in history
        }

        history[k - 1] = value;               //assign new value to tail end of history

        float min = 1000, max = -1000, ave = 0;
        for(int i = 0; i < k; i++)
        {
            ave += history[i];
            if(history[i] < min)
            {
                min = history[i];
            }
            if(history[i] > max)
            {
                max = history[i];
            }
        }



        // 计算均值后单元历史数据
        if(offValue != 0)
        {
            float ub = minMaxMedian[2] + offValue;
            float lb = minMaxMedian[2] - offValue;
            minMaxMedian[0] = min < lb ? lb : min;
            minMaxMedian[1] = max > ub ? ub : max;
        }
        else
        {
            minMaxMedian[0] = min;
            minMaxMedian[1] = max;
        }
        minMaxMedian[2] = ave / k;
    }

    /// <summary>
    /// Moves Percent toward targetPercent at speed units per second and snaps to the target when it
    /// would overshoot; a speed of 0 returns Percent unchanged.
    /// </summary>
    private float UpdatePercent(float Percent, float targetPercent, float speed)
    {
        if (speed != 0)
        {
            if (Percent < targetPercent)
            {
                Percent += speed * Time.deltaTime;
                if (Percent >= targetPercent)
                {
                    Percent = targetPercent;
                    speed = 0;
                }
            }
            else
            {
                Percent -= speed * Time.deltaTime;
                if (Percent <= targetPercent)
                {
                    Percent = targetPercent;
                    speed = 0;
                }
            }
        }

        return Percent;
    }


	private float initRoll;

	private float initPitch;

    //向量夹角
    private float GetVectAngle(Vector2 vect1, Vector2 vect2)
    {
        Vector2 nvect1 = vect1.normalized;
        Vector2 nvect2 = vect2.normalized;
        float fmag1 = nvect1.magnitude;
        // A zero input vector normalizes to zero length, and 0 is returned in that case.
        if (fmag1 == 0)
        {
            return 0;
        }
        float fmag2 = nvect2.magnitude;
        if (fmag2 == 0)
        {
            return 0;
        }
        float fsum = Vector2.Dot(nvect1, nvect2) / (fmag1 * fmag2);
        // Clamps rounding error outside -1..1 before Acos, then converts radians to degrees.
        if (fsum > 1)
        {
            return 0;
        }
        else if (fsum < -1)
        {
            return 180;
        }
        else
        {
            return Mathf.Acos(fsum) / Mathf.PI * 180;
        }
    }


	/// <summary>
	/// Divides by 30 for yaw and roll and by 25 for pitch, converts to percent and clamps to ±100;
	/// for example, yaw 45 gives 150 and then 100. Any other key yields 0.
	/// </summary>
	private float HeadRotateRate(string key,float value)
    {
        float ret = 0;
        if (key == "yaw")
        {
            ret = value / 30f;
        }
        else if (key == "pitch")
        {
            ret = value / 25.0f;
        }
        else if (key == "roll")
        {
            ret = value / 30.0f;
        }
        ret = ret * 100;
		if(ret > 100)
		{
			ret = 100;
		}
		else if(ret < -100)
		{
			ret = -100;
		}
		return ret;
    }
	
	private float GetDistance(Vector2 pos1, Vector2 pos2) {
		return Vector2.Distance (pos1, pos2);
	}

    /// <summary>
    /// Set true by InitData and cleared by the first matching Get call after it.
    /// </summary>
    bool boolPitch;
    bool boolRoll;
    bool boolYaw;


    /// <summary>
    /// Moving average over the array length; the history starts at zeros, so the output ramps up.
    /// For example, a first value of 8 in a 4-slot window returns 2. The array is updated in place,
    /// so each signal needs its own history.
    /// </summary>
    protected float WindowFilter(float value, float[] history)
	{
		int k = history.Length;
		for(int i = 1; i < k; i ++)
		{
			history[i - 1] = history[i];          //shift values in history
		}
		
		history[k - 1] = value;               //assign new value to tail end of history
		
		float sum = 0;
		for(int i = 0; i < k; i ++)
		{
			sum = sum + history[i] / k;               //compute mean
		}
		
		return sum;
	}
}
