/*
 * Turns four-direction eye tracking values into eyeball motion on the model through a shared
 * ModelFaceControl. Start hands it the animator, renderer and morph, then InitData builds the four
 * ControlFace targets from characterCtl's settings. UpdateData scales each tracked value by
 * modelFaceData.eyeBall. In animationLayer mode it folds the four directions into signed X and Y
 * values that drive two animator-backed controls. In every other mode it sends all four directions
 * separately.
 */
using UnityEngine;
using System;

/// <summary>
/// A plain serializable class rather than a component, so its owner must call Start before
/// UpdateData.
/// </summary>
[Serializable]
public class AvatarOtherMorphCtrl
{
    public Animator characterAnimator;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public MegaMorph megaMorph;
    public CharacterFaceAnimatorCtl characterCtl;

    public ControlFace eyeballCtl_X_L;//眼球（X轴左眼移动控制）           
    public ControlFace eyeballCtl_Y_UP;//眼球（Y轴上眼移动控制）
    public ControlFace eyeballCtl_X_R;//眼球（X轴右眼移动控制）：
    public ControlFace eyeballCtl_Y_DOWN;//眼球（Y轴下眼移动控制）

    private ModelFaceControl modelFaceControl = new ModelFaceControl();
    /// <summary>
    /// These hold the signed values from the last animationLayer update and are written only in
    /// that mode.
    /// </summary>
    private float eyeBallX;
    private float eyeBallY;

    public void Start()
    {
        modelFaceControl.SetAnimator(characterAnimator);
        modelFaceControl.SetBlendShape(skinnedMeshRenderer);
        modelFaceControl.SetMorph(megaMorph);

        InitData();
    }

    /// <summary>
    /// Returns -1 for any type other than blendshape or mf, which includes animationLayer.
    /// </summary>
    int GetIndex(string mpName , ControlType type)
    {
        int _index = -1;
        if (type == ControlType.blendshape)
        {
            _index = MegaMorphTool.GetIndexByBlendShape(skinnedMeshRenderer, mpName);
        }
        else if (type == ControlType.mf)
        {
            _index = MegaMorphTool.GetMorphIndexByName(megaMorph, mpName);
        }
        return _index;
    }


    /// <summary>
    /// Replaces any ControlFace values assigned in the inspector. Only X_R and Y_DOWN receive
    /// animator parameters, named eyeballFloatName_X and eyeballFloatName_Y.
    /// </summary>
    public void InitData()
    {
        eyeballCtl_X_L = new ControlFace(characterCtl.eyeballCtlType, GetIndex(characterCtl.eyeballIndex_x_L , characterCtl.eyeballCtlType), null);
        eyeballCtl_Y_UP = new ControlFace(characterCtl.eyeballCtlType, GetIndex(characterCtl.eyeballIndex_y_UP, characterCtl.eyeballCtlType), null);
        eyeballCtl_X_R = new ControlFace(characterCtl.eyeballCtlType, GetIndex(characterCtl.eyeballIndex_x_R, characterCtl.eyeballCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, characterCtl.eyeballFloatName_X));
        eyeballCtl_Y_DOWN = new ControlFace(characterCtl.eyeballCtlType, GetIndex(characterCtl.eyeballIndex_y_DOWN, characterCtl.eyeballCtlType), MegaMorphTool.GetAnimatorParamter(characterAnimator, characterCtl.eyeballFloatName_Y));
    }

    public void UpdateData(ControlDatasBean cdb)
    {
        if (characterCtl.eyeballCtlType == ControlType.animationLayer)
        {
            // Left takes precedence, so a positive right value is ignored whenever left is also
            // positive. With eyeBall 2, eyeLeft 0.5 gives X 1, and eyeRight 0.3 alone gives -0.6.
            if (cdb.eyeLeft > 0)
            {
                eyeBallX = cdb.eyeLeft * characterCtl.modelFaceData.eyeBall;
            }
            else if (cdb.eyeRight > 0)
            {
                eyeBallX = -cdb.eyeRight * characterCtl.modelFaceData.eyeBall;
            }
            else
            {
                eyeBallX = 0;
            }

            // Up maps to negative Y and down to positive Y. With eyeBall 2, eyeUp 0.4 gives -0.8.
            if (cdb.eyeUp > 0)
            {
                eyeBallY = -cdb.eyeUp * characterCtl.modelFaceData.eyeBall;
            }
            else if (cdb.eyeDown > 0)
            {
                eyeBallY = cdb.eyeDown *  characterCtl.modelFaceData.eyeBall;
            }
            else
            {
                eyeBallY = 0;
            }

            // Only the two controls that carry animator parameters are driven in this mode.
            modelFaceControl.DatatoModel(eyeballCtl_X_R, eyeBallX, MegaMorphTool.speed_SetEyeball);

            modelFaceControl.DatatoModel(eyeballCtl_Y_DOWN, eyeBallY, MegaMorphTool.speed_SetEyeball);

        }
        else
        {
            // Each direction is scaled on its own without a sign, and all four are sent every
            // call, even when they are zero.
            float _l = cdb.eyeLeft * characterCtl.modelFaceData.eyeBall;
            float _r = cdb.eyeRight * characterCtl.modelFaceData.eyeBall;
            float _u = cdb.eyeUp * characterCtl.modelFaceData.eyeBall;
            float _d = cdb.eyeDown * characterCtl.modelFaceData.eyeBall;

            modelFaceControl.DatatoModel(eyeballCtl_X_L, _l, MegaMorphTool.speed_SetEyeball);

            modelFaceControl.DatatoModel(eyeballCtl_X_R, _r, MegaMorphTool.speed_SetEyeball);

            modelFaceControl.DatatoModel(eyeballCtl_Y_UP, _u, MegaMorphTool.speed_SetEyeball);

            modelFaceControl.DatatoModel(eyeballCtl_Y_DOWN, _d, MegaMorphTool.speed_SetEyeball);
        }
    }

}
