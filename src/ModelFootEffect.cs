/*
 * Tilts the object to 275 degrees on X at start, then spins it one degree per frame around its
 * local forward axis.
 */
using UnityEngine;

public class ModelFootEffect : MonoBehaviour {

    Transform myTran;
    Vector3 scale;

    // Use this for initialization
    void Start () {
        myTran = transform;
        scale = myTran.localScale;
        myTran.localEulerAngles = new Vector3(275, 0, 0);
    }
	
	// Update is called once per frame
	void Update () {
        myTran.Rotate(Vector3.forward,Space.Self);
    }
}
