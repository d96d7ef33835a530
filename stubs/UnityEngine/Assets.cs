// Stand-in for the Unity engine: loading from the app package (WWW, Resources, asset bundles,
// ScriptableObject assets) and textures. Paths and file formats are those of DESIGN.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Files
    {
        // jar:file:///<dataPath>!/assets/<rel> is Assets/StreamingAssets/<rel>; file:// URLs and plain paths as they are.
        internal static string Resolve(string url)
        {
            string p = url.Replace('\\', '/');
            if (p.StartsWith("jar:file:"))
            {
                p = "/" + p.Substring("jar:file:".Length).TrimStart('/');
                int bang = p.IndexOf("!/assets");
                if (bang >= 0) p = p.Substring(0, bang) + "/StreamingAssets" + p.Substring(bang + "!/assets".Length);
            }
            else if (p.StartsWith("file://")) p = "/" + p.Substring("file://".Length).TrimStart('/');
            return p;
        }

        internal static bool IsFilePath(string path) => path.Contains("://") || path.StartsWith("jar:") || File.Exists(Resolve(path));

        internal static JsonSerializer Serializer => JsonSerializer.Create(new JsonSerializerSettings { Converters = { new FromNameConverter() } });

        // In the stand-in formats an engine asset (font, material, animator parameter) is written by its
        // name. A bundle's material brings its own copy of its shader, not the one Shader.Find gives.
        class FromNameConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(Font) || t == typeof(Material) || t == typeof(AnimatorControllerParameter);
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
            {
                string n = (string)reader.Value;
                if (n == null) return null;
                if (t == typeof(Font)) return new Font { name = n };
                if (t == typeof(Material)) return new Material(new Shader { name = n });
                return new AnimatorControllerParameter { name = n };
            }
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
        }

        internal static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
        {
            try { return a.GetTypes(); } catch { return Type.EmptyTypes; }
        }).FirstOrDefault(t => t.FullName == name || t.Name == name);
    }

    public class WWW : IDisposable
    {
        readonly byte[] bytes;
        public string error { get; }

        public WWW(string url)
        {
            string path = Files.Resolve(url);
            // The local file is read at once, with no download; Unity's WWW also fetches http URLs
            // and finishes over later frames.
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture => Texture2D.FromPng(bytes);
        public AssetBundle assetBundle => bytes == null ? null : new AssetBundle(text);
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity's, which ends the request and frees it.
        /// </summary>
        public void Dispose() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // A URL or existing file path loads straight from disk here; Unity's Resources.Load
            // searches only Resources folders and gives null for these.
            if (Files.IsFilePath(path)) return FromFile(Files.Resolve(path), path);
            string baseName = System.IO.Path.Combine(Application.dataPath, "Resources", path);
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".png", ".asset" })
                if (File.Exists(baseName + ext)) return FromFile(baseName + ext, System.IO.Path.GetFileName(path));
            return null;
        }

        static Object FromFile(string file, string name)
        {
            if (!File.Exists(file)) return null;
            switch (System.IO.Path.GetExtension(file))
            {
                case ".png": var t = Texture2D.FromPng(File.ReadAllBytes(file)); t.name = name; return t;
                case ".asset":
                    var json = JObject.Parse(File.ReadAllText(file));
                    var so = (ScriptableObject)Activator.CreateInstance(Files.FindType((string)json["script"]), true);
                    json.Remove("script");
                    Files.Serializer.Populate(json.CreateReader(), so);
                    so.name = name;
                    return so;
                default: return new TextAsset { text = File.ReadAllText(file), name = name };
            }
        }

        /// <summary>
        /// Nothing is unloaded in this stub; Unity frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AssetBundle : Object
    {
        readonly JArray assets;
        internal AssetBundle(string json) { assets = (JArray)JObject.Parse(json)["assets"]; }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // The type argument is ignored and the asset is ready at once; Unity's loads only an
            // asset of that type.
            var entry = assets.FirstOrDefault(a => (string)a["name"] == name);
            return new AssetBundleRequest { asset = entry == null ? null : Build((JObject)entry["gameObject"]) };
        }

        /// <summary>
        /// Unload does nothing here; Unity's frees the bundle and, given true, destroys objects
        /// loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }

        // A prefab: built out of the scene, components added by type name and filled from the other keys.
        static GameObject Build(JObject node)
        {
            bool was = Player.buildingAsset;
            Player.buildingAsset = true;
            try
            {
                var go = new GameObject((string)node["name"] ?? "GameObject");
                if (node["tag"] != null) go.tag = (string)node["tag"];
                if (node["active"] != null && !(bool)node["active"]) go.SetActive(false);
                foreach (JObject comp in node["components"] ?? new JArray())
                {
                    var type = Files.FindType((string)comp["type"]);
                    var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    var fields = (JObject)comp.DeepClone();
                    fields.Remove("type");
                    Files.Serializer.Populate(fields.CreateReader(), c);
                }
                foreach (JObject child in node["children"] ?? new JArray())
                    Build(child).transform.SetParent(go.transform);
                return go;
            }
            finally { Player.buildingAsset = was; }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public enum TextureFormat { RGB565 = 7 }

    public class Texture : Object
    {
        public virtual int width { get; internal set; }
        public virtual int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        // Size from the PNG header; the picture itself is not decoded.
        internal static Texture2D FromPng(byte[] png)
        {
            if (png == null || png.Length < 24) return new Texture2D(8, 8, TextureFormat.RGB565, false);
            int w = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], h = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
            return new Texture2D(w, h, TextureFormat.RGB565, false);
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    // With no active RenderTexture nothing is copied here, while Unity reads from
                    // the screen.
                    if (rt != null && sx < rt.width && sy < rt.height && dx < width && dy < height)
                        pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
                }
        }

        /// <summary>
        /// Apply does nothing here; in Unity it uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var p = pixels[y * width + x];
                    raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", Be(width).Concat(Be(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(Be(data.Length));
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(Be((int)~crc));
        }
    }

    public class RenderTexture : Texture
    {
        internal readonly Color32[] pixels;
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader here, made on first use; Unity's Shader.Find gives null for
            // an unknown name.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        internal Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
    }

    public class Font : Object { }
}
