/*
 * Defines the per-frame face input record and a static helper that holds easing rates and resolves
 * blendshape, MegaMorph channel and animator parameter names. Each lookup returns -1 or null when
 * nothing matches, which leaves the matching face control inert.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class ControlDatasBean
{
    public string avatarID = string.Empty;
    public string controlerID = string.Empty;
    public string teshuName = string.Empty;
    public float roll;
    public float yaw;
    public float pitch;

    public float Certainty;

    public float mouseLip_Up;
    public float mouseLip_Down;
    public float mouseHalf_Up;
    public float mouseHalf_Down;

    public float DownLip_Out;
    public float UpLip_Out;

    public float mousePout_l;
    public float mousePout_r;
    public float mousePout;

    public float CheekPuff_L;
    public float CheekPuff_R;

    public float mouse_shape;
    public float mouse_size;
    public float mouseCrooked_L;
    public float mouseCrooked_R;
    public float CcrookMouth_Up;

    public float mouseSmile_L;
    public float mouseSmile_R;
    public float mouseSmile;

    public float mouseGrin_L;
    public float mouseGrin_R;
    public float mouseGrin;

    public float eyeBrowUp_L;
    public float eyeBrowUp_R;
    public float eyeBrowDown;
    public float eyeBrowUp;
    public float browsIn;

    public float sniff;

    public float eyelip_L;
    public float eyelip_R;

    public float eyelip;
    public float eyewide;

    public float eyeLeft;
    public float eyeRight;
    public float eyeUp;
    public float eyeDown;
    public float tongue;

    public float axis_X;
    public float axis_Y;


    public void DebugAllDatas()
    {

    }
}
public class MegaMorphTool
{
    /// <summary>
    /// Easing rates that scale Time.deltaTime into the animator lerp factor: 15 closes a quarter of
    /// the gap per frame at 60 fps, while 700 and above reach the target within one such frame.
    /// </summary>
    public const float speed_SetFloat = 15f;
    public const float speed_SetEyeball = 700f;
    public const float speed_SetMorph = 850;
    public const float speed_SetMouse = 1200;

    public const float speed_SetEyelipOpen = 800;
    public const float speed_SetEyelipClose = 1000;

    /// <summary>
    /// A null morph gives -1 instead of a lookup.
    /// </summary>
    public static int GetMorphIndexByName(MegaMorph _megaMorph, string animName)
    {
        if (_megaMorph == null)
        {
            return -1;
        }
        var channels = _megaMorph.GetChannelNames();
        return GetIndexByName(animName, channels);
    }

    /// <summary>
    /// 取序列
    /// </summary>
    public static int GetIndexByName(string animName, string[] channels)
    {
        // Exact, case-sensitive match; the first matching channel wins, and -1 means no match.
        int result = -1;

        for (int i = 0; i < channels.Length; i++)
        {
            if (channels[i] == animName)
            {
                result = i;
                break;
            }
        }

        return result;
    }



    public static int GetIndexByBlendShape(SkinnedMeshRenderer skin, string animName)
    {

        int result = -1;
        if (skin != null)
        {
            // Mesh.GetBlendShapeIndex also returns -1 for a name the mesh lacks.
            result = skin.sharedMesh.GetBlendShapeIndex(animName);
        }
        return result;
    }

    public static string GetAnimatorParamter(Animator anim, string _name)
    {
        // Returns the name unchanged when the Animator declares a parameter with exactly that
        // name, otherwise null.
        AnimatorControllerParameter[] aparam = anim.parameters;
        for (int i = 0; i < aparam.Length; i++)
        {
            if (aparam[i].name == _name)
            {
                return _name;
            }
        }
        return null;
    }
}
