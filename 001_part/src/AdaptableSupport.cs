using SuperPivot;
using UnityEngine;

/// <summary>
/// A class who represents a support. This support will change is size based on the distance with other modules 
/// </summary>
public class AdaptableSupport : Support {
    // Variables

    // variables privées de recuperation des supports
    private GameObject _neareastGo;

    // variables privées d'initialisation d'image
    private float _infDistance;
    /// <summary>
    /// Width in millimetres as set when the support first ran, and the result whenever no
    /// neighbouring module is found or the gap is wider than the original.
    /// </summary>
    public float _initialWidth;
    private Vector3 _initialPos;

    /// <summary>
    /// The original pivot position is captured once so Update can scale its x by the current width
    /// ratio on every frame.
    /// </summary>
    private void Start() {
        // On recupère la position initiale du pivot du support
        _initialPos = API.GetPivotPosition(this.transform, API.Space.Hierarchical);

        // Initialisation de la largeur initiale du support en m
        _initialWidth = _width;
    }

    /// <summary>
    /// Resizes on every frame, so width and pivot follow neighbouring modules without any event.
    /// Division by _initialWidth needs a non-zero starting width.
    /// </summary>
    private void Update() {
        // On met à jour la taille du support
        _width = Size();

        // On met à jour la position du pivot du support
        float _x = _initialPos.x * (_width / _initialWidth);
        // Example: an initial pivot x of 0.2 with the width halved from 800 to 400 gives a pivot x
        // of 0.1, so the support shrinks toward the same side.
        Vector3 _pivotPos = new Vector3(_x, _initialPos.y, _initialPos.z);
        API.SetPivot(this.transform, _pivotPos, SuperPivot.API.Space.Hierarchical);
    }

    // donne le sol le plus proche en comparant les coordonnées.
    // si c'est le meme que le module parent retourne le deuxieme plus proche
    private void GetNearestModule() {
        // on init et on prend les éléments dans la liste des modules
        _neareastGo = null;
        // Starts at float.MaxValue so the first eligible module always becomes the current
        // nearest.
        _infDistance = float.MaxValue;

        // Reads StaticDatas.moduleList, so the result depends on every placed module, including
        // the one being dragged.
        foreach (GameObject module in StaticDatas.moduleList) {
            // si l'élément qu'on compare est pas un sol, on skip
            if ((module.GetComponent<_ModuleData>() is IDependantObject) || module.GetComponent<_ModuleData>().HeightMeter < 1) {
                continue;
            }

            // on recup les IDs pour les comparer
            int _ID = module.GetComponent<ModuleID>().ID;

            // si son ID est pas le meme que son parent et que le sol a la meme orientation
            if (this.transform.root.GetComponent<ModuleID>().ID != module.GetComponent<ModuleID>().ID && (this.transform.eulerAngles.y == module.transform.eulerAngles.y || module.tag == "Angle")) {
                // on recup la portion de vectors actuels et de la liste
                Vector2 _vector1 = new Vector2(this.transform.position.x, this.transform.position.z);
                Vector2 _vector2 = new Vector2(module.transform.position.x, module.transform.position.z);

                // on recup la distance entre chaque éléments de la liste et l'actuel
                float _distance = Vector2.Distance(_vector1, _vector2);

                // si le module selectionné est a l'angle mais qu'il est pas certain sur le mur actuel, on retourne
                if ((this.transform.eulerAngles != module.transform.eulerAngles) && module.tag != "Angle") {
                    // This return ends the whole search, not only this module, so modules later in
                    // the list are never compared.
                    return;
                }

                //on incrémente la liste en focntion de si c'est mur 1 ou mur 2
                if (this.transform.root.eulerAngles.y == 0 && this.transform.position.x > module.transform.position.x) {

                    if ((this.transform.root.GetComponent<ModuleID>().ID != module.GetComponent<ModuleID>().ID)
                        && ((module.tag == "Angle" && module.transform.eulerAngles.y == 270) || module.tag != "Angle")) {

                        // On a tie the later module wins, because the comparison is strict.
                        _neareastGo = (_infDistance < _distance) ? _neareastGo : module; // retourne la valeur la plus petite
                        _infDistance = (_infDistance < _distance) ? _infDistance : _distance;
                    }
                    continue;
                }

                //si c'est pas le mur un (donc c'est le mur 270)
                if (this.transform.position.z > module.transform.position.z && (this.transform.root.GetComponent<ModuleID>().ID != module.GetComponent<ModuleID>().ID)) {
                    if ((module.tag == "Angle" && module.transform.eulerAngles.y == 270) || module.tag != "Angle") {
                        _neareastGo = (_infDistance < Mathf.Abs(_distance)) ? _neareastGo : module; // retourne la valeur la plus petite
                        _infDistance = (_infDistance < _distance) ? _infDistance : _distance; // retourne la valeur la plus petite
                    }
                }
            }
        }

    }

    // Method who get the nearest module to adapt the size of the adaptable support !
    public float Size() {
        // Recomputes the nearest module on every call, and Update calls this on every frame.
        GetNearestModule();
        if (_neareastGo == null) {
            return _initialWidth;
        }
        // Declaration des variables min et max
        float _max, _min, _module_half_base, _pere_half_base;

        // Si on se trouve sur le mur 2
        if (transform.root.rotation.y == 0) {
            // Calcul de la borne supérieur de la distance intérieure
            _module_half_base = _neareastGo.transform.position.x;
            // Positions are in metres and WidthMeter is in metres, so _max is the far edge of the
            // neighbour along the wall.
            _pere_half_base = _neareastGo.GetComponent<_ModuleData>().WidthMeter / 2;
            _max = _module_half_base + _pere_half_base;

            // Calcul de la borne inférieur de la distance intérieure
            _module_half_base = transform.root.position.x;
            _pere_half_base = transform.root.gameObject.GetComponent<_ModuleData>().WidthMeter / 2;
            // _min is the near edge of the parent module, so the difference is the gap between the
            // two edges.
            _min = _module_half_base - _pere_half_base;
        } else {
            // Calcul de la borne supérieur de la distance intérieure
            _module_half_base = _neareastGo.transform.position.z;
            _pere_half_base = _neareastGo.GetComponent<_ModuleData>().WidthMeter / 2;
            _max = _module_half_base + _pere_half_base;

            // Calcul de la borne inférieur de la distance intérieure
            _module_half_base = transform.root.position.z;
            _pere_half_base = transform.root.gameObject.GetComponent<_ModuleData>().WidthMeter / 2;
            _min = _module_half_base - _pere_half_base;
        }

        // Calcul de l'ecart maximum et retour de la valeur si il est plus petit que la longueur d'origine
        float _distance = Mathf.Abs(_max - _min);
        // Converts metres to millimetres to compare with _initialWidth. Example: a 0.45 m gap
        // gives 450, which is used only if it is below the original width. The support can shrink
        // but never grows past it.
        if (_distance * 1000 < _initialWidth) { return _distance * 1000; }

        return _initialWidth;
    }
}
