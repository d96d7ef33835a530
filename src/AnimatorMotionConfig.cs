/*
 * Keeps animation motion entries (icon, Animator file, motion name) in a table keyed by ID, filled
 * from AnimatorMotionConfig.txt. ReadInfo only queues the file with LoadModelAsset. The table
 * fills when the callback receives the text, which ReadTable.Get splits into JSON entries.
 * GetParam and GetParamAll never load anything themselves, so calls made before the callback runs
 * see an empty table and get null or an empty array.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class AnimatorMotionConfig
{
    public int ID;	//	自增
    public string iconName;//icon图标
    public string animatorName;//Animator文件名称
    public string motionName;	//	motion 名称
}
public class AnimatorMotionConfigDictionary : Singleton<AnimatorMotionConfigDictionary>
{
    private Dictionary<int, AnimatorMotionConfig> Table = new Dictionary<int, AnimatorMotionConfig>();
    private static bool isInit = false;

    public static void ReadInfo()
    {
        LoadModelAsset.Instance.AddLoadText(Application.streamingAssetsPath + "/table/AnimatorMotionConfig.txt", CallBackAnimatorMotionConfig);
    }

    private static void CallBackAnimatorMotionConfig(string content)
    {
        // If this callback runs again, rows already in the table are skipped by AddParam.
        Singleton<AnimatorMotionConfigDictionary>.Instance.InitDictionary(ReadTable.Get(content));
    }

    public static AnimatorMotionConfig GetParam(int key)
    {
        if (!isInit)
        {
            isInit = true;
        }
        return Singleton<AnimatorMotionConfigDictionary>.Instance._GetParam(key);
    }

    private void InitDictionary(string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            AnimatorMotionConfig temp = JsonUtility.FromJson<AnimatorMotionConfig>(values[i]);
            AddParam(temp.ID, temp);
        }
    }
    /// <summary>
    /// Repeated IDs are dropped without any log, and the first entry is kept.
    /// </summary>
    private void AddParam(int key, AnimatorMotionConfig value)
    {
        if (Table.ContainsKey(key))
        {
        }
        else
        {
            Table.Add(key, value);
        }
    }
    private AnimatorMotionConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        else
        {
            // Unknown IDs return null silently, unlike the other tables, so callers must check for
            // null.
            return null;
        }
    }
    private AnimatorMotionConfig[] _GetParamAll()
    {

        AnimatorMotionConfig[] dic = new AnimatorMotionConfig[Table.Count];
        int i = 0;
        foreach (KeyValuePair<int, AnimatorMotionConfig> item in Table)
        {
            dic[i] = item.Value;
            i++;
        }
        return dic;
    }

    public static AnimatorMotionConfig[] GetParamAll()
    {
        if (!isInit)
        {
            isInit = true;
        }
        return Singleton<AnimatorMotionConfigDictionary>.Instance._GetParamAll();
    }
}
