/*
 * Shared holders that producers write into and other code reads. _initState gates the native calls
 * in HongRuanUnityAPI.
 */
using UnityEngine;

public class DataCenter : Singleton<DataCenter>
{
    /// <summary>
    /// 对外公布数据对象,调用方把数据写进之后传输 FaceDataModel
    /// </summary>
    public ControlDatasBean pubControlDatasBean = new ControlDatasBean();
    /// <summary>
    /// Replaced with a fresh model by HONGRUAN_RECEIVER when empty input arrives.
    /// </summary>
    public FaceDataModel pubFaceData = new FaceDataModel();

    public static bool _initState = false;
}
