/*
 * Opens a device camera into a WebCamTexture after asking for webcam permission, keeps it playing,
 * and saves a render of the main camera as a PNG. openWebCanDevice starts the callCamera
 * coroutine, which creates and plays the texture, polls it every 0.1 s through CheckCamera, and
 * after 0.5 s calls WhenCameraOK. WhenCameraOK sets cameraOpenState and fires the static
 * openCameraCALLBACK. The webTex getter hides the texture until that flag is set, and
 * stopWebCanDevice stops and drops it. Pause and focus events replay the texture when the app
 * comes back.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


//摄像头管理脚本
public class CameraManager : SingletonWithMonBehaviour<CameraManager>
{
    //摄像头自定义委托壳子
	public delegate void myDelegate();
    //摄像头自定义的委托
    public static myDelegate openCameraCALLBACK;

    //摄像头支行状态
	public bool cameraOpenState=false;
    //摄像头应该
	WebCamTexture _webTex;
    //摄像头支行携程
	IEnumerator opencameraIE;
    //唯一实例对象
	public static CameraManager Instance
	{
		get
		{
			return mInstance;
		}
		set
		{
			mInstance=value;
		}
	}

    //摄像头应该
	public WebCamTexture webTex
	{
		get
		{
			// Returns null until WhenCameraOK has run, so readers see nothing for the first 0.5 s
			// even though the texture is already playing.
			if (!cameraOpenState || _webTex == null)
			{
				return null;
			}
			else
			{
				return _webTex;
			}
		}
		set
		{
			_webTex=value;
		}
	}

    
    //打开设备摄像头
	IEnumerator callCamera (Vector2 screenSize,int cameraIndex)
	{
        //请求摄像头许可
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

        //判断是否得到摄像头使用权限
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {

            WebCamDevice[] devices = WebCamTexture.devices;
            // An index past the end of the device list ends the coroutine without creating a
            // texture, so cameraOpenState stays false and the callback never fires.
            if (cameraIndex >= devices.Length)
            {
                Debug.LogErrorFormat("No camera at index {0}", cameraIndex);
                yield break;
            }

            string deviceName = devices[cameraIndex].name;

            int width;
            int height;
            if (screenSize.x == 750)
            {
                height = 1000;
                width = 750;
            }
            else
            {
                height = 1000;
                width = 750; //竖屏，反了
            }
            // The 750 by 1000 size and 30 fps are requested values; the device may deliver a
            // different resolution.
            _webTex = new WebCamTexture(deviceName, width, height, 30);
           
            _webTex.Play();
            InvokeRepeating("CheckCamera", 0f, 0.1f);  //每0.1s检查一次

            Invoke("WhenCameraOK", 0.5f);//0.5s后回调
        }

	}
    
    //开启WebCan摄像头
	public void openWebCanDevice(Vector2 screenSize,int cameraIndex)
	{
		if (!cameraOpenState)
		{
			opencameraIE = callCamera(screenSize,cameraIndex);
			StartCoroutine (opencameraIE);
		}

	}
    
    //摄像头作用成功后回调
	public void WhenCameraOK(){
        
		// This is the only place the open flag is set, so webTex, CheckCamera and stopWebCanDevice
		// all stay inactive until this timed call runs.
		cameraOpenState = true;
		 
		 openCameraCALLBACK();//检测到摄像头信号点击UI上的calliboration按钮
       
	}

    //关闭WebCan摄像头
	public void stopWebCanDevice()
	{
		if(cameraOpenState){
			// Stopping the coroutine here has no effect on the CheckCamera repeat, which keeps
			// running but finds webTex null once the flag is cleared.
			StopCoroutine (opencameraIE);
			if (_webTex != null)
			{
				_webTex.Stop ();
				_webTex = null;
			}
			cameraOpenState = false;
		}
	}
    //摄像头截图标签
	bool canShot = true;
    
    //摄像头拍屏
	public void ShotScreen()
	{
		if (canShot)
			StartCoroutine(ScreenShot_getpx());
	}
	IEnumerator ScreenShot_getpx()
	{
		// canShot stays false until the file is written, so a second ShotScreen call in the
		// meantime is ignored.
		canShot = false;
		// Waiting for the end of the frame lets the current frame finish rendering before the
		// pixels are read.
		yield return new WaitForEndOfFrame();
		RenderTexture render = new RenderTexture(Screen.width, Screen.height, 16);
		Texture2D t2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB565, false);
		Camera.main.targetTexture = render;

		RenderTexture.active = render;
		Camera.main.Render();
		t2d.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		t2d.Apply();
		byte[] bytes = t2d.EncodeToPNG();
		// Reset the camera and delete the rendertexture attached to the camera.
		Camera.main.targetTexture = null;
		RenderTexture.active =  null; // added to avoid errors 
		// Every capture writes to the same file name under persistentDataPath, so each shot
		// replaces the previous one.
		string path = System.IO.Path.Combine(Application.persistentDataPath + System.IO.Path.AltDirectorySeparatorChar, "123_thumb.png");
		Debug.Log(path);
		System.IO.File.WriteAllBytes(path, bytes);
		canShot = true;
		Resources.UnloadUnusedAssets (); 
	}


    /// <summary>
    /// Runs every 0.1 s; because webTex is null before WhenCameraOK, it only calls Play again once
    /// the camera is marked open and a frame brings no new image.
    /// </summary>
    void CheckCamera()
    { 
        //如果摄像头没有生效
		if(webTex!=null&&!webTex.didUpdateThisFrame){
			_webTex.Play ();
		}
	}

	bool isLose = false;
	/// <summary>
	/// isLose is set by a pause and cleared only when focus returns and a texture exists, so the
	/// replay waits until both are true.
	/// </summary>
	void OnApplicationFocus(bool focuState)
	{
        //如果摄像头存在且  摄像头没有播放
		if (focuState && isLose)
		{
			if (_webTex != null)
			{
				_webTex.Play();
				isLose = false;
			}
		}
	}
	void OnApplicationPause(bool pauseState)
	{
		if (pauseState)
		{
			Debug.Log("pause");
			isLose = true;
		}
	}

}
