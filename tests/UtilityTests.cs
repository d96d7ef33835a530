/*
 * Covers the helpers around the tracking. Tables are read on demand by key, and unknown keys log
 * and give null. Also covered: loading through LoadModelAsset, global parameters and the
 * per-account cache of character models, FaceDataAlgorithm's 68-point values and smoothing, the
 * screen shot, the FPS display, and small tools for time, files, colour bytes, distance,
 * screen-to-world and blend shapes. FaceDataAlgorithm keeps its results in static fields that each
 * UpdateData overwrites, so the test reads them after each call. RunAt paces frames against a
 * stopwatch, so FPS sees a real rate.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MagicFaceTrack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UtilityTests : SceneTest
{
    [Fact]
    public void TablesReadOnDemandAnswerByKey()
    {
        // These tables answer with no scene built.
        Assert.Equal(15, AlgorithmConfigDictionary.GetParam(2).fps);
        Assert.Equal("300,400", AlgorithmConfigDictionary.GetParamAll().Single(c => c.ID == 1).faceWnd);
        Assert.Null(AlgorithmConfigDictionary.GetParam(9));
        // An unknown key writes the key to the error output and gives null.
        Assert.Contains("不存在的key:9", log.ToString());
        Assert.Equal("tester02", TestAcountDictionary.GetParam(2).testAcount);
        Assert.Equal(2, TestAcountDictionary.GetParamAll().Length);
        Assert.Null(TestAcountDictionary.GetParam(5));
    }

    [Fact]
    public void AnimatorMotionsLoadThroughLoadModelAsset()
    {
        BuildScene();
        Player.RunFrames(3);
        // A missing file is queued like any other file; its callback must never run.
        LoadModelAsset.Instance.AddLoadText(Application.streamingAssetsPath + "/table/Missing.txt", text => Assert.Fail("no text"));
        Player.RunFrames(2);
        // The rows are there only after further frames run, because ReadInfo loads the table
        // through LoadModelAsset.
        AnimatorMotionConfigDictionary.ReadInfo();
        Player.RunFrames(2);
        Assert.Equal("Wave", AnimatorMotionConfigDictionary.GetParam(1).motionName);
        Assert.Equal(2, AnimatorMotionConfigDictionary.GetParamAll().Length);
        Assert.Null(AnimatorMotionConfigDictionary.GetParam(3));
    }

    [Fact]
    public void GlobalParamsAndTheAccountCache()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // With an empty account name, WriteFileContent writes no file.
        GlobalVariables.AddGlobalParams("UserAccount", "");
        GlobalVariables.WriteFileContent(dir, "{}");
        Assert.Empty(Directory.GetFiles(dir));
        GlobalVariables.AddGlobalParams("UserAccount", "mei");
        Assert.Equal("mei", GlobalVariables.GetGlobalParams("UserAccount"));
        Assert.False(GlobalVariables.ContainGlobalParams("nothing"));
        // Null, because no file exists yet for the account "mei".
        Assert.Null(GlobalVariables.ReadFileContent(dir));

        GlobalVariables.WriteFileContent(dir, "{\"entities\":[{\"allRow\":\"2\",\"list\":[" +
            "{\"id\":\"0x1A\",\"source\":\"a.ab\",\"cover\":\"a.png\",\"sutime\":\"100\",\"privacy\":\"0\"}," +
            "{\"id\":\"0x2\",\"source\":\"b.ab\",\"cover\":\"b.png\",\"sutime\":\"200\",\"privacy\":\"1\"}]}]}");
        // The cache file is named after the account.
        Assert.True(File.Exists(Path.Combine(dir, "mei.txt")));
        GlobalVariables.ReadLocalCharacterModeInfo(dir);

        // Entries are keyed by their id read as hexadecimal and written in decimal: 0x1A gives 26
        // and 0x2 gives 2.
        Assert.Equal(new[] { "2", "26" }, GlobalVariables.local_characterModelInfoDic.Keys.OrderBy(k => k));
        Assert.Equal("a.ab", GlobalVariables.local_characterModelInfoDic["26"].source);
        // True only when the id is cached and its sutime matches the given time.
        Assert.True(GlobalVariables.CheckLoacelAssetTime("26", "100"));
        Assert.False(GlobalVariables.CheckLoacelAssetTime("26", "200"));
        Assert.False(GlobalVariables.CheckLoacelAssetTime("3", "100"));

        var avatar = new GameObject("avatar");
        // Only Cloth counts, and one on a child object is found.
        Assert.False(GlobalVariables.GetHaveCloth(avatar));
        new GameObject("skirt", typeof(Cloth)).transform.SetParent(avatar.transform);
        Assert.True(GlobalVariables.GetHaveCloth(avatar));
    }

    [Fact]
    public void The68PointAlgorithmGivesValuesInRange()
    {
        // Places the 68 points on a 17 by 4 grid: x = 100 + 10·(i mod 17), y = 100 + 30·(i / 17).
        // At mouthOpen 0, points 65 to 67 sit exactly on 63 to 61; each unit of mouthOpen moves
        // them down.
        float[] Face(float mouthOpen, (float x, float y) rightCorner)
        {
            var p = new float[136];
            for (int i = 0; i < 68; i++) { p[2 * i] = 100 + (i % 17) * 10; p[2 * i + 1] = 100 + (i / 17) * 30; }
            foreach (int i in new[] { 65, 66, 67 }) { p[2 * i] = p[2 * (128 - i)]; p[2 * i + 1] = p[2 * (128 - i) + 1] + mouthOpen; }  // inner lips 61-63 over 67-65
            (p[108], p[109]) = rightCorner;  // point 54, (130, 190) at rest; 48 is at (240, 160), the nose wing 35 at (110, 160)
            return p;
        }
        // The same points with z = 0, as the 3D input.
        float[] To3D(float[] p) => Enumerable.Range(0, 68).SelectMany(i => new[] { p[2 * i], p[2 * i + 1], 0f }).ToArray();
        // 18 values. Each value at i mod 3 = 1 becomes 0, 4 or 8, cycling per triple (i = 1, 4, 7
        // give 0, 4, 8); the others equal their index.
        float[] eyelid = Enumerable.Range(0, 18).Select(i => (float)(i % 3 == 1 ? (i / 3 % 3) * 4 : i)).ToArray();
        float[] eyeball = Enumerable.Range(0, 84).Select(i => (float)(i % 7)).ToArray();
        // Angles are passed in radians, in the order pitch, yaw, roll.
        void Update(float mouthOpen, float yawRadians, float pitchRadians = 0.01f, float cornerX = 130, float cornerY = 190) =>
            FaceDataAlgorithm.UpdateData(Face(mouthOpen, (cornerX, cornerY)), To3D(Face(mouthOpen, (cornerX, cornerY))), eyelid, eyelid, eyeball, eyeball, new[] { pitchRadians, yawRadians, 0.01f });

        // One update runs before Init, then five neutral updates leave the mouth closed, with
        // mouseSize 0.
        Update(0, 0.01f);
        FaceDataAlgorithm.Init();
        for (int i = 0; i < 5; i++) Update(0, 0.01f);
        Assert.Equal(0, FaceDataAlgorithm.mouseSize);
        Update(20, 0.3f);
        float firstYaw = FaceDataAlgorithm.yaw;
        for (int i = 0; i < 4; i++) Update(20, 0.3f);

        // The yaw after the first 0.3 rad frame already exceeds a third of the yaw after five such
        // frames.
        Assert.True(firstYaw > FaceDataAlgorithm.yaw / 3, "the newest angle weighs most in the smoothing");
        Assert.True(FaceDataAlgorithm.mouseSize > 50);
        Assert.True(FaceDataAlgorithm.yaw > 0);
        float[] all = { FaceDataAlgorithm.pitch, FaceDataAlgorithm.yaw, FaceDataAlgorithm.roll, FaceDataAlgorithm.mouseSize, FaceDataAlgorithm.mouseShape,
            FaceDataAlgorithm.mouseGrinL, FaceDataAlgorithm.mouseGrinR, FaceDataAlgorithm.mouseLip, FaceDataAlgorithm.eyeBrowUpL, FaceDataAlgorithm.eyeBrowUpR,
            FaceDataAlgorithm.eyeBrowDown, FaceDataAlgorithm.eyeLipL, FaceDataAlgorithm.eyeLipR, FaceDataAlgorithm.eyeBallL, FaceDataAlgorithm.eyeBallR,
            FaceDataAlgorithm.eyeBallUp, FaceDataAlgorithm.eyeBallDown, FaceDataAlgorithm.sniff };
        Assert.All(all, v => Assert.InRange(v, -100, 100));

        // The strongest pout, the corners 14 closer, reads full.
        for (int i = 0; i < 12; i++) Update(0, 0.01f, cornerX: 144);
        // Twelve updates let the smoothing settle before the value is read.
        Assert.True(FaceDataAlgorithm.mouseShape > 90, "pout " + FaceDataAlgorithm.mouseShape);

        // A grin stops counting once the head is pitched below -55.
        for (int i = 0; i < 12; i++) Update(0, 0.01f, cornerX: 120, cornerY: 185);
        Assert.True(FaceDataAlgorithm.mouseGrinR > 0, "grin");
        // Six updates at pitch -0.5 rad bring the reported pitch below -55, and from then on both
        // grins read 0.
        for (int i = 0; i < 6; i++) Update(0, 0.01f, -0.5f, cornerX: 120, cornerY: 185);
        Assert.True(FaceDataAlgorithm.pitch < -55);
        Assert.Equal((0f, 0f), (FaceDataAlgorithm.mouseGrinL, FaceDataAlgorithm.mouseGrinR));
    }

    [Fact]
    public void ShotScreenWritesOnePictureOfTheScreen()
    {
        BuildScene();
        // The file is deleted first, so reading it later proves that a new file was written.
        string file = Path.Combine(Application.persistentDataPath, "123_thumb.png");
        File.Delete(file);

        CameraManager.Instance.ShotScreen();
        // Two calls in one frame still write a single file and log its name once.
        CameraManager.Instance.ShotScreen();
        Player.RunFrames(1);

        byte[] png = File.ReadAllBytes(file);
        // The first four bytes must be the PNG signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // Width and height are the big-endian integers at bytes 16 to 19 and 20 to 23 of the PNG
        // header: a picture of 1080 by 1920.
        Assert.Equal((1080, 1920), (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]));
        Assert.Single(log.ToString().Split('\n'), l => l.EndsWith("123_thumb.png"));
    }

    /// <summary>
    /// Runs fps·seconds frames, spinning until each frame's start time of frame/fps; for example,
    /// 80 fps for 1.2 s gives 96 frames over about 1.2 s.
    /// </summary>
    static void RunAt(float fps, float seconds)
    {
        var clock = Stopwatch.StartNew();
        for (int frame = 0; frame < fps * seconds; frame++)
        {
            while (clock.Elapsed.TotalSeconds < frame / fps) { }
            Player.RunFrames(1);
        }
    }

    [Fact]
    public void FpsColoursTheRateOrDrawsIt()
    {
        var text = new GameObject("fps", typeof(Text)).GetComponent<Text>();
        text.gameObject.AddComponent<FPS>().fpsText = text;
        RunAt(80, 1.2f);
        // At 80 fps the text is green; at 45 fps it turns yellow and shows a number from 41 to 50.
        Assert.Equal(new Color(0, 1, 0).ToString(), text.color.ToString());
        RunAt(45, 2.2f);
        Assert.Equal(new Color(1, 1, 0).ToString(), text.color.ToString());
        Assert.InRange(int.Parse(text.text), 41, 50);

        // Without fpsText the component draws a GUI label instead, and at 20 fps the GUI colour is
        // red.
        Player.Reset();
        new GameObject("fps", typeof(FPS));
        RunAt(20, 1.2f);
        Assert.Contains("GUI label: fps: ", Player.Show());
        Assert.Equal(new Color(1, 0, 0).ToString(), GUI.color.ToString());
    }

    [Fact]
    public void SmallTools()
    {
        // The argument is in milliseconds: 3725000 ms is 3725 s, which is 1 h 2 min 5 s. A whole
        // day, 86400000 ms, wraps to 00:00:00.
        Assert.Equal("01:02:05", TimeTools.ConvoteTime(3725000));
        Assert.Equal("00:00:00", TimeTools.ConvoteTime(86400000));

        int fired = 0;
        // A timer that does not repeat fires once when its ticks reach the interval and never
        // again, however much more time passes.
        var once = new TimeManager(1, false, () => fired++);
        once.Tick(0.5f); once.Tick(0.6f); once.Tick(5);
        Assert.Equal(1, fired);
        var repeating = new TimeManager(1, true, () => fired++);
        repeating.setInterval(2);
        repeating.Tick(1);
        repeating.Tick(1.5f);
        Assert.Equal(2, fired);
        repeating.Tick(0.5f);
        Assert.Equal(3, fired);

        Assert.Equal("a.png", FileTools.GetFileName("/x/y/a.png"));
        Assert.Equal(Environment.CurrentDirectory, FileTools.GetProgramPath());

        // Each colour gives r, g, b, a in order; an empty array gives null.
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, staticTools.Color32ArrayToByteArray(new[] { new Color32(1, 2, 3, 4), new Color32(5, 6, 7, 8) }));
        Assert.Null(staticTools.Color32ArrayToByteArray(new Color32[0]));
        // The distance from (0,0) to (3,4) comes out as 500, 100 times the plain distance of 5,
        // checked to 3 decimals.
        Assert.Equal(500, staticTools.getDistance(new[] { new Vector2(0, 0), new Vector2(3, 4) }, 0, 1), 3);
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 1, -10);
        // The centre of a 1080 by 1920 screen maps to the camera's x and y at z = 40, which is 50
        // units in front of the camera at z = -10.
        Assert.Equal("(0.0, 1.0, 40.0)", staticTools.ScreenToWorld(new Vector2(540, 960)).ToString());

        // Loads the panda avatar from its bundle for the MegaMorphTool lookups.
        var avatar = (GameObject)new WWW(Application.streamingAssetsPath + "/avatarAB/panda_avatar.assetbundle").assetBundle.LoadAssetAsync("panda_avatar", typeof(GameObject)).asset;
        var face = avatar.transform.Find("Face").GetComponent<SkinnedMeshRenderer>();
        // "MouthOpen" is blend shape 16 on the face; a null renderer gives -1.
        Assert.Equal(16, MegaMorphTool.GetIndexByBlendShape(face, "MouthOpen"));
        Assert.Equal(-1, MegaMorphTool.GetIndexByBlendShape(null, "MouthOpen"));
        // Gives the name back when the animator has that parameter, and null otherwise.
        Assert.Equal("eyeX", MegaMorphTool.GetAnimatorParamter(avatar.GetComponent<Animator>(), "eyeX"));
        Assert.Null(MegaMorphTool.GetAnimatorParamter(avatar.GetComponent<Animator>(), "tail"));
        Assert.Equal(1, MegaMorphTool.GetIndexByName("b", new[] { "a", "b" }));
        Assert.Equal(-1, MegaMorphTool.GetMorphIndexByName(null, "b"));
    }
}
