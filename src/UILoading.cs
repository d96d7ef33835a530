/*
 * Plays a 17-frame loading animation by setting the RawImage texture to the next frame on every
 * Update. Frames are loaded from Resources with the path suffixes 00 to 16, so the speed follows
 * the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour
{
	RawImage image;
	int index;
	Texture[] _uiloadings;
	string path = "loading_UI/loding200";
	void OnEnable ()
	{
		index = 0;
	}

	void Start ()
	{
		image = GetComponent<RawImage> ();
		_uiloadings = new Texture[17];
		for (int i = 0; i < _uiloadings.Length; i++)
		{
			_uiloadings [i] = (Texture)Resources.Load (path + i.ToString ("00"));
		}
		// Start hides the object after loading the frames; OnEnable resets index, so each showing
		// starts at the first frame.
		gameObject.SetActive (false);
	}

	void Update ()
	{
		if (image != null)
		{
			if (index > _uiloadings.Length - 1)
			{
				index = 0;
			}
			image.texture = _uiloadings [index];
			++index;
		}
	}
}
