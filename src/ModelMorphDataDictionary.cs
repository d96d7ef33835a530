/*
 * Keeps ModelMorphData records keyed by ID in a singleton dictionary. ReadInfo queues the table
 * text file under streamingAssets for loading through LoadModelAsset. CallBackModelMorphData
 * splits the content with ReadTable.Get and parses each entry as JSON into the table. Lookups made
 * before that callback runs find nothing, and unknown keys return null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;


public class ModelMorphDataDictionary : Singleton<ModelMorphDataDictionary>
{

    private Dictionary<int, ModelMorphData> Table = new Dictionary<int, ModelMorphData>();

    /// <summary>
    /// Only set on the first lookup; loading is driven by ReadInfo alone.
    /// </summary>
    private static bool isInit=false;

    public static void ReadInfo()
    {
        SingletonWithMonBehaviour<LoadModelAsset>.Instance.AddLoadText(Application.streamingAssetsPath + "/table/ModelMorphData.txt", CallBackModelMorphData);
    }


    private static void CallBackModelMorphData(string content)
    {
        Singleton<ModelMorphDataDictionary>.Instance.InitDictionary(ReadTable.Get(content));
    }

    public static ModelMorphData GetParam(int key)
    {
        if (!isInit)
        {
            isInit = true;
        }
        return Singleton<ModelMorphDataDictionary>.Instance._GetParam(key);
    }

    private void InitDictionary(string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            ModelMorphData pos = JsonUtility.FromJson<ModelMorphData>(values[i]);
            // A later record whose ID is already present is ignored, so the first one wins.
            AddParam(pos.ID, pos);
        }
    }

    private void AddParam(int key, ModelMorphData value)
    {
        if (Table.ContainsKey(key))
        {
            return;
        }
        Table.Add(key, value);
    }

    private ModelMorphData _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {

            return Table[key];
        }
        return null;
    }

    private ModelMorphData[] _GetParamAll()
    {
        // Array order follows dictionary enumeration, not ID order.
        ModelMorphData[] all = new ModelMorphData[Table.Count];
        int i=0;
        foreach (KeyValuePair<int, ModelMorphData> pair in Table)
        {
            all[i] = pair.Value;
            i++;
        }
        return all;
    }

    public static ModelMorphData[] GetParamAll()
    {
        if (!isInit)
        {
            isInit = true;
        }

        return Singleton<ModelMorphDataDictionary>.Instance._GetParamAll();
    }
}
