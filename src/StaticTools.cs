/*
 * Static helpers: a raw copy of Color32 pixels into a byte array, screen-to-world conversion
 * through the main camera, and a scaled 2D distance.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class staticTools : Singleton<staticTools> {
    public static byte[] Color32ArrayToByteArray(Color32[] colors)
    {
        if (colors == null || colors.Length == 0)
            return null;

        // Color32 is four bytes, so 640×480 pixels give 1,228,800 bytes, laid out as r, g, b, a
        // for each pixel.
        int lengthOfColor32 = Marshal.SizeOf(typeof(Color32));
        int length = lengthOfColor32 * colors.Length;
        byte[] bytes = new byte[length];

        GCHandle handle = default(GCHandle);
        try
        {
            // Pinning keeps the garbage collector from moving the array while Marshal.Copy reads
            // from its address; the finally block frees the pin even if the copy throws.
            handle = GCHandle.Alloc(colors, GCHandleType.Pinned);
            IntPtr ptr = handle.AddrOfPinnedObject();
            Marshal.Copy(ptr, bytes, 0, length);
        }
        finally
        {
            if (handle != default(GCHandle))
                handle.Free();
        }

        return bytes;
    }

    public static Vector3 ScreenToWorld(Vector2 px) {

        return Camera.main.ScreenToWorldPoint(new Vector3(px.x, px.y, 50));
    }
    public static Vector3 ScreenToWorld(Vector2 px,float deep)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(px.x, px.y, deep));
    }
    public static Vector3 ScreenToWorld(Vector3 px)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(px.x, px.y, 50));
    }
    //距离的计算，两向量长度
    public static float getDistance(Vector2[] positions, int i, int j)
    {
        return Vector2.Distance(positions[i], positions[j])*100;
    }
}
