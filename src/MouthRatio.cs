/*
 * Serializable models that HONGRUAN_RECEIVER parses with JsonUtility. It maps public fields by
 * name, so field names must match the JSON keys exactly.
 */
using UnityEngine;

[System.Serializable]
public class TongueDataModel
{
    public int tongueState;
}

[System.Serializable]
public class EyeOpenDataModel
{
    public float leftEyeState;
    public float leftEyeProb;
    public float rightEyeProb;
    public float rightEyeState;
}

[System.Serializable]
public class EyeBallDataModel
{
    public float eyeBallDistanceX;
    public float eyeBallDistanceY;
}

[System.Serializable]
public class DoubleEyeBallDataModel
{
    public float leftEyeBallDistanceX;
    public float leftEyeBallDistanceY;
    public float rightEyeBallDistanceX;
    public float rightEyeBallDistanceY;
}
