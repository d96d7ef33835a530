/*
 * Head pose plus flat landmark coordinates, with x at 2i and y at 2i+1.
 */
using UnityEngine;

[System.Serializable]
public class FaceDataModel
{
    public float[] points;
    public float roll;
    public float pitch;
    public float yaw;
}
