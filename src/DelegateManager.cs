/*
 * Declares shared callback signatures taking a GameObject, a string, an int, a Unity Object, or
 * nothing.
 */
using UnityEngine;
using System;

public class DelegateManager
{
    public delegate void GameObjectDelegate(GameObject Assest);

    public delegate void StrDelegate(string str);

    public delegate void IntDelegate(int index);

    public delegate void ObjectDelegate(UnityEngine.Object Assest);

    public delegate void voidDelegate();
}
