/*
 * Drives a character's face and head pose from per-frame ControlDatasBean input, sending each
 * channel to one of three backends: animator float parameters, blendshape weights on a mesh, or
 * MegaMorph channels. InitData must run first. It loads per-avatar gains, then StartModel finds
 * the Animator and the tagged main mesh and morph (plus a separate eye mesh and morph).
 * InitModelData hands those targets to a ModelFaceControl, and InitFace turns every configured
 * name into a ControlFace holding its type, index and parameter name. After that, the ControlFace
 * method, ControlShetou and Controlzhengbi scale inputs by the avatar gains and pass them to
 * ModelFaceControl.DatatoModel, which eases each target toward its input. Controls whose name did
 * not resolve hold index -1 or a null parameter name and are skipped silently.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

/// <summary>
/// Singleton component; the public ControlType and name fields choose, per facial feature, which
/// backend to use and which blendshape, channel or parameter name to drive.
/// </summary>
public class CharacterFaceAnimatorCtl : SingletonWithMonBehaviour<CharacterFaceAnimatorCtl>
{
    private Animator characterAnimator;
    private SkinnedMeshRenderer skinnedMeshRenderer;
    private MegaMorph megaMorph;
    /// <summary>
    /// Per-avatar gain factors multiplied into most inputs in the ControlFace method; InitData
    /// creates one from this GameObject when none is assigned.
    /// </summary>
    public ModelFaceMorphData modelFaceData;

    /// <summary>
    /// Holds the animator, mesh and morph references that every control is written through;
    /// InitModelData fills it.
    /// </summary>
    private ModelFaceControl modelFaceControl = new ModelFaceControl();

    #region 眼球眨眼眼睑表情
    //眨眼,Pout  对应的 blendshape库 和 表情的index

    public ControlType eyelidCtlType = ControlType.blendshape;

    /// <summary>
    /// Blendshape or MegaMorph channel names, resolved to indices in InitFace; a name that is not
    /// found yields -1 and that control then does nothing.
    /// </summary>
    public string eyelidIndex_l = "Blink_L";
    public string eyelidIndex_r = "Blink_R";
    public string eyelidIndex = "Blink000";
    /// <summary>
    /// Animator parameter name, used only when the control type is animationLayer; InitFace keeps
    /// it only if the Animator has a parameter with exactly this name.
    /// </summary>
    public string eyelidFloatName = "";

    private ControlFace eyelidCtl_L;
    private ControlFace eyelidCtl_R;
    private ControlFace eyelidCtl;        //控制眨眼数值

    public string eyesWideIndex = "EyesWide";
    private ControlFace eyesWideCtl;

    //眼球运动
    public ControlType eyeballCtlType = ControlType.animationLayer;

    /// <summary>
    /// Under animationLayer only the _X_R and _Y_DOWN controls get parameter names
    /// (eyeballFloatName_X and _Y), so they carry the signed horizontal and vertical values; all
    /// four are used on the blendshape and mf path.
    /// </summary>
    public ControlFace eyeballCtl_X_L;
    public ControlFace eyeballCtl_Y_UP;
    public ControlFace eyeballCtl_X_R;
    public ControlFace eyeballCtl_Y_DOWN;

    public string eyeballIndex_x_L = "EyesLeft";
    public string eyeballIndex_x_R = "EyesRight";

    public string eyeballIndex_y_UP = "EyesUP";
    public string eyeballIndex_y_DOWN = "EyesDown";

    public string eyeballFloatName_X = "";
    public string eyeballFloatName_Y = "";
    #endregion

    #region 舌头
    public ControlType tangueCtlType = ControlType.blendshape;
    public string tangueIndex = "TongueOut2";
    private ControlFace tangueCtl;
    public string tangueFloatName;
    #endregion

    #region 眉毛
    public ControlType eyeBrowCtlType = ControlType.blendshape;

    //抬眉
    public string eyeBrowUpIndex_l = "BrowUp_L";
    public string eyeBrowUpIndex_r = "BrowUp_R";
    public string eyeBrowUpIndex = "BrowUp";
    private ControlFace eyeBrowUpCtl_L;
    private ControlFace eyeBrowUpCtl_R;
    private ControlFace eyeBrowUpCtl;

    //皱眉
    public string eyeBrowDownIndex = "BrowDown";
    private ControlFace eyeBrowDownCtl;
    public string browsInIndex = "BrowsIn";

    private ControlFace browsInCtl;
    #endregion

    #region 嘴
    public ControlType mouseLipCtlType = ControlType.blendshape;

    //嘟嘴嘴型
    public string mouseLipIndex_Up = "UpperLip";
    public string mouseLipIndex_Down = "LowerLip";
    public string downLip_OutIndex = "DownLip_Out";
    public string upLip_OutIndex = "UpLip_Out";

    private ControlFace mouseLipCtl_Up;
    private ControlFace mouseLipCtl_Down;
    private ControlFace downLip_OutCtl;
    private ControlFace upLip_OutCtl;

    //嘟嘴嘴型
    public ControlType mouseHalfCtlType = ControlType.blendshape;

    public string mouseHalfIndex_Up = "HalfMouseUp";
    public string mouseHalfIndex_Down = "HalfMouseDown";

    private ControlFace mouseHalfCtl_Up;
    private ControlFace mouseHalfCtl_Down;



    //大嘴
    public ControlType mouseOpenCtlType = ControlType.blendshape;
    public string mouseOpenIndex = "MouthOpen";
    private ControlFace mouseOpenCtl;
    //其他嘴型
    public ControlType mouseShapeCtlType = ControlType.blendshape;
    public string mouseShapeIndex = "Mouth_Wu";
    private ControlFace mouseShapeTypeCtl;

    //笑
    public ControlType mouseSmileCtlType = ControlType.blendshape;

    public string mouseSmileIndex_L = "Smile_Mouth_L";
    public string mouseSmileIndex_R = "Smile_Mouth_R";
    public string mouseSmileIndex = "Smile_Mouth";

    //笑
    public ControlType mouseCornerCtlType = ControlType.blendshape;
    public string mouseCornerIndex_l = "Grin_L";
    public string mouseCornerIndex_r = "Grin_R";
    public string mouseCornerIndex = "Grin";


    public ControlType mousePoutCtlType = ControlType.blendshape;
    public string mousePoutIndex_l = "ShrinkMouth_L";
    public string mousePoutIndex_r = "ShrinkMouth_R";
    public string mousePoutIndex = "Pout";

    private ControlFace mouseSmileCtl_L;
    private ControlFace mouseSmileCtl_R;
    private ControlFace mouseSmileCtl;

    private ControlFace mouseCornerCtl_L;
    private ControlFace mouseCornerCtl_R;
    private ControlFace mouseCornerCtl;

    private ControlFace mousePoutCtl_L;
    private ControlFace mousePoutCtl_R;
    private ControlFace mousePoutCtl;

    public string CheekPuff_LIndex = "CheekPuff_L";
    public string CheekPuff_RIndex = "CheekPuff_R";

    private ControlFace CheekPuff_LCtl;
    private ControlFace CheekPuff_RCtl;


    //歪头型嘴
    public ControlType mouseCrookedCtlType = ControlType.blendshape;
    public string mouseCrookedIndex_l = "CrookedMouth_L";
    public string mouseCrookedIndex_r = "CrookedMouth_R";
    public string CcrookMouth_UpIndex = "CcrookMouth_Up";

    private ControlFace mouseCrookedCtl_L;
    private ControlFace mouseCrookedCtl_R;
    private ControlFace CcrookMouth_UpCtl;

    #endregion

    //抽鼻子
    public ControlType sniffCtlType = ControlType.blendshape;
    public string sniffIndex = "Sniff";
    private ControlFace sniffCtl;


    #region 头运动

    /// <summary>
    /// Head controls default to animationLayer, where GetIndex returns -1 and only the float names
    /// below matter.
    /// </summary>
    public ControlType headCtlType = ControlType.animationLayer;

    public string yawIndex = "";
    public string yawFloatName = "yaotou";
    private ControlFace yawCtl;

    public string pitchIndex = "";
    public string pitchFloatName = "diantou";
    private ControlFace pitchCtl;

    public string rollIndex = "";
    public string rollFloatName = "cetou";
    private ControlFace rollCtl;
    #endregion

    /// <summary>
    /// Returns mInstance, the shared instance held by the SingletonWithMonBehaviour base.
    /// </summary>
    public static CharacterFaceAnimatorCtl Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Order matters: StartModel must find the Animator, mesh and morph before InitModelData passes
    /// them on and before InitFace resolves names against them.
    /// </summary>
    public void InitData(string avatarName)
    {
        if (modelFaceData == null)
        {
            modelFaceData = new ModelFaceMorphData(gameObject);
        }
        modelFaceData.InitFaceData(avatarName);

        StartModel();
        InitModelData();
        InitFace();
    }

   /// <summary>
   /// Handles the eye-specific mesh and morph found by StartModel; when it has both, it takes over
   /// eyeball movement in ControlEyePos.
   /// </summary>
   private AvatarOtherMorphCtrl otherMorphCtl;

    private void StartModel()
    {
        otherMorphCtl = new AvatarOtherMorphCtrl();
        otherMorphCtl.characterCtl = this;
        characterAnimator = gameObject.GetComponent<Animator>();

        // Forces the Animator on, since the parameter-based controls act only through it.
        if (!characterAnimator.enabled)
            characterAnimator.enabled = true;

        otherMorphCtl.characterAnimator = characterAnimator;

        // A child tagged mainMorph becomes the main mesh; otherwise a child whose lowercased name
        // contains eye goes to the eye controller. The tag check comes first, and if several
        // children match, the last one in the array wins.
        SkinnedMeshRenderer[] skins = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < skins.Length; i++)
        {
            if (skins[i].gameObject.CompareTag("mainMorph"))
            {
                skinnedMeshRenderer = skins[i];
            }
            else if (skins[i].gameObject.name.ToLower().Contains("eye"))
            {
                otherMorphCtl.skinnedMeshRenderer = skins[i];
            }
        }

        // Same selection rule, applied to MegaMorph components.
        MegaMorph[] megaMorphs = gameObject.GetComponentsInChildren<MegaMorph>();
        for (int i = 0; i < megaMorphs.Length; i++)
        {
            if (megaMorphs[i].gameObject.CompareTag("mainMorph"))
            {
                megaMorph = megaMorphs[i];
            }
            else if (megaMorphs[i].gameObject.name.ToLower().Contains("eye"))
            {
                otherMorphCtl.megaMorph = megaMorphs[i];
            }
        }

        // The eye controller starts only when it has both a morph and a mesh; ControlEyePos
        // repeats this pair check to decide whether to delegate to it.
        if (otherMorphCtl.megaMorph != null && otherMorphCtl.skinnedMeshRenderer != null)
        {
            otherMorphCtl.Start();
        }

    }
    /// <summary>
    /// Builds one ControlFace per feature from the configured type and names. Animator parameter
    /// names are looked up only for the eyelid, the two axis-carrying eyeball controls and the
    /// head, so most other controls get null and cannot act under animationLayer.
    /// </summary>
    private void InitFace()
    {
        //眨眼
        eyelidCtl_L = new ControlFace(eyelidCtlType, GetIndex(eyelidIndex_l, eyelidCtlType), null);
        eyelidCtl_R = new ControlFace(eyelidCtlType, GetIndex(eyelidIndex_r, eyelidCtlType), null);

        //睁大眼睛
        eyelidCtl = new ControlFace(eyelidCtlType, GetIndex(eyelidIndex, eyelidCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, eyelidFloatName));
        eyesWideCtl = new ControlFace(eyelidCtlType, GetIndex(eyesWideIndex, eyelidCtlType), null);

        //眼球
        eyeballCtl_X_L = new ControlFace(eyeballCtlType, GetIndex(eyeballIndex_x_L, eyeballCtlType), null);
        eyeballCtl_Y_UP = new ControlFace(eyeballCtlType, GetIndex(eyeballIndex_y_UP, eyeballCtlType), null);

        eyeballCtl_X_R = new ControlFace(eyeballCtlType, GetIndex(eyeballIndex_x_R, eyeballCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, eyeballFloatName_X));
        eyeballCtl_Y_DOWN = new ControlFace(eyeballCtlType, GetIndex(eyeballIndex_y_DOWN, eyeballCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, eyeballFloatName_Y));

        tangueCtl = new ControlFace(tangueCtlType, GetIndex(tangueIndex, tangueCtlType), tangueFloatName);

        //眉毛
        eyeBrowUpCtl_L = new ControlFace(eyeBrowCtlType, GetIndex(eyeBrowUpIndex_l, eyeBrowCtlType), null);
        eyeBrowUpCtl_R = new ControlFace(eyeBrowCtlType, GetIndex(eyeBrowUpIndex_r, eyeBrowCtlType), null);
        eyeBrowDownCtl = new ControlFace(eyeBrowCtlType, GetIndex(eyeBrowDownIndex, eyeBrowCtlType), null);

        eyeBrowUpCtl = new ControlFace(eyeBrowCtlType, GetIndex(eyeBrowUpIndex, eyeBrowCtlType), null);

        browsInCtl = new ControlFace(eyeBrowCtlType, GetIndex(browsInIndex, eyeBrowCtlType), null);


        //嘴巴嘟起
        mouseLipCtl_Up = new ControlFace(mouseLipCtlType, GetIndex(mouseLipIndex_Up, mouseLipCtlType), null);
        mouseLipCtl_Down = new ControlFace(mouseLipCtlType, GetIndex(mouseLipIndex_Down, mouseLipCtlType), null);

        downLip_OutCtl = new ControlFace(mouseLipCtlType, GetIndex(downLip_OutIndex, mouseLipCtlType), null);
        upLip_OutCtl = new ControlFace(mouseLipCtlType, GetIndex(upLip_OutIndex, mouseLipCtlType), null);

        mouseHalfCtl_Up = new ControlFace(mouseHalfCtlType, GetIndex(mouseHalfIndex_Up, mouseHalfCtlType), null);
        mouseHalfCtl_Down = new ControlFace(mouseHalfCtlType, GetIndex(mouseHalfIndex_Down, mouseHalfCtlType), null);
        //嘴巴为 o 型
        mouseOpenCtl = new ControlFace(mouseOpenCtlType, GetIndex(mouseOpenIndex, mouseOpenCtlType), null);
        mouseShapeTypeCtl = new ControlFace(mouseShapeCtlType, GetIndex(mouseShapeIndex, mouseShapeCtlType), null);

        mouseSmileCtl = new ControlFace(mouseSmileCtlType, GetIndex(mouseSmileIndex, mouseSmileCtlType), null);
        mouseSmileCtl_L = new ControlFace(mouseSmileCtlType, GetIndex(mouseSmileIndex_L, mouseSmileCtlType), null);
        mouseSmileCtl_R = new ControlFace(mouseSmileCtlType, GetIndex(mouseSmileIndex_R, mouseSmileCtlType), null);

        mouseCornerCtl_L = new ControlFace(mouseCornerCtlType, GetIndex(mouseCornerIndex_l, mouseCornerCtlType), null);
        mouseCornerCtl_R = new ControlFace(mouseCornerCtlType, GetIndex(mouseCornerIndex_r, mouseCornerCtlType), null);
        mouseCornerCtl = new ControlFace(mouseCornerCtlType, GetIndex(mouseCornerIndex, mouseCornerCtlType), null);

        mousePoutCtl_L = new ControlFace(mousePoutCtlType, GetIndex(mousePoutIndex_l, mousePoutCtlType), null);
        mousePoutCtl_R = new ControlFace(mousePoutCtlType, GetIndex(mousePoutIndex_r, mousePoutCtlType), null);
        mousePoutCtl = new ControlFace(mousePoutCtlType, GetIndex(mousePoutIndex, mousePoutCtlType), null);

        // The cheek puff controls reuse the pout control type.
        CheekPuff_LCtl = new ControlFace(mousePoutCtlType, GetIndex(CheekPuff_LIndex, mousePoutCtlType), null);
        CheekPuff_RCtl = new ControlFace(mousePoutCtlType, GetIndex(CheekPuff_RIndex, mousePoutCtlType), null);

        mouseCrookedCtl_L = new ControlFace(mouseCrookedCtlType, GetIndex(mouseCrookedIndex_l, mouseCrookedCtlType), null);
        mouseCrookedCtl_R = new ControlFace(mouseCrookedCtlType, GetIndex(mouseCrookedIndex_r, mouseCrookedCtlType), null);
        CcrookMouth_UpCtl = new ControlFace(mouseCrookedCtlType, GetIndex(CcrookMouth_UpIndex, mouseCrookedCtlType), null);

        sniffCtl = new ControlFace(sniffCtlType, GetIndex(sniffIndex, sniffCtlType), null);


        yawCtl = new ControlFace(headCtlType, GetIndex(yawIndex, headCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, yawFloatName));
        pitchCtl = new ControlFace(headCtlType, GetIndex(pitchIndex, headCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, pitchFloatName));
        rollCtl = new ControlFace(headCtlType, GetIndex(rollIndex, headCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, rollFloatName));

    }
    /// <summary>
    /// Looks a name up on the main mesh for blendshape or on the main MegaMorph for mf.
    /// animationLayer and any other type return -1, because those controls work by parameter name.
    /// Example: Blink_L with blendshape gives that shape's index, or -1 if the mesh lacks it.
    /// </summary>
    private int GetIndex(string mpName, ControlType type)
    {
        int index = -1;
        if (type == ControlType.blendshape)
        {
            index = MegaMorphTool.GetIndexByBlendShape(skinnedMeshRenderer, mpName);
        }
        else if (type == ControlType.mf)
        {
            index = MegaMorphTool.GetMorphIndexByName(megaMorph, mpName);
        }

        return index;
    }

    /// <summary>
    /// Only non-null targets are handed over, so ModelFaceControl keeps null for a missing backend
    /// and skips every control of that type.
    /// </summary>
    private void InitModelData()
    {
        if (characterAnimator != null)
        {
            modelFaceControl.SetAnimator(characterAnimator);
        }

        if (skinnedMeshRenderer != null)
        {
            modelFaceControl.SetBlendShape(skinnedMeshRenderer);
        }

        if (megaMorph != null)
        {
            modelFaceControl.SetMorph(megaMorph);
        }
    }

  

    /// <summary>
    /// Applies one frame of input: each channel is multiplied by its avatar gain where one exists,
    /// then eased toward that value. The speed argument only affects animationLayer and mf
    /// controls; blendshape controls always use the fixed rate inside ModelFaceControl.
    /// </summary>
    public void ControlFace(ControlDatasBean cdb)
    {
        //数据修正
        modelFaceControl.DatatoModel(mouseOpenCtl, cdb.mouse_size * modelFaceData.mouseOpen,MegaMorphTool.speed_SetMouse);
        modelFaceControl.DatatoModel(mouseShapeTypeCtl, cdb.mouse_shape * modelFaceData.mouseShape,MegaMorphTool.speed_SetMouse);


        modelFaceControl.DatatoModel(mouseLipCtl_Up, cdb.mouseLip_Up * modelFaceData.mouseLip,950);
        modelFaceControl.DatatoModel(mouseLipCtl_Down, cdb.mouseLip_Down * modelFaceData.mouseLip,950);

        modelFaceControl.DatatoModel(mouseHalfCtl_Up, cdb.mouseHalf_Up * modelFaceData.mouseHalf,950);
        modelFaceControl.DatatoModel(mouseHalfCtl_Down, cdb.mouseHalf_Down * modelFaceData.mouseHalf,950);

        // Lip-out, smile, cheek puff, crooked-up and sniff inputs are applied without any gain.
        modelFaceControl.DatatoModel(downLip_OutCtl, cdb.DownLip_Out,950);
        modelFaceControl.DatatoModel(upLip_OutCtl, cdb.UpLip_Out,950);
        // The single mouseSmile input drives the centre, left and right smile controls alike.
        modelFaceControl.DatatoModel(mouseSmileCtl, cdb.mouseSmile, 950);
        modelFaceControl.DatatoModel(mouseSmileCtl_L, cdb.mouseSmile, 950);
        modelFaceControl.DatatoModel(mouseSmileCtl_R, cdb.mouseSmile, 950);

        modelFaceControl.DatatoModel(mouseCornerCtl_L, cdb.mouseGrin_L * modelFaceData.mouseGrin,950);
        modelFaceControl.DatatoModel(mouseCornerCtl_R, cdb.mouseGrin_R * modelFaceData.mouseGrin,950);
        modelFaceControl.DatatoModel(mouseCornerCtl, cdb.mouseGrin * modelFaceData.mouseGrin,950);

        Debug.Log("cdb.grin_L: "+ cdb.mouseGrin_L+" ,_R: "+cdb.mouseGrin_R);

        modelFaceControl.DatatoModel(mousePoutCtl_L, cdb.mousePout_l * modelFaceData.mousePout,950);
        modelFaceControl.DatatoModel(mousePoutCtl_R, cdb.mousePout_r * modelFaceData.mousePout,950);
        modelFaceControl.DatatoModel(mousePoutCtl, cdb.mousePout * modelFaceData.mousePout,950);

        modelFaceControl.DatatoModel(CheekPuff_LCtl, cdb.CheekPuff_L,950);
        modelFaceControl.DatatoModel(CheekPuff_RCtl, cdb.CheekPuff_R,950);

        modelFaceControl.DatatoModel(mouseCrookedCtl_L, cdb.mouseCrooked_L * modelFaceData.mouseCrooked,950);
        modelFaceControl.DatatoModel(mouseCrookedCtl_R, cdb.mouseCrooked_R * modelFaceData.mouseCrooked,950);
        modelFaceControl.DatatoModel(CcrookMouth_UpCtl, cdb.CcrookMouth_Up,950);

        modelFaceControl.DatatoModel(sniffCtl, cdb.sniff,950);

        // The left eyelid control receives eyelip_R and the right receives eyelip_L, while the
        // speed is picked by the input of the control's own side: exactly 0 selects
        // speed_SetEyelipOpen (800), anything else selects speed_SetEyelipClose (1000).
        if (cdb.eyelip_L == 0)
        {
            modelFaceControl.DatatoModel(eyelidCtl_L, cdb.eyelip_R, MegaMorphTool.speed_SetEyelipOpen);//眨眼速度很快
        }
        else
        {
            modelFaceControl.DatatoModel(eyelidCtl_L, cdb.eyelip_R, MegaMorphTool.speed_SetEyelipClose);
        }

        if (cdb.eyelip_R == 0)
        {
            modelFaceControl.DatatoModel(eyelidCtl_R, cdb.eyelip_L, MegaMorphTool.speed_SetEyelipOpen);//眨眼速度很快
        }
        else
        {
            modelFaceControl.DatatoModel(eyelidCtl_R, cdb.eyelip_L, MegaMorphTool.speed_SetEyelipClose);
        }

        modelFaceControl.DatatoModel(eyelidCtl,cdb.eyelip,950);
        modelFaceControl.DatatoModel(eyesWideCtl, cdb.eyewide,950);

        // Eye direction is applied between the eyelids and the brows, and may be handed entirely
        // to the eye controller.
        ControlEyePos(cdb);

        modelFaceControl.DatatoModel(eyeBrowUpCtl_L, cdb.eyeBrowUp_L * modelFaceData.browUpRate,950);
        modelFaceControl.DatatoModel(eyeBrowUpCtl_R, cdb.eyeBrowUp_R * modelFaceData.browUpRate,950);
        modelFaceControl.DatatoModel(eyeBrowDownCtl, cdb.eyeBrowDown * modelFaceData.browDownRate,950);

        modelFaceControl.DatatoModel(eyeBrowUpCtl, cdb.eyeBrowUp * modelFaceData.browUpRate,950);
        // BrowsIn shares the brow-down gain.
        modelFaceControl.DatatoModel(browsInCtl, cdb.browsIn * modelFaceData.browDownRate,950);



        // Head angles use speed_SetFloat (15), so at 60 fps each call closes about a quarter of
        // the gap to the floored target.
        modelFaceControl.DatatoModel(yawCtl, cdb.yaw, MegaMorphTool.speed_SetFloat);
        modelFaceControl.DatatoModel(pitchCtl, cdb.pitch, MegaMorphTool.speed_SetFloat);
        modelFaceControl.DatatoModel(rollCtl, cdb.roll, MegaMorphTool.speed_SetFloat);
      
    }

    /// <summary>
    /// Drives only the tongue control, independently of the ControlFace method.
    /// </summary>
    public void ControlShetou(ControlDatasBean cdb)
    {
        float shetou = cdb.tongue;
        modelFaceControl.DatatoModel(tangueCtl, shetou,950);
    }

    /// <summary>
    /// Drives only the eyelids and eye widening at the default speed, each side taking its own
    /// input rather than the crossed mapping used in the ControlFace method.
    /// </summary>
    public void Controlzhengbi(ControlDatasBean cdb)
    {
        float L = cdb.eyelip_L;
        float R = cdb.eyelip_R;

        modelFaceControl.DatatoModel(eyelidCtl_L, L,950);
        modelFaceControl.DatatoModel(eyelidCtl_R, R,950);

        modelFaceControl.DatatoModel(eyelidCtl, cdb.eyelip,950);

        modelFaceControl.DatatoModel(eyesWideCtl, cdb.eyewide,950);
        
    }

    /// <summary>
    /// Signed eyeball offsets for the animationLayer path; they are recomputed from scratch on each
    /// such call.
    /// </summary>
    private float eyeBallX=0;
    private float eyeBallY=0;

    /// <summary>
    /// Delegates to the eye controller when both its mesh and morph were found, and then returns
    /// without touching the local eyeball controls.
    /// </summary>
    public void ControlEyePos(ControlDatasBean cdb)
    {

        if (otherMorphCtl.megaMorph != null && otherMorphCtl.skinnedMeshRenderer != null)
        {
            otherMorphCtl.UpdateData(cdb);
            return;
        }

        // With animator parameters the four directional inputs fold into two signed axes, left
        // winning over right and up over down when both are positive. Example: eyeLeft 0, eyeRight
        // 0.3, eyeBall gain 100 gives X = -30; eyeUp 0.2 gives Y = -20; all-zero inputs reset both
        // axes to 0.
        if (eyeballCtlType == ControlType.animationLayer)
        {
            //动画层为单个控制
            if (cdb.eyeLeft > 0)
            {
                eyeBallX = cdb.eyeLeft * modelFaceData.eyeBall;
            }
            else if (cdb.eyeRight > 0)
            {
                eyeBallX = -cdb.eyeRight * modelFaceData.eyeBall;
            }
            else
            {
                eyeBallX = 0;
            }

            if (cdb.eyeUp > 0)
            {
                eyeBallY = -cdb.eyeUp * modelFaceData.eyeBall;
            }
            else if (cdb.eyeDown > 0)
            {
                eyeBallY = cdb.eyeDown * modelFaceData.eyeBall;
            }
            else
            {
                eyeBallY = 0;
            }
            // X goes through the control holding eyeballFloatName_X and Y through the one holding
            // eyeballFloatName_Y.
            modelFaceControl.DatatoModel(eyeballCtl_X_R, eyeBallX, MegaMorphTool.speed_SetEyeball);
            modelFaceControl.DatatoModel(eyeballCtl_Y_DOWN, eyeBallY, MegaMorphTool.speed_SetEyeball);
        }
        else
        {
            //blendShape 和 morph 为 独立控制
			#region 眼睛表情
            float L = cdb.eyeLeft * modelFaceData.eyeBall;
            float R = cdb.eyeRight * modelFaceData.eyeBall;
            float U = cdb.eyeUp * modelFaceData.eyeBall;
            float D = cdb.eyeDown * modelFaceData.eyeBall;

            // Each direction has its own channel, so all four are written every call with no
            // priority between opposites.
            modelFaceControl.DatatoModel(eyeballCtl_X_L, L, MegaMorphTool.speed_SetEyeball);
            modelFaceControl.DatatoModel(eyeballCtl_X_R, R, MegaMorphTool.speed_SetEyeball);
            modelFaceControl.DatatoModel(eyeballCtl_Y_UP, U, MegaMorphTool.speed_SetEyeball);
            modelFaceControl.DatatoModel(eyeballCtl_Y_DOWN, D, MegaMorphTool.speed_SetEyeball);
            #endregion
        }

    }


}
/// <summary>
/// Writes a control value to whichever backend the control's type selects, holding the three
/// targets that the setters below assign.
/// </summary>
public class ModelFaceControl
{
    //控制模型
    private Animator characterAnimator;//通过修改animator.parameter 来控制( yawTou，dianTou，ceTou)
    private SkinnedMeshRenderer skinMesh;//通过 blendshape.weight 来控制（眉毛，眨眼，眼睛动作，嘴部动作）
    private MegaMorph megamorph;//通过 形态morph.weight 来控制 （眨眼，眉毛等  表情值）

    #region  设置模型

    /// <summary>
    /// 设置 更改 bledshape.weight 来表达表情
    /// </summary>
    public void SetBlendShape(SkinnedMeshRenderer _skinnedMesh)
    {
        skinMesh = _skinnedMesh;
    }

    /// <summary>
    /// 设置 更改 形态值 （morph.target）来完成
    /// </summary>
    public void SetMorph(MegaMorph _morph)
    {
        megamorph = _morph;
    }
    /// <summary>
    /// animator.parameter 来更改值 ，目前未修改属性(头部运动和  眼球运动)
    /// </summary>
    public void SetAnimator(Animator _animator)
    {
        characterAnimator = _animator;
    }

    #endregion

    #region  控制模型
    /// <summary>
    /// 控制 模型  0 - 1  强度
    /// </summary>
    public void DatatoModel(ControlFace controlFace, float value,float speed=950)
    {
        // Both branches forward the same speed, so the call passes straight through to
        // ControlModel.
        if (speed == 950)
        {
            ControlModel(controlFace, value, 950);
        }
        else
        {
            ControlModel(controlFace, value, speed);
        }
    }
    private void ControlModel(ControlFace cs, float value, float speed=950)
    {

        // A null control, an unset backend, an index of -1, or a null or empty parameter name each
        // make the call do nothing.
        if (cs != null)
        {
            switch (cs._controltype)
            {
                case ControlType.animationLayer:

                    if (characterAnimator != null && cs._floatName != null && cs._floatName != string.Empty)
                    {
                        lerpFloatOnAnimatorParameters(cs._floatName, value, speed);
                    }
                    break;
                case ControlType.blendshape:
                    if (skinMesh != null && cs._index != -1)
                    {
                        // Blendshape weights always ease at 1500 whatever speed was passed; since
                        // Mathf.Lerp clamps its factor to 1, any frame longer than about 0.67 ms
                        // jumps straight to the floored target.
                        lerpFloatOnAnimatorWeight(cs._index, value,1500);
                    }
                    break;
                case ControlType.mf:

                    if (megamorph != null && cs._index != -1)
                    {
                        // SetPercent receives the raw value and speed; this path applies no
                        // flooring.
                        megamorph.SetPercent(cs._index, value, speed);
                    }
                    break;
                default:

                    break;
            }
        }


    }

    #endregion
    /// <summary>
    /// Eases an animator float toward the target rounded down to a whole number, moving a
    /// Time.deltaTime * speed fraction of the gap. Example: current 0, target 40.7, speed 15,
    /// deltaTime 0.02 gives end 40, factor 0.3, new value 12. Negative targets floor away from
    /// zero, so -0.5 becomes -1.
    /// </summary>
    void lerpFloatOnAnimatorParameters(string name, float end, float speed)
    {
        float val = characterAnimator.GetFloat(name);
        end = Mathf.Floor(end);
        float endVal = Mathf.Lerp(val, end, Time.deltaTime * speed);
        characterAnimator.SetFloat(name, endVal);
    }

    /// <summary>
    /// Same easing for a blendshape weight; a target of 0.6 floors to 0, so the weight eases toward
    /// 0.
    /// </summary>
    void lerpFloatOnAnimatorWeight(int index, float end, float speed)
    {
        float val = skinMesh.GetBlendShapeWeight(index);
        end = Mathf.Floor(end);
        float endVal = Mathf.Lerp(val, end, Time.deltaTime * speed);
        skinMesh.SetBlendShapeWeight(index, endVal);
    }

}

/// <summary>
/// Resolved binding for one feature: its backend type, its channel index (-1 when unresolved or not
/// index-based) and its animator parameter name (null when absent).
/// </summary>
public class ControlFace
{
    public ControlType _controltype;
    public string _floatName;
    public int _index = -1;

    public ControlFace(ControlType ct, int i, string floatname)
    {
        _controltype = ct;
        _index = i;
        _floatName = floatname;
    }

}
/// <summary>
/// Singleton component holding three GameObject references set through its public fields.
/// </summary>
public class ByteUseTest : SingletonWithMonBehaviour<ByteUseTest>
{
    public GameObject cfc;
    public GameObject freeCamera;
    public GameObject rotation_X;
}
