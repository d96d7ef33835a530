/*
 * Button that loads one character on click, passing its ID, bundle name and uniform scale to
 * LoadModelAsset, with position and angle parsed from comma-separated strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterBtn : MonoBehaviour {

	public int 		ID;
	public string 	abName;
	public float 	scale;
	public string 	postion; 
	public string 	angle;
	Button btn;


	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(OnButtonClick);
	}	


	void OnButtonClick(){
		Debug.Log ("加载：" + abName);
		LoadModelAsset.Instance.LoadAsset(ID, abName, Vector3.one * scale, GetPosition(postion), GetAngle(angle));
	}

	Vector3 GetPosition(string position){
		string[] p = position.Split(',');
		// Example: "0,-1.5,3" gives (0, -1.5, 3); the string needs at least three parts.
		return new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2]));
	}

	Vector3 GetAngle(string angle){
		// A null or literal "Null" angle falls back to (0, 180, 0).
		if(angle == "Null" || angle == null)
		{
			return new Vector3 (0, 180, 0);
		}
		string[] p = angle.Split(',');
		return new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2]));
	}
}
