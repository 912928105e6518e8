// Stand-in for the Unity engine's application, log, JSON and inspector attributes (not the
// engine itself). The log is kept in memory, off standard output.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string productName { get { return "Planner"; } }
    }

    public static class Debug
    {
        /// <summary>The last messages logged, newest last.</summary>
        public static readonly List<string> Messages = new List<string>();

        public static void Log(object message)
        {
            if (Messages.Count >= 1000) Messages.RemoveAt(0);
            Messages.Add(message?.ToString());
        }

        public static void LogException(Exception exception) { Log(exception); }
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
