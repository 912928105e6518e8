/*
 * Tracks one placed furniture module. It gives the module a numeric ID from a shared counter and
 * keeps its option sub-objects in step with their UI toggles and with the article list held in
 * StaticDatas. It also reports the module's combined size and price. Start hides the options
 * unless mode is All, and ActivateOption then shows or hides one option at a time from its toggle;
 * in OnlyOne mode it also turns the others off. OnDestroy detaches accessories that belong to
 * other modules, removes the articles of the active options and their copies, and then refreshes
 * the total cost.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ModuleID : MonoBehaviour {

    public enum OptionMode { Multiple, OnlyOne, All }
    /// <summary>
    /// Shared by every ModuleID and only ever increased, so each module that reaches Start with ID
    /// 0 takes the next number; for example, the third such module gets 3. An ID assigned through
    /// ID before Start is kept, and the counter does not move for it.
    /// </summary>
    public static int _nbModulesCreated = 0;

    /// <summary>
    /// Indexed in parallel with _optionsPreview: ActivateOption and DuplicateOption read the
    /// preview at the same index as the option, so both lists must keep the same length and order.
    /// </summary>
    public List<_ModuleData> _optionsList = new List<_ModuleData>();
    public List<Sprite> _optionsPreview = new List<Sprite>();

    protected int _id;
    protected bool _stickToWall;
    /// <summary>
    /// Position from the previous frame, which Update restores when a move pushes x past 100.
    /// </summary>
    Vector3 _oldPose;

    public OptionMode mode = OptionMode.Multiple;

    // Use this for initialization
    void Start()
    {
        // Keeps the module and its children alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // An ID of 0 means none has been assigned yet; a nonzero ID set before Start is kept.
        if (_id == 0)
        {
            _nbModulesCreated++;
            _id = _nbModulesCreated;
        }
        // In Multiple and OnlyOne modes every option starts hidden and waits for ActivateOption;
        // in All mode the options keep their authored active state.
        if (mode != OptionMode.All)
        {
            foreach (var i in _optionsList)
                if (i.gameObject.activeSelf)
                    i.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // If the module's origin rises above its own height in metres, it is put back at half that
        // height; for example, with HeightMeter 2.0 a y of 2.3 becomes 1.0. Modules whose data
        // implements IDependantObject are not clamped.
        if (transform.position.y > GetComponent<_ModuleData>().HeightMeter && !(GetComponent<_ModuleData>() is IDependantObject))
            transform.position = new Vector3(transform.position.x, GetComponent<_ModuleData>().HeightMeter / 2, transform.position.z);
        // An x above 100 is undone by going back to last frame's position; _oldPose is refreshed
        // afterwards, so the last accepted position becomes the next fallback.
        if (transform.position.x > 100)
            transform.position = _oldPose;
        _oldPose = transform.position;
	}

    void OnDestroy()
    {
        // Garde les accessoires en scene pour rebatir une armoire independante
        foreach (Accessoire a in this.GetComponentsInChildren<Accessoire>())
        {
            // A child accessory whose own ModuleID differs from this one belongs to another
            // module; unparenting it keeps it in the scene when this object is destroyed.
            if (a.GetComponent<ModuleID>().ID != this.ID)
                a.transform.parent = null;
        }
        foreach (ResizableAccessoire a in this.GetComponentsInChildren<ResizableAccessoire>())
        {
            if (a.GetComponent<ModuleID>().ID != this.ID)
                a.transform.parent = null;
        }
        // Supprime tous les composants actifs
        foreach (var opt in _optionsList)
        {
            // For each visible option, the articles of its copies are removed first, then the
            // option's own article through LinkedID; count is reset so the option starts with no
            // copies.
            if (opt.gameObject.activeSelf)
            {
                if(opt.count > 0)
                {
                    // Copies made by DuplicateOption share the option's name, so they are found by
                    // name while the option's own transform is excluded.
                    List<Transform> list = GetComponentsInChildren<Transform>().ToList().FindAll(t => t.name.Equals(opt.name) && t != opt.transform);
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].name.Equals(opt.name))
                            StaticDatas.RemoveArticle(list[i].gameObject);
                    }
                    opt.count = 0;
                }
                StaticDatas.RemoveArticle(opt.LinkedID);
            }
        }
        // Run once, after all article removals, so the total reflects the whole deletion.
        TotalCost.SetValue();
    }

    #region Getters and setters
    public int ID { set { _id = value; } get { return _id; } }
    public bool StickToWall { set { _stickToWall = value; } get { return _stickToWall; } }
    #endregion

    #region Methods
    // Change l'etat du module : montre ou cache le panneau
    public void ChangeState()
    {
        // Opens the shared options panel and points its controller at this module; nothing happens
        // if no panel is registered.
        if (StaticDatas.optionsPanel != null)
        {
            StaticDatas.optionsPanel.gameObject.SetActive(true);
            StaticDatas.optionsPanel.GetComponent<OptionsController>().Module = gameObject;
        }
    }

    public void ActivateOption(int i)
    {
        if (i < _optionsList.Count)
        {
            // Records whether the option was already visible before the toggle is applied, so a UI
            // article is created only on a hidden-to-visible change and not again on repeated
            // calls.
            bool grabStaticPrefab = _optionsList[i].gameObject.activeSelf;
            _optionsList[i].gameObject.SetActive(_optionsList[i]._toggle.isOn);
            if (_optionsList[i].gameObject.activeSelf == true)
            {
                if (StaticDatas.baseMaterial != null)
                {
                    // A newly shown option takes StaticDatas.baseMaterial on each renderer not
                    // tagged KeepColor, so it matches the current finish.
                    Renderer[] renders = _optionsList[i].GetComponentsInChildren<Renderer>();
                    for (int j = 0; j < renders.Length; j++)
                    {
                        if (renders[j].tag != "KeepColor")
                        {
                            renders[j].material = StaticDatas.baseMaterial;
                        }
                    }
                        
                }
                if (!grabStaticPrefab)
                    StaticDatas.CreateUi(_optionsList[i].gameObject, _optionsPreview[i]);
            }
            else
            {
                // Supprimer de la liste des articles AVANT de supprimer le composant
                StaticDatas.RemoveArticle(_optionsList[i].GetComponent<_ModuleData>().LinkedID);
                // When the option is hidden, its copies are found by name, their articles are
                // removed, count goes back to 0, and the panel's item for this option is reset to
                // a count of 1.
                List<Transform> list = GetComponentsInChildren<Transform>().ToList().FindAll(t => t.name.Equals(_optionsList[i].name) && t != _optionsList[i].transform);
                for (int j = 0; j < list.Count; j++)
                {
                    StaticDatas.RemoveArticle(list[j].gameObject);
                }
                _optionsList[i].count = 0;
                // Mettre a jour l'ui
                OptionsController opt = FindObjectOfType<OptionsController>();
                if(opt != null)
                    opt.GetMultipleOptionItem(_optionsList[i].GetComponent<_ModuleData>()).Count = 1;
            }
            // A JoueData option that reports itself inactive has its toggle cleared after this
            // pass.
            if(_optionsList[i]._toggle.isOn && _optionsList[i].GetComponent<JoueData>() != null && !_optionsList[i].GetComponent<JoueData>().IsActive)
            {
                _optionsList[i]._toggle.isOn = false;
            }
        }
        else
            Debug.Log("Out Of Range");
        // Runs only for an in-range index whose option ended up active and enabled. Each other
        // visible option loses its article and is hidden and unchecked.
        if (mode == OptionMode.OnlyOne && i < _optionsList.Count && _optionsList[i].isActiveAndEnabled)
        {
            for (int j = 0; j < _optionsList.Count; j++)
            {
                Debug.Log("Looking for option");
                if (_optionsList[j].gameObject.activeSelf && j != i)
                {
                    StaticDatas.RemoveArticle(_optionsList[j].GetComponent<_ModuleData>().LinkedID);
                    _optionsList[j].gameObject.SetActive(false);
                    _optionsList[j]._toggle.isOn = false;
                }
            }
        }
    }

    /// <summary>
    /// Clones the option under the same parent with the same name, which lets the name-based
    /// searches in OnDestroy and ActivateOption find it. The clone's local position is moved along
    /// its up vector by heightOffset × (count − 1); for example, with offset 0.3 and count 3 it
    /// moves 0.6. The clone is then linked to a new UI article.
    /// </summary>
    public GameObject DuplicateOption(_ModuleData data, int count, int optionIndex)
    {
        GameObject go = Instantiate(data.gameObject, data.transform.parent);
        go.name = data.gameObject.name;
        go.transform.localPosition -= go.transform.up * data.heightOffset * (count - 1);
        go.GetComponent<_ModuleData>().LinkedID = StaticDatas.CreateUi(_optionsList[optionIndex].gameObject, _optionsPreview[optionIndex], go);
        return go;
    }

    // Retourne la hauteur totale du module
    public float GetTotalHeight(bool meter)
    {
        // Takes the largest of the module's own Height and each active option's Height rather than
        // a sum; for example, a 2000 module with a 2200 option gives 2200, or 2.2 when meter is
        // true.
        float totalHeight = GetComponent<_ModuleData>().Height;
        foreach (var opt in _optionsList)
        {
            if (opt != null && opt.isActiveAndEnabled)
                totalHeight = totalHeight > opt.Height ? totalHeight : opt.Height;
        }
        if (meter)
            return totalHeight / 1000;
        else
            return totalHeight;
    }

    public float GetTotalWidth(bool meter)
    {
        // Uses the same maximum rule as height; unlike GetTotalHeight, null options are not
        // skipped here.
        float totalWidth = GetComponent<_ModuleData>().Width;
        foreach (var opt in _optionsList)
        {
            if (opt.isActiveAndEnabled)
                totalWidth = totalWidth > opt.Width ? totalWidth : opt.Width;
        }
        if (meter)
            return totalWidth / 1000;
        else
            return totalWidth;
    }

    public float GetTotalPrice()
    {
        // Unlike size, price adds every visible option's HTPrice to the module's own price.
        float totalPrice = GetComponent<_ModuleData>().HTPrice;
        foreach (var opt in _optionsList)
        {
            if (opt.gameObject.activeSelf)
                totalPrice += opt.HTPrice;
        }
        return totalPrice;
    }

    /// <summary>
    /// Stores the material on the module data and on every option not tagged KeepColor, then
    /// applies it to renderers; Deselect restores from the stored Color.
    /// </summary>
    public void SetColor(Material color)
    {
        GetComponent<_ModuleData>().Color = color;
        foreach (var opt in _optionsList)
        {
            if(opt.tag != "KeepColor")
                opt.Color = color;
        }
        Renderer[] rend = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rend.Length; i++)
        {
            if(rend[i].tag != "KeepColor")
                rend[i].material = color;
        }
    }

    public void SetShader(Shader shader)
    {
        // Reading .material gives each renderer its own material instance, so the shader change
        // does not reach the shared asset.
        Renderer[] rend = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rend.Length; i++)
        {
            rend[i].material.shader = shader;
        }
    }

    /// <summary>
    /// Red marks an error, cyan a normal selection; Deselect puts back the stored colour material.
    /// Renderers tagged KeepColor are left to their own material by both.
    /// </summary>
    public void Select(bool error)
    {
        Renderer[] rend = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rend.Length; i++)
        {
            if (rend[i].tag == "KeepColor")
                continue;
            // Select only tints the material colour; Deselect replaces the whole material with the
            // stored one, which undoes the tint.
            if (error)
                rend[i].material.color = new Color32(255, 0, 0, 255);
            else
                rend[i].material.color = new Color32(0, 255, 255, 255);
        }
    }
    public void Deselect()
    {
        Renderer[] rend = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rend.Length; i++)
        {
            if (rend[i].tag != "KeepColor")
                rend[i].material = GetComponent<_ModuleData>().Color;
        }
    }

    #endregion
}
