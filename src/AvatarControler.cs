using UnityEngine;

public class AvatarControler : MonoBehaviour {

	private CharacterFaceAnimatorCtl characterFace;

	// Use this for initialization
	void Start () {
		characterFace = this.gameObject.GetComponent<CharacterFaceAnimatorCtl> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (characterFace != null) {
			characterFace.ControlFace (Singleton<DataCenter>.Instance.pubControlDatasBean);
			characterFace.ControlShetou (Singleton<DataCenter>.Instance.pubControlDatasBean);
		}
	}
}
