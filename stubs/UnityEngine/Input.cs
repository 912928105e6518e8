// Stand-in for the Unity engine's input, time and physics queries (not the engine itself). The
// host plays the device and the scene under the pointer: it sets the mouse, axes and touches
// before a frame, and says which colliders lie under the pointer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            frameCount++;
            deltaTime = delta;
            time += delta;
        }

        internal static void Reset() { time = deltaTime = frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly bool[] _buttons = new bool[3], _lastButtons = new bool[3];
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        /// <summary>Held from now until released by the host.</summary>
        public static void SetMouseButton(int button, bool held) { _buttons[button] = held; }
        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }
        public static void SetTouches(params Touch[] touches) { _touches = touches; }

        public static bool GetMouseButton(int button) { return _buttons[button]; }
        /// <summary>Only during the frame the button went down.</summary>
        public static bool GetMouseButtonDown(int button) { return _buttons[button] && !_lastButtons[button]; }
        public static float GetAxis(string axisName) { return _axes.TryGetValue(axisName, out float v) ? v : 0; }

        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index)
        {
            if (index >= _touches.Length) throw new ArgumentException("Index out of bounds.");
            return _touches[index];
        }

        internal static void EndFrame() { Array.Copy(_buttons, _lastButtons, 3); }

        internal static void Reset()
        {
            Array.Clear(_buttons);
            Array.Clear(_lastButtons);
            _axes.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }
    }

    public static class Physics
    {
        /// <summary>What lies under the pointer, as the host says; the ray itself is not traced.</summary>
        public static readonly List<RaycastHit> Hits = new List<RaycastHit>();

        /// <summary>The nearest live, enabled collider under the pointer within the distance and on a layer of the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            foreach (RaycastHit hit in Hits.OrderBy(h => h.distance))
            {
                Collider c = hit.collider;
                if (c && c.enabled && c.gameObject.activeInHierarchy && hit.distance <= maxDistance && ((1 << c.gameObject.layer) & layerMask) != 0)
                {
                    hitInfo = hit;
                    return true;
                }
            }
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public static class LayerMask
    {
        private static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Module", "Wall", "Ground", "Accessoire", "Movable" };

        /// <summary>The layers of the project's settings; -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName) { return layerName == "" ? -1 : Array.IndexOf(_layers, layerName); }
    }
}
