/*
 * Reassigns each material on this object's MeshRenderers and SkinnedMeshRenderers, children
 * included, to the shader that Shader.Find returns for that material's own shader name. This runs
 * once in Start. The names are collected into a list parallel to the materials, so index i of
 * shaders belongs to thisMaterial[i].
 */
using UnityEngine;
using System.Collections.Generic;

public class FixedShader : MonoBehaviour {

	List<Material> thisMaterial ;
	List<string> shaders;

	void Start () {
		thisMaterial = new List<Material>(6);
		shaders = new List<string>(6);
		MeshRenderer[] objs = GetComponentsInChildren<MeshRenderer>();
		int n = objs.Length;
		for (int i = 0; i< n; ++i)
		{
			// Reading materials gives this renderer its own material instances, so the shader swap
			// below does not touch shared material assets.
			int num = objs[i].materials.Length;
			for (int j = 0; j < num; ++j)
			{
				Material mat = objs[i].materials[j];
				thisMaterial.Add(mat);
				shaders.Add(mat.shader.name);
			}
		}
		SkinnedMeshRenderer[] objs2 = GetComponentsInChildren<SkinnedMeshRenderer>();
		n = objs2.Length;
		for (int i = 0; i< n; ++i)
		{
			int num = objs2[i].materials.Length;
			for (int j = 0; j < num; ++j)
			{

				Material mat = objs2[i].materials[j];
				thisMaterial.Add(mat);
				shaders.Add(mat.shader.name);
			}
		}
		for (int i = 0; i < thisMaterial.Count; ++i) 
		{
			thisMaterial[i].shader = Shader.Find(shaders[i]);
		}
	}
}
