using UnityEngine;

/// <summary>
/// Object that the user moves up and down only, with no clash check.
/// </summary>
public class MovableObject : MonoBehaviour {

    public void Place(float height)
    {
        transform.position = new Vector3(transform.position.x, height, transform.position.z);
    }
}
