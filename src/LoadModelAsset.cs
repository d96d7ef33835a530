/*
 * Loads character models from asset bundles in the avatarAB folder of StreamingAssets and keeps
 * only the latest model in the scene; it also runs queued text downloads with callbacks. LoadAsset
 * ignores a repeat of the last bundle name and starts LoadAssetAsync. LoadAssetAsync either spawns
 * from an existing pool keyed by name and id, or downloads the bundle, creates a pool from its
 * prefab and instantiates it. SetCharacterModel then adds the face, morph and shader components
 * and places the model, and DestroyLastGameobject removes the previous model. AddLoadText queues
 * path and callback pairs, and Update starts them together as one batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PeldaLin;

public class LoadModelAsset : SingletonWithMonBehaviour<LoadModelAsset>
{
	string path; 
	GameObject lastCharacterGo = null;
	public static PoolManager poolManager;
	private string lastAbName;
	public GameObject  loading;
	private bool  txtLoading = false;
	private int  txtLoadingCount = 0;
	Dictionary<string,ReadTxtDelegate> callBackFuncsDic = new Dictionary<string,ReadTxtDelegate>();
	/// <summary>
	/// Builds the PoolManager object and reads the character and morph info tables;
	/// SetCharacterModel later depends on CharacterAssetInfoDictionary.GetParam.
	/// </summary>
	void Awake(){
        // 创建并添加单件物体
		GameObject pool = new GameObject();
		poolManager = pool.AddComponent<PoolManager>();
		pool.name = "PoolManager";
		// 加载角色的信息文件   人物信息列表
		CharacterAssetInfoDictionary.ReadInfo ();
        // 加载角色变形信息   舌头变形
		ModelMorphDataDictionary.ReadInfo();
	}
	void Start(){
		 path = Application.streamingAssetsPath + "/avatarAB/";
	}

	/// <summary>
	/// 加载角色数据
	/// </summary>
	/// <param name="aid">角色id</param>
	/// <param name="abName">角色文件名称</param>
	/// <param name="scale">角色缩放大小</param>
	/// <param name="position">加载角色位置</param>
	/// <param name="angle">角度</param>
	/// <param name="spawnNew">是否有池子，有池子---默认为false</param>
	public void LoadAsset (int aid, string abName, Vector3 scale, Vector3 position, Vector3 angle, bool spawnNew = false)
	{
		// 解决了反复点击UI   panda加载  音频关闭方法一直在作用的 问题
		if (lastAbName == abName)
		{
			// A failed download clears lastAbName so the same name can be retried, but after a
			// success the same name is ignored until a different one is loaded.
			return;
		}
		else
		{
			lastAbName = abName;
		}
		// AB包加载路径
		string modelPath = path + abName + ".assetbundle";
		StartCoroutine (LoadAssetAsync (abName, modelPath, aid, scale, position, angle, spawnNew));
	}


    //加载AB包中的模型信息
	IEnumerator LoadAssetAsync (string assetName, string path, int avatarid, Vector3 scale, Vector3 position, Vector3 angle, bool spawnNew)
	{
		// 当前AB包中的模型预制体Prefab
		GameObject avatarPrefab = null;
		// 实例化克隆体
		GameObject gb = null;

		// 每个游戏资产都可以存放到单独的池子里面
		string poolID = string.Format("{0}_{1}",  assetName, avatarid);
		
		if(poolManager.HasPool(poolID))//已创建此类人物的池子
		{
			if(!spawnNew)
			{
				// The spawn position is the origin; SetCharacterModel sets the real position
				// afterwards.
				gb = poolManager.SpawnObject(poolID, Vector3.zero, Quaternion.identity);
			}
			else//创建新物体
			{
				gb = poolManager.SpawnNewObject(poolID, Vector3.one);
			}
		}
		else//未创建此类人物的池子
		{
			// For these names InitData runs only on a first load, before the download, because
			// pooled reloads skip this branch.
			if(assetName.Contains( "panda")||assetName.Contains("xiongmao"))
			{
				if(Singleton<ControlFaceModel1>.Instance.isHaveFace)
				{
					Singleton<ControlFaceModel1>.Instance.InitData();
				}
			}
			loading.SetActive (true);
			// 加载新资产
			// 指定模型路径AB包
			Debug.Log ("====model path:" + path);
			WWW www = new WWW (path);
			yield return www;

			if (!string.IsNullOrEmpty (www.error))
			{
				Debug.LogErrorFormat ("Error occurs when load: {0}", path);
				www.Dispose ();
				loading.SetActive (false);
				lastAbName = null;
				yield break;
			}
			// 预制体AB包
			AssetBundle assetBundle = www.assetBundle;
			// The prefab is looked up under the same name as the bundle.
			AssetBundleRequest assetBundleRequet = assetBundle.LoadAssetAsync (assetName, typeof (GameObject));
			yield return assetBundleRequet;
            // 根据指定的名称从AB包中得到模型预制体
			Object obj = assetBundleRequet.asset;
			// If no asset is found, gb stays null and no pool is created; the coroutine hides the
			// loading object and ends, and lastAbName keeps the name.
			if (obj == null)
			{
				Debug.LogErrorFormat ("Error occurs when load asset: {0}", assetName);
			}
			else
			{
				avatarPrefab = obj as GameObject;
				// The pool is created from the prefab, but the instance shown now comes from
				// Instantiate, not from the pool.
				poolManager.CreatePool(poolID, avatarPrefab, 1, false);
				gb = Instantiate(avatarPrefab);
			}
			// 释放AB包的内存
			assetBundle.Unload (false);
			www.Dispose ();
		}
		loading.SetActive (false);
		if (gb == null)
		{
			yield break;
		}
		// 构建一个独特的名称
		gb.name = string.Format ("{0}-{1}", assetName, gb.GetInstanceID ());
        
		// 设置人物参数
		SetCharacterModel (gb, avatarid, scale, position, angle);
        //#删除上一个人物
        DestroyLastGameobject(gb);
	}

    // 设置人物自己的参数
	void SetCharacterModel (GameObject gb, int avatarid, Vector3 scale, Vector3 position, Vector3 angle)
	{
		if (gb.activeSelf == false)
		{
			gb.SetActive (true);
		}
		Debug.Log ("========position" + position + " ," + angle);
		// 表情控制组件
		CharacterFaceAnimatorCtl cfac = gb.GetComponent<CharacterFaceAnimatorCtl> ();
		if (cfac == null)
		{
			cfac = gb.AddComponent<CharacterFaceAnimatorCtl> ();
		}

		// 人物自己数据初始化
		CharacterAssetInfo cai = CharacterAssetInfoDictionary.GetParam (avatarid);

		cfac.InitData (cai.abName);
		// This rotation is replaced at the end of the method by the rotation built from angle.
		gb.transform.localEulerAngles = new Vector3 (0, 180, 0);
		// 变形组件
		AvatarControler av = gb.GetComponent<AvatarControler> ();
		if (av == null)
		{
			av = gb.AddComponent<AvatarControler> ();
		}

		// 材质重新设置
		FixedShader fs = gb.GetComponent<FixedShader> ();
		if (fs == null)
		{
			gb.AddComponent<FixedShader> ();
		}
		//设置最终的缩放
		gb.transform.localScale = scale;
		gb.transform.position = position;
		Quaternion rotation = new Quaternion ();
		rotation.eulerAngles = angle;
		gb.transform.rotation = rotation;
	}

	//清除上个人物的模型
	void DestroyLastGameobject (GameObject gbInstantiate)
	{
		// The old model is destroyed only after the new one is set up, and the new one becomes the
		// next to remove.
		if (lastCharacterGo != null)//删除上一个人物
		{
			Destroy (lastCharacterGo);
		}
		lastCharacterGo = gbInstantiate;
	}

    /// <summary>
    /// 回调函数  字符串读取
    /// </summary>
    /// <param name="path"></param>
    /// <param name="callback"></param>
	public void AddLoadText (string path, ReadTxtDelegate callback)
	{
		if (!callBackFuncsDic.ContainsKey (path))
		{
			callBackFuncsDic.Add (path, callback);
		}
	}
	void Update ()
	{
		// A coroutine starts for every queued path at once; txtLoading blocks a new batch until
		// the counter reaches zero, so paths added meanwhile wait.
		if (callBackFuncsDic.Count > 0 && !txtLoading)
		{
			txtLoading = true;
			foreach (KeyValuePair<string,ReadTxtDelegate> pair in callBackFuncsDic)
			{
				txtLoadingCount++;
				StartCoroutine (LoadText (pair.Key, pair.Value));
			}
		}
	}
	IEnumerator LoadText (string path, ReadTxtDelegate callback)
	{
		WWW www = new WWW (path);
		yield return www;
		if (www.error == null)
		{
			if (callback != null)
			{
				callback (www.text);
			}
		}

		else
		{
			Debug.LogError (www.error);
		}
		if (callBackFuncsDic.ContainsKey (path))
		{
			callBackFuncsDic.Remove (path);
		}
		// The last coroutine of a batch to finish clears txtLoading, letting Update start any
		// paths still queued.
		if (--txtLoadingCount == 0) this.txtLoading = false;
		www.Dispose ();
	}
	/// <summary>
	/// Example: "a/b/panda.assetbundle" gives "panda".
	/// </summary>
	string GetName (string path)
	{
		string[] ways = path.Split (new char[] { '/' });
		string way = ways [ways.Length - 1];
		return way.Split (new char[] { '.' }) [0];
	}
}
