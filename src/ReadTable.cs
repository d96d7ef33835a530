using System;
using System.Collections.Generic;
using System.Text;
using MagicFaceTrack;
using UnityEngine;

public class ReadTable
{
    private static Dictionary<string, int> bx = default;
    private static Dictionary<string, int> bz = default;
    public static string[] Get(string content)
    {
        string[] lines = content.Replace("\r", "").TrimEnd("\n"[0]).Split("\n"[0]);
        string[] types = lines[1].Split("\t"[0]);
        string[] names = lines[2].Split("\t"[0]);


        string[] Jsons = new string[lines.Length - 3];
        long size = lines.Length;
        for (int i = 3; i < size; i++)
        {
            string[] values = lines[i].Split("\t"[0]);
            Jsons[i - 3] = ReadTable.AppendJson(types, names, values);
        }
        Debug.Log("  === Read Jsons: " +Jsons.Length);
        return Jsons;
    }
    public static string[] Read(string path)
    {
        Debug.Log("  === Read path: " + path);
        Debug.Log("  ===000 Read path: " + path);
        // Resources.Load returns null when nothing exists at the path, in which case reading
        // readFile.text throws.
        UnityEngine.TextAsset readFile = (UnityEngine.TextAsset)UnityEngine.Resources.Load(path);

        string[] lines = readFile.text.Replace("\r", "").TrimEnd("\n"[0]).Split("\n"[0]);
        Debug.Log("  === readText[1]: " + lines[1]);
        string[] types = lines[1].Split("\t"[0]);
        Debug.Log("  === readText[2]: " + lines[2]);
        string[] names = lines[2].Split("\t"[0]);
        Debug.Log("  === 00000: ");
        string[] Jsons = new string[lines.Length - 3];
        Debug.Log("  === Jsons: " + Jsons.Length);
        for (int i = 3; i < lines.Length; i++)
        {
            string[] values = lines[i].Split("\t"[0]);
            Jsons[i - 3] = ReadTable.AppendJson(types, names, values);
        }
        Debug.Log("  === Read Jsons: "+Jsons.Length);
        return Jsons;
    }

    /// <summary>
    /// Columns are walked by the names array, so types and values need at least as many entries.
    /// The first column opens the object with "{" and later columns are prefixed with ",". String
    /// values are quoted, int and float values are copied unquoted, and columns of any other type
    /// are dropped. For example, types int,string with names id,title and values 3,abc give
    /// {"id":3,"title":"abc"}.
    /// </summary>
    public static string AppendJson(string[] types, string[] names, string[] values)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < names.Length; i++)
        {
            string type = types[i];
            if (i > 0)
            {
                if (type == "string")
                {
                    stringBuilder.Append(",\"" + names[i] + "\":\"" + values[i] + "\"");
                }
                else if (type == "string\r")
                {
                    // Cuts both the name and the value at the first carriage return.
                    stringBuilder.Append(",\"" + names[i].Split("\r"[0])[0] + "\":\"" + values[i].Split("\r"[0])[0] + "\"");
                }
                else if (type == "int")
                {
                    stringBuilder.Append(",\"" + names[i] + "\":" + values[i] + "");
                }
                else if (type == "float")
                {
                    stringBuilder.Append(",\"" + names[i] + "\":" + values[i] + "");
                }
            }
            else
            {
                if (type == "string")
                {
                    stringBuilder.Append("{\"" + names[i] + "\":\"" + values[i] + "\"");
                }
                else if (type == "int")
                {
                    stringBuilder.Append("{\"" + names[i] + "\":" + values[i] + "");
                }
                else if (type == "float")
                {
                    stringBuilder.Append("{\"" + names[i] + "\":" + values[i] + "");
                }
            }
        }
        stringBuilder.Append("}");
        return stringBuilder.ToString();
    }
}
