using UnityEngine;

/// <summary>
/// Turns the mouse axes into camera events: a move with the left button held, a drag with the
/// right one, and the wheel.
/// </summary>
public class InputManager : MonoBehaviour {

    public static event System.Action<float, float> MouseMoved;
    public static event System.Action<float, float> MouseDrag;
    public static event System.Action<float> MouseWheeled;

    void Update()
    {
        float x = Input.GetAxis("Mouse X");
        float y = Input.GetAxis("Mouse Y");
        float wheel = Input.GetAxis("Mouse ScrollWheel");

        if (Input.GetMouseButton(0) && MouseMoved != null)
            MouseMoved(x, y);
        if (Input.GetMouseButton(1) && MouseDrag != null)
            MouseDrag(x, y);
        if (wheel != 0 && MouseWheeled != null)
            MouseWheeled(wheel);
    }
}
