/*
 * A support on a plank that reports the plank's width in millimetres or metres.
 */
using UnityEngine;

public class PlancheSupport : Support {

    public float Width
    {
        get { return GetComponent<PlancheData>().Width; }
    }

    public float WidthMeter
    {
        get { return GetComponent<PlancheData>().Width / 1000; }
    }
}
