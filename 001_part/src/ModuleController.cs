using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Class that represents an icon module in the menu, it contains all the methods to display the preview when the user drags the icon
/// </summary>
public class ModuleController : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler  , IPointerDownHandler, IPointerUpHandler {
    

    /// <summary>
    /// The image component of the background
    /// </summary>
    public Image _background;
    /// <summary>
    /// The image component of the preview
    /// </summary>
    public Image _preview;
    /// <summary>
    /// Boolean that represents if the module is selected or not
    /// </summary>
    public bool _isSelected;
    /// <summary>
    /// Boolean that was the selection in frame -1
    /// </summary>
    public bool _lastSelected;
    /// <summary>
    /// Boolean that represents if the user is actually dragging the icon or not
    /// </summary>
    public bool _isDraging;
    /// <summary>
    /// The 3D model module to instantiate when the user is dragging the icon
    /// </summary>
    public Transform _module3DModel;

    /// <summary>
    /// The module's data of the module
    /// </summary>
    private _ModuleData _data;
    /// <summary>
    /// The position of the mouse when the user is dragging the icon
    /// </summary>
    private Vector3 _dragPosition;
    /// <summary>
    /// The rotation of the module when the user is dragging the icon
    /// </summary>
    private Vector3 _dragRotation;
    /// <summary>
    /// The text component of the dimensions
    /// </summary>
    public Text _dimensions;
    /// <summary>
    /// The text component of the name
    /// </summary>
    public Text _name;





    private GameObject _scrollRect;
    private Image _image;
    private float startTime;
    [Tooltip("sec time delay to drag icon instead of scroll")]
    private float timeToDrag = 0.2f; // FLAW : If the user is holding the mouse and scrolling it won't scroll

    // Initialize the module's data
    void Start() {
        _data = _module3DModel.gameObject.GetComponent<_ModuleData>();
        _dimensions.text = "H" + _data.Height.ToString() + " X L" + _data.Width.ToString();
        _name.text = _data.Name;
        // Assumes the icon sits two levels below the scroll view that receives forwarded drags.
        _scrollRect = transform.parent.parent.gameObject;

        _image = GetComponent<Image>();
    }

    // Update the background color when the module is selected/unselected
    void Update() {
        if (_lastSelected != _isSelected) {
            UpdateModule(_isSelected);
        }

    }

    /// <summary>
    /// Method to update the background color when the module is selected/unselected
    /// </summary>
    /// <param name="selected"></param>
    private void UpdateModule(bool selected) {
        if (selected) {
            _background.color = new Color32(124, 124, 124, 255);
        } else {
            _background.color = new Color32(255, 255, 255, 255);
        }

        _lastSelected = selected;
            
    }

    /// <summary>
    /// Method that instanciate the module's 3D model and update the preview module when the user dragging the selected module
    /// </summary>
    public void Drag() {
        if (!_isDraging) {
            return;
        }
        if (!StaticDatas.occupied) {
            StaticDatas.occupied = true;
        }
        RaycastHit _hit;
        // Casts only against the Wall layer, within 10 units.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, 10f, 1<<LayerMask.NameToLayer("Wall"))) {

            float _y = _module3DModel.GetComponent<_ModuleData>().HeightMeter / 2;
            // HeightMeter/2 is then divided by 2000 again. Example: a value of 2000 gives 0.5.
            _y /= 2000; // because hte scale is 1/2 and they give it to us in mm
            _dragPosition = new Vector3(_hit.point.x, _y, _hit.point.z);

            // Only one module is created per drag. Later calls only update _dragPosition and never
            // move the target.
            if (StaticDatas.target == null) {
                StaticDatas.moduleInitilized = true;
                StaticDatas.target = Instantiate(_module3DModel, _dragPosition, Quaternion.identity).gameObject;
                StaticDatas.target.GetComponent<_ModuleData>()._price = PriceManager.Instance.GetPrice(StaticDatas.target.GetComponent<_ModuleData>().Ref);
                StaticDatas.target.GetComponent<_ModuleData>()._colorPrice = PriceManager.Instance.GetColorPrice(StaticDatas.target.GetComponent<_ModuleData>().Ref);
                StaticDatas.AddModule(StaticDatas.target,_preview);
                StaticDatas.target.GetComponent<ModuleID>().Select(false);

            }
        }
    }

    /// <summary>
    /// Method that is called when the user droping the module. The module is instantied in the 3D model or destroyed from the list
    /// </summary>
    public void Drop() {
        if (StaticDatas.target == null) {
            return;
        }

        // An incompatible drop removes the module that was created during the drag.
        if (!StaticDatas.CompatibilityBetweenModuleAndList(StaticDatas.target)) {
            StaticDatas.RemoveModule(StaticDatas.target);
        }

        StaticDatas.moduleInitilized = false;
    }

    /// <summary>
    /// Method that is called when the user clicks on the module, it changes the selection state of the module
    /// </summary>
    public void StateChange() {
        _isSelected = !_isSelected;
    }

    #region InterfaceMethods

    //Ease some coding in other scripts. 
    public void OnDrag(PointerEventData  eventData) {
        if (_isDraging) {
            Drag();
        } else {
            _scrollRect.SendMessage("OnDrag", eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // StaticDatas.occupied stops two icons from starting a drag at once. OnEndDrag releases
        // it.
        if (StaticDatas.occupied) {
            return;
        }
        StaticDatas.occupied = true;
        if (Time.time - startTime > timeToDrag) {
            _isDraging = true;
        } else {
            _scrollRect.SendMessage("OnBeginDrag", eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        StaticDatas.occupied = false;
        if (_isDraging) {
            Drop();
            _isDraging = false;
        } else {
            _scrollRect.SendMessage("OnEndDrag", eventData);
        }
    }



    #endregion


    public void OnPointerUp(PointerEventData eventData) {
        
        StopAllCoroutines();
        _image.color = Color.white;


    }

    public void OnPointerDown(PointerEventData eventData) {
        

        _isDraging = false;
        StopAllCoroutines();

        StartCoroutine(OnPointerDownCoroutine());


    }

    // This is done manually, to have very precise time control.
    IEnumerator OnPointerDownCoroutine() {
        // The icon greys after the hold delay to show that a drag will start. OnPointerUp cancels
        // it and restores white.
        if (!StaticDatas.occupied) {
            startTime = Time.time;
            yield return new WaitForSeconds(timeToDrag);
            _image.color = new Color32(220, 220, 220, 255);


        }



    }
}
