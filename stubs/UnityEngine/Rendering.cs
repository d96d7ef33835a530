// Stand-in for the Unity engine: camera, renderers, blend shapes, Animator parameters, cloth and
// the camera device. Nothing is drawn: a camera's Render fills its target with its background.
using System;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture;

        /// <summary>
        /// Any camera on an active object tagged MainCamera counts here, even a disabled component,
        /// unlike Unity, which returns only an enabled one.
        /// </summary>
        public static Camera main => Player.scene.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public void Render()
        {
            if (targetTexture == null) return;
            var c = new Color32((byte)(backgroundColor.r * 255), (byte)(backgroundColor.g * 255), (byte)(backgroundColor.b * 255), 255);
            Array.Fill(targetTexture.pixels, c);
        }

        // A 60-degree perspective camera at its transform, looking along its forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = (float)Math.Tan(Math.PI / 6) * p.z, w = h * Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
    }

    public class Animator : Behaviour
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        float[] values = new float[0];

        int Index(string name) => Array.FindIndex(parameters, p => p.name == name);

        public float GetFloat(string name)
        {
            int i = Index(name);
            return i >= 0 && i < values.Length ? values[i] : 0;
        }

        public void SetFloat(string name, float value)
        {
            int i = Index(name);
            if (i < 0) { Debug.LogWarningFormat("Parameter '{0}' does not exist.", name); return; }
            if (values.Length != parameters.Length) Array.Resize(ref values, parameters.Length);
            values[i] = value;
        }
    }

    public class Mesh : Object
    {
        internal string[] names = new string[0];
        public int blendShapeCount => names.Length;
        public int GetBlendShapeIndex(string blendShapeName) => Array.IndexOf(names, blendShapeName);
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        float[] weights = new float[0];

        [JsonProperty("blendShapes")]
        string[] blendShapes
        {
            set { sharedMesh = new Mesh { names = value, name = name }; weights = new float[value.Length]; }
        }

        public float GetBlendShapeWeight(int index) => weights[index];
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
    }

    public class Cloth : Component { }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        readonly int requestedWidth, requestedHeight;
        bool playing;

        /// <summary>
        /// The list is fixed at these two, unlike Unity, which lists the cameras actually attached.
        /// </summary>
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera 0" }, new WebCamDevice { name = "Camera 1" } };

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            name = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
        }

        public override int width => playing ? requestedWidth : 16;
        public override int height => playing ? requestedHeight : 16;
        /// <summary>
        /// This is true on every frame while playing, and GetPixels32 gives default pixels; Unity
        /// reports only frames with a new camera image and returns their colours.
        /// </summary>
        public bool didUpdateThisFrame => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public Color32[] GetPixels32() => new Color32[width * height];
    }
}
