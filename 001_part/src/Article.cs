using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the price list: the module (or option) it stands for, its dimensions and its price.
/// </summary>
public class Article : MonoBehaviour {

    private static int _nbArticles = 0;

    public Text _name;
    public Text _dimensions;
    public Text _price;
    public Image _preview;

    /// <summary>
    /// Unique per row, given when the row is created.
    /// </summary>
    public int _previewID;
    /// <summary>
    /// The copy of an option that this row stands for, if any.
    /// </summary>
    public GameObject _gameObject;

    private GameObject _module;

    void Awake()
    {
        _nbArticles++;
        _previewID = _nbArticles;
    }

    public int ID { get { return _previewID; } }

    public GameObject Module { get { return _module; } set { _module = value; } }

    public string Price { get { return _price.text; } set { _price.text = value; } }

    public void UpdatePreview(Sprite preview)
    {
        _preview.sprite = preview;
    }

    /// <summary>
    /// Links the module to this row and shows its name, dimensions and price.
    /// </summary>
    public void UpdateModule()
    {
        _ModuleData data = _module.GetComponent<_ModuleData>();
        data.LinkedID = _previewID;
        _name.text = data.Name;
        if (data is ResizableAccessoire)
            _dimensions.text = ((ResizableAccessoire)data).GetDimensions();
        else
            _dimensions.text = "H" + data.Height.ToString() + "\r\nxL" + data.Width.ToString() + "\r\nxP" + data.Depth.ToString();
        UpdatePrice();
    }

    /// <summary>
    /// Shows the price that StaticDatas.GetTotalPrice counts for this row.
    /// </summary>
    public void UpdatePrice()
    {
        _ModuleData data = _module.GetComponent<_ModuleData>();
        float price;
        if (data is PlancheData)
            price = ((PlancheData)data).GetHTPrice();
        else if (data is ResizableAccessoire)
            price = ((ResizableAccessoire)data).HTPrice;
        else
            price = data.HTPrice;
        Price = price.ToString("0.00") + "€";
    }
}
