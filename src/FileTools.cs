/*
 * Small path helpers returning the parent folder of the user's desktop, the process working
 * directory (also written to the error log), and the file-name part of a path.
 */
using System.IO;
using System;
using UnityEngine;

public class FileTools
{
    /// <summary>
    /// 获得桌面目录的上级目录
    /// </summary>
    /// <returns></returns>
    public static string ParentPath(string path)
    {
           DirectoryInfo directroy = new DirectoryInfo(
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        return directroy.Parent.FullName;
    }

    public static string GetProgramPath()
    {
        Debug.LogError(Environment.CurrentDirectory);
        return Environment.CurrentDirectory;
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }
}
