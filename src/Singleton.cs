/*
 * Instance gives each type T one shared object, held in a nested class's static readonly field.
 * Reference types are created with Activator.CreateInstance, while value types get default(T).
 */
using System;

/// <summary>
/// 通用类-单例
/// </summary>
public class Singleton<T> where T : new()
{
    /// <summary>
    /// 定义单例
    /// </summary>
    public static T Instance
    {
        get
        {
            return SingletonCreator.instance;
        }
    }
    public Singleton() { }
    /// <summary>
    /// 创建实例
    /// </summary>
    class SingletonCreator
    {
        internal static readonly T instance = (default(T) == null) ? (T)Activator.CreateInstance(typeof(T)) : default(T);
    }
}
