using UnityEngine;

/// <summary>
/// Base of the scripts that the scene holds once; Instance is the live one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }
}
