/*
 * Declares shared enums, two small structs and a delegate used elsewhere in the program, with no
 * behaviour of its own. Most enums are plain lists numbered from zero, while ControlType starts at
 * 1 and MegaModChannel is a bit-flag set meant to be combined with bitwise OR.
 */
using UnityEngine;

public enum ChooseStateEnum
{
    NotChoose,
    Choosing,
    Chosen
}

/// <summary>
/// Values start at 1, so default(ControlType), which is 0, matches no named member.
/// </summary>
public enum ControlType
{
    mf = 1,
    blendshape = 2,
    animationLayer = 3
}

public enum IMGFormat
{
    Tga,
    Jpg
};

public enum MegaAffect
{
    X,
    Y,
    Z,
    XY,
    XZ,
    YZ,
    XYZ,
    None
};

public enum MegaAlter
{
    Offset,
    Scale,
    Both
};

public enum MegaAttractType
{
    Attract,
    Repulse,
    Rotate
};

public enum MegaAxis
{
    X,
    Y,
    Z
};

public enum MegaChannel
{
    Red,
    Green,
    Blue,
    Alpha
};

public enum MegaEffectAxis
{
    X,
    Y,
    XY
};
public enum MegaFallOff
{
    Gauss,
    Linear,
    Point
};

public enum MegaVolumeType
{
    Box,
    Sphere
};

public enum MegaWeightChannel
{
    Red,
    Green,
    Blue,
    Alpha,
    None
};

public enum MegaLinkSrc
{
    Position,
    LocalPosition,
    Rotation,
    LocalRotation,
    Scale,
    DotRotation,
    Angle,
    RotationXY,
    RotationXZ,
    RotationYZ
};

public enum MegaRepeatMode
{
    Loop,
    Clamp,
    PingPong
};

public enum MegaMorphAnimType
{
    Bezier,
    Hermite
}

public enum MeshShapeType
{
    Fill,
    Tube,
    Box,
    Ribbon
}

public enum MegaInterpMethod
{
    None,
    Linear,
    Bez
}

public enum MegaBlendAnimMode
{
    Replace,
    Additive
}

/// <summary>
/// Each channel owns one bit, so channels combine and test with &amp; and |; for example Verts |
/// Normals is 1 + 16 = 17.
/// </summary>
public enum MegaModChannel
{
    None = 0,
    Verts = 1 << 0,
    UV = 1 << 1,
    UV1 = 1 << 2,
    UV2 = 1 << 3,
    Normals = 1 << 4,
    Tris = 1 << 5,
    Col = 1 << 6,
    Selection = 1 << 7,
    /// <summary>
    /// 32767 has the low fifteen bits set, so All covers the eight named channel bits plus seven
    /// higher bits that have no member.
    /// </summary>
    All = 32767
};

public enum MegaJobType
{
    Modifier,
    FaceNormalCalc,	// calc the face normals and store in the Workmesh
    VertexNormalCalc,	// average the face normals to produce vertex ones (need adjacency list)
    FaceTangentCalc,
    VertexTangentCalc
}

public enum MegaHandleType
{
    Position,
    Free
};

public enum MegaShapeEase
{
    Linear,
    Sine
}

public enum MegaIntegrator
{
    Euler,
    Verlet,
    VerletTimeCorrected,
    MidPoint,
};

public enum MegaHoseType
{
    Round,
    Rectangle,
    DSection
};

public enum MegaHoseSmooth
{
    SMOOTHALL,
    SMOOTHNONE,
    SMOOTHSIDES,
    SMOOTHSEGS
};

public enum MegaPaintMode
{
    Add,
    Subtract,
    Set,
    Multiply
};

public enum MegaDeformType
{
    Old,
    RayCast,
    NearPoint
}

public enum MegaNormType
{
    Normals,
    Vertices,
    Average
}

public enum MegaRubberType
{
    Custom,
    SoftRubber,
    HardRubber,
    Jelly,
    SoftLatex,
}

public enum MegaMeltMat
{
    Ice,
    Glass,
    Jelly,
    Plastic,
    Custom,
}

public enum MegaNormalMethod
{
    Unity,
    Mega,
}

public struct MegaModContext
{
    public MegaBox3 bbox;		// bound box if worldspace still need to transform vertices to world space
    public Vector3 Offset;		// Offset to bring meshes to world space so big meshes don't look corrupt
    public MegaModifiers mod;		// Modifier object this mesh belongs to
    public GameObject go;
}

/// <summary>
/// Value pair of a face index and a float distance; both default to zero.
/// </summary>
public struct MegaCloseFace
{
    public int face;
    public float dist;
}

[System.Serializable]
public enum MegaCacheData
{
    Mesh,
    File,
    Image,
};

[System.Serializable]
public enum MegaCacheRepeatMode
{
    Loop,
    Clamp,
    PingPong
};

/// <summary>
/// Three-step progress state in the same order as ChooseStateEnum: not started, in progress,
/// finished.
/// </summary>
public enum ThreeStateEnum
{
    NotDo,
    Doing,
    Done
}

/// <summary>
/// Matches any method that takes one string and returns void.
/// </summary>
public delegate void ReadTxtDelegate(string content);
