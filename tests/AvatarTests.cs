/*
 * Tests the avatar list, the loading, placing and switching of avatars, how their faces follow a
 * replayed tracker, their extra parts, and the object pool. Most tests build the scene through
 * SceneTest, let time pass with Player, and drive the UI by console commands such as "click name".
 * Shown finds the face controller of the avatar on screen, and Weight and Percent read one face
 * value from a named child: the first through the skinned mesh's blend shapes, the second through
 * a MegaMorph channel.
 */
using System.Linq;
using PeldaLin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AvatarTests : SceneTest
{
    /// <summary>
    /// Single throws unless there is exactly one controller, so each use also checks that no second
    /// avatar is left.
    /// </summary>
    static CharacterFaceAnimatorCtl Shown => Object.FindObjectsOfType<CharacterFaceAnimatorCtl>().Single();

    static float Weight(CharacterFaceAnimatorCtl avatar, string child, string shape)
    {
        // The shape is looked up by name in the shared mesh; a name it lacks gives index -1, and
        // reading that weight throws, so a missing shape fails the test instead of reading 0.
        var skin = avatar.transform.Find(child).GetComponent<SkinnedMeshRenderer>();
        return skin.GetBlendShapeWeight(skin.sharedMesh.GetBlendShapeIndex(shape));
    }

    static float Percent(CharacterFaceAnimatorCtl avatar, string child, string channel) =>
        avatar.transform.Find(child).GetComponent<MegaMorph>().GetChannel(channel).Percent;

    // Mouth open, smiling and grinning, head turned left and a little down; then the eyes close.
    static string Expressions() => Recording.Write(Enumerable.Repeat(Recording.NoFace, 80)
        .Append(Recording.Face()).Append(Recording.Face(0, 2))
        .Concat(Enumerable.Repeat(Recording.Face(20, 2, (93, 375, 680), (75, 320, 600), (81, 430, 590)), 30))
        .Append(Recording.Face(0, 2, (42, 300, 420), (54, 450, 420))));

    void Click(string name)
    {
        Player.Command("click " + name);
        // Three frames are enough for the bundle to load and the Loading image to go, as the
        // second test checks.
        Player.RunFrames(3);
    }

    // The avatar shown at frame 100 of Expressions(), in the mouth-open pose.
    CharacterFaceAnimatorCtl ShowWithExpressions(string abName)
    {
        BuildScene(replay: Expressions());
        // By 1.2 s the list's buttons exist; at 0.9 s the first test still finds none.
        Player.RunSeconds(1.2f);
        Click(abName);
        // The 1.2 s and Click's three frames are counted as 75, so 25 more reach frame 100, which
        // lies in the run of 30 mouth-open faces that follows 80 empty frames and two neutral
        // ones.
        Player.RunFrames(100 - 75);
        return Shown;
    }

    [Fact]
    public void TheListHoldsAButtonWithAnImageForEachCharacter()
    {
        BuildScene();
        // The list fills between 0.9 s and 1.2 s: no button before, both after.
        Player.RunSeconds(0.9f);
        Assert.Null(GameObject.Find("panda_avatar"));
        Player.RunSeconds(0.3f);

        var content = GameObject.Find("Content").transform;
        foreach (var name in new[] { "panda_avatar", "mei_avatar" })
        {
            var button = content.Find(name);
            Assert.NotNull(button.GetComponent<UICharacterBtn>());
            // A width of 2 shows a loaded texture in each icon; a null texture would throw here.
            Assert.Equal(2, button.Find("RawImage").GetComponent<RawImage>().texture.width);
        }
    }

    [Fact]
    public void AClickLoadsTheAvatarPlacedAndConfiguredAndRemovesTheOneBefore()
    {
        BuildScene();
        Player.RunSeconds(1.2f);

        // A bundle that fails to load hides the loading image, and the same click may try again.
        string bundle = System.IO.Path.Combine(Application.dataPath, "StreamingAssets/avatarAB/panda_avatar.assetbundle");
        // Moving the bundle away makes the load fail; the finally puts it back even if the click
        // throws, so the rest of the test and later tests still find it.
        System.IO.File.Move(bundle, bundle + ".away");
        try { Click("panda_avatar"); }
        finally { System.IO.File.Move(bundle + ".away", bundle); }
        Assert.Contains("Error occurs when load: ", log.ToString());
        Assert.Null(GameObject.Find("Loading"));

        // The command alone shows the Loading image at once; the three frames then finish the load
        // and hide it.
        Player.Command("click panda_avatar");
        Assert.NotNull(GameObject.Find("Loading"));
        Player.RunFrames(3);
        Assert.Null(GameObject.Find("Loading"));
        var panda = Shown;
        Assert.Equal(("(0.0, -1.0, 5.0)", "(1.5, 1.5, 1.5)", "(0.0, 180.0, 0.0)"), (panda.transform.position.ToString(), panda.transform.localScale.ToString(), panda.transform.rotation.eulerAngles.ToString()));
        Assert.Equal((ControlType.blendshape, ControlType.animationLayer, "eyeX"), (panda.mouseOpenCtlType, panda.eyeballCtlType, panda.eyeballFloatName_X));
        Assert.NotNull(panda.GetComponent<AvatarControler>());

        Click("mei_avatar");
        // A destroyed Unity object converts to false, so this shows that the panda was removed
        // when mei loaded.
        Assert.False(panda);
        var mei = Shown;
        Assert.Equal(("(0.5, -1.0, 6.0)", "(0.0, 160.0, 0.0)"), (mei.transform.position.ToString(), mei.transform.rotation.eulerAngles.ToString()));
        Assert.Equal((ControlType.mf, ControlType.animationLayer, "yaotou"), (mei.mouseOpenCtlType, mei.headCtlType, mei.yawFloatName));

        // Loading panda again gives an object not marked as pooled, and a second click on the
        // avatar already shown keeps that same object.
        Click("panda_avatar");
        var again = Shown;
        Assert.False(again.GetComponent<PoolObject>().isPooled);
        Click("panda_avatar");
        Assert.Same(again, Shown);
    }

    [Fact]
    public void TheFaceOfABlendShapeAvatarFollowsTheTracker()
    {
        var panda = ShowWithExpressions("panda_avatar");
        var animator = panda.GetComponent<Animator>();
        // Frame 100 is in the mouth-open run: MouthOpen is above half, the smile and grin shapes
        // show, yaotou is above 30 and diantou below 0.
        Assert.True(Weight(panda, "Face", "MouthOpen") > 50);
        Assert.True(Weight(panda, "Face", "Smile") > 0 && Weight(panda, "Face", "Grin_L") > 0);
        Assert.True(animator.GetFloat("yaotou") > 30 && animator.GetFloat("diantou") < 0, "head");
        Assert.Equal(20, animator.GetFloat("eyeX"));
        // The teeth shape copies the face's MouthOpen weight exactly.
        Assert.Equal(Weight(panda, "Face", "MouthOpen"), Weight(panda, "Teeth", "Teeth_MouthOpen"));

        // Twenty frames on, the replay has passed the mouth-open run to its closing face, so both
        // blinks are full while the tongue is still in.
        Player.RunFrames(20);
        Assert.Equal((100f, 100f), (Weight(panda, "Face", "Blink_L"), Weight(panda, "Face", "Blink_R")));
        Assert.Equal(0, Weight(panda, "Face", "TongueOut"));

        Player.RunSeconds(1);
        // An in and then an out, sent after the face has been back for over a second, puts
        // TongueOut at 100 once a frame has run.
        HONGRUAN_RECEIVER.Instance.ReceiverTongue("{\"tongueState\":0}");
        HONGRUAN_RECEIVER.Instance.ReceiverTongue("{\"tongueState\":1}");
        Player.RunFrames(1);
        Assert.Equal(100, Weight(panda, "Face", "TongueOut"));

        // Controlzhengbi writes each eyelid value straight to its own blink shape, without waiting
        // for a frame.
        panda.Controlzhengbi(new ControlDatasBean { eyelip_L = 30, eyelip_R = 60 });
        Assert.Equal((30f, 60f), (Weight(panda, "Face", "Blink_L"), Weight(panda, "Face", "Blink_R")));
    }

    [Fact]
    public void TheFaceOfAMegaMorphAvatarFollowsTheTracker()
    {
        var mei = ShowWithExpressions("mei_avatar");
        // The MegaMorph avatar takes the same values through morph channels: EyesLeft gets the 20
        // the panda's eyeX got, and the teeth blend shape copies the head's MouthOpen percent.
        Assert.True(Percent(mei, "Head", "MouthOpen") > 50);
        Assert.Equal(20, Percent(mei, "Eyes", "EyesLeft"));
        Assert.True(mei.GetComponent<Animator>().GetFloat("yaotou") > 30);
        Assert.Equal(Percent(mei, "Head", "MouthOpen"), Weight(mei, "Teeth", "Teeth_MouthOpen"));
    }

    [Fact]
    public void TheAvatarsPartsDoTheirWork()
    {
        BuildScene();
        Player.RunSeconds(1.2f);
        Click("panda_avatar");
        var panda = Shown;

        var foot = panda.transform.Find("FootEffect");
        // Over 10 frames the foot effect's z angle grows by 10, one degree a frame, and its x
        // angle then reads 275.
        float before = foot.localEulerAngles.z;
        Player.RunFrames(10);
        Assert.Equal(275, foot.localEulerAngles.x, 3);
        Assert.Equal(10, foot.localEulerAngles.z - before, 3);
        Assert.Same(Shader.Find("Toon/Face"), panda.transform.Find("Face").GetComponent<SkinnedMeshRenderer>().materials[1].shader);
        // Sparkle is present right after the load and gone two seconds later.
        Assert.NotNull(panda.transform.Find("Sparkle"));
        Player.RunSeconds(2);
        Assert.Null(panda.transform.Find("Sparkle"));

        Click("mei_avatar");
        var mei = Shown;
        // One scroll step removes mei and leaves a single scaleAvatarWithCloth object at scale 2.
        Player.Command("scroll 1");
        Player.RunFrames(1);
        Assert.False(mei);
        Assert.Equal("(2.0, 2.0, 2.0)", Object.FindObjectsOfType<scaleAvatarWithCloth>().Single().transform.localScale.ToString());
    }

    [Fact]
    public void APoolReusesItsCopiesAndAFixedPoolRunsOut()
    {
        var prefab = Player.Prefab(new GameObject("thing"));
        var pools = new GameObject("pools").AddComponent<PoolManager>();
        // The last argument decides growth: "fixed" stays at its one copy, "grow" makes more when
        // its copy is out.
        pools.CreatePool("fixed", prefab, 1, true);
        pools.CreatePool("grow", prefab, 1, false);

        var first = pools.SpawnObject("fixed", new Vector3(1, 2, 3), Quaternion.identity);
        Assert.True(first.activeSelf && first.transform.position == new Vector3(1, 2, 3));
        // The fixed pool's only copy is out, so the next spawn gives null.
        Assert.Null(pools.SpawnObject("fixed", Vector3.zero, Quaternion.identity));
        pools.DespawnObject(first);
        Assert.False(first.activeSelf);
        // A despawned copy is deactivated, and the next spawn hands back that same object.
        Assert.Same(first, pools.SpawnObject("fixed", Vector3.zero, Quaternion.identity));

        var a = pools.SpawnObject("grow", Vector3.zero, Quaternion.identity);
        var b = pools.SpawnObject("grow", Vector3.zero, Quaternion.identity);
        Assert.NotSame(a, b);
        Assert.Equal("grow", b.GetComponent<PoolObject>().poolID);
        // SpawnNewObject sets the given scale on the new copy and leaves the prefab at scale 1.
        var big = pools.SpawnNewObject("grow", Vector3.one * 2);
        Assert.Equal(("(2.0, 2.0, 2.0)", "(1.0, 1.0, 1.0)"), (big.transform.localScale.ToString(), prefab.transform.localScale.ToString()));

        // An object without a pool entry, or with an unknown poolID, is only logged; b stays
        // active.
        pools.DespawnObject(new GameObject("loose"));
        b.GetComponent<PoolObject>().poolID = "gone";
        pools.DespawnObject(b);
        Assert.True(b.activeSelf);
        Assert.Contains("No pool available with ID: gone", log.ToString());
        Assert.Contains("not a pooled instance: loose", log.ToString());
    }
}
