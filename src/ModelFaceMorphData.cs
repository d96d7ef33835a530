/*
 * Loads a per-model facial morph configuration and pushes it onto the CharacterFaceAnimatorCtl of
 * a given GameObject. The constructor looks up the animator component once. InitFaceData then
 * picks a ModelMorphData record from ModelMorphDataDictionary by matching the character name,
 * falling back to the record for 0, and hands it to ResetConfig. ResetConfig copies the scaling
 * rates into this object's fields and the static mouth-open level. When an animator exists, it
 * also copies control types, blend-shape indices and animator parameter names onto it.
 * InitFaceData must run after construction, since the constructor leaves every rate at its default
 * of 1.
 */
using UnityEngine;

public class ModelFaceMorphData
{
    /// <summary>
    /// Looked up once in the constructor and never refreshed; it stays null when the object has no
    /// such component, and then only the rate fields get configured.
    /// </summary>
    CharacterFaceAnimatorCtl characterFaceAnimatorCtl;

    /// <summary>
    /// Only the component found on obj is kept, not obj itself, so later changes to which
    /// components obj carries are not picked up.
    /// </summary>
    public ModelFaceMorphData(GameObject obj)
    {
        characterFaceAnimatorCtl = obj.GetComponent<CharacterFaceAnimatorCtl>();
    }

    /// <summary>
    /// Rates default to 1 and keep that value until ResetConfig copies a configured one over them.
    /// </summary>
    public float mouseOpen = 1;

    public float mouseOther = 1;

    public float mouseLip = 1;

    public float mouseHalf = 1;

    public float mousePout = 1;

    public float mouseCrooked = 1;

    public float mouseGrin = 1;

    public float eyeBall = 1;

    public float mouseShape = 1;

    public float CheekPuff_L = 1;

    public float CheekPuff_R = 1;
    public float browUpRate = 1;
    public float browDownRate = 1;

    /// <summary>
    /// Static, so it is shared by every instance: whichever model was configured last sets the
    /// level for all of them.
    /// </summary>
    public static float mouseWlevle = 0;  //Level of Opening

    /// <summary>
    /// load data
    /// </summary>
    /// <param name="charactName">character name</param>
    public void InitFaceData(string charactName)
    {
        // An empty name logs an error and returns before any lookup, leaving all current settings
        // untouched.
        if (charactName == string.Empty)
        {
            Debug.LogError("角色名称为空!!!!");
            return;
        }
        ModelMorphData[] config = ModelMorphDataDictionary.GetParamAll();

        bool matchDefault = false;

        // Matching is by substring and the first hit wins, so array order decides ties: a name
        // like "Hero_02" matches a record with ModelName "Hero", but an earlier record named "H"
        // would be taken instead.
        for (int i = 0; i < config.Length; i++)
        {
            if (charactName.Contains(config[i].ModelName))
            {
                matchDefault = true;
                ResetConfig(config[i]);
                break;
            }
        }
        // No record matched, so the record that ModelMorphDataDictionary.GetParam returns for 0 is
        // used as the default.
        if (!matchDefault)
        {
            ResetConfig(ModelMorphDataDictionary.GetParam(0));
        }
    }

