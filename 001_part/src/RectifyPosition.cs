using UnityEngine;

/// <summary>
/// Holds a BoxCollider reference; it has no behaviour of its own.
/// </summary>
public class RectifyPosition : MonoBehaviour
{
    public BoxCollider collider;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
