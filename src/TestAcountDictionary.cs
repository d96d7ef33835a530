/*
 * Keeps TestAcount records, an ID plus a string, keyed by ID and loaded lazily. The first GetParam
 * or GetParamAll reads table/TestAcount through ReadTable.Read, parses each entry as JSON and
 * fills the singleton dictionary. Later calls only look up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;


[System.Serializable]
public class TestAcount
{
    public int ID;
    public string testAcount;
}

public class TestAcountDictionary : Singleton<TestAcountDictionary>
{

    private Dictionary<int, TestAcount> Table = new Dictionary<int, TestAcount>();

    /// <summary>
    /// Static flag shared by both entry points; once set after a completed load, it prevents
    /// reloading.
    /// </summary>
    private static bool isInit=false;

    public static TestAcount GetParam(int key)
    {
        if (!isInit)
        {
            Singleton<TestAcountDictionary>.Instance.InitDictionary(ReadTable.Read("table/TestAcount"));
            isInit = true;
        }
        return Singleton<TestAcountDictionary>.Instance._GetParam(key);
    }

    private void InitDictionary(string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            TestAcount pos = JsonUtility.FromJson<TestAcount>(values[i]);
            // Duplicate IDs keep the first record.
            AddParam(pos.ID, pos);
        }
    }

    private void AddParam(int key, TestAcount value)
    {
        if (Table.ContainsKey(key))
        {
            return;
        }
        Table.Add(key, value);
    }

    private TestAcount _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {

            return Table[key];
        }
        // Unknown keys return null rather than throwing.
        return null;
    }

    private TestAcount[] _GetParamAll()
    {
        // Array order follows dictionary enumeration, not ID order.
        TestAcount[] all = new TestAcount[Table.Count];
        int i=0;
        foreach (KeyValuePair<int, TestAcount> pair in Table)
        {
            all[i] = pair.Value;
            i++;
        }
        return all;
    }

    public static TestAcount[] GetParamAll()
    {
        if (!isInit)
        {
            Singleton<TestAcountDictionary>.Instance.InitDictionary(ReadTable.Read("table/TestAcount"));
            isInit = true;
        }

        return Singleton<TestAcountDictionary>.Instance._GetParamAll();
    }
}
