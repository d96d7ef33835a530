/*
 * Helpers for Localization: loading an asset by its Assets/Resources/... path, and decoding the
 * JSON of a language pack into Hashtable (objects), ArrayList (arrays) and plain values.
 */
using System.Collections;
using UnityEngine;
using LitJson;

namespace PeldaLin
{
    public class LocalizationUtils
    {
        /// <summary>
        /// "Assets/Resources/Text/a.txt" loads through Resources.Load("Text/a").
        /// </summary>
        public static Object LoadFromResource(string path)
        {
            // In the summary's example "Resources/" is found at 7, so the cut starts at 17 and
            // leaves "Text/a.txt"; a path without "Resources/" gets -1 from IndexOf and is cut
            // from index 9.
            string resourcePath = path.Substring(path.IndexOf("Resources/") + "Resources/".Length);
            // The last dot anywhere is taken, so "Text/v1.2/a" with no extension becomes
            // "Text/v1".
            int dot = resourcePath.LastIndexOf('.');
            if (dot >= 0)
            {
                resourcePath = resourcePath.Substring(0, dot);
            }
            return Resources.Load(resourcePath);
        }

        public static object jsonDecode(string json)
        {
            return ToValue(JsonMapper.ToObject(json));
        }

        private static object ToValue(JsonData data)
        {
            // Both a null data and a JsonType not listed below, such as None, come out as null.
            if (data == null)
            {
                return null;
            }
            switch (data.GetJsonType())
            {
                case JsonType.Object:
                    Hashtable table = new Hashtable();
                    // Hashtable keeps no key order, so the pack's key order is lost in the result.
                    foreach (string key in data.Keys)
                    {
                        table[key] = ToValue(data[key]);
                    }
                    return table;
                case JsonType.Array:
                    ArrayList list = new ArrayList();
                    for (int i = 0; i < data.Count; i++)
                    {
                        list.Add(ToValue(data[i]));
                    }
                    return list;
                case JsonType.String:
                    return (string)data;
                // Each number keeps the kind LitJson gave it, so callers must unbox by that kind:
                // an int entry unboxes to int, not to long or double.
                case JsonType.Int:
                    return (int)data;
                case JsonType.Long:
                    return (long)data;
                case JsonType.Double:
                    return (double)data;
                case JsonType.Boolean:
                    return (bool)data;
                default:
                    return null;
            }
        }
    }
}
