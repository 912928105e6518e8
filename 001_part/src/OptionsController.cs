/*
 * Fills the options panel for one module: setting Module drops the old items and instantiates one
 * MultipleOptionItem per entry of the module's ModuleID._optionsList, and each item's Init wires
 * it to its option. GetMultipleOptionItem then finds an item by the option it shows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Options panel: lists the options of the chosen module, one item each.
/// </summary>
public class OptionsController : MonoBehaviour {

    public MultipleOptionItem _itemPrefab;
    public Transform _content;

    private GameObject _module;
    private List<MultipleOptionItem> _items = new List<MultipleOptionItem>();

    public GameObject Module
    {
        get { return _module; }
        set
        {
            _module = value;
            foreach (MultipleOptionItem item in _items)
                Destroy(item.gameObject);
            _items.Clear();

            ModuleID id = _module.GetComponent<ModuleID>();
            for (int i = 0; i < id._optionsList.Count; i++)
            {
                MultipleOptionItem item = Instantiate(_itemPrefab, _content);
                item.Init(id, i);
                _items.Add(item);
            }
        }
    }

    public MultipleOptionItem GetMultipleOptionItem(_ModuleData option)
    {
        // Matches by reference; gives null when no item holds that option.
        return _items.Find(item => item.Option == option);
    }
}
