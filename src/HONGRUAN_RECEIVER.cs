/*
 * Receives face, tongue and eye data as strings and routes them onward. ReceiveFaceData parses a
 * semicolon-separated landmark string into a 202-float array and publishes it with head angles in
 * DataCenter.Instance.pubFaceData. Once a full array has been published, sendImageFirst turns
 * true, which lets the HongRuanUnityAPI getters run. FastSend schedules repeated getTongue polling
 * through InvokeRepeating, and the JSON receivers forward tongue and double-eyeball results to
 * ControlMiddleware.
 */
using UnityEngine;
using System;

public class HONGRUAN_RECEIVER : SingletonWithMonBehaviour<HONGRUAN_RECEIVER>
{
	
	/// <summary>
	/// Only ever set to true in this class, by ReceiveFaceData.
	/// </summary>
	public static bool sendImageFirst = false;
    public static HONGRUAN_RECEIVER Instance { get { return SingletonWithMonBehaviour<HONGRUAN_RECEIVER>.mInstance; } }

    /// <summary>
    /// A repeat request for the type already set is ignored; since this starts as "3", a first
    /// FastSend("3") schedules nothing.
    /// </summary>
    private string lastType = "3";
    public void FastSend(string type)
    {
        if (type.Equals(lastType))
        {
            return;
        }
        lastType = type;

        // Cancels every Invoke on this component before rescheduling, so only one polling rate is
        // active. Type "1" polls every 0.05 s and any other type every 0.01 s.
        CancelInvoke();
        if (type.Equals("1"))
        {
            InvokeRepeating("getTongue", 0, 0.05f);
        }
        else
        {
            InvokeRepeating("getTongue", 0, 0.01f);
        }
    }

    /// <summary>
    /// Landmark indices filled by each of the first 22 entries of the input string; the rest of the
    /// 202-slot array keeps earlier values, or zero if never set.
    /// </summary>
    private int[] convertIndex = { 26, 37, 39, 42, 45, 48, 51, 54, 57, 60, 75, 77, 78, 81, 87, 88, 89, 90, 91, 93, 95, 96 };
    private float[] arcSoft = new float[202];
    private float roll;
    private float yaw;
    private float pitch;
    private void ReceiveStringParse(string receiveStr)
    {
        // Expects at least 25 entries: 22 "x,y" pairs, then roll, yaw and pitch. Yaw is stored
        // negated.
        string[] data = receiveStr.Split(';');

        Vector2[] tempPoints = new Vector2[22];

        for (int i = 0; i < 22; i++)
        {
            // Index n writes x to slot 2n and y to slot 2n+1; for example, index 26 fills slots 52
            // and 53.
            arcSoft[2 * convertIndex[i]] = float.Parse(data[i].Split(',')[0]);
            arcSoft[2 * convertIndex[i] + 1] = float.Parse(data[i].Split(',')[1]);
        }

        roll = float.Parse(data[22]);
        yaw = -float.Parse(data[23]);
        pitch = float.Parse(data[24]);
    }

    // pc2506 数据接收
    public void ReceiveFaceData(string json)
    {
        Debug.Log("==接收到的数据为：" + json);
        if (json != null && json.Length != 0)
        {
            ReceiveStringParse(json);
        }

        if (json == null || json.Length == 0)
        {
            DataCenter.Instance.pubFaceData = new FaceDataModel();
            // Empty input publishes a new model whose points array is empty, so sendImageFirst is
            // not set by this call.
            DataCenter.Instance.pubFaceData.points = new float[0];
        }
        else
        {
            try
            {
                // Publishes the arcSoft array itself, so later parses change pubFaceData.points in
                // place.
                DataCenter.Instance.pubFaceData.points = arcSoft;
                DataCenter.Instance.pubFaceData.roll = roll;
                DataCenter.Instance.pubFaceData.yaw = yaw;
                DataCenter.Instance.pubFaceData.pitch = pitch;
                Debug.Log("===: " + roll + " , " + yaw + " , " + pitch);
            }
            catch (Exception e)
            {
                Debug.Log("==异常：" + e.Message);
            }
        }
		if (DataCenter.Instance.pubFaceData.points!= null && DataCenter.Instance.pubFaceData.points.Length == 202)
		{
			sendImageFirst = true;
		}
    }

    // 舌头数据
    public void ReceiverTongue(string json)
    {
        TongueDataModel tongueModel = new TongueDataModel();
        if (json == null || json.Length == 0)
        {
            return;
        }
        try
        {
            // If parsing fails, the default model with tongueState 0 is still forwarded below.
            tongueModel = JsonUtility.FromJson<TongueDataModel>(json);
        }
        catch (Exception e)
        {
            Debug.Log("异常：" + e.Message);
        }
        if (ControlMiddleware.Instance != null)
        {
            ControlMiddleware.Instance.ControlShetou(tongueModel);
        }
    }
    // 眨眼数据
    public void ReceiverEyeOpenData(string json)
    {
        EyeOpenDataModel eyeModel = new EyeOpenDataModel();
        if (json == null || json.Length == 0)
        {
            return;
        }
        try
        {
            eyeModel = JsonUtility.FromJson<EyeOpenDataModel>(json);
        }
        catch (Exception e)
        {
            Debug.Log("异常：" + e.Message);
        }
    }

    // 转眼球数据
    public void ReceiverEyeBallData(string json)
    {
        EyeBallDataModel eyeBallModel = new EyeBallDataModel();
        if (json == null || json.Length == 0)
        {
            return;
        }
        try
        {
            eyeBallModel = JsonUtility.FromJson<EyeBallDataModel>(json);
        }
        catch (Exception e)
        {
            Debug.Log("异常：" + e.Message);
        }
    }

    // 双眼转眼球数据
    public void ReceiverDoubleEyeBallData(string json)
    {
        DoubleEyeBallDataModel dEyeBallModel = new DoubleEyeBallDataModel();
        if (json != null && json.Length != 0)
        {
            try
            {
                dEyeBallModel = JsonUtility.FromJson<DoubleEyeBallDataModel>(json);
            }
            catch (Exception e)
            {
                Debug.Log("异常：" + e.Message);
            }
        }
        // Empty or unparsable input still forwards a model with every offset at 0.
        if (ControlMiddleware.Instance != null)
        {
            ControlMiddleware.Instance.ControlEyePos(dEyeBallModel);
        }
    }

    /// <summary>
    /// Called by name through InvokeRepeating, so renaming it breaks FastSend's polling.
    /// </summary>
    public void getTongue()
    {
        HongRuanUnityAPI.GetTongue();
    }
    public void getEyeOpen()
    {
        HongRuanUnityAPI.GetEyeopenData();
    }
    public void getEyeBall()
    {
        HongRuanUnityAPI.GetEyeballData();
    }
	// stop InvokeRepeating
	public void StopInvoke()
	{
		CancelInvoke();
	}
}
