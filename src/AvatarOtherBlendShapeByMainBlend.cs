/*
 * Each frame, copies blend shape weights onto this object's SkinnedMeshRenderer from a main morph
 * source, which is either a MegaMorph or another SkinnedMeshRenderer. Start fills in any
 * unassigned source by searching under the parent for objects tagged "mainMorph". It also caches
 * this mesh's blend shape count. When both sources are set, Update reads from the MegaMorph. Local
 * shape i is always paired with the source shape or channel named link_mainMorhNames[i].
 */
using UnityEngine;

public class AvatarOtherBlendShapeByMainBlend : MonoBehaviour
{
    [Tooltip("选择填写所关联的主要morph")]
    public SkinnedMeshRenderer main_SkinBlendShape;
    [Tooltip("选择填写所关联的主要morph")]
    public MegaMorph main_MegaMorph;
    [Tooltip("填写关联在主morph下的名称，要一一对应填写")]
    public string[] link_mainMorhNames;//link_mainMorhNames 主morph关联的名称

    SkinnedMeshRenderer mySkinBlendShape;
    int skinBlendShapeCount;
    /// <summary>
    /// 找到主morph物体
    /// </summary>
    void Start()
    {
        mySkinBlendShape = GetComponent<SkinnedMeshRenderer>();

        if (main_SkinBlendShape == null)
        {
            // The search starts at the parent, so the parent must exist. It covers the parent
            // itself and its descendants, and the first tagged match wins.
            SkinnedMeshRenderer[] skins = transform.parent.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < skins.Length; i++)
            {
                if (skins[i].gameObject.CompareTag("mainMorph"))
                {
                    main_SkinBlendShape = skins[i];
                    break;
                }
            }
        }


        if (main_MegaMorph == null)
        {
            MegaMorph[] megaMorphs = transform.parent.gameObject.GetComponentsInChildren<MegaMorph>();
            for (int i = 0; i < megaMorphs.Length; i++)
            {
                if (megaMorphs[i].gameObject.CompareTag("mainMorph"))
                {
                    main_MegaMorph = megaMorphs[i];
                    break;
                }
            }
        }

        // Cached once, so link_mainMorhNames needs at least this many entries for the Update loops
        // to stay in range.
        skinBlendShapeCount = mySkinBlendShape.sharedMesh.blendShapeCount;
    }
    /// <summary>
    /// 数值同步
    /// </summary>
    void Update()
    {
        if (main_MegaMorph != null)
        {
            for (int i = 0; i < skinBlendShapeCount; i++)
            {
                // The named channel's Percent value is written directly as the weight of local
                // shape i.
                mySkinBlendShape.SetBlendShapeWeight(i, main_MegaMorph.GetChannel(link_mainMorhNames[i]).Percent);
            }
        }
        else if (main_SkinBlendShape != null)
        {
            for (int i = 0; i < skinBlendShapeCount; i++)
            {
                // The index is looked up by name on every frame because local and main meshes may
                // order their shapes differently.
                int in_Index = GetIndexByBlendShape(main_SkinBlendShape, link_mainMorhNames[i]);
                mySkinBlendShape.SetBlendShapeWeight(i, main_SkinBlendShape.GetBlendShapeWeight(in_Index));
            }
        }
    }

    /// <summary>
    /// Returns -1 when skin is null or, through Unity's GetBlendShapeIndex, when the mesh has no
    /// shape with that name.
    /// </summary>
    int GetIndexByBlendShape(SkinnedMeshRenderer skin, string animName)
    {
        int localBlendShapeIndex = -1;
        if (skin != null)
        {
            localBlendShapeIndex = skin.sharedMesh.GetBlendShapeIndex(animName);
        }
        return localBlendShapeIndex;
    }



}
