/*
 * A clickable panel that, when clicked, takes its selected color, turns its paired panel white and
 * stores its wall count in MenuManager.NbOfWalls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanController : MonoBehaviour, IPointerClickHandler {
    
    public PanController    _otherPan;
    public int              _nbOfWalls;
    public Image            _backGround;

    public Color _unSelected;
    public Color _selected;

    public void OnPointerClick(PointerEventData eventData)
    {
        _otherPan._backGround.color = _unSelected;
        _backGround.color   = _selected;
        MenuManager.NbOfWalls = _nbOfWalls;
    }

    private void Start()
    {
        _unSelected = Color.white;
        // The background's inspector color becomes the selected color before the panel is shown
        // white, so both panels start out unselected.
        _selected = _backGround.color;
        _backGround.color = _unSelected;
    }
}
