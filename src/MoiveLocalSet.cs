/*
 * Empty Unity component; its Start and Update hooks run but do nothing.
 */
using UnityEngine;

public class MoiveLocalSet : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
