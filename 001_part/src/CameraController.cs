/*
 * Orbits, zooms and pans a camera around a look-at point from mouse input, and lets the user click
 * and drag scene objects along walls. Start puts the camera's parent pivot on _lookAt, sets up or
 * reloads StaticDatas' shared lists, and subscribes to InputManager events whose handlers only
 * store input amounts. Each Update eases those amounts toward zero while applying them, then
 * handles selection and dragging, then re-marks modules in error. StaticDatas.target and
 * StaticDatas.occupied hold the shared selection. They are set in SetTarget and cleared on mouse
 * release, and while occupied is set, the camera input handlers ignore new input.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Paroxe.PdfRenderer.Internal.Viewer;
using UnityEngine.EventSystems;


public class CameraController : MonoBehaviour
{
    #region Variables
    public float _dragSpeed = 0.01f;
    RaycastHit _hit;
    public Vector3 _dragPosition, _dragRotation;
    bool _cameraIsMoving;
    bool _wasOnWall1;
    public float _lastCheck;
    public float _lastDistance, _newDistance, _touchScale;
    /// <summary>
    /// Zoom limits, in world units, on the distance from the camera to target.
    /// </summary>
    float minDistance = 2, maxDistance = 10;
    bool _isOnWall1, _checkingWall;
    /// <summary>
    /// lerpRate is the fraction of pending camera input removed each frame before it is applied. At
    /// 0 input never decays, so motion keeps going; at 1 input is cleared before use, so nothing
    /// moves.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float lerpRate;

    public Material _baseMaterial;
    public GameObject _uiPrefab, _productsContent;
    private float xRotation;
    private float yRotation;
    private float xTranslation;
    private float yTranslation;
    private float zoom;
    private float zoomValue;

    [HideInInspector]
    public Transform target;
    /// <summary>
    /// A running yaw total starting at 0, kept within minRotY..maxRotY. It only drives the limit
    /// check and is never read back from the transform.
    /// </summary>
    private float yRotationValue;
    private float maxRotY;
    private float minRotY;
    private float xRotationValue;
    private float maxRotX;
    private float minRotX;

    public OptionsController _optionsPanel;
    public GameObject _lookAt;

    public Touch _lastTouch;
    public Vector3 _move, _lastPos;
    Vector3 lastRot;
    /// <summary>
    /// True on frames where the camera's Euler angles changed since the previous frame;
    /// EditorInteraction does no picking while it is set.
    /// </summary>
    bool moving;
    #endregion

    void Start()
    {
        GameObject lookAt = _lookAt;
        // The camera is a child of this pivot, so turning the parent orbits the camera around the
        // look-at point.
        transform.parent.position = _lookAt.transform.position;
        target = lookAt.transform;

        // Entering this view disables ArObject on the shared object and clears any leftover
        // selection.
        StaticDatas.indestructible.GetComponent<ArObject>().enabled = false;
        StaticDatas.target = null;

        // A null module list marks the first run: empty lists are created and scene references
        // stored. Otherwise StaticDatas.InstantiateModuleList is called on the lists that already
        // exist.
        if (StaticDatas.moduleList is null)
        {
            StaticDatas.articleList = new List<GameObject>();
            StaticDatas.moduleList = new List<GameObject>();
            StaticDatas.uiPrefab = _uiPrefab;
            StaticDatas.productsContent = _productsContent;
            StaticDatas.optionsPanel = _optionsPanel;
            if (_baseMaterial != null)
                StaticDatas.baseMaterial = _baseMaterial;

        }
        else
        {
            StaticDatas.InstantiateModuleList();
        }
        InputManager.MouseMoved += Rotate;
        InputManager.MouseWheeled += Zoom;
        InputManager.MouseDrag += Translate;
        // The two-wall layout starts at yaw -45 with ±45 of travel, and the single wall starts at
        // -90 with ±90; pitch is limited to 5..85 in both cases.
        if (StaticDatas.TwoWallsUsed)
        {
            transform.parent.eulerAngles = new Vector3(25, -45, 0);
            minRotY = -45;
            maxRotY = 45;
        }
        else
        {
            transform.parent.eulerAngles = new Vector3(25, -90, 0);
            minRotY = -90;
            maxRotY = 90;
        }
        minRotX = 5;
        maxRotX = 85;

        // Seeding the pitch total from the real start pitch (25) makes the 5..85 check count from
        // where the camera actually is.
        xRotationValue = transform.parent.eulerAngles.x;
    }

    /// <summary>
    /// Mouse x drives yaw and mouse y drives pitch; values are added, so several events in one
    /// frame add up.
    /// </summary>
    void Rotate(float xMovement, float yMovement)
    {
        if (!IsPointerOverUI() && !StaticDatas.occupied)
        {
            xRotation += xMovement;
            yRotation += yMovement;
        }
    }

    void Zoom(float value)
    {
        if (!IsPointerOverUI() && !StaticDatas.occupied)
        {
            zoom += value;
        }


    }

    void Translate(float xMovement, float yMovement)
    {
        if (!IsPointerOverUI() && !StaticDatas.occupied)
        {
            // Pan input replaces rather than adds, so only the last drag event before a frame
            // counts.
            xTranslation = xMovement;
            yTranslation = yMovement;
        }
    }
    void Update()
    {
        // moving is worked out before this frame's camera changes, so it reflects the previous
        // frame's motion; the order below also lets the camera move before picking.
        float angle = Vector3.Angle(transform.eulerAngles, lastRot);
        if (transform.hasChanged && angle > 0.001)
        {
            moving = true;
            transform.hasChanged = false;
        }
        else moving = false;
        lastRot = transform.eulerAngles;
        ZoomCamera();
        RotateCamera();
        TranslateCamera();
        EditorInteraction();
        CheckErrors();

    }

    private void ZoomCamera()
    {
        // Worked case: with zoom 1 and lerpRate 0.1, 0.9 is applied this frame. A positive value
        // moves forward, closer to the target. The predicted distance is clamped, and because the
        // check is strict, a step that would reach or cross 2 or 10 is dropped whole.
        zoom = Mathf.Lerp(zoom, 0, lerpRate);
        zoomValue = Vector3.Distance(transform.position, target.transform.position);
        zoomValue -= zoom;
        zoomValue = Mathf.Clamp(zoomValue, minDistance, maxDistance);
        if (zoomValue > minDistance && zoomValue < maxDistance)
            transform.position += transform.forward * zoom;

    }

    private void RotateCamera()
    {
        xRotation = Mathf.Lerp(xRotation, 0, lerpRate);
        yRotation = Mathf.Lerp(yRotation, 0, lerpRate);
        // The running totals move by the decayed amounts and are clamped. Once a total sits at a
        // limit, further input toward it is dropped, while input back away from it is still
        // applied.
        yRotationValue -= xRotation;
        yRotationValue = Mathf.Clamp(yRotationValue, minRotY, maxRotY);
        xRotationValue -= yRotation;
        xRotationValue = Mathf.Clamp(xRotationValue, minRotX, maxRotX);

        if (yRotationValue > minRotY && yRotationValue < maxRotY)
            transform.parent.eulerAngles += new Vector3(0, xRotation, 0);
        if (xRotationValue > minRotX && xRotationValue < maxRotX)
            transform.parent.eulerAngles += new Vector3(-yRotation, 0, 0);
        // The parent's real pitch is also clamped to 5..85, as a hard bound on the transform
        // itself.
        transform.parent.eulerAngles = new Vector3(Mathf.Clamp(transform.parent.eulerAngles.x, minRotX, maxRotX), transform.parent.eulerAngles.y, transform.parent.eulerAngles.z);
    }

    private void TranslateCamera()
    {
        xTranslation = Mathf.Lerp(xTranslation, 0, lerpRate);
        yTranslation = Mathf.Lerp(yTranslation, 0, lerpRate);
        // Pivot and look-at shift by the same offset along the pivot's right and up axes, scaled
        // by 1/10, so the orbit centre stays under the camera; xTranslation 1 moves both 0.1 units
        // left.
        transform.parent.position -= (transform.parent.right * xTranslation / 10 + transform.parent.up * yTranslation / 10);
        _lookAt.transform.position -= (transform.parent.right * xTranslation / 10 + transform.parent.up * yTranslation / 10);
    }



    /// <summary>
    /// Selecting marks the editor occupied and saves the object's pose, so a release in an
    /// incompatible spot can restore it.
    /// </summary>
    private void SetTarget(GameObject g)
    {
        StaticDatas.occupied = true;
        StaticDatas.target = g;
        if (StaticDatas.target.GetComponent<ModuleID>() != null)
            StaticDatas.target.GetComponent<ModuleID>().Select(false);
        _lastPosition = StaticDatas.target.transform.position;
        _lastRotation = StaticDatas.target.transform.rotation;
    }

    #region Editor Interraction

    private Vector3 _lastPosition;
    private Quaternion _lastRotation;

    private void EditorInteraction()
    {
        if (IsPointerOverUI())
            return;

        if (moving == true)
            return;

        int layerUse;
        // Layer priority is accessory, then movable, then module. The module mask is chosen
        // without its own hit test; the selection raycast below casts again with the chosen mask.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, float.MaxValue, StaticDatas.accessoireMask)) //Detection des accessoires
        {
            layerUse = StaticDatas.accessoireMask;
        }
        else if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, float.MaxValue, StaticDatas.movableMask)) //Detection des movables
        {
            layerUse = StaticDatas.movableMask;
        }
        else //Detection du module
        {
            layerUse = StaticDatas.moduleMask;
        }
        // Selection happens only on the press frame, and only when nothing is selected and the
        // editor is not occupied.
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, float.MaxValue, layerUse) && StaticDatas.target == null && !StaticDatas.occupied) //Selection d'un objet
        {
            if (_hit.transform.GetComponent<ModuleID>() == null)
            {
                // A child hit on the module layer selects its root, but only if that root carries
                // ModuleID. Accessory and movable hits select the object hit.
                if (layerUse == StaticDatas.moduleMask && _hit.transform.root.GetComponent<ModuleID>() != null)
                {
                    SetTarget(_hit.transform.root.gameObject);
                }
                else if (layerUse != StaticDatas.moduleMask)
                {
                    SetTarget(_hit.transform.gameObject);
                }
            }
            else
            {
                SetTarget(_hit.transform.gameObject);
            }

        }
        if (StaticDatas.target != null && Input.GetMouseButton(0))
        {
            if (StaticDatas.target != null)
            {
                MoveTarget();
            }
        }
        else if (StaticDatas.target != null && !Input.GetMouseButton(0))
        {
            if (StaticDatas.target.GetComponent<MovableObject>() == null)
            {
                if (StaticDatas.CompatibilityBetweenModuleAndList(StaticDatas.target) && !(StaticDatas.target.GetComponent<_ModuleData>() is IDependantObject))
                {
                    StaticDatas.target.GetComponent<ModuleID>().Deselect();
                }
                if (!StaticDatas.CompatibilityBetweenModuleAndList(StaticDatas.target))
                {
                    StaticDatas.target.transform.position = _lastPosition;
                    StaticDatas.target.transform.rotation = _lastRotation;
                    LineDrawer.Instance.UpdateLines();
                }
            }
            StaticDatas.target = null;
            StaticDatas.occupied = false;
        }
    }

    private void MoveTarget()
    {
        if (IsPointerOverUI())
            return;
        // The wall ray reaches at most 10 units. Dependant and movable objects use their own
        // placement and skip the rest.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, 10, StaticDatas.wallMask))
        {
            if (StaticDatas.target.GetComponent<_ModuleData>() is IDependantObject)
            {
                DependantTarget();
                return;
            }
            else if (StaticDatas.target.GetComponent<MovableObject>() != null)
            {
                MovableTarget();
                return;
            }
            float halfHeight = StaticDatas.target.GetComponent<_ModuleData>().HeightMeter / 2;
            float halfDepth = StaticDatas.target.GetComponent<_ModuleData>().DepthMeter / 2;

            // A regular module is held half its depth off the wall and at half its height. On a
            // wall tagged "1wall", x is fixed and z follows the hit; on other walls, z is fixed
            // negative and x follows. For example, depth 0.6 gives x = 0.3 or z = -0.3.
            _isOnWall1 = _hit.transform.tag == "1wall";
            if (_isOnWall1)
                _dragPosition = new Vector3(halfDepth, halfHeight, _hit.point.z);
            else
                _dragPosition = new Vector3(_hit.point.x, halfHeight, -halfDepth);
        }
        // A hit whose normal points straight down is not passed on.
        if(_hit.normal.y != -1)
        {
            StaticDatas.OutOfArea(_dragPosition, _isOnWall1);
        }

        // Each compatible pose during the drag becomes the fallback, so a bad release reverts to
        // the last compatible spot, not the drag's start.
        if (StaticDatas.CompatibilityBetweenModuleAndList(StaticDatas.target))
        {
            _lastRotation = StaticDatas.target.transform.rotation;
            _lastPosition = StaticDatas.target.transform.position;

        }


    }

    #endregion

    #region Error Detecting

    void CheckErrors()
    {
        // Every frame, each non-dependant module is marked: Select(true) if too tall for its wall
        // or incompatible, Select(false) if compatible and being dragged, otherwise Deselect.
        foreach (GameObject m in StaticDatas.moduleList)
        {
            if (m.GetComponent<_ModuleData>() is IDependantObject)
                continue;
            if (GreaterThanWall(m))
            {
                m.GetComponent<ModuleID>().Select(true);
            }
            else if (StaticDatas.CompatibilityBetweenModuleAndList(m))
            {
                if (StaticDatas.target == m)
                {
                    m.GetComponent<ModuleID>().Select(false);
                }
                else m.GetComponent<ModuleID>().Deselect();
            }
            else
            {
                m.GetComponent<ModuleID>().Select(true);
            }
        }
    }

    /// <summary>
    /// Only yaws of exactly 0 (compared with wall2[0]) or 270 (compared with wall1[0]) are checked,
    /// both heights in millimetres. Any other yaw is never flagged.
    /// </summary>
    public bool GreaterThanWall(GameObject go)
    {
        bool a = go.GetComponent<ModuleID>().GetTotalHeight(false) > StaticDatas.wall2[0] && go.transform.eulerAngles.y == 0;
        bool b = go.GetComponent<ModuleID>().GetTotalHeight(false) > StaticDatas.wall1[0] && go.transform.eulerAngles.y == 270;

        return a || b;

    }

    public void ReallyOnWallTwo()
    {
        // A timer starts on the first call made while off wall 1 with _wasOnWall1 set. Later calls
        // add frame times, and once the total would pass 0.2 s they clear _wasOnWall1 and reset
        // the timer.
        if (!_checkingWall && !_isOnWall1 && _wasOnWall1)
        {
            _lastCheck = Time.deltaTime;
            _checkingWall = true;
        }
        else if (_checkingWall)
        {
            if (_lastCheck + Time.deltaTime > 0.2f)
            {
                _wasOnWall1 = false;
                _lastCheck = 0;
                _checkingWall = false;
            }
            else _lastCheck += Time.deltaTime;
        }
    }
    #endregion



    public static bool IsPointerOverUI()
    {
        // Any UI raycast hit under the mouse counts, so this needs EventSystem.current to exist.
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> raysastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, raysastResults);

        return raysastResults.Count > 0;
    }

    public void MovableTarget()
    {
        // No collider hit means nothing to place. A movable object is placed using only the hit
        // point's height.
        if (_hit.transform == null)
        {
            return;
        }
        MovableObject mo = StaticDatas.target.GetComponent<MovableObject>();
        mo.Place(_hit.point.y);
    }

    public void DependantTarget()
    {
        if (_hit.transform == null)
        {
            return;
        }
        // Unlike regular modules, a dependant object follows the hit point's height, so it can be
        // placed anywhere up the wall, half its depth off the wall plane.
        _isOnWall1 = _hit.transform.tag == "1wall";
        float depth = StaticDatas.target.GetComponent<_ModuleData>().DepthMeter / 2;
        if (!_isOnWall1) //Wall2 et Wall4
            this._dragPosition = new Vector3(_hit.point.x, _hit.point.y, -depth);
        else
            this._dragPosition = new Vector3(depth, _hit.point.y, _hit.point.z);

        if(_hit.normal.y != -1)
        {
            StaticDatas.OutOfArea(_dragPosition, _isOnWall1);
        }

        StaticDatas.target.GetComponent<IDependantObject>().Place(_dragPosition);
    }


}
