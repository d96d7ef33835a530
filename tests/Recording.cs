// Writes recordings for the tracking SDK stand-in: the face of example/recordings/face.txt, changed as a test needs.
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class Recording
{
    /// <summary>
    /// Image positions of the points a face line carries, by point index; any index missing here is
    /// written as 0,0.
    /// </summary>
    static readonly Dictionary<int, (float x, float y)> neutral = new Dictionary<int, (float, float)>
    {
        [9] = (300, 400), [97] = (450, 400), [75] = (330, 600), [81] = (420, 600), [89] = (375, 590), [93] = (375, 610),
        [77] = (360, 580), [78] = (375, 578), [79] = (390, 580), [88] = (360, 590), [90] = (390, 590), [87] = (340, 600), [91] = (410, 600),
        [95] = (330, 520), [96] = (420, 520), [26] = (330, 350), [37] = (420, 350),
        [39] = (280, 420), [42] = (300, 405), [45] = (320, 420), [48] = (300, 435), [51] = (430, 420), [54] = (450, 405), [57] = (470, 420), [60] = (450, 435),
    };

    /// <summary>
    /// Writes the points for indexes 0 to 100 in order as x y pairs (202 numbers), followed by 0,
    /// yaw, pitch and 1. For example, changes (9, 310, 400) moves point 9 ten units right and
    /// leaves every other point as it is.
    /// </summary>
    public static string Face(float yaw = 0, float pitch = 0, params (int i, float x, float y)[] changes)
    {
        // Works on a fresh copy each call, so changes never alter neutral.
        var p = new Dictionary<int, (float x, float y)>(neutral);
        foreach (var c in changes) p[c.i] = (c.x, c.y);
        // Missing indexes get 0 0, so every face line has the same length.
        var values = Enumerable.Range(0, 101).SelectMany(i => p.TryGetValue(i, out var v) ? new[] { v.x, v.y } : new float[] { 0, 0 });
        return "points " + string.Join(" ", values.Concat(new[] { 0, yaw, pitch, 1 }));
    }

    /// <summary>
    /// A frame with no points.
    /// </summary>
    public const string NoFace = "points 0";

    /// <summary>No face for the 40 frames in which the camera starts (the scale of the points changes then).</summary>
    public static IEnumerable<string> CameraStart => Enumerable.Repeat(NoFace, 40);

    /// <summary>
    /// Writes one line per frame to a new temporary file and returns its path, which the tests pass
    /// as the replay.
    /// </summary>
    public static string Write(IEnumerable<string> lines)
    {
        string path = Path.GetTempFileName();
        File.WriteAllLines(path, lines);
        return path;
    }

    /// <summary>
    /// The example's own recording, four directories above the test binaries.
    /// </summary>
    public static string Example => Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../example/recordings/face.txt"));
}
