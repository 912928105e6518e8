using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Data of a module or of one of its parts: name, catalogue reference, dimensions in millimetres,
/// prices and colour. Plain modules carry it as it is; the other module types derive from it.
/// </summary>
public class _ModuleData : MonoBehaviour {

    public string _name;
    public string _ref;
    public float _width;
    public float _height;
    public float _depth;
    public float _price;
    public float _colorPrice;
    public Material _color;
    public Toggle _toggle;
    /// <summary>
    /// Number of copies of this option made by ModuleID.DuplicateOption.
    /// </summary>
    public int count;
    /// <summary>
    /// Distance in metres between two copies of this option.
    /// </summary>
    public float heightOffset;

    private int _linkedID;

    public string Name { get { return _name; } }
    public string Ref { get { return _ref; } }
    public float Width { get { return _width; } }
    public float Height { get { return _height; } set { _height = value; } }
    public float Depth { get { return _depth; } }
    public float WidthMeter { get { return _width / 1000; } set { _width = value * 1000; } }
    public float HeightMeter { get { return _height / 1000; } }
    public float DepthMeter { get { return _depth / 1000; } }
    public Material Color { get { return _color; } set { _color = value; } }

    /// <summary>
    /// ID of the article row that lists this module.
    /// </summary>
    public int LinkedID { get { return _linkedID; } set { _linkedID = value; } }

    /// <summary>
    /// Catalogue price while the chosen material is white (or none is chosen), colour price otherwise.
    /// </summary>
    public virtual float HTPrice
    {
        get
        {
            if (StaticDatas.baseMaterial == null || StaticDatas.baseMaterial.name == "White")
                return _price;
            return _colorPrice;
        }
    }

    public Vector3 Bounds()
    {
        return new Vector3(WidthMeter, HeightMeter, DepthMeter);
    }

    public bool IsTarget()
    {
        return StaticDatas.target == gameObject;
    }

    public void Colorize()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            r.material = Color;
    }

    protected virtual void Update() {
    }

    /// <summary>
    /// Moves the module along its wall by a cheek's step in mm: an added cheek pushes it away from
    /// the cheek's side, a removed one puts it back.
    /// </summary>
    public void UpdatePosition(float step, UpdateMode mode)
    {
        if (mode == UpdateMode.Remove)
            step = -step;
        transform.position -= transform.right * step / 1000;
    }
}
