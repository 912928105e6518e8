using UnityEngine;

/// <summary>
/// Class that represents a Extension module data
/// </summary>
public class ExtensionData : _ModuleData {

    public JoueData _joueData;
    
    public GameObject _limitObject;

    /// <summary>
    /// Offset in metres from a wall end used when pushing the extension back inside the limits.
    /// </summary>
    private float _dist = 0.888f;

    private bool _lastWall1;

    private Vector3 _originalPivot;

    private bool orientationChanged;

    // Start is called before the first frame update
    void Start() {
        // Remembers the starting wall so Update can detect a move to the other wall.
        _lastWall1 = this.transform.eulerAngles.y == 270;

    }
    // Update is called once per frame
    void Update() {
        bool _actualWall = this.transform.eulerAngles.y == 270;

        // Moving to the other wall removes the active joue, because its side no longer matches.
        if (_actualWall != _lastWall1 && _joueData.isActiveAndEnabled) {
            removeJoue();
        }
        _lastWall1 = _actualWall;

        // Runs on every frame, so an extension dragged past a limit snaps back at once.
        if (OutOfLimit()) {
            RecalculatePosition();
        }
    }

    public void removeJoue()
    {
        // un peu dégueux, mais pour l'instant on va faire comme ça (désactiver le jou devrait suffire mais bug je suis obligé de changer sa taille)
        // je vais chercher l'option jou et je la désactive
        this.GetComponent<ModuleID>().ActivateOption(0);
        // WidthMeter is forced to the 0.019 m joue thickness after option 0 is activated.
        WidthMeter = 0.019f;
    }

    public void ReverseObject() {
        if (_joueData.isActiveAndEnabled)
        {
            removeJoue();
        }

        // Swapping sides moves the single joue reference from one side to the other. Exactly one
        // side is kept.
        if (_joueData._joueD != null)
        {
            _joueData._joueG = _joueData._joueD;
            _joueData._joueD = null;
        }
        else
        {
            _joueData._joueD = _joueData._joueG;
            _joueData._joueG = null;
        }
        orientationChanged = !orientationChanged;
        // Mirroring is done with a negative x scale, and each child support has its Right flag
        // flipped so it matches.
        if (orientationChanged)
            transform.localScale = new Vector3(-1,1,1);
        else
            transform.localScale = Vector3.one;

        foreach (Support support in this.GetComponentsInChildren<Support>())
        {
            support.Right = !support.Right;
        }

        LineDrawer.UpdateInstance();
    }

    public void RecalculatePosition()
    {
        bool _actualWall = this.transform.eulerAngles.y == 270;
        Vector3 _actualPos = _limitObject.transform.position;

        Vector3 _pos;
        float _sensorBuffer = 0.02f;

        if (_actualWall)
        {
            // Wall lengths are in millimetres: dividing by 2000 gives half the wall in metres, and
            // dividing by 1000 gives the full wall. The extension snaps to whichever end it is
            // nearer.
            if (Mathf.Abs(this.transform.position.z) > StaticDatas.wall1[1] / 2000)
            {
                _pos = new Vector3(this.DepthMeter / 2, this.HeightMeter / 2, -(StaticDatas.wall1[1] / 1000 - _dist - _sensorBuffer));
            } else
            {
                _pos = new Vector3(this.DepthMeter / 2, this.HeightMeter / 2, -(_dist + _sensorBuffer));
            }
        } else
        {
            if (this.transform.position.x > StaticDatas.wall2[1] / 2000)
            {
                _pos = new Vector3(StaticDatas.wall2[1] / 1000 - _dist - _sensorBuffer, this.HeightMeter / 2, -this.DepthMeter / 2);
            }
            else
            {
                _pos = new Vector3(_dist + _sensorBuffer, this.HeightMeter / 2, -this.DepthMeter / 2);
            }
        }
        this.transform.position = _pos;
    }

    public bool OutOfLimit()
    {

        bool _actualWall = this.transform.eulerAngles.y == 270;
        float _sensorBuffer = 0.02f;

        Vector3 _actualPos = _limitObject.transform.position;
        if (_actualWall)
        {
            // Only true when the wall is shorter than 0.02 m. Otherwise the next check covers it.
            if (Mathf.Abs(_actualPos.z) + _sensorBuffer > StaticDatas.wall1[1] / 1000 && Mathf.Abs(_actualPos.z) - _sensorBuffer < 0) //Au delà de la dernière limite, on ignore
            {
                return true;
            }

            if (Mathf.Abs(_actualPos.z) + _sensorBuffer > StaticDatas.wall1[1] / 1000) //Au delà de la première limite
            {
                return true;
            }

            if (_actualPos.z > 0)  //Au délà de la première limite
            {
                return true;
            }
        } else
        {
            // On the second wall, limits apply only when two walls are in use.
            if (StaticDatas.TwoWallsUsed) //Deuxième mur utilisé
            {
                if (_actualPos.x + _sensorBuffer > StaticDatas.wall2[1] / 1000 && _actualPos.x - _sensorBuffer < 0) //Au delà de la dernière limite, on ignore
                {
                    return true;
                }

                if (_actualPos.x + _sensorBuffer > StaticDatas.wall2[1] / 1000)
                {
                    return true;
                }

                if (_actualPos.x - _sensorBuffer < 0) //Au délà de la première limite
                {
                    return true;
                }
            }
        }

        return false;
    }
}
