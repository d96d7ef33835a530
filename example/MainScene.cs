// The app's main scene, built in code (engine scenes are not written), shared by the start and the tests.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PeldaLin;
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
    // Objects are made inactive, filled in, then activated in scene order, so that each Awake sees
    // its fields set as the scene file would have set them.
    static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        // Setting the object inactive before AddComponent attaches every component without Awake
        // or OnEnable; both come only when the object is activated.
        go.SetActive(false);
        // A child made here is itself inactive, so activating its parent later still leaves it
        // asleep until its own SetActive(true).
        if (parent != null) go.transform.SetParent(parent);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// server and port reach only the BroadCast component; all other objects are the same for
    /// server and client.
    /// </summary>
    public static void Build(bool server, int port)
    {
        var camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 1, -10);

        var canvas = Make("Canvas", null, typeof(CanvasScaler));
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        var faceWnd = Make("FaceWnd", canvas.transform, typeof(RawImage));
        var rig = Make("Rig", canvas.transform, typeof(RawImage));
        var loading = Make("Loading", canvas.transform, typeof(RawImage), typeof(UILoading));
        var list = Make("CharacterList", canvas.transform, typeof(UICharacterScrollView));
        var content = Make("Content", list.transform);
        var button = Make("CharacterButton", null, typeof(Button));
        // The child is activated while the button is still inactive, so no Awake reaches it yet;
        // both wake together on the next line, before Player.Prefab is given the button.
        Make("RawImage", button.transform, typeof(RawImage)).SetActive(true);
        button.SetActive(true);
        var scrollView = list.GetComponent<UICharacterScrollView>();
        scrollView.content = content.transform;
        scrollView.buttonCharacterPrefab = Player.Prefab(button);
        var fpsText = Make("FPSText", canvas.transform, typeof(Text));
        // The canvas is still inactive, so these calls only set activeSelf; Awake and OnEnable for
        // all of them come when the canvas is activated below, in child order: faceWnd, rig,
        // loading, list, content, fpsText.
        foreach (var go in new[] { faceWnd, rig, loading, content, list, fpsText }) go.SetActive(true);

        var main = Make("PGC_MAIN", null, typeof(PGC_MAIN));
        main.GetComponent<PGC_MAIN>().faceWnd = faceWnd.GetComponent<RawImage>();
        // Camera first, then the whole canvas tree, then PGC_MAIN, so PGC_MAIN's Awake runs after
        // every UI object under the canvas is awake.
        foreach (var go in new[] { camera, canvas, main }) go.SetActive(true);

        // The canvas is active by now, but Make keeps Title inactive until its LocalizationText
        // fields are set; it becomes the canvas's last child.
        var title = Make("Title", canvas.transform, typeof(Text), typeof(LocalizationText));
        var titleText = title.GetComponent<LocalizationText>();
        titleText.stringId = "title";
        titleText.fontSizeConfig = new List<TextFontSettings> { new TextFontSettings { languageID = "zh", fontSize = 40, offsetPos = new Vector2(0, -20) } };
        title.SetActive(true);

        var suanfa = Make("SuanfaManager", null, typeof(SuanfaManager));
        suanfa.GetComponent<SuanfaManager>().rig = rig.GetComponent<RawImage>();
        var loader = Make("LoadModelAsset", null, typeof(LoadModelAsset));
        loader.GetComponent<LoadModelAsset>().loading = loading;

        var rpc = Make("RpcObject", null, typeof(NetworkView), typeof(RPCManager));
        // RpcObject wakes here, before BroadCast exists, and only then is passed to Player.Prefab.
        rpc.SetActive(true);
        var broadcast = Make("BroadCast", null, typeof(BroadCast));
        var bc = broadcast.GetComponent<BroadCast>();
        bc.IsServer = server;
        bc.port = port;
        bc.RpcObject = Player.Prefab(rpc);

        var fps = Make("FPS", null, typeof(FPS));
        fps.GetComponent<FPS>().fpsText = fpsText.GetComponent<Text>();
        foreach (var go in new[] { suanfa, loader, broadcast, fps }) go.SetActive(true);
    }

    [DllImport("native-lib", EntryPoint = "facetrack_replay")]
    static extern int ReplayPoints(string path);
    [DllImport("__Internal", EntryPoint = "facetrack_replay")]
    static extern int ReplayMessages(string path);

    /// <summary>Has the tracking SDK stand-in replay a recording (both of its libraries).</summary>
    public static void Replay(string path)
    {
        // The int each call returns is dropped; the path goes on as given, and Program makes it
        // absolute first.
        ReplayPoints(path);
        ReplayMessages(path);
    }
}
