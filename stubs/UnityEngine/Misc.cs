// Stand-in for the Unity engine (UnityEngine): Debug (to standard output), Application, SystemInfo,
// Screen, Resources (placeholder sprites that the host registers: the game's art is not here), the
// editor attributes, and the namespaces UnityEngine.Events, UnityEngine.UI, UnityEngine.SocialPlatforms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sweetcandymania");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static bool isMobilePlatform { get { return false; } }
    }

    public static class SystemInfo
    {
        // Stable for this machine and user, 40 hex digits like Unity's on desktop.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    // Pixels of the device; the host may set them.
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        static ScreenOrientation current = ScreenOrientation.Portrait;
        // turned to the other kind (portrait or landscape), the screen swaps its width and height, as a phone's does
        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                if (IsLandscape(value) != IsLandscape(current)) { int w = width; width = height; height = w; }
                current = value;
            }
        }
        static bool IsLandscape(ScreenOrientation o) { return o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight; }
    }

    public static class Resources
    {
        static Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

        // Host: the placeholder sprites found under a resource path (a sprite, or an atlas of several).
        public static void Register(string path, params Sprite[] sprites) { assets[path] = sprites; }

        public static T Load<T>(string path) where T : Object
        {
            Object[] found;
            return assets.TryGetValue(path, out found) ? found.OfType<T>().FirstOrDefault() : null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] found;
            return assets.TryGetValue(path, out found) ? found.OfType<T>().ToArray() : new T[0];
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.UI
{
    static class NamespaceHolder { }
}

namespace UnityEngine.SocialPlatforms
{
    static class NamespaceHolder { }
}
