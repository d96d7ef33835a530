/*
 * Fills a scroll view with one button per character. After a one-second wait it reads all
 * character info and loads each preview PNG in turn from inside the application package through a
 * jar:file URL. For each image that loads, it instantiates the button prefab under content and
 * attaches a UICharacterBtn filled from that character's info.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UICharacterScrollView : MonoBehaviour {


	public Transform content;
	public GameObject buttonCharacterPrefab;
	CharacterAssetInfo[] characterAssetInfos;

	string path;
	void Start () {
		// On Android, dataPath is the package file, so the "!/assets/" suffix addresses files
		// stored inside it.
		path = Application.dataPath + "!/assets/avatarImage/";
		StartCoroutine(LoadCharacterImage());
	}
	
	IEnumerator LoadCharacterImage(){
		yield return new WaitForSeconds(1f);
		characterAssetInfos = CharacterAssetInfoDictionary.GetParamAll();
		for (int i = 0; i < characterAssetInfos.Length; i++)
		{
			string imagePath = path + characterAssetInfos[i].imageName + ".png";
            Debug.Log ("====imagePath:" + imagePath);
			WWW www = new WWW("jar:file:///" + imagePath);
			// Images load one at a time, so buttons appear in the order of the info array.
			yield return www;
			
			// A failed image skips that character, so it gets no button.
			if(www.error == null)
			{
				SetCharacterUIView(www.texture, characterAssetInfos[i]);
			}
			else
			{
				Debug.LogErrorFormat("路径错误：{0}", www.error);
			}

			
			www.Dispose();
		}
	}

	void SetCharacterUIView(Texture rawImage, CharacterAssetInfo cAinfo){
		GameObject button = Instantiate(buttonCharacterPrefab, content);
		button.transform.localScale = Vector3.one;
		UICharacterBtn btn = button.AddComponent<UICharacterBtn>();
		btn.ID = cAinfo.ID;
		btn.abName = cAinfo.abName;
		btn.scale = cAinfo.scale;
		btn.postion = cAinfo.postion;
		btn.angle = cAinfo.angle;
		Debug.Log("-------=====8****" + cAinfo.angle);
		button.name = cAinfo.abName;
		// The prefab must have a direct child named RawImage; Find returns null otherwise.
		button.transform.Find("RawImage").GetComponent<RawImage>().texture = rawImage;
	}
}
