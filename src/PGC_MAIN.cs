/*
 * Startup script: Awake initialises localization, hides and releases the face debug image, and
 * reads the HONGRUAN_RECEIVER and ControlMiddleware instances; Start then calls
 * SuanfaManager.Instance.init.
 */
using UnityEngine;
using UnityEngine.UI;

public class PGC_MAIN : MonoBehaviour {

	public RawImage faceWnd;	//面部数据图像上的 调试对象
	private Button faceWnd_btn;

	public static PGC_MAIN    Instance;
	void Awake(){
		PeldaLin.Localization.Instance.Init();
		Instance = this;

        //显示面部图像线条
		faceWnd.gameObject.SetActive (false);
		// With the field nulled, the Update branch that shows the camera texture does nothing
		// unless faceWnd is set again.
		faceWnd = null;
		
        //先执行构造函数，挂载后面的脚本
		HONGRUAN_RECEIVER.Instance.GetInstanceID();
		ControlMiddleware.Instance.GetInstanceID();
	}

	// Use this for initialization
	void Start () {
		SuanfaManager.Instance.init();
	}
	
	// Update is called once per frame
	void Update () {

		//显示面部图像线条
		if (faceWnd != null) {
			faceWnd.texture = CameraManager.Instance.webTex;
		}

	}
		

	void CorrectFaceData(){
		if (Singleton<ControlFaceModel1>.Instance.isHaveFace) {
			Singleton<ControlFaceModel1>.Instance.InitData ();
		}
	}
}
