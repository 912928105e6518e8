using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that represents the joue module data
/// </summary>
public class JoueData : _ModuleData {
    /// <summary>
    /// Number of joue activated
    /// </summary>
    private static int nbJoue = 0;

    public string Side;
    
    /// <summary>
    /// GameObject that represents the left joue
    /// </summary>
    public GameObject _joueG;

    /// <summary>
    /// GameObject representing the right joue
    /// </summary>
    public GameObject _joueD;

    /// <summary>
    /// true if the joue is used
    /// </summary>
    private bool _isActive;

    /// <summary>
    /// Bool that represents if the joue if moved from one wall to the other
    /// </summary>
    private bool _lastWall1;

    private bool _justRemoved;

    private bool _resized;

    /// <summary>
    /// Static boolean that represents if the joue is already active in the current structure
    /// </summary>
    public static bool Enabled;

    // Start is called before the first frame update
    void Start() {
        _lastWall1 = this.Wall1;
    }

    // Update is called once per frame
    void Update() {
        if (!this.transform.root.tag.Equals("Angle")) {
            if (StaticDatas.TwoWallsUsed && _lastWall1 != this.Wall1) {
                this.UpdateWall(UpdateMode.Transition);
                _lastWall1 = this.Wall1;
            } else if (!StaticDatas.TwoWallsUsed) {
                this.UpdateWall(UpdateMode.Transition);
            }

        }

    }

    /// <summary>
    /// Method who's executed when the gameObject is enable
    /// </summary>
    private void OnEnable() {
        // Si c'est pas ressizé, on l'ajuste
        if (!_resized) {
            // Height is fitted only on the first enable, so re-enabling never shrinks it twice.
            Resize();
            _resized = true;
        }

        //Either we remove the other one (if we are full inside a wall or we want to foce the change from a wall to the second)
        if (_joueD != null) {
            // Both sides are hidden first, so UpdateWall sees none active and counts this joue as
            // a new addition.
            _joueD.SetActive(false);
        }

        if (_joueG != null) {
            _joueG.SetActive(false);
        }

        this.UpdateWall(UpdateMode.Add); //On force l'ajout du jou

        // When the add pushes the count past two, the object is disabled again, and OnDisable
        // undoes the count.
        if (nbJoue <= 2) {
            _lastWall1 = this.Wall1;
        } else {
            this.gameObject.SetActive(false);
        }
        Enabled = true;

    }

    /// <summary>
    /// Method who's executed when the gameObject is disable
    /// </summary>
    private void OnDisable() {
        
        // Only a counted joue gives its length back and lowers nbJoue.
        if (this._isActive) {
            //En coin droit ou gauche, il l'enlève de la longueur en prenant en compte le joue qu'il enlève
            if (this.transform.root.tag == "Angle" && _joueG != null) {
                this.transform.root.GetComponent<_ModuleData>().UpdatePosition(this.Step(UpdateMode.RemoveAngle), UpdateMode.RemoveAngle);
            } else {
                this.transform.root.GetComponent<_ModuleData>().UpdatePosition(this.Step(UpdateMode.Remove), UpdateMode.Remove);
            }

            _isActive = false;
            nbJoue--;
        }
    }

    /// <summary>
    /// Method who ajust the height
    /// </summary>
    private void Resize() {


        // The shorter wall height (in millimetres) caps the joue height.
        float _minHeight = (StaticDatas.wall1[0] < StaticDatas.wall2[0]) ? StaticDatas.wall1[0] : StaticDatas.wall2[0];
        float _scaleModifier = 1f;
        GameObject _parent = this.gameObject;

        // Divides out each parent's y scale, so _scale is expressed in this object's local space.
        while (_parent.transform.parent != null) {
            _scaleModifier /= _parent.transform.localScale.y;
            _parent = _parent.transform.parent.gameObject;
        }


        float _scale = (_minHeight / this.Height ) / _scaleModifier;
        if (_minHeight < this.Height) {
            this.transform.localScale = new Vector3(
                this.transform.localScale.x,
                _scale,
                this.transform.localScale.z);

            _parent = this.transform.parent.gameObject;
            // The joue is unparented while moving, so the offset is in world metres. Half the
            // height difference divided by 1000 equals the difference divided by 2000.
            this.transform.parent = null;

            Vector3 _newPos = this.transform.position;
            _newPos.y -= (this.Height - _minHeight) / 2000;
            this.transform.position = _newPos;

            this.transform.parent = _parent.transform;
            this.Height = _minHeight;
        }
    }
    /// <summary>
    /// true if the module member of a wall 1
    /// </summary>
    public bool Wall1 {
        get {
            if (this.transform.root.tag != "Angle") {
                // Off an angle, a root at 270 degrees means wall 1. On an angle, the missing left
                // joue decides it.
                return (this.transform.root.eulerAngles.y == 270);
            } else { return _joueG == null; } 
        }
    }


