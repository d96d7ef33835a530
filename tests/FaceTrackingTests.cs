/*
 * Tests how face-tracker input becomes the expression values in the shared ControlDatasBean: from
 * replayed recordings frame by frame, from the receiver's JSON messages and from direct calls on
 * ControlFaceModel1. FaceTrackingTests walks the example recording through fixed frames, checking
 * one expression at each. FaceTrackingRuleTests checks single rules: the SDK start and the camera
 * image, recalibration and a lost face, the look-ahead condition for smile and grin, tongue
 * polling and timing, the debouncing of eye direction, and the mouth-open window filter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FaceTrackingTests : SceneTest
{
    static ControlDatasBean Bean => DataCenter.Instance.pubControlDatasBean;

    int frame;
    /// <summary>
    /// RunTo takes an absolute frame and keeps the one reached, so RunTo(108) after RunTo(102) runs
    /// 6 frames; it expects frames in rising order.
    /// </summary>
    void RunTo(int f) { Player.RunFrames(f - frame); frame = f; }

    [Fact]
    public void TheExampleRecordingBecomesExpressionValues()
    {
        BuildScene(replay: Recording.Example);

        // At frame 100 no face is found yet; at 102 it is, but the mouth still reads 0.
        RunTo(100);
        Assert.False(Singleton<ControlFaceModel1>.Instance.isHaveFace);
        Assert.Equal(0, Bean.mouse_size);
        RunTo(102);
        Assert.True(Singleton<ControlFaceModel1>.Instance.isHaveFace);
        Assert.Equal(0, Bean.mouse_size);
        RunTo(108);
        Assert.True(Bean.mouse_size > 50 && Bean.mouseLip_Down > 0, "mouth open");
        RunTo(118);
        Assert.True(Bean.mouse_shape > 0, "pout");
        RunTo(126);
        Assert.True(Bean.yaw > 35 && Bean.eyeLeft == 20 && Bean.eyeRight == 0, "head turned left");
        RunTo(134);
        Assert.True(Bean.yaw < -35 && Bean.eyeRight == 20, "head turned right");
        RunTo(142);
        Assert.True(Bean.pitch > 60, "head raised");
        RunTo(151);
        Assert.True(Bean.eyeBrowUp_L > 0 && Bean.eyeBrowUp_R > 0 && Bean.eyeBrowDown == 0, "brows raised");
        RunTo(168);
        Assert.True(Bean.eyelip_L == 100 && Bean.eyelip_R == 100 && Bean.eyeBrowDown > 0, "eyes closed, brows lowered");
        RunTo(176);
        Assert.True(Bean.mouseSmile > 0, "smile");
        RunTo(184);
        Assert.True(Bean.mouseGrin_L > 0 && Bean.mouseCrooked_L > 0 && Bean.mouseGrin_R == 0, "grin");
        RunTo(192);
        Assert.True(Bean.roll < 0 && Bean.mouseCrooked_L == 0, "head tilted, the grin over");
    }
}

public class FaceTrackingRuleTests : SceneTest
{
    static ControlDatasBean Bean => DataCenter.Instance.pubControlDatasBean;

    /// <summary>
    /// Puts a sequence of lines ahead of a few single ones, to build a recording from both.
    /// </summary>
    static string[] Lines(System.Collections.Generic.IEnumerable<string> head, params string[] rest) => head.Concat(rest).ToArray();

    [Fact]
    public void TheSdkStartsAndTheCameraImageGoesToIt()
    {
        // Both flags are static, so they are cleared here to see this test turn them true whatever
        // an earlier test left.
        DataCenter._initState = false;
        HONGRUAN_RECEIVER.sendImageFirst = false;
        // 22 points, the i-th at (300 + 5i, 400 + 3i), so the first is (300, 400) and the last
        // (405, 463), followed by the three angles 2.5, 10 and -4.
        string face = string.Join(";", Enumerable.Range(0, 22).Select(i => (300 + i * 5) + "," + (400 + i * 3))) + ";2.5;10;-4";
        BuildScene(replay: Recording.Write(new[] { Recording.NoFace, "face " + face }));

        Player.RunFrames(1);
        Assert.True(DataCenter._initState);
        int frames = 0;
        while (!HONGRUAN_RECEIVER.sendImageFirst && frames++ < 120) Player.RunFrames(1);

        Assert.True(frames > 25, "the camera answers after 0.5 s");
        Assert.Equal(new Vector2(750, 1000).ToString(), SuanfaManager.Instance.imageWH.ToString());
        // The RawImage on Rig shows the same WebCamTexture the camera manager holds.
        Assert.Same(CameraManager.Instance.webTex, GameObject.Find("Rig").GetComponent<UnityEngine.UI.RawImage>().texture);
        var data = DataCenter.Instance.pubFaceData;
        // The first point lands at indices 52 and 53 and the last at 192 and 193, and the middle
        // angle comes out negated, 10 becoming -10.
        Assert.Equal(new float[] { 300, 400, 405, 463 }, new[] { data.points[52], data.points[53], data.points[192], data.points[193] });
        Assert.Equal((2.5f, -10f, -4f), (data.roll, data.yaw, data.pitch));

        // Stopping the device also drops the manager's texture.
        CameraManager.Instance.stopWebCanDevice();
        Assert.Null(CameraManager.Instance.webTex);
    }

    [Fact]
    public void SpaceRecalibratesAndAFaceFlagOfZeroClearsTheValues()
    {
        string open = Recording.Face(0, 2, (93, 375, 680));
        // After CameraStart the replay has a neutral face, one with pitch 2, 14 open-mouth faces,
        // then no face and the pitched face again.
        BuildScene(replay: Recording.Write(Lines(Recording.CameraStart, Enumerable.Repeat(open, 14).Prepend(Recording.Face(pitch: 2)).Prepend(Recording.Face())
            .Append(Recording.NoFace).Append(Recording.Face(pitch: 2)).ToArray())));

        Player.RunFrames(46);
        Assert.True(Bean.mouse_size > 50 && Bean.pitch < 0);
        // Space takes the current open-mouth face as neutral: 8 frames later the mouth reads 0.
        Player.Command("key Space");
        Player.RunFrames(8);
        Assert.Equal(0, Bean.mouse_size);
        // Three frames later the no-face line has been read: the face is lost and pitch is cleared
        // to 0.
        Player.RunFrames(3);
        Assert.False(Singleton<ControlFaceModel1>.Instance.isHaveFace);
        Assert.Equal(0, Bean.pitch);
    }

    [Fact]
    public void GrinAndSmileCountOnlyWhileTheFaceLooksAhead()
    {
        var smiling = new[] { (75, 320f, 600f), (81, 430f, 590f) };
        // ahead and turned differ only in Face's first argument, 10 against 40, with the same
        // smiling corners.
        string ahead = Recording.Face(10, 0, smiling), turned = Recording.Face(40, 0, smiling);
        BuildScene(replay: Recording.Write(Lines(Recording.CameraStart, Recording.Face(), ahead, ahead, ahead, ahead, turned)));

        // After 45 frames the smile and left grin show; 5 frames later the turned face zeroes the
        // smile and both grins.
        Player.RunFrames(45);
        Assert.True(Bean.mouseSmile > 0 && Bean.mouseGrin_L > 0);
        Player.RunFrames(5);
        Assert.Equal((0f, 0f, 0f), (Bean.mouseSmile, Bean.mouseGrin_L, Bean.mouseGrin_R));
    }

    [Fact]
    public void FastSendPollsTheTongueAtItsRateUntilStopped()
    {
        var tongue = Enumerable.Repeat("tongue {\"tongueState\":0}", 30).Concat(Enumerable.Repeat("tongue {\"tongueState\":1}", 60)).Append("tongue {\"tongueState\":0}");
        // The last face line holds 22 points all at (1, 1) and three angles of 0; the tongue
        // answers are 30 of 0, 60 of 1 and a closing 0.
        BuildScene(replay: Recording.Write(Lines(new[] { Recording.NoFace, Recording.Face(), "face 1,1;" + string.Join(";", Enumerable.Repeat("1,1", 21)) + ";0;0;0" }, tongue.ToArray())));
        Player.RunSeconds(2);

        HONGRUAN_RECEIVER.Instance.FastSend("1");
        Player.RunSeconds(1);
        Assert.Equal(0, Bean.tongue);
        HONGRUAN_RECEIVER.Instance.FastSend("2");
        Player.RunSeconds(0.3f);
        Assert.Equal(100, Bean.tongue);
        HONGRUAN_RECEIVER.Instance.StopInvoke();
        // If polling went on it would reach the closing 0; the tongue still at 100 a second after
        // StopInvoke shows the polling has stopped.
        Player.RunSeconds(1);
        Assert.Equal(100, Bean.tongue);
    }

    [Fact]
    public void TheTongueShowsOnceTheFaceIsBackFor15SecondsAndBlinksEverySecond()
    {
        var tongueOut = new TongueDataModel { tongueState = 1 };
        var tongueIn = new TongueDataModel { tongueState = 0 };
        BuildScene(replay: Recording.Write(new[] { Recording.NoFace, Recording.Face() }));
        var middleware = ControlMiddleware.Instance;

        // Timeline: at 1 s an out is ignored; at 2 s an in then an out gives 100; 1.1 s later an
        // out gives 0 and the next out 100 again.
        Player.RunSeconds(1);
        middleware.ControlShetou(tongueOut);
        Assert.Equal(0, Bean.tongue);
        Player.RunSeconds(1);
        middleware.ControlShetou(tongueIn);
        middleware.ControlShetou(tongueOut);
        Assert.Equal(100, Bean.tongue);
        Player.RunSeconds(1.1f);
        middleware.ControlShetou(tongueOut);
        Assert.Equal(0, Bean.tongue);
        middleware.ControlShetou(tongueOut);
        Assert.Equal(100, Bean.tongue);
    }

    [Fact]
    public void EyeDirectionNeedsThreeFramesAndWaitsHalfASecondAfterAHeadTurn()
    {
        // 61 straight faces, then 10 with yaw 20, then a straight one; counting one line a frame,
        // frame 40 is straight, 65 is turned and 75 is past the turn.
        BuildScene(replay: Recording.Write(Lines(Enumerable.Repeat(Recording.Face(), 61), Enumerable.Repeat(Recording.Face(yaw: 20), 10).Append(Recording.Face()).ToArray())));
        var receiver = HONGRUAN_RECEIVER.Instance;
        // As the asserts show, negative Y distances set eyeRight and X distances of 50 set eyeUp.
        string lookRight = "{\"leftEyeBallDistanceY\":-5,\"rightEyeBallDistanceY\":-4}";
        string lookUp = "{\"leftEyeBallDistanceX\":50,\"rightEyeBallDistanceX\":50}";
        Player.RunFrames(40);

        // A direction counts only on its third message in a row: after two, eyeRight is still 0;
        // the third sets it to 100 and eyeLeft to 0.
        receiver.ReceiverDoubleEyeBallData(lookRight);
        receiver.ReceiverDoubleEyeBallData(lookRight);
        Assert.Equal(0, Bean.eyeRight);
        receiver.ReceiverDoubleEyeBallData(lookRight);
        Assert.Equal((100f, 0f), (Bean.eyeRight, Bean.eyeLeft));
        // The empty message breaks the run, so two further lookRight messages leave eyeRight at 0.
        receiver.ReceiverDoubleEyeBallData("{}");
        receiver.ReceiverDoubleEyeBallData(lookRight);
        receiver.ReceiverDoubleEyeBallData(lookRight);
        Assert.Equal(0, Bean.eyeRight);
        receiver.ReceiverDoubleEyeBallData(lookUp);
        receiver.ReceiverDoubleEyeBallData(lookUp);
        receiver.ReceiverDoubleEyeBallData(lookUp);
        Assert.Equal((100f, 0f), (Bean.eyeUp, Bean.eyeDown));

        // During the head turn an empty message leaves eyeRight at 100.
        Player.RunFrames(25);
        receiver.ReceiverDoubleEyeBallData("{}");
        Assert.Equal(100, Bean.eyeRight);
        // Four frames after the head turned back, three lookRight messages still change nothing;
        // 30 frames later the same three set eyeRight to 100.
        Player.RunFrames(10);
        for (int i = 0; i < 3; i++) receiver.ReceiverDoubleEyeBallData(lookRight);
        Assert.Equal(0, Bean.eyeRight);
        Player.RunFrames(30);
        for (int i = 0; i < 3; i++) receiver.ReceiverDoubleEyeBallData(lookRight);
        Assert.Equal(100, Bean.eyeRight);
    }

    [Fact]
    public void CalibrationTheWindowFilterAndCorrectFace()
    {
        var model = Singleton<ControlFaceModel1>.Instance;
        Vector2[] Points(float mouthOpen)
        {
            // Only six landmarks are set; point 93 moves down by mouthOpen, so Points(10) is the
            // neutral face with the mouth opened by 10.
            var p = new Vector2[101];
            foreach (var (i, x, y) in new[] { (9, 300, 400), (97, 450, 400), (75, 330, 600), (81, 420, 600), (89, 375, 590), (93, 375, 610f + mouthOpen) })
                p[i] = new Vector2(x, y);
            return p;
        }
        var neutral = Points(0);
        // The neutral face with pitch 0 is calibrated, and five reads let the window settle at 0.
        model.UpdatePositions(neutral, neutral);
        model.InitData();
        model.GetPitch(0);
        for (int i = 0; i < 4; i++) model.GetMouseOpenSize();
        Assert.Equal(0, model.GetMouseOpenSize());

        // A straight head with a closed mouth is taken as the new neutral: an opening mouth reads 0.
        var open = Points(10);
        model.UpdatePositions(open, open);
        model.CorrectFace();
        Assert.Equal(0, model.GetMouseOpenSize());

        // A fresh calibration on the neutral face, with six reads to fill the window with zeros.
        model.UpdatePositions(neutral, neutral);
        model.InitData();
        model.GetPitch(0);
        for (int i = 0; i < 6; i++) model.GetMouseOpenSize();
        model.UpdatePositions(open, open);
        model.GetPitch(-2);  // a head pitched down (or up) is no neutral face
        model.CorrectFace();
        // The pitched CorrectFace kept the old neutral, so the open mouth is measured against it:
        // the first read still mixes in earlier zeros, and after six more only new readings of 30
        // remain.
        float first = model.GetMouseOpenSize();
        float[] next = Enumerable.Range(0, 6).Select(_ => model.GetMouseOpenSize()).ToArray();
        Assert.True(first > 0 && first < 30, "the window averages the new distance with the last three");
        Assert.Equal(30, next[5], 3);

        // An open mouth is not a neutral face, even with the head straight.
        model.GetPitch(0);
        model.CorrectFace();
        // The reading stays 30, so the neutral from the second InitData still holds.
        Assert.Equal(30, model.GetMouseOpenSize(), 3);
    }
}
