// Stand-in for the Unity engine: Time, Debug, Application, RuntimePlatform, engine attributes, ScriptableObject, AndroidJavaObject/AndroidJavaClass and the UnityEngine.Events namespace.
using System;
using System.IO;

namespace UnityEngine
{
    public class Time
    {
        internal const float FrameStep = 1f / 60f;
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static float s_timeScale = 1f;
        internal static int s_frameCount;
        internal static bool s_inFixedUpdate;

        public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : FrameStep * s_timeScale; } }
        public static float time { get { return (float)s_time; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0 ? 0 : value; }
        }
    }

    public class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public class Application
    {
        static string s_persistent;

        public static RuntimePlatform platform { get { return Host.Platform; } }

        // A fixed folder under the user's home (or the temp folder), the same for every process.
        public static string persistentDataPath
        {
            get
            {
                if (s_persistent == null)
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    if (string.IsNullOrEmpty(home)) home = Path.GetTempPath();
                    string dir = Path.Combine(home, ".unity-standin", "persistent");
                    try { Directory.CreateDirectory(dir); }
                    catch (Exception)
                    {
                        dir = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                        Directory.CreateDirectory(dir);
                    }
                    s_persistent = dir;
                }
                return s_persistent;
            }
        }

        // StreamingAssets beside the running program (the build copies them there when there are any).
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }


        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Host.Quitting = true;
        }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    // No Java here but the two device classes the game calls: plugins.IapManager's static
    // platformCode reads Host.IapPlatformCode, and plugins.ScreenShot.saveImage(bytes, length)
    // writes the PNG to the "Album" folder under Application.persistentDataPath. Other statics
    // read as the type's default and other calls do nothing.
    public class AndroidJavaObject : IDisposable
    {
        internal string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "plugins.IapManager" && fieldName == "platformCode" && Host.IapPlatformCode is FieldType code) return code;
            return default(FieldType);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (className == "plugins.ScreenShot" && methodName == "saveImage") Host.SaveToAlbum("Album", (byte[])args[0], (int)args[1]);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine
{
    // Base of data assets (the Spine stand-in's atlas and skeleton data).
    public class ScriptableObject : Object
    {
    }
}

namespace UnityEngine.Events
{
    // Only imported by src (Character.cs); the namespace must exist.
    public delegate void UnityAction();
}
