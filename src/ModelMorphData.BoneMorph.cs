/*
 * Adds four public fields to the partial ModelMorphData class, with no logic.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// 骨骼形变相关数据
/// </summary>
public partial class ModelMorphData
{
    public int Gender;
    public string Name;
    public int Morph;
    public int Bone;
}
