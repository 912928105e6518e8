// Stand-in for the Unity engine's application, log, JSON and inspector attributes (not the
// engine itself).
using System;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string productName { get { return "Planner"; } }
    }

    /// <summary>The console is not shown here: messages go nowhere, exceptions to Engine.Errors.</summary>
    public static class Debug
    {
        public static void Log(object message) { }
    }

    public static class JsonUtility
    {
        /// <summary>Reads the public fields of T, as the engine's serialiser does.</summary>
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
