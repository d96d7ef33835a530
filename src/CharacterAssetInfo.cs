/*
 * Stores per-character asset data (display names, image, asset bundle file, scale, position and
 * angle strings) in a table keyed by ID, filled from CharacterAssetInfo.txt. ReadInfo hands the
 * path to LoadModelAsset, and the callback parses each entry from ReadTable.Get as JSON. Lookups
 * never trigger loading, so they return null or an empty array until that callback has run.
 * Duplicate IDs keep the first row and log an error; unknown IDs log an error and return null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class CharacterAssetInfo
{
    public int ID;	//	自增
    public string avatarName;//人物名称
    public string nickName; //人物的昵称，显示使用
    public string imageName;//图片名称
    public string abName;//资产包文件名
    public float scale;	//	比例
    /// <summary>
    /// Position and angle stay raw strings; nothing here parses them into vectors.
    /// </summary>
    public string postion;//人物要现实的位置
    public string angle;//人物的角度：代码写死Y轴朝向。
}

public class CharacterAssetInfoDictionary : Singleton<CharacterAssetInfoDictionary>
{
    private Dictionary<int, CharacterAssetInfo> Table = new Dictionary<int, CharacterAssetInfo>();
    private static bool isInit = false;

    public static void ReadInfo()
    {
        LoadModelAsset.Instance.AddLoadText(Application.streamingAssetsPath + "/table/CharacterAssetInfo.txt", CallBackCharacterAssetInfo);
    }

    private static void CallBackCharacterAssetInfo(string content)
    {
        Singleton<CharacterAssetInfoDictionary>.Instance.InitDictionary(ReadTable.Get(content));
    }

    public static CharacterAssetInfo GetParam(int key)
    {
        if (!isInit)
        {
            isInit = true;
        }
        return Singleton<CharacterAssetInfoDictionary>.Instance._GetParam(key);
    }

    private void InitDictionary(string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            // JsonUtility fills fields by matching names, so a key absent from the text leaves
            // that field at its default.
            CharacterAssetInfo temp = JsonUtility.FromJson<CharacterAssetInfo>(values[i]);
            AddParam(temp.ID, temp);
        }
    }
    private void AddParam(int key, CharacterAssetInfo value)
    {
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
        }
        else
        {
            Table.Add(key, value);
        }
    }
    private CharacterAssetInfo _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        else
        {
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }
    private CharacterAssetInfo[] _GetParamAll()
    {

        // The array length equals the entry count, so an unloaded table yields an empty array
        // rather than null.
        CharacterAssetInfo[] dic = new CharacterAssetInfo[Table.Count];
        int i = 0;
        foreach (KeyValuePair<int, CharacterAssetInfo> item in Table)
        {
            dic[i] = item.Value;
            i++;
        }
        return dic;
    }

    public static CharacterAssetInfo[] GetParamAll()
    {
        if (!isInit)
        {
            isInit = true;
        }
        return Singleton<CharacterAssetInfoDictionary>.Instance._GetParamAll();
    }
}
