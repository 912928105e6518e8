// Stand-in for the Unity engine's rendering, physics components and camera (not the engine
// itself): nothing is drawn; the components keep what the scripts set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material _material;
        private bool _ownMaterial;
        public bool enabled = true;

        /// <summary>The first read gives this renderer its own copy of the material it was given.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && _material != null)
                {
                    _material = new Material(_material);
                    _ownMaterial = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                _ownMaterial = false;
            }
        }

        /// <summary>A unit box under the object's scale.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> _positions = new List<Vector3> { Vector3.zero, Vector3.zero };
        public float startWidth, endWidth;

        public int positionCount { get { return _positions.Count; } }
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    /// <summary>Comes with a MeshRenderer, as in the engine.</summary>
    public class TextMesh : Component
    {
        public string text;
        public int fontSize;
        public Color color = Color.white;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.Components())
                    if (c is Camera camera && c.tag == "MainCamera" && c.gameObject.activeInHierarchy) return camera;
                return null;
            }
        }

        /// <summary>The ray from the camera through the screen point; what it hits is the host's (Physics).</summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.forward); }
    }
}
