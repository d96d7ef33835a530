/*
 * Holds process-wide static state: a string-keyed table of arbitrary values, and a cache of model
 * records read from a per-account text file. The account name comes from the "UserAccount" entry
 * of that table, so it must be stored with AddGlobalParams before the file helpers run.
 * ReadLocalCharacterModeInfo fills local_characterModelInfoDic, which CheckLoacelAssetTime then
 * queries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.IO;

public class GlobalVariables
{
    private static Dictionary<string, object> GlobalParams = new Dictionary<string, object>();
   
    /// <summary>
    /// Inserts or overwrites, so the last value stored under a key wins.
    /// </summary>
    public static void AddGlobalParams(string key, object value)
    {
        if (GlobalParams.ContainsKey(key))
        {
            GlobalParams[key] = value;
        }
        else
        {
            GlobalParams.Add(key, value);
        }
    }

    public static bool ContainGlobalParams(string key)
    {
        return GlobalParams.ContainsKey(key);
    }

    /// <summary>
    /// A missing key and a stored null both give null; use ContainGlobalParams to tell them apart.
    /// </summary>
    public static object GetGlobalParams(string key)
    {
        if (GlobalParams.ContainsKey(key))
        {
            return GlobalParams[key];
        }
        return null;
    }

	public static bool GetHaveCloth(GameObject avatarObj)
	{
		// Searches this object and its descendants; inactive ones are skipped by this overload.
		var clothes =avatarObj.GetComponentsInChildren<Cloth> ();
		if (clothes.Length > 0)
			return true;

		return false;
	}

    public static void WriteFileContent(string path,string contentTxt)
    {
        string userAcount = GlobalVariables.GetGlobalParams("UserAccount") as string;
        if (userAcount == string.Empty)
            return;

        // The file is path/account.txt, and FileMode.Create replaces any existing content.
        path = path + "/" + userAcount + ".txt";
         using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            using (StreamWriter sw = new StreamWriter(fs) )
            {
                sw.Write(contentTxt);
                sw.Dispose();
            }
            fs.Dispose();
        }
    }

    public static string ReadFileContent(string path)
    {
        string userAcount = GlobalVariables.GetGlobalParams("UserAccount") as string;
        // Uses the same naming as WriteFileContent; null is returned when that file does not
        // exist.
        path = path + "/" + userAcount + ".txt";
        if (File.Exists(path))
        {
            string outstr = null;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sw = new StreamReader(fs))
                {
                    outstr = sw.ReadToEnd();
                    sw.Dispose();
                }
                fs.Dispose();
            }

            return outstr;
        }
        else
        {
            return null;
        }
    }

    public static Dictionary<string, CharacterAssetInfoAccont> local_characterModelInfoDic = new Dictionary<string, CharacterAssetInfoAccont>();
    public static void ReadLocalCharacterModeInfo(string path)
    {
        string textStr = ReadFileContent(path);
        if (textStr == null)
            return;
        JsonData jd = JsonMapper.ToObject(textStr);
        JsonData list = jd["entities"][0];
        // allRow says how many entries of the list to read; a blank value reads none.
        string allrow = (string.Empty + list["allRow"]).Trim();
        int allrowNum = (allrow == string.Empty) ? 0 : int.Parse(allrow);
        // Cleared only after the header is parsed, so a missing file or a failure before this
        // point leaves the previous cache in place.
        local_characterModelInfoDic.Clear();
        for (int i = 0; i < allrowNum; i++)
        {
            var data = list["list"][i];
            CharacterAssetInfoAccont pData = new CharacterAssetInfoAccont();
            // The id drops its first two characters and reads the rest as hex, stored as a decimal
            // string: "0x1A" becomes "26".
            pData.id =  Convert.ToInt32((data["id"]+string.Empty).Substring(2).ToUpper(), 16) + string.Empty;
            pData.source = data["source"]+string.Empty;
            pData.cover = data["cover"]+string.Empty;
            pData.time = data["sutime"]+string.Empty;
            pData.privacy = data["privacy"]+string.Empty;
            // Add throws on a repeated id, leaving only the entries read so far.
            local_characterModelInfoDic.Add(pData.id,pData);
        }
    }

    /// <summary>
    /// True only when a cached record for the id exists and its time string equals _time exactly.
    /// </summary>
    public static bool CheckLoacelAssetTime(string id,string _time)
    {
        if (local_characterModelInfoDic.Count == 0)
            return false;
        if (!local_characterModelInfoDic.ContainsKey(id))
            return false;
        var time = local_characterModelInfoDic[id].time;
        if (time.Equals(_time))
            return true;
        return false;
    }

    public const uint localUserID = 10000;
    public const string idleName = "RelaxState";

    public static bool isHideBtn_min = false;
}
