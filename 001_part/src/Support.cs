/*
 * Holds a support part of a module: its vertical flag, the Right flag used by accessory placement,
 * a sequential ID, and a box-overlap test against an Accessoire.
 */
using UnityEngine;

public class Support : _ModuleData
{

    /// <summary>
    /// Shared by all supports and only ever incremented here, so each started support gets the next
    /// number, starting at 1.
    /// </summary>
    public static int NbSupport;
    public bool _vertical;
    public bool _right;
    public int _id;
    public Vector3 _localPos;
	
	void Start ()
    {
        NbSupport++;
        _id = NbSupport;
        // The local position is captured once, at Start.
        _localPos = transform.localPosition;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    public bool IsVertical{get { return _vertical; } }

    public int ID
    {
        get { return _id; }
    }

    public bool Right
    {
        get { return _right; }
        set { _right = value; }
    }

    //Does the current part collides Accessoire
    public bool compareBox(Accessoire acc)
    {
        float width = acc.WidthMeter;
        float height = acc.HeightMeter;
        float depth = acc.DepthMeter;
        Vector3 pos = acc.transform.position;

        Vector3 pos2 = transform.position;

        Intervalle x1, y1, z1, x2, y2, z2;
        // Needs a ModuleID on itself or a parent. When that module is rotated 270, the support's
        // own z and x serve as its width and depth axes.
        if (GetComponentInParent<ModuleID>().gameObject.transform.eulerAngles.y != 270f)
        {
            x1 = new Intervalle(pos.x - width / 2f, pos.x + width / 2f);
            y1 = new Intervalle(pos.y - height / 2f, pos.y + height / 2f);
            z1 = new Intervalle(pos.z - depth / 2f, pos.z + depth / 2f);

            x2 = new Intervalle(pos2.x - WidthMeter / 2f, pos2.x + WidthMeter / 2f);
            y2 = new Intervalle(pos2.y - HeightMeter / 2f, pos2.y + HeightMeter / 2f);
            z2 = new Intervalle(pos2.z - DepthMeter / 2f, pos2.z + DepthMeter / 2f);
        }
        else
        {
            x1 = new Intervalle(pos.x - width / 2f, pos.x + width / 2f);
            y1 = new Intervalle(pos.y - height / 2f, pos.y + height / 2f);
            z1 = new Intervalle(pos.z - depth / 2f, pos.z + depth / 2f);

            x2 = new Intervalle(pos2.z - WidthMeter / 2f, pos2.z + WidthMeter / 2f);
            y2 = new Intervalle(pos2.y - HeightMeter / 2f, pos2.y + HeightMeter / 2f);
            z2 = new Intervalle(pos2.x - DepthMeter / 2f, pos2.x + DepthMeter / 2f);
        }
        bool bx = x2.Intersect(x1);
        bool by = y2.Intersect(y1);
        bool bz = z2.Intersect(z1);
        // Reports a collision when any two of the three axes overlap, so boxes overlapping in x
        // and y but apart in z still count.
        if (bx && by || bx && bz || bz && by)
            return true;
        return false;
    }
}
