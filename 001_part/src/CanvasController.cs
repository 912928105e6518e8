using UnityEngine;

/// <summary>
/// The planner's canvas.
/// </summary>
public class CanvasController : MonoBehaviour {
}
