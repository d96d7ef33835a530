// Stand-in for the Unity engine's player: the frame loop (about 60 frames a second), the console
// that stands in for touch and keys, and the static services the scripts read (Time, Input,
// Screen, Application, Debug, PlayerPrefs, JsonUtility). Tests drive it through Player.Reset,
// Player.RunFrames and Player.Command.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static bool buildingAsset;
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        internal static int frameCount;
        internal static bool quit;
        static bool initialized;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        // Unity's players give native plugins a way to send a message to a named object.
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SendMessageCallback(IntPtr objectName, IntPtr method, IntPtr message);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SetSendMessage(IntPtr callback);
        static readonly SendMessageCallback sendMessage = (o, m, msg) =>
        {
            var go = GameObject.Find(Marshal.PtrToStringUTF8(o));
            if (go != null) go.SendMessage(Marshal.PtrToStringUTF8(m), Marshal.PtrToStringUTF8(msg));
        };

        static void Init()
        {
            if (initialized) return;
            initialized = true;
            ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; });
            foreach (var lib in new[] { "libnative-lib.so", "lib__Internal.so" })
                if (NativeLibrary.TryLoad(System.IO.Path.Combine(AppContext.BaseDirectory, lib), out var handle)
                    && NativeLibrary.TryGetExport(handle, "facetrack_set_send_message", out var setter))
                    Marshal.GetDelegateForFunctionPointer<SetSendMessage>(setter)(Marshal.GetFunctionPointerForDelegate(sendMessage));
        }

        /// <summary>Empties the scene and starts time again at 0 (a new scene, for tests).</summary>
        public static void Reset()
        {
            Init();
            foreach (var g in scene.ToList()) DestroyNow(g);
            scene.Clear();
            prefabs.Clear();
            Network.Disconnect();
            pendingDestroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            while (mainThread.TryDequeue(out _)) { }
            Time.time = Time.deltaTime = 0;
            frameCount = 0;
            quit = false;
            Input.Clear();
            GUI.Clear();
        }

        /// <summary>Takes an object out of the scene as a prefab: it gets no messages, and Instantiate copies it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (var g in go.Descendants(true)) { g.isAsset = true; scene.Remove(g); }
            prefabs.Add(go);
            return go;
        }

        /// <summary>Runs frames of 1/60 s without waiting.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame(1f / 60);
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds * 60));

        /// <summary>Runs the player at about 60 frames a second, applying console commands between frames, until Quit or the end of input.</summary>
        public static int Run(TextReader input)
        {
            Init();
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
                lines.Add(null);
            }) { IsBackground = true };
            reader.Start();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            float waitUntil = 0;
            while (!quit)
            {
                while (!quit && Time.time >= waitUntil && lines.TryTake(out var line))
                {
                    if (line == null) { quit = true; break; }
                    waitUntil = Time.time + Command(line);
                }
                if (quit) break;
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)Math.Max(now - last, 0.001));
                last = now;
                double sleep = 1.0 / 60 - (clock.Elapsed.TotalSeconds - now);
                if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
            foreach (var g in scene.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            Console.Out.Flush();
            return 0;
        }

        /// <summary>Applies one console command; returns the seconds of frames to let pass before the next.</summary>
        public static float Command(string line)
        {
            line = line.Trim();
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "wait": return float.Parse(arg, CultureInfo.InvariantCulture);
                case "click":
                    var button = scene.Where(g => g.name == arg && g.activeInHierarchy).Select(g => g.GetComponent<UI.Button>()).FirstOrDefault(b => b != null);
                    if (button != null)
                    {
                        try { button.onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                    }
                    else GUI.pendingClick = arg;
                    break;
                case "type": GUI.pendingText = arg; break;
                case "key": Input.pendingKeys.Add((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
                case "scroll": Input.pendingScroll = float.Parse(arg, CultureInfo.InvariantCulture); break;
                case "show": Console.Out.Write(Show()); Console.Out.Flush(); break;
                case "quit": Application.Quit(); break;
                case "": break;
                default: Debug.LogError("unknown command: " + line); break;
            }
            return 0;
        }

        internal static List<MonoBehaviour> Behaviours() =>
            scene.Where(g => g.live).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.live;

        /// <summary>
        /// Unlike Unity, a frame sends no FixedUpdate or LateUpdate to any behaviour.
        /// </summary>
        internal static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            Input.BeginFrame();
            while (mainThread.TryDequeue(out var action))
            {
                try { action(); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var b in Behaviours())
                if (!b.started && b.awoken && Runs(b)) { b.started = true; Messages.Send(b, "Start"); }
            foreach (var b in Behaviours())
                if (b.started && Runs(b)) Messages.Send(b, "Update");
            foreach (var inv in invokes.ToList())
            {
                while (invokes.Contains(inv) && inv.due <= Time.time)
                {
                    if (inv.owner.destroyed) { invokes.Remove(inv); break; }
                    if (inv.rate < 0) invokes.Remove(inv);
                    inv.due += inv.rate > 0 ? inv.rate : dt;
                    Messages.Send(inv.owner, inv.method);
                }
            }
            StepCoroutines(false);
            GUI.BeginFrame();
            foreach (var b in Behaviours())
                if (Runs(b)) Messages.Send(b, "OnGUI");
            GUI.EndFrame();
            StepCoroutines(true);
            foreach (var d in pendingDestroys.Where(p => p.due <= Time.time).ToList())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Ready(endOfFrame)) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.Descendants(true).ToList())
                {
                    foreach (var c in g.components.ToList()) DestroyNow(c);
                    g.destroyed = true;
                    scene.Remove(g);
                }
                go.transform.SetParent(null);
            }
            else if (obj is Component c)
            {
                // Only OnDestroy is sent here, while Unity first sends OnDisable to a component
                // that was enabled and active.
                if (c.awoken) Messages.Send(c, "OnDestroy");
                c.destroyed = true;
                invokes.RemoveAll(i => i.owner == (object)c);
                foreach (var co in coroutines.Where(x => x.owner == (object)c)) co.done = true;
            }
            else obj.destroyed = true;
        }

        /// <summary>The screen as text: what GUI drew last frame, active UI texts and images, and every active object.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("== frame " + frameCount + ", time " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
            foreach (var (kind, text) in GUI.drawn) sb.AppendLine("GUI " + kind + ": " + text);
            foreach (var g in scene.Where(g => g.activeInHierarchy))
            {
                var t = g.transform;
                sb.Append(Path(t)).Append("  pos ").Append(t.position).Append(" rot ").Append(t.rotation.eulerAngles).Append(" scale ").Append(t.localScale).AppendLine();
                foreach (var c in g.components.Where(c => !c.destroyed).ToList())
                {
                    string d = Describe(c);
                    if (!string.IsNullOrEmpty(d)) sb.Append("    ").Append(c.GetType().Name).Append(": ").AppendLine(d);
                }
            }
            return sb.ToString();
        }

        static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

        static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

        static string Describe(Component c)
        {
            switch (c)
            {
                case UI.Text text: return "\"" + text.text + "\" size " + text.fontSize + " " + text.color + (text.font != null ? " font " + text.font.name : "") + " at " + (text.GetComponent<UI.RectTransform>()?.anchoredPosition ?? Vector2.zero);
                case UI.RawImage img: return img.texture == null ? "no texture" : "texture " + img.texture.name + " " + img.texture.width + "x" + img.texture.height;
                case SkinnedMeshRenderer skin:
                    return skin.sharedMesh == null ? null : string.Join(" ", Enumerable.Range(0, skin.sharedMesh.blendShapeCount)
                        .Where(i => skin.GetBlendShapeWeight(i) != 0).Select(i => skin.sharedMesh.names[i] + "=" + F(skin.GetBlendShapeWeight(i))));
                case Animator anim: return string.Join(" ", anim.parameters.Select(p => p.name + "=" + F(anim.GetFloat(p.name))));
            }
            // MegaMorph belongs to the MegaFiers stand-in, compiled with the game.
            var names = c.GetType().GetMethod("GetChannelNames")?.Invoke(c, null) as string[];
            if (names == null) return null;
            var get = c.GetType().GetMethod("GetChannel");
            return string.Join(" ", names.Select(n =>
            {
                var ch = get.Invoke(c, new object[] { n });
                return n + "=" + F((float)ch.GetType().GetField("Percent").GetValue(ch));
            }));
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Space = 32 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static float pendingScroll;
        static float scroll;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static Vector2 mouseScrollDelta => new Vector2(0, scroll);

        internal static void BeginFrame()
        {
            down.UnionWith(pendingKeys);
            pendingKeys.Clear();
            scroll = pendingScroll;
            pendingScroll = 0;
        }

        internal static void EndFrame() { down.Clear(); scroll = 0; }
        internal static void Clear() { EndFrame(); pendingKeys.Clear(); pendingScroll = 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 in this stub, while Unity reports the real
        /// display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { WindowsPlayer = 2, Android = 11 }
    public enum UserAuthorization { WebCam = 1 }

    public static class Application
    {
        static bool webCamGranted;
        /// <summary>
        /// The platform is always Android here, whatever machine runs it, while Unity reports the
        /// platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>The app package: the Assets folder next to the binaries.</summary>
        public static string dataPath => System.IO.Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => "jar:file://" + dataPath + "!/assets";
        public static string persistentDataPath => Directory.CreateDirectory(System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName;
        /// <summary>
        /// Quit only sets the flag that the frame loop checks, so no OnApplicationQuit reaches the
        /// scripts, as it does in a Unity player.
        /// </summary>
        public static void Quit() => Player.quit = true;

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            // Permission is granted at once on every call, while Unity asks the user, who may
            // refuse.
            webCamGranted = true;
            return new AsyncOperation();
        }

        public static bool HasUserAuthorization(UserAuthorization mode) => webCamGranted;
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            lock (Console.Error) Console.Error.WriteLine(kind + (message ?? "Null"));
        }
        public static void Log(object message) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        internal static void LogException(Exception e) => Write("Exception: ", e);
    }

    public static class PlayerPrefs
    {
        public static string GetString(string key) => GetString(key, "");
        /// <summary>
        /// Values come from PlayerPrefs.txt in persistentDataPath, not from Unity's own preference
        /// store. The file is read again at each call, with one key=value a line, key and value
        /// trimmed, and the first matching line wins.
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            var file = System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (!File.Exists(file)) return defaultValue;
            foreach (var line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim() == key) return line.Substring(eq + 1).Trim();
            }
            return defaultValue;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also sets public properties, which Unity's JsonUtility, working on serialized
        /// fields only, leaves at their defaults.
        /// </summary>
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }
}
