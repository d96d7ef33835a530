/*
 * Loads tracking settings from Resources/table/AlgorithmConfig.txt into a table keyed by ID,
 * parsing each string that ReadTable.Read returns as one JSON object. The first call to GetParam
 * or GetParamAll reads and parses the whole file, and later calls only look up the cached table. A
 * missing ID logs an error and returns null; a repeated ID keeps the first row and logs the
 * others.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class AlgorithmConfig
{
    public int ID;	//	自增
    public int fps;	//	帧率低
    public float resolution;	//	分辨率 480p:0.6d 720p:0.8d 1080p:1d
    public string faceWnd;	//	脸框参数	
}
public class AlgorithmConfigDictionary : Singleton<AlgorithmConfigDictionary>
{
    private Dictionary<int, AlgorithmConfig> Table = new Dictionary<int, AlgorithmConfig>();
    /// <summary>
    /// This static flag is shared by both public methods, so whichever runs first does the only
    /// load.
    /// </summary>
    private static bool isInit = false;

    public static AlgorithmConfig GetParam(int key)
    {
        if (!isInit)
        {
            Singleton<AlgorithmConfigDictionary>.Instance.InitDictionary(ReadTable.Read("table/AlgorithmConfig"));
            isInit = true;
        }
        return Singleton<AlgorithmConfigDictionary>.Instance._GetParam(key);
    }

    private void InitDictionary(string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            // Each entry needs an ID field, because JsonUtility leaves a missing ID at 0; two such
            // rows both get key 0, and the second is rejected as a duplicate.
            AlgorithmConfig temp = JsonUtility.FromJson<AlgorithmConfig>(values[i]);
            AddParam(temp.ID, temp);
        }
    }
    private void AddParam(int key, AlgorithmConfig value)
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
    private AlgorithmConfig _GetParam(int key)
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
    private AlgorithmConfig[] _GetParamAll()
    {

        // Entries come out in dictionary enumeration order, which is not guaranteed to follow ID
        // or file order.
        AlgorithmConfig[] dic = new AlgorithmConfig[Table.Count];
        int i = 0;
        foreach (KeyValuePair<int, AlgorithmConfig> item in Table)
        {
            dic[i] = item.Value;
            i++;
        }
        return dic;
    }

    public static AlgorithmConfig[] GetParamAll()
    {
        if (!isInit)
        {
            Singleton<AlgorithmConfigDictionary>.Instance.InitDictionary(ReadTable.Read("table/AlgorithmConfig"));
            isInit = true;
        }
        return Singleton<AlgorithmConfigDictionary>.Instance._GetParamAll();
    }
}
