// Stand-in for the MegaFiers asset (MegaMorph and the types that ControlType.cs names), compiled
// with the game scripts as Unity would. A morph holds named channels whose Percent moves toward the
// value that SetPercent asks for, at the speed it gives, as frames pass. Nothing is deformed.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class MegaMorphChannel
{
    public string name;
    public float Percent;
    public float target;
    public float speed;
}

public class MegaMorph : MonoBehaviour
{
    public List<MegaMorphChannel> chanBank = new List<MegaMorphChannel>();

    [JsonProperty("channels")]
    string[] channels
    {
        set { chanBank = new List<MegaMorphChannel>(); foreach (var n in value) chanBank.Add(new MegaMorphChannel { name = n }); }
    }

    public string[] GetChannelNames() => chanBank.ConvertAll(c => c.name).ToArray();

    public MegaMorphChannel GetChannel(string name) => chanBank.Find(c => c.name == name);

    public void SetPercent(int index, float value, float speed)
    {
        chanBank[index].target = value;
        chanBank[index].speed = speed;
    }

    void Update()
    {
        foreach (var c in chanBank)
        {
            if (c.speed == 0) continue;
            float step = c.speed * Time.deltaTime;
            c.Percent = Math.Abs(c.target - c.Percent) <= step ? c.target : c.Percent + Math.Sign(c.target - c.Percent) * step;
            if (c.Percent == c.target) c.speed = 0;
        }
    }
}

public class MegaBox3 { }

public class MegaModifiers { }
