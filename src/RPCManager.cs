/*
 * Receives four kinds of face-tracking data as JSON strings through legacy Unity RPC calls and
 * forwards each one unchanged to the receiver singleton's matching method.
 */
using UnityEngine;
public class RPCManager : MonoBehaviour
{
    public NetworkView nt;
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        nt = gameObject.GetComponent<NetworkView>();
    }

    [RPC]
    void receiveFaceData(string json)
    {
        // Only face data drops an empty string; the other three forward whatever arrives.
        if (json == string.Empty) return;
        HONGRUAN_RECEIVER.Instance.ReceiveFaceData(json);
    }
    [RPC]
    void receiveTongueData(string json)
    {
        HONGRUAN_RECEIVER.Instance.ReceiverTongue(json);
    }
    [RPC]
    void receiveEyeOpenData(string json)
    {
        HONGRUAN_RECEIVER.Instance.ReceiverEyeOpenData(json);
    }
    [RPC]
    void receiveEyeBallData(string json)
    {
        HONGRUAN_RECEIVER.Instance.ReceiverDoubleEyeBallData(json);
    }
    void OnDestroy()
    {
    }
}
