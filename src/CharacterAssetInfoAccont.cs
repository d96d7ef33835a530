/*
 * Plain holder of string fields, each null until something assigns it.
 */
using UnityEngine;
using LitJson;

public class CharacterAssetInfoAccont {

	public string id = null;
	public string time = null;
	public string name = null;
	public string cover = null;
	public string source = null;
	public string privacy = null;
}
