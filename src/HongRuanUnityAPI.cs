/*
 * Wraps native face-processing functions imported from the app's own binary through "__Internal".
 * _setImage runs only after DataCenter._initState is set. The getters also wait for
 * HONGRUAN_RECEIVER.sendImageFirst, so nothing is requested before a full landmark frame has
 * arrived. _initFaceProcess and _setTongueArgument call through unconditionally.
 */
using UnityEngine;
using System.Runtime.InteropServices;


    public class HongRuanUnityAPI  {

        /// <summary>
        /// 初始化
        /// </summary>
        [DllImport("__Internal", EntryPoint = "initFaceProcess")]
        private static extern int initFaceProcess();
        public static int _initFaceProcess()
        {
            // Returns the native function's int unchanged.
            return initFaceProcess();
        }

        /// <summary>
        /// 将需要识别的图片传入
        /// </summary>
        [DllImport("__Internal", EntryPoint = "SetImage")]
        private static extern void SetImage(byte[] bts, int w, int h);
        /// <summary>
        /// Does nothing while DataCenter._initState is false, so images passed before
        /// initialization are dropped.
        /// </summary>
        public static void _setImage(byte[] bts, int w, int h)
        {
            if (DataCenter._initState)
            {
                SetImage(bts, w, h);
            }
        }

        /// <summary>
        /// 设置舌头识别参数
        /// </summary>
        [DllImport("__Internal", EntryPoint = "setTongueArgument")]
        private static extern void setTongueArgument(int avs, float delta);
        public static void _setTongueArgument(int a, float b)
        {
                setTongueArgument(a,b);
        }

        /// <summary>
        /// 获取舌头数据
        /// </summary>
        [DllImport("__Internal", EntryPoint = "getTongue")]
        private static extern void getTongue();
        /// <summary>
        /// The native getters return nothing here.
        /// </summary>
        public static void GetTongue()
        {
            if (DataCenter._initState && HONGRUAN_RECEIVER.sendImageFirst)
            {
                getTongue();
            }
        }

        /// <summary>
        /// 获取眨眼数据
        /// </summary>
        [DllImport("__Internal", EntryPoint = "getEyeOpenData")]
        private static extern void getEyeOpenData();
        public static void GetEyeopenData()
        {
            if (DataCenter._initState && HONGRUAN_RECEIVER.sendImageFirst)
            {
                getEyeOpenData();
            }
        }

        /// <summary>
        /// 获取转眼球数据
        /// </summary>
        [DllImport("__Internal", EntryPoint = "getEyeBallData")]
        private static extern void getEyeBallData();
        public static void GetEyeballData()
        {
            if (DataCenter._initState && HONGRUAN_RECEIVER.sendImageFirst)
            {
                getEyeBallData();
            }
        }

        /// <summary>
        /// 获取双眼转眼球数据
        /// </summary>
        [DllImport("__Internal", EntryPoint = "getDoubleEyeBallData2")]
        private static extern void getDoubleEyeBallData2();
        public static void GetDoubleEyeBallData()
        {
            if (DataCenter._initState && HONGRUAN_RECEIVER.sendImageFirst)
            {
                getDoubleEyeBallData2();
            }
        }
}
