/*
 * Serializable face record holding points as one string, plus mouth, eyebrow and eye measurements
 * and head angles.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FaceDataModel_ANDROID
{
    public string points;
    public float mouthSize;
    public float pitch;
    public float roll;
    public float yaw;
    public float rightEyeBrow;
    public float leftEyeBrow;
    public float leftEyeDistance;
    public float rightEyeDistance;


}