    /// <summary>
    /// Rates are copied before the null check below, so they are set even when no animator
    /// component exists; everything after that check goes only to the animator.
    /// </summary>
    private void ResetConfig(ModelMorphData _modelConfig)
    {
        mouseOpen = _modelConfig.MouseOpenRate;
        mouseLip = _modelConfig.MouseLipRate;
        mouseHalf = _modelConfig.MouseHalfRate;
        mouseCrooked = _modelConfig.MouseCrookedRate;
        mouseOther = _modelConfig.MouseOpenRate;
        eyeBall = _modelConfig.EyeballRate;
        mouseShape = _modelConfig.MouthShapeRate;
        CheekPuff_L = _modelConfig.CheekPuff_L_Rate;
        CheekPuff_R = _modelConfig.CheekPuff_R_Rate;
        mouseWlevle = _modelConfig.MouthOpenTypeLevel;

        browDownRate = _modelConfig.BrowDownRate;
        browUpRate = _modelConfig.BrowUpRate;
        if (characterFaceAnimatorCtl == null)
            return;
        // Each control type is stored as a float in the record and converted through GetCtlType
        // before assignment.
        characterFaceAnimatorCtl.eyelidCtlType = GetCtlType(_modelConfig.EyelidCtlType);
        
        characterFaceAnimatorCtl.eyelidIndex_l = _modelConfig.EyelidIndex_l;
        characterFaceAnimatorCtl.eyelidIndex_r = _modelConfig.EyelidIndex_r;
        characterFaceAnimatorCtl.eyelidIndex = _modelConfig.Eyelid;
        characterFaceAnimatorCtl.eyelidFloatName = _modelConfig.EyelidFloatName;
        characterFaceAnimatorCtl.eyesWideIndex = _modelConfig.EyeWide_Lindex;
        characterFaceAnimatorCtl.eyeballCtlType = GetCtlType(_modelConfig.EyeballCtlType);
        
        characterFaceAnimatorCtl.eyeballIndex_x_L = _modelConfig.EyeballIndex_x_L;
        characterFaceAnimatorCtl.eyeballIndex_x_R = _modelConfig.EyeballIndex_x_R;
        characterFaceAnimatorCtl.eyeballIndex_y_UP = _modelConfig.EyeballIndex_y_UP;
        characterFaceAnimatorCtl.eyeballIndex_y_DOWN = _modelConfig.EyeballIndex_y_DOWN;
        characterFaceAnimatorCtl.eyeballFloatName_X = _modelConfig.EyeballFloatName_X;
        characterFaceAnimatorCtl.eyeballFloatName_Y = _modelConfig.EyeballFloatName_Y;
        characterFaceAnimatorCtl.tangueCtlType = GetCtlType(_modelConfig.TangueCtlType);
        
        characterFaceAnimatorCtl.tangueIndex = _modelConfig.TangueIndex;
        characterFaceAnimatorCtl.tangueFloatName = _modelConfig.TangueFloatName;
        characterFaceAnimatorCtl.eyeBrowCtlType = GetCtlType(_modelConfig.EyeBrowCtlType);
        
        characterFaceAnimatorCtl.eyeBrowUpIndex_l = _modelConfig.EyeBrowIndex_l;
        characterFaceAnimatorCtl.eyeBrowUpIndex_r = _modelConfig.EyeBrowIndex_r;
        characterFaceAnimatorCtl.eyeBrowUpIndex = _modelConfig.EyeBrowUpIndex;
        characterFaceAnimatorCtl.eyeBrowDownIndex = _modelConfig.EyeBrowDownIndex;
        characterFaceAnimatorCtl.browsInIndex = _modelConfig.BrowsInIndex;
        
        characterFaceAnimatorCtl.mouseLipCtlType = GetCtlType(_modelConfig.MouseLipCtlType);
        
        characterFaceAnimatorCtl.mouseLipIndex_Up = _modelConfig.MouseLipIndex_Up;
        characterFaceAnimatorCtl.mouseLipIndex_Down = _modelConfig.MouseLipIndex_Down;
        characterFaceAnimatorCtl.downLip_OutIndex = _modelConfig.DownLip_OutIndex;
        characterFaceAnimatorCtl.upLip_OutIndex = _modelConfig.UpLip_OutIndex;
        characterFaceAnimatorCtl.mouseHalfCtlType = GetCtlType(_modelConfig.MouseHalfCtlType);
        
        characterFaceAnimatorCtl.mouseHalfIndex_Up = _modelConfig.MouseHalfIndex_Up;
        characterFaceAnimatorCtl.mouseHalfIndex_Down = _modelConfig.MouseHalfIndex_Down;
        characterFaceAnimatorCtl.mouseOpenCtlType = GetCtlType(_modelConfig.MouseOpenCtlType);
        
        characterFaceAnimatorCtl.mouseOpenIndex = _modelConfig.MouseOpenIndex;
        characterFaceAnimatorCtl.mouseShapeCtlType = GetCtlType(_modelConfig.MouseShapeCtlType);
        
        characterFaceAnimatorCtl.mouseShapeIndex = _modelConfig.MouthShapeIndex;
        characterFaceAnimatorCtl.mouseSmileCtlType = GetCtlType(_modelConfig.MouseSmileCtlType);
        characterFaceAnimatorCtl.mouseSmileIndex_L = _modelConfig.MouseSmileIndex_l;
        
        characterFaceAnimatorCtl.mouseSmileIndex_R = _modelConfig.MouseSmileIndex_r;
        characterFaceAnimatorCtl.mouseSmileIndex = _modelConfig.MouseSmileIndex;
        characterFaceAnimatorCtl.mouseCornerCtlType = GetCtlType(_modelConfig.MouseCornerCtlType);
        
        characterFaceAnimatorCtl.mouseCornerIndex_l = _modelConfig.MouseCornerIndex_l;
        characterFaceAnimatorCtl.mouseCornerIndex_r = _modelConfig.MouseCornerIndex_r;
        characterFaceAnimatorCtl.mouseCornerIndex = _modelConfig.MouseCornerIndex;

        characterFaceAnimatorCtl.mousePoutCtlType = GetCtlType(_modelConfig.MousePoutCornerCtlType);
        
        characterFaceAnimatorCtl.mousePoutIndex_l = _modelConfig.MousePoutIndex_L;
        characterFaceAnimatorCtl.mousePoutIndex_r = _modelConfig.MousePoutIndex_R;
        characterFaceAnimatorCtl.mousePoutIndex = _modelConfig.MousePoutIndex;
        characterFaceAnimatorCtl.CheekPuff_LIndex = _modelConfig.CheekPuff_LIndex;
        characterFaceAnimatorCtl.CheekPuff_RIndex = _modelConfig.CheekPuff_RIndex;
        characterFaceAnimatorCtl.mouseCrookedCtlType= GetCtlType(_modelConfig.MouseCrookedCtlType);
        
        characterFaceAnimatorCtl.mouseCrookedIndex_l = _modelConfig.MouseCrookedIndex_l;
        characterFaceAnimatorCtl.mouseCrookedIndex_r = _modelConfig.MouseCrookedIndex_r;
        characterFaceAnimatorCtl.CcrookMouth_UpIndex = _modelConfig.CcrookMouth_UpIndex;
        characterFaceAnimatorCtl.sniffCtlType = GetCtlType(_modelConfig.SniffCtlType);
        
        characterFaceAnimatorCtl.sniffIndex = _modelConfig.SniffIndex;
        characterFaceAnimatorCtl.headCtlType = GetCtlType(_modelConfig.HeadCtlType);
        
        characterFaceAnimatorCtl.yawIndex = _modelConfig.YawIndex;
        characterFaceAnimatorCtl.yawFloatName = _modelConfig.YawFloatName;
        characterFaceAnimatorCtl.pitchIndex = _modelConfig.PitchIndex;
        
        characterFaceAnimatorCtl.pitchFloatName = _modelConfig.PitchFloatName;
        characterFaceAnimatorCtl.rollIndex = _modelConfig.RollIndex;
        Debug.Log("rolling index: " + _modelConfig.RollIndex);
        characterFaceAnimatorCtl.rollFloatName = _modelConfig.RollFloatName;
        Debug.Log("rolling name: " + _modelConfig.RollFloatName);
    }

    /// <summary>
    /// Truncates toward zero before casting, so 2.7 becomes ControlType value 2 and -0.5 becomes 0;
    /// values with no named member are still cast without error.
    /// </summary>
    private ControlType GetCtlType(float _type)
    {
        return (ControlType)(int)_type;
    }

}
