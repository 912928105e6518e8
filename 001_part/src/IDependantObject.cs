using UnityEngine;

/// <summary>
/// An object placed against other modules (shelf, accessory) rather than on the floor.
/// </summary>
public interface IDependantObject {
    void Place(Vector3 position);
}