    /// <summary>
    /// Method to update the wall
    /// </summary>
    /// <param name="mode">id of the mode</param>
    public void UpdateWall(UpdateMode mode) {
        //Si on a déjà un joue on ne fait rien

        bool _bothNull = (_joueD == null || !_joueD.activeSelf) && (_joueG == null || !_joueG.activeSelf);
        // With two joues already active, a joue not yet shown is never added.
        if (nbJoue >= 2 && _bothNull) {
            return;
        }


        if (_bothNull && mode == UpdateMode.Transition && this.transform.root.tag == "Angle" && _joueG != null) {
            mode = UpdateMode.AddAngle;
        } else if (_bothNull && mode != UpdateMode.Remove) {
            mode = UpdateMode.Add;
        }

        if (this.transform.root.tag == "Angle") {

            if (_joueD != null) { _joueD.SetActive(true); }
            if (_joueG != null) { _joueG.SetActive(true); } // left
        } else if (StaticDatas.TwoWallsUsed) {

            if (!Wall1) {
                if (_joueD != null) { _joueD.SetActive(false); }
                if (_joueG != null) { _joueG.SetActive(true); }
            } else {
                if (_joueD != null) { _joueD.SetActive(true); }
                if (_joueG != null) { _joueG.SetActive(false); }
            }
        } else {
            // On a single wall, a root within half the wall 1 length of the origin shows the left
            // joue. Otherwise it shows the right one.
            if (Mathf.Abs(this.transform.root.position.z) < StaticDatas.wall1[1] / 2000) {
                
                if (_joueD != null) { _joueD.SetActive(false); }
                if (_joueG != null) { _joueG.SetActive(true); }
            } else{
                
                if (_joueD != null) { _joueD.SetActive(true); }
                if (_joueG != null) { _joueG.SetActive(false); }
            }
        }
        bool _right = (_joueD != null  && _joueD.activeSelf);   //Right is activate
        bool _left = (_joueG != null  && _joueG.activeSelf);   //Left is activate


        if (_right || _left) {
            // The count and project length change only on a change between none shown and some
            // shown, so repeated Transition calls do nothing.
            if (_bothNull) {
                nbJoue += 1;
                this._isActive = true;
                this.transform.root.GetComponent<_ModuleData>().UpdatePosition(this.Step(mode), mode);
            }
        } else {
            if (!_bothNull) {
                nbJoue -= 1;
                this._isActive = false;
                if (!_bothNull && mode == UpdateMode.Remove && this.transform.root.tag == "Angle") {
                    this.transform.root.GetComponent<_ModuleData>().UpdatePosition(this.Step(UpdateMode.RemoveAngle), UpdateMode.RemoveAngle);
                } else {
                    this.transform.root.GetComponent<_ModuleData>().UpdatePosition(this.Step(UpdateMode.Remove), UpdateMode.Remove);
                }
            }
        }
    }

    /*Retourne la position actuelle du joue*/
    public Vector3 ActualPosition() {
        if (Wall1) {
            if (_joueG != null) { return _joueG.transform.position; /*left*/ }
            return this.transform.root.position;
        } else {
            if (_joueD != null) { return _joueD.transform.position; /*right*/}
            return this.transform.root.position;
        }
    }

    /*Retourne à quel point il faut ajuster la longueur du projet*/
    public float Step(UpdateMode mode)  //Va donner le pas à ajouter pour agrandir ou retirer la longueur du projet
    {
        // Steps are in millimetres: 19 is the joue thickness. A positive step is a right joue
        // added, and a negative step is a left joue.
        if (mode == UpdateMode.Transition) {
            return 0; //Change juste de mur donc pas de modification
        } else if (mode == UpdateMode.Remove && StaticDatas.TwoWallsUsed) {

            if (!Wall1) {
                if (_joueG != null) {
                    return -19f;
                } //left is on
            } else {
                if (_joueD != null) {
                    return 19f;
                } //right is on
            }
        } else if (mode == UpdateMode.Remove) {
            
            if (Mathf.Abs(this.transform.root.position.z) < StaticDatas.wall1[1] / 2000) {
                if (_joueG != null) {
                    return -19f;
                } //left est actif
            } else {
                if (_joueD != null) {
                    return 19f;
                } //right est actif
            }
        } else {
            if (mode == UpdateMode.RemoveAngle) {
                return -19f;
            } else if (mode == UpdateMode.AddAngle) {
                return 19f;
            }
        }

        // Used for Add and for Remove when no rule above matched. The sign follows the side shown.
        if (_joueD != null && _joueD.activeInHierarchy) { return 19f; }
        if (_joueG != null && _joueG.activeInHierarchy) { return -19f; }

        return 0;
    }

    /// <summary>
    /// Getter of the <see cref="_isActive"/> 
    /// </summary>
    public bool IsActive { get => _isActive; }

    /// <summary>
    /// Return the position of the joue
    /// </summary>
    public Vector3 Position {
        get {
            if (_joueD != null && _joueD.activeInHierarchy) { return _joueD.transform.position; }
            if (_joueG != null && _joueG.activeInHierarchy) { return _joueG.transform.position; }
            return Vector3.zero;
        }
    }
}
