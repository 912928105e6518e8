/*
 * A shelf plank that fits itself between the two modules beside it on a wall. Each frame Update
 * refreshes its nearest neighbours from StaticDatas.moduleList, and when they change or move it
 * calls Replace. Replace calls Place, which measures the gap with AreEnoughNear (or checkAngle for
 * a corner neighbour), resizes the plank to that gap and puts it against the first neighbour. A
 * static caller ID together with StaticDatas.hasChanged makes the other planks re-place themselves
 * after one plank reacts. GlowManager tints the plank red while it does not fit, and a released
 * plank snaps to a close plank or support height.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PlancheData : _ModuleData, IDependantObject {

    /// <summary>
    /// Gap width in metres found by AreEnoughNear or checkAngle and applied by Resize; it keeps its
    /// last value when no fit is found.
    /// </summary>
    float _fitSize = 0;
    protected bool _wall1;      // True si le module est placé sur le mur 1, false sinon
    protected bool _wellPlaced;
    /// <summary>
    /// Slot 0 holds the near-side neighbour (possibly a corner Angle) and slot 1 the far-side
    /// neighbour along the wall, relative to _mousePosition.
    /// </summary>
    private GameObject[] _neareastGos;
    private GameObject[] _oldGos;
    private float _infDistance = float.MaxValue;
    private float _supDistance = float.MaxValue;
    /// <summary>
    /// Static, so all planks share it: it names the plank that raised StaticDatas.hasChanged, so
    /// that plank clears the flag while the others re-place.
    /// </summary>
    private static int _ChangedCallerId;
    private bool _wasTarget;
    /// <summary>
    /// Set by Place after a successful fit; this class never clears it.
    /// </summary>
    public static bool Resized;
    private GameObject left;
    private GameObject right;


    /// <summary>
    /// Width limits in metres: 0.2 to 1.1. MinWidth may raise the lower limit for an accessory.
    /// </summary>
    private float _minWidth = 0.200f;    // Direct
    private float _maxWidth = 1.100f;   //Direct

    /// <summary>
    /// Accessory hung on the plank; Resize detaches it during scaling so it is not stretched with
    /// the plank.
    /// </summary>
    Accessoire _acc;

    /// <summary>
    /// Reference point for the neighbour search; an x of 0 is taken to mean it is unset.
    /// </summary>
    Vector3 _mousePosition = Vector3.zero;

    public static List<Article> _listOfPlanche;
    public static List<int> _restPlanche, _sizeOfCut;
    public static int _nbCut = 0, _nbPlanche = 0;

    /// <summary>
    /// Allocated before the first Update so lookingForNewModules and NearestHeight can index it.
    /// </summary>
    private void Awake()
    {
        _neareastGos = new GameObject[2];
    }

    // Use this for initialization
    void Start ()
    {
        // Writes this plank's price into its linked article as soon as it starts.
        UpdateArticlePrice(GetHTPrice());
    }

    /// <summary>
    /// Looking if one of the neighbours has changed
    /// </summary>
    public bool lookingForNewModules()
    {
        // GetNearestsModules replaces _neareastGos with a new array, so _oldGos still holds the
        // previous pair. A change counts only when a slot is non-null both before and after and
        // holds a different object.
        _oldGos = _neareastGos;
        GetNearestsModules();
        if(_oldGos[0] != null && _neareastGos[0] != null && _oldGos[0] != _neareastGos[0])
        {
            return true;
        }
        if (_oldGos[1] != null && _neareastGos[1] != null && _oldGos[1] != _neareastGos[1])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unity method Update, called once per frame
    /// </summary>
    void Update ()
    {
        // Change de state visuel si c'est la cible
        GlowManager();

        // _wall1 is recomputed only when the transform changed; a yaw of exactly 270 means wall 1.
        if (transform.hasChanged)
        {
            _wall1 = transform.eulerAngles.y == 270 ? true : false;
            transform.hasChanged = false;
        }

        // Position update si un voisin a chang?
        if (lookingForNewModules() ||
            (_neareastGos[0] != null && _neareastGos[0].transform.hasChanged) ||
            (_neareastGos[1] != null && _neareastGos[1].transform.hasChanged))
        {
            // Clearing the neighbours' flags means only the first plank to notice the move reacts
            // directly. StaticDatas.hasChanged then makes the other planks Replace on their Update
            // until the calling plank clears it on its next frame.
            if (_neareastGos[0] != null)
                _neareastGos[0].transform.hasChanged = false;
            if (_neareastGos[1] != null)
                _neareastGos[1].transform.hasChanged = false;

            Replace();
            
            _ChangedCallerId = GetComponent<ModuleID>().ID;
            StaticDatas.hasChanged = true;
        }
        else if(StaticDatas.hasChanged)
        {
            if (_ChangedCallerId != GetComponent<ModuleID>().ID)
                Replace();
            else
                StaticDatas.hasChanged = false;
        }

        // On the frame the plank stops being the target, it snaps to the nearest plank or
        // horizontal support height if that height is within 5 cm; for example, y 1.23 snaps to a
        // shelf at 1.20.
        if (_wasTarget && !IsTarget())
        {
            float height = NearestPlankHeight();
            if (Mathf.Abs(transform.position.y - height) <= 0.05f)
            {
                transform.position = new Vector3(transform.position.x, height, transform.position.z);
                LineDrawer.Instance.UpdateLines();
            }
        }
        _wasTarget = IsTarget();
    }

    #region Methods
    /// <summary>
    /// Min planche width in meter
    /// </summary>
    public float MinWidth
    {
        // An accessory wider than 0.2 m raises the minimum to its width; for example, 0.35 gives
        // 0.35, while 0.15 leaves 0.2.
        get
        {
            if (_acc != null)
            {
                if (_acc.WidthMeter > _minWidth)
                    return _acc.WidthMeter;
            }
            return _minWidth;
        }
    }

    /// <summary>
    /// Max planche width in meter
    /// </summary>
    public float MaxWidth
    {
        get
        {
            return _maxWidth;
        }
    }

    /// <summary>
    /// Return true if the module is well placed
    /// False otherwise
    /// </summary>
    public bool WellPlaced { get { return _wellPlaced; } }
    #endregion

    private void GetNearestsModules()
    {
        // Empecher le module de se teleporter sur une autre planche
        // sans ce bout de code, quand le module est posé et selectioné, il se retrouve a la position sourie
        if(_mousePosition.x == 0)
        {
            if (_neareastGos[0] != null && _neareastGos[1] != null)
            {
                Vector3 middle = (_neareastGos[0].transform.position + _neareastGos[1].transform.position) / 2;

                _mousePosition = new Vector3(middle.x, transform.position.y, middle.z);
            }
            else
            {
                _mousePosition = transform.position;
            }
        }

        // The old pair is kept so that a side that finds nothing can fall back to its previous
        // neighbour, as the end of this method does.
        GameObject[] _oldNeareastGos = _neareastGos;
        _neareastGos = new GameObject[2];

        _infDistance = float.MaxValue;
        _supDistance = float.MaxValue;

        foreach (GameObject go in StaticDatas.moduleList)
        {
            // On verifie que ce n'est pas un meuble Joue ;
            if (go.GetComponent<_ModuleData>() is IDependantObject || go.GetComponent<_ModuleData>().HeightMeter < 1)
                continue;
            // On verifie que l'objet n'est pas lui meme
            if (GetComponent<ModuleID>().ID == go.GetComponent<ModuleID>().ID)
                continue;

            // On calcule deux sortes de distances :
            // L'objet doit etre sur le meme axe que notre planche ou doit etre un angle
            if (transform.eulerAngles.y != go.transform.eulerAngles.y && go.tag != "Angle")
                continue;

            Vector2 curPos = new Vector2(_mousePosition.x, _mousePosition.z);
            Vector2 pos = new Vector2(go.transform.position.x, go.transform.position.z);
            float curDist = Vector2.Distance(curPos, pos);
            // Meeting a non-Angle module whose full Euler angles differ ends the whole scan at
            // once, keeping what was found so far and skipping the fallback below.
            if (transform.eulerAngles != go.transform.eulerAngles && go.tag != "Angle")
                return;
            // Choix du sens de l'objet par rapport ? l'axe XZ
            // Comparaison des valeurs pour savoir si l'objet se rapproche sur l'axe de X ou Z
            if (transform.eulerAngles.y == 0)
            {
                // Regle ici tous les cas ou il n'y a pas d'angle en 0? C'est vraiment chiant a faire c'est le bordel avec les signes
                if (go.transform.position.x > curPos.x && go.tag != "Angle")
                {
                    _neareastGos[1] = _supDistance < curDist ? _neareastGos[1] : go;
                    _supDistance = _supDistance < curDist ? _supDistance : curDist;
                }
                else if(GetComponent<ModuleID>().ID != go.GetComponent<ModuleID>().ID)
                {
                    // Dans le fichier Angle On verifie que l'objet au nord est bien un angle
                    if ((go.tag == "Angle" && go.transform.eulerAngles.y == 270) || go.tag != "Angle")
                    {
                        _neareastGos[0] = _infDistance < curDist ? _neareastGos[0] : go;
                        _infDistance = _infDistance < curDist ? _infDistance : curDist;
                    }
                }
            }
            else
            {
                // At other yaws the sides are split on absolute z (curPos.y holds the reference
                // z); an Angle only counts for slot 0 when turned to 270.
                if (Mathf.Abs(go.transform.position.z) > Mathf.Abs(curPos.y) && go.tag != "Angle")
                {
                    _neareastGos[1] = _supDistance < Mathf.Abs(curDist) ? _neareastGos[1] : go;
                    _supDistance = _supDistance < curDist  ? _supDistance : curDist;
                }
                else if (GetComponent<ModuleID>().ID != go.GetComponent<ModuleID>().ID)
                {
                    // Dans le fichier Angle On verifie que l'objet au nord est bien un angle
                    if ((go.tag == "Angle" && go.transform.eulerAngles.y == 270) || go.tag != "Angle")
                    {
                        _neareastGos[0] = _infDistance < Mathf.Abs(curDist) ? _neareastGos[0] : go;
                        _infDistance = _infDistance < curDist ? _infDistance : curDist;
                    }
                }
            }
        }
        // A side that found no candidate keeps its previous neighbour, so a plank does not lose a
        // side just because the reference point moved past it.
        if (_neareastGos[0] == null && _oldNeareastGos[0] != null)
            _neareastGos[0] = _oldNeareastGos[0];
        if (_neareastGos[1] == null && _oldNeareastGos[1] != null)
            _neareastGos[1] = _oldNeareastGos[1];
    }

    public bool AreEnoughNear()
    {
        // On regarde si il y'a assez de place pour lui !
        float pos1 = float.MaxValue, pos2 = float.MinValue, curSize2Meter = float.MaxValue, curSize1Meter = float.MinValue;
        if (_neareastGos[0] == null)
        {
            return false;
        }
        if (_neareastGos[1] == null)
        {
            return false;
        }
        // A first neighbour on the other wall that is not an Angle is measured by checkAngle
        // instead.
        if (transform.eulerAngles.y != _neareastGos[0].transform.eulerAngles.y && _neareastGos[0].tag != "Angle")
        {
            return checkAngle();
        }
        if(_wall1)
        {
            curSize1Meter = _neareastGos[0].GetComponent<_ModuleData>().WidthMeter;
            curSize2Meter = _neareastGos[1].GetComponent<_ModuleData>().WidthMeter;
            pos1 = Mathf.Abs(_neareastGos[1].transform.position.z);
            pos2 = Mathf.Abs(_neareastGos[0].transform.position.z);
        }
        else
        {
            // A corner Angle beside a plank not on wall 1 extends along x by its depth, and one
            // whose z is below −0.5 does not count as a fit.
            if(!_wall1 && _neareastGos[0].tag == "Angle")
            {
                // Cas ou nous sommes sur le mur 1 et que l'objet se situe sur le mur 1 aussi
                if (_neareastGos[0].transform.position.z < -0.5f)
                {
                    return false;
                }
                curSize1Meter = _neareastGos[0].GetComponent<_ModuleData>().DepthMeter;
            }
            else
            {
                // Cas Normal : planche ou accessoire
                curSize1Meter = _neareastGos[0].GetComponent<_ModuleData>().WidthMeter;
            }
            curSize2Meter = _neareastGos[1].GetComponent<_ModuleData>().WidthMeter;
            pos1 = Mathf.Abs(_neareastGos[1].transform.position.x);
            pos2 = Mathf.Abs(_neareastGos[0].transform.position.x);
        }

        // The gap is the far neighbour's near edge minus the near neighbour's far edge. For
        // example, slot 0 at x 0.4 with width 0.8 and slot 1 at x 1.6 with width 0.6 give 1.6 −
        // 0.3 − (0.4 + 0.4) = 0.5, which lies within 0.2–1.1, so _fitSize becomes 0.5.
        float tempPos = pos1 - curSize2Meter / 2 - (pos2 + curSize1Meter / 2);
        if (tempPos >= MinWidth && tempPos <= _maxWidth)
        {
            _fitSize = tempPos;
            return true;
        }
        return false;
    }

    public void Resize()
    {
        // Checked against _minWidth rather than MinWidth. The x scale and WidthMeter both become
        // _fitSize, while the accessory is unparented for the change and reattached afterwards.
        if(_fitSize >= _minWidth && _fitSize <= _maxWidth)
        {
            if (_acc != null)
                _acc.transform.parent = null;
            transform.localScale = new Vector3(_fitSize, transform.localScale.y, transform.localScale.z);
            this.WidthMeter = _fitSize;
            if (_acc != null)
                _acc.transform.parent = transform;
        }
        // The total cost is refreshed even when the width does not change.
        TotalCost.SetValue();
    }

    public bool IsTarget()
    {
        // True when StaticDatas.target, or one of its parents, carries this plank's ID.
        return StaticDatas.target != null && GetComponent<ModuleID>().ID == StaticDatas.target.GetComponentInParent<ModuleID>().ID;
    }

    /// <summary>
    /// Returns the y, among other planks and the horizontal supports that have no ModuleID of their
    /// own, that lies closest to this plank's y; it returns float.MaxValue when there is none.
    /// </summary>
    private float NearestPlankHeight()
    {
        float nearestHeight = float.MaxValue;
        foreach (GameObject module in StaticDatas.moduleList)
        {
            if (module.GetComponent<_ModuleData>() is PlancheData && module.GetComponent<ModuleID>().ID != GetComponent<ModuleID>().ID)
            {
                nearestHeight = Mathf.Abs(nearestHeight - transform.position.y) < Mathf.Abs(module.transform.position.y - transform.position.y) ? nearestHeight : module.transform.position.y;
            }
            Support[] supports = module.GetComponentsInChildren<Support>();
            foreach (Support sp in supports)
            {
                if (!sp.IsVertical && sp.GetComponent<ModuleID>() == null)
                    nearestHeight = Mathf.Abs(nearestHeight - transform.position.y) < Mathf.Abs(sp.gameObject.transform.position.y - transform.position.y) ? nearestHeight : sp.gameObject.transform.position.y;
            }
        }
        return nearestHeight;
    }

    public void Replace()
    {
        // Re-runs placement from the current position, which is how neighbour changes and global
        // changes move the plank.
        Place(this.transform.position);
    }

    /// <summary>
    /// A requested y above the lower neighbour height (in millimetres, divided by 1000) is clamped
    /// by ScaleHeight. If the gap does not fit, only _mousePosition changes and the plank stays
    /// where it is.
    /// </summary>
    public void Place(Vector3 mousePosition)
    {
        // Recupere la position souris pour le module
        if (mousePosition.y > NearestHeight() / 1000)
            mousePosition.y = ScaleHeight(mousePosition.y);

        _mousePosition = mousePosition;
        if (AreEnoughNear())
        {
            // Update datas and graphic positions
            Resize();
            // After a fit, the plank is put against the first neighbour along x (or along z on
            // wall 1), with its other horizontal coordinate at half its depth from the wall.
            if (!_wall1)
                this.transform.position = new Vector3(ModuleInTheMiddle(), mousePosition.y, -DepthMeter / 2);
            else
                this.transform.position = new Vector3(DepthMeter / 2, mousePosition.y, ModuleInTheMiddle());
            Resized = true;
        }
    }

    /// <summary>
    /// With both neighbours this returns the lower total height, options included; with one
    /// neighbour it returns that module's own Height; with none it returns the first entry of
    /// wall1, or the smaller first entry of the two walls when both walls are used.
    /// </summary>
    public float NearestHeight()
    {
        if (_neareastGos[0] != null && _neareastGos[1] != null)
        {
            if (_neareastGos[0].GetComponent<ModuleID>().GetTotalHeight(false) <
                _neareastGos[1].GetComponent<ModuleID>().GetTotalHeight(false))
                return _neareastGos[0].GetComponent<ModuleID>().GetTotalHeight(false);
            else
                return _neareastGos[1].GetComponent<ModuleID>().GetTotalHeight(false);
        }
        else if (_neareastGos[0] == null && _neareastGos[1] != null)
            return _neareastGos[1].GetComponent<_ModuleData>().Height;
        else if (_neareastGos[0] != null && _neareastGos[1] == null)
            return _neareastGos[0].GetComponent<_ModuleData>().Height;
        else
        {
            if (StaticDatas.TwoWallsUsed)
            {
                if (StaticDatas.wall1[0] < StaticDatas.wall2[0])
                    return StaticDatas.wall1[0];
                else
                    return StaticDatas.wall2[0];
            }
            else
                return StaticDatas.wall1[0];
        }
    }

    /// <summary>
    /// A plank counts as well placed when it fits and sits no lower than 0.75 m over a short
    /// module. The target is shown cyan or red, a misplaced non-target red, and otherwise its
    /// stored material is restored.
    /// </summary>
    public void GlowManager()
    {
        if (AreEnoughNear() == true)
        {
            _wellPlaced = true;
        }
        else
        {
            _wellPlaced = false;
        }
        if (touchingLowModule(0.75f) == true)
        {
            _wellPlaced = false;
        }
        if (IsTarget())
        {
            GetComponent<ModuleID>().Select(!WellPlaced);
        }
        else if (!WellPlaced)
            GetComponent<ModuleID>().Select(true);
        else
            GetComponent<ModuleID>().Deselect();
    }

    public bool touchingLowModule(float height)
    {
        // Only planks whose centre is at most height + half their own height are checked.
        if (transform.position.y > height + HeightMeter / 2)
            return false;
        Intervalle curIntervalle;
        float curPos;

        foreach(GameObject go in StaticDatas.moduleList)
        {
            _ModuleData data = go.GetComponent<_ModuleData>();
            ModuleID id = go.GetComponent<ModuleID>();
            // On detecte seulement les objets en dessous de notre planche 
            if (data is IDependantObject || data.HeightMeter > height)
                continue;
            // On verifie que l'objet n'est pas lui meme
            if (id.ID == GetComponent<ModuleID>().ID)
                continue;

            if(transform.eulerAngles.y == 0f)
            {
                // The plank's span along its wall is built from absolute coordinates; for example,
                // x 1.0 and width 0.6 give 0.7–1.3, so a 0.7 m module centred at x 1.1 counts as
                // touching.
                curIntervalle = new Intervalle(Mathf.Abs(transform.position.x + WidthMeter / 2), Mathf.Abs(transform.position.x - WidthMeter / 2));
                curPos = Mathf.Abs(data.transform.position.x);
            }
            else
            {
                curIntervalle = new Intervalle(Mathf.Abs(transform.position.z + WidthMeter / 2), Mathf.Abs(transform.position.z - WidthMeter / 2));
                curPos = Mathf.Abs(data.transform.position.z);
            }
            if (curIntervalle.inside(curPos))
            {
                Debug.Log("TRUE");
                return true;
            }
        }
        return false;
    }

    public float ScaleHeight(float y)
    {
        // For example, y 0.834 becomes 83 cm, then 84 after adding 1, which is 840 mm; with a
        // plank Height of 20 that gives 830, returned as 0.83.
        float max = NearestHeight() / 1000;
        if (y > max)
            y = max;
        // meter to centimeter
        y = (int)(y * 1000 / 10) + 1;
        // add 1 cm for a good view and bottom of the module
        y *= 10;
        y = (int)(y - this.Height / 2);
        return y / 1000;
    }

    public bool checkAngle()
    {
        float pos1 = float.MaxValue, pos2 = float.MinValue, curSize2Meter = float.MinValue, curSize1Meter = float.MaxValue;
        curSize2Meter = _neareastGos[1].GetComponent<_ModuleData>().WidthMeter;
        curSize1Meter = _neareastGos[0].GetComponent<_ModuleData>().WidthMeter;

        // A corner neighbour is only measured when it sits flush in the corner: at yaw 0 its x
        // must equal half its width, and otherwise its z must equal minus half its width.
        if (transform.eulerAngles.y != _neareastGos[0].transform.eulerAngles.y)
        {
            if (_neareastGos[0].transform.eulerAngles.y == 0)
            {
                if (_neareastGos[0].transform.position.x == _neareastGos[0].GetComponent<_ModuleData>().WidthMeter / 2)
                {
                    pos1 = Mathf.Abs(_neareastGos[1].transform.position.z);
                    float temp1 = Mathf.Abs(transform.position.z);
                    pos2 = Mathf.Abs(_neareastGos[0].transform.position.x);
                    // The calculation mixes axes, for example: slot 0 at x 0.3 with width 0.6 and
                    // slot 1 at |z| 1.5 with width 0.6 give 1.5 − 0.3 − 0.6 = 0.6.
                    float temp = pos1 - curSize2Meter / 2 - (pos2 + curSize1Meter / 2);
                    if (temp >= MinWidth && temp <= _maxWidth)
                    {
                        _fitSize = temp;
                        return true;
                    }
                }
            }
            else
            {
                if (_neareastGos[0].transform.position.z == -_neareastGos[0].GetComponent<_ModuleData>().WidthMeter / 2)
                {
                    pos1 = Mathf.Abs(_neareastGos[1].transform.position.x);
                    float temp1 = Mathf.Abs(transform.position.z);
                    pos2 = Mathf.Abs(_neareastGos[0].transform.position.z);
                    float temp = pos1 - curSize2Meter / 2 - (pos2 + curSize1Meter / 2);
                    if (temp >= MinWidth && temp <= _maxWidth)
                    {
                        _fitSize = temp;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // Centre a la droite ou a la gauche
    public float ModuleInTheMiddle()
    {
        // Needs slot 0 to be set; Place only calls this after AreEnoughNear succeeded.
        float curAngleSize;
        if (!_wall1 && _neareastGos[0].tag == "Angle")
        {
            // Sur le cot? 1 pour si l'objet est sur le cot? 1
            curAngleSize = _neareastGos[0].GetComponent<_ModuleData>().DepthMeter;
        }
        else
        {
            curAngleSize = _neareastGos[0].GetComponent<_ModuleData>().WidthMeter;
        }
        float objPos;
        if (_wall1)
        {
            objPos = _neareastGos[0].transform.position.z;
            // On wall 1, coordinates run toward negative z, so the plank's centre sits half a
            // width beyond the neighbour's low edge.
            return -WidthMeter / 2 + (objPos - curAngleSize / 2);
        }
        objPos = _neareastGos[0].transform.position.x;
        // For example, a neighbour at x 0.4 with width 0.8 and a plank 0.5 wide give a centre of
        // 0.4 + 0.4 + 0.25 = 1.05.
        return WidthMeter / 2 + (objPos + curAngleSize / 2);
    }

    public float GetHTPrice()
    {
        // A base material named White uses the standard price for _ref, and any other finish uses
        // the colour price.
        if (StaticDatas.baseMaterial.name == "White")
            return Singleton<PriceManager>.Instance.GetPrice(_ref);
        else
            return Singleton<PriceManager>.Instance.GetColorPrice(_ref);
    }

    public void SetAccessoire(Accessoire acc)
    {
        _acc = acc;
        // Re-applies the last fitted width with the new accessory attached and refreshes the cost.
        Resize();
    }

    public void UpdateArticlePrice(float price)
    {
        // Every article whose ID equals LinkedID gets the price with two decimals and a euro sign;
        // for example, 12.5 becomes "12.50€".
        foreach(var go in StaticDatas.articleList)
        {
            Article article = go.GetComponent<Article>();
            if (LinkedID == article.ID)
                article.Price = price.ToString("0.00") + "€";
        }
    }

    public void RemoveAccessoire()
    {
       // Only the reference is cleared; the width stays until the next Place, where the lower
       // limit falls back to 0.2 m.
       _acc = null;
    }
}
