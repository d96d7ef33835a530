/*
 * Static helpers that push JSON strings for face, tongue, eye-open and eyeball data to the other
 * peers as RPCs through ClientStart.Instance.nt. Each helper skips the call while nt is null and
 * swallows any exception, so a send that fails is silently dropped. SendBean is an empty
 * serializable class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
//为了解决网络问题多写了一层客户端消息发送模块
public class ClientSender : MonoBehaviour
{

    public static void sendFaceData(string json)
    {
        try
        {
            if (ClientStart.Instance.nt != null)
            {
                // The first RPC argument names the remote method and must match a receiver method
                // on the other side exactly; RPCMode.Others sends to every peer except this one.
                ClientStart.Instance.nt.RPC("receiveFaceData", RPCMode.Others, json);
            }
        }
        catch
        {
        }

    }

    public static void sendTongueData(string json)
    {
        try
        {
            if (ClientStart.Instance.nt != null)
            {
                ClientStart.Instance.nt.RPC("receiveTongueData", RPCMode.Others, json);
            }
        }
        catch
        {
        }
    }

    public static void sendEyeOpenData(string json)
    {
        try
        {
            if (ClientStart.Instance.nt != null)
            {
                ClientStart.Instance.nt.RPC("receiveEyeOpenData", RPCMode.Others, json);
            }
        }
        catch
        {
        }
    }

    public static void sendEyeBallData(string json)
    {
        try
        {
            if (ClientStart.Instance.nt != null)
            {
                ClientStart.Instance.nt.RPC("receiveEyeBallData", RPCMode.Others, json);
            }
        }
        catch
        {
        }
    }
}
[Serializable]
public class SendBean
{
}
