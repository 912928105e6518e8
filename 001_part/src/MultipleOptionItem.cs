using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One option in the options panel: its toggle shows and hides the option, its count sets how many
/// of it the module holds.
/// </summary>
public class MultipleOptionItem : MonoBehaviour {

    public Toggle _toggle;
    public Text _name;
    public Image _preview;

    private ModuleID _module;
    private int _index;
    private int _count = 1;

    public _ModuleData Option { get { return _module._optionsList[_index]; } }

    public void Init(ModuleID module, int index)
    {
        _module = module;
        _index = index;
        Option._toggle = _toggle;
        _toggle.isOn = Option.gameObject.activeSelf;
        _name.text = Option.Name;
        _preview.sprite = module._optionsPreview[index];
        _toggle.onValueChanged.AddListener(delegate { _module.ActivateOption(_index); });
    }

    /// <summary>
    /// How many of the option the module holds, 1 being the option alone; each step up adds a copy.
    /// </summary>
    public int Count
    {
        get { return _count; }
        set
        {
            while (_count < value)
            {
                _count++;
                Option.count++;
                _module.DuplicateOption(Option, _count, _index);
            }
            _count = value;
        }
    }
}
