/*
 * Scales the object uniformly to _size on all three axes at start.
 */
using UnityEngine;

public class PlaneResizer : MonoBehaviour
{
    public float _size = 0.1f;

    void Start() {

        transform.localScale = new Vector3(_size, _size, _size);
    }
}
