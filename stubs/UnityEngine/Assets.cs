// Stand-in for the engine's assets and platform services: Resources (the folder "Resources" beside
// the running program), text, sprites, sounds, textures, sprite atlases, the application and
// device, PlayerPrefs, the log, vibration, screenshots and the Android Java bridge (each Java call
// is written to the log).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from files beside the program and fakes the platform services: nothing reaches
    /// a device, and the calls that would act on one (Quit, Vibrate, Java) only write to the log.
    /// </summary>
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class Sprite : Object
    {
        internal Vector2 size;
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Texture2D : Object
    {
        int width, height;
        byte[] png;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Unlike Unity, which decodes the image and returns false for data it cannot read, this
        /// stub accepts any 24 or more bytes. It reads width and height from the PNG header and
        /// keeps the bytes, which EncodeToPNG then returns unchanged.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24) return false;
            width = Png.Width(data);
            height = Png.Height(data);
            png = data;
            return true;
        }

        public byte[] EncodeToPNG() { return png ?? Png.Blank(width, height); }
    }

    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal))
            {
                Object asset = Asset(file);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => Path.GetFileNameWithoutExtension(f), StringComparer.Ordinal)
                .Select(Asset).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }

        static Object Asset(string file)
        {
            Object asset;
            if (cache.TryGetValue(file, out asset)) return asset;
            byte[] data = File.ReadAllBytes(file);
            // Only these extensions load. Unlike Unity, a PNG loads only as a Sprite, so
            // Load<Texture2D> gives null, and every other file type gives null too.
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".csv": case ".txt": case ".json": case ".xml": case ".bytes":
                    asset = new TextAsset { bytes = data };
                    break;
                case ".png":
                    asset = new Sprite { size = new Vector2(Png.Width(data) / 100f, Png.Height(data) / 100f) };
                    break;
                case ".wav":
                    // Length from the header's byte rate and the data that follows the 44-byte header.
                    asset = new AudioClip { length = (data.Length - 44) / (float)BitConverter.ToInt32(data, 28) };
                    break;
                default:
                    return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            cache[file] = asset;
            return asset;
        }
    }

    static class Png
    {
        internal static int Width(byte[] png) { return BigEndian(png, 16); }
        internal static int Height(byte[] png) { return BigEndian(png, 20); }
        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        // A blank (transparent) RGBA image of that size.
        internal static byte[] Blank(int width, int height)
        {
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            Put(header, 0, width); Put(header, 4, height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            byte[] four = new byte[4];
            Put(four, 0, data.Length); s.Write(four, 0, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Put(four, 0, (int)~crc); s.Write(four, 0, 4);
        }
    }

    public enum SystemLanguage { English }

    public enum DeviceType { Desktop }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        /// <summary>
        /// These are fixed in this stub: isPlaying is always true and the language is always
        /// English, where Unity reports the real play state and the device's language.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Desktop host"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }

    /// <summary>
    /// Unlike Unity's PlayerPrefs, which are written to disk, these live only in memory: values are
    /// lost when the process ends, and Host.Reset clears them.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static string GetString(string key) { string v; return values.TryGetValue(key, out v) ? v : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    // Writes a blank PNG of the screen's size into persistentDataPath at the end of the frame.
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string fileName)
        {
            Host.endOfFrame.Add(() => File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), Png.Blank(Screen.width, Screen.height)));
        }
    }

    // The device's Java side: each call is written to the log with its arguments; a call typed
    // AndroidJavaObject returns a new such object, other types their default.
    public class AndroidJavaObject : IDisposable
    {
        protected string className;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            Debug.Log("Java new " + className + Args(args));
        }

        AndroidJavaObject(string className) { this.className = className; }

        protected static string Args(object[] args) { return "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")"; }

        protected T Answer<T>(string what, string member, object[] args)
        {
            Debug.Log("Java " + what + " " + className + "." + member + Args(args));
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }

        public void Call(string method, params object[] args) { Answer<object>("call", method, args); }
        public T Call<T>(string method, params object[] args) { return Answer<T>("call", method, args); }
        public T Get<T>(string field) { return Answer<T>("get", field, new object[0]); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, new object[0]) { }

        public void CallStatic(string method, params object[] args) { Answer<object>("static call", method, args); }
        public T CallStatic<T>(string method, params object[] args) { return Answer<T>("static call", method, args); }
        public T GetStatic<T>(string field) { return Answer<T>("static get", field, new object[0]); }
    }
}

namespace UnityEngine.U2D
{
    // A sprite atlas made by the host from the sprites it holds.
    public class SpriteAtlas : Object
    {
        Sprite[] sprites;

        public SpriteAtlas(params Sprite[] sprites) { this.sprites = sprites; }

        public Sprite GetSprite(string name) { return sprites.FirstOrDefault(s => s.name == name); }
    }
}
