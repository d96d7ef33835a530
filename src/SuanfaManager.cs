/*
 * Opens the webcam through CameraManager, initializes the native face process, and then pushes
 * camera frames to it. init() registers OpenCameraBack as the camera-opened callback, sets
 * DataCenter._initState from the init result and enables openSend; the callback sets canSend and
 * shows the texture on rig. Update sends one frame when openSend is on and canSend, a texture and
 * a successful init are all present, then clears canSend, so another frame goes only after
 * something sets canSend again.
 */
using UnityEngine;
using UnityEngine.UI;


public class SuanfaManager : SingletonWithMonBehaviour<SuanfaManager> {
	// Use this for initialization
	void Start () {
        imageWH = new Vector2(640,480);
        Invoke("Init", 0.2f);
	}

    private void Init()
    {
        if (GameObject.Find("Canvas"))
        {
            CanvasScaler canvasSclaer = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
            canvasScalerX = canvasSclaer.referenceResolution.x;
            canvasScalerY = canvasSclaer.referenceResolution.y;
            // Scales a 300×400 reference-unit window to pixels; with a 1080×1920 reference on a
            // 1080×1920 screen this gives 300×400, and scaleFaceWindow becomes 300/1080 ≈ 0.28.
            screenWidthFaceWindow = (300 / canvasScalerX) * Screen.width;
            screenHeigtFaceWindow = (400 / canvasScalerY) * Screen.height;
            scaleFaceWindow = screenWidthFaceWindow / Screen.width;
        }
    }

    public bool canSend = false;
    public bool openSend = false;
    public RawImage rig;
    public float lastSendTime = 0;

    //相机图像大小
    public Vector2 imageWH = Vector2.zero;
    private int fpsCount = 0;
    //客户端需要的fps
    private int needFps = 1;
    //服务器经过的帧数
    int passFps = 1;

    //相关显示角比例
    float canvasScalerX = 1080;
    float canvasScalerY = 1920;
    float screenWidthFaceWindow = 208;
    float screenHeigtFaceWindow = 278;
    float scaleFaceWindow = 0.27f;
    // Update is called once per frame
    void Update () {
        // passFps is only ever set to 1 and needFps is 1, so this check passes every frame.
        if(openSend &&passFps>=needFps)
        {
            passFps = 1;
            if (canSend && CameraManager.Instance.webTex != null && DataCenter._initState)
            {
                canSend = false;
                sendImage();
            }
        }
    }

    public static SuanfaManager Instance
    {
        get
        {
            return mInstance;
        }
        set
        {
            mInstance = value;
        }
    }

    public void init()
    {
        //打开相机
        try
        {
            CameraManager.openCameraCALLBACK = new CameraManager.myDelegate(OpenCameraBack);
            // Passes 0 on the Windows player and 1 on other platforms, along with a 750×1000
            // request.
            int state = 1;
            if (Application.platform == RuntimePlatform.WindowsPlayer)
                state = 0;
            CameraManager.Instance.openWebCanDevice(new Vector2(750, 1000), state);
        }
        catch
        {
            print("相机启动失败");
        }
        //初始化算法
        try
        {
            // A return of 1 counts as success; any other value or an exception leaves _initState
            // as it was.
            int state = HongRuanUnityAPI._initFaceProcess();
            if (state == 1)
            {
                DataCenter._initState = true;
                print("初始化成功");
            }
            else
                print("初始化失败");
        }
        catch
        {
            print("初始化失败");
        }
        // Set even when the camera or init failed; Update still waits for canSend and _initState.
        openSend = true;
    }
    public void sendImage()
    {
        if (CameraManager.Instance.webTex == null || DataCenter._initState==false)
            return;

        try
        {
            HongRuanUnityAPI._setImage(staticTools.Color32ArrayToByteArray(CameraManager.Instance.webTex.GetPixels32()), CameraManager.Instance.webTex.width, CameraManager.Instance.webTex.height);
            fpsCount++;
        }
        catch
        {
            print("传输失败");
        }
    }

    public void OpenCameraBack()
    {
        print("相机启动成功");

        imageWH = new Vector2(CameraManager.Instance.webTex.width, CameraManager.Instance.webTex.height);
        canSend = true;
        if (rig != null)
        {
            rig.texture = CameraManager.Instance.webTex;
        }
    }
}
