using UnityEngine;

/// <summary>
/// Classe créée pour rendre tous les gameObjects critiques au bon fonctionnement permanant
/// </summary>
public class Indestructible : MonoBehaviour {
    public static Indestructible Instance { get; private set; }
    // Awake is called when the script instance is being loaded.
    void Awake() {
        // The first instance becomes the singleton and later copies destroy themselves, so only
        // one persists across scene loads.
        if (Indestructible.Instance == null) {
            Indestructible.Instance = this;
            StaticDatas.indestructible = this.gameObject;
        } else {
            Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start() {
        // Runs in Start, so it never runs on a copy destroyed in Awake.
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update() {

    }
}
