/*
 * Sizes and positions a wall accessory to fill the gap between two neighbouring modules or two
 * vertical supports, choosing the size variant, reference and price that fit. Update calls Place
 * while the accessory is free or its parent has moved; Place rebuilds the nearest left and right
 * candidates, measures the gap, and scales and centres the accessory in the first size interval
 * that accepts the gap in millimetres. CheckWellPlaced then applies the collision rules of
 * CompatibilityWithModule, KeepGoodPosition snaps it back after a release in a bad spot, and
 * GlowManager sets the highlight. The neighbour arrays, best-distance fields, _supportMode and
 * _wellPlaced are shared state rewritten on every Place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Because the class implements IDependantObject, GetNearestsModules in other instances skips it,
/// so accessories never serve as each other's neighbours.
/// </summary>
public class ResizableAccessoire : _ModuleData, IDependantObject
{
    //attr
    private float _infDistance, _supDistance,_infSupport, _supSupport, _ActualSize;
    /// <summary>
    /// _wall1 caches the last Wall1 result, and _IsTarget mirrors whether StaticDatas.target is
    /// this object, as kept by CheckTarget.
    /// </summary>
    private bool _wall1, _wellPlaced, _IsTarget;

    //mesh stock
   
    public float[] _mins, _maxs;
    /// <summary>
    /// Built once in Awake from _mins and _maxs; Place scans it in order, so an earlier variant
    /// wins when intervals overlap.
    /// </summary>
    private Intervalle[] _size;
    public float[] _prices;
    public string[] _refs;

    /// <summary>
    /// Slot 1 holds the candidate on the greater-x side of the pointer (greater |z| on other
    /// rotations) and slot 0 the one on the other side, as filled by AssignDistances.
    /// </summary>
    private GameObject[] _neareastGos, _neareastSup;

    /// <summary>
    /// Index of the chosen size variant, read by Ref and HTPrice; it stays 0 until Place matches a
    /// size.
    /// </summary>
    private int _idx;
    public float _seuil = 0.1f;

    /// <summary>
    /// True when the accessory spans two supports of one module, in which case Place parents it to
    /// that module's root so it moves with it.
    /// </summary>
    private bool _supportMode;
    /// <summary>
    /// _initialScale keeps the y and z scale that Resize reuses, and _mousePosition is the point
    /// AssignDistances measures from. The two last-good fields are the world positions
    /// KeepGoodPosition restores.
    /// </summary>
    private Vector3 _initialScale, _mousePosition, startDragPosition, _lastGoodPos, _lastLocalGoodPos;

    /// <summary>
    /// _wasSelected holds the previous frame's selection state, read by KeepGoodPosition before
    /// Update overwrites it.
    /// </summary>
    private bool _justPlaced, _wasSelected;
    private float depthPos;

    private void Awake()
    {

        // A zero x scale leaves _initialScale at Vector3.zero, which Resize would then copy into y
        // and z.
        if (transform.localScale.x != 0)
        {
             _initialScale = transform.localScale;
        }

        // One Intervalle per variant, built from _mins[i] and _maxs[i].
        _size = new Intervalle[_mins.Length];
        for(int i = 0; i < _mins.Length; i++)
        {
            _size[i] = new Intervalle(_mins[i], _maxs[i]);
        }
        
        // Starts at the first variant's minimum converted to metres; for example a minimum of 400
        // gives an x scale of 0.4 and _ActualSize 400.
        Resize(_size[0].Min/1000f);
        Colorization();
        _neareastGos = new GameObject[2];
        _neareastSup = new GameObject[2];
    }

    /// <summary>
    /// Puts the inherited Color material on every child renderer; GlowManager calls it again after
    /// Deselect to restore the normal look.
    /// </summary>
    void Colorization()
    {
        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
            rend.material = Color;
    }

    // Update is called once per frame
    void Update()
    {
        // A free accessory is re-placed every frame. A parented one is re-placed only when its
        // parent has moved, and the flag is then cleared so the next frame does not repeat the
        // work.
        if (transform.parent == null)
        {
            Place(transform.position);
        }
        else
        if (transform.parent.hasChanged)
        {
            Place(transform.position);
            // Place can set the parent to null, so the parent is checked again before the flag is
            // cleared.
            if (transform.parent != null)
                transform.parent.hasChanged = false;
        }

        // A misplaced accessory is detached from any module and leaves support mode, so it no
        // longer follows that module.
        if (!WellPlaced && transform.parent != null)
        {
            transform.parent = null;
            _supportMode = false;
        }
            
        // The collision check runs only when Place found a fitting gap, and it may clear
        // _wellPlaced.
        if (_wellPlaced)
            CheckWellPlaced();
        KeepGoodPosition();
        // Recorded after KeepGoodPosition, so that method sees last frame's selection, which lets
        // it detect the frame the user lets go.
        _wasSelected = ParentIsTarget() || _IsTarget;

        GlowManager();
    }

    /// <summary>
    /// Expects both neighbour slots to be set, as they are after Place matched a gap between two
    /// neighbours. When both neighbours share one root, the accessory is parented to neighbour 0 in
    /// support mode; any clash found by checkInside then clears _wellPlaced.
    /// </summary>
    public void CheckWellPlaced()
    {
        if (_neareastGos[0].transform.root == _neareastGos[1].transform.root )
        {
            _supportMode = true;
            transform.parent = _neareastGos[0].transform;
        }

        var isInside = checkInside();

        _wellPlaced = !isInside;
    }

    // Revient a la derniere bonne position si mal place
    public void KeepGoodPosition()
    {
        // A zero last-good position counts as never placed, so a good position exactly at the
        // world origin is not restored.
        bool yetPlaced = _lastGoodPos != Vector3.zero;

        // While well placed, the root position (the module when parented, itself otherwise) and
        // its own world position are stored each frame.
        if (WellPlaced)
        {
            _lastGoodPos = transform.root.position;
            _lastLocalGoodPos = transform.position;
        }
        else if (yetPlaced && !WellPlaced && _wasSelected && !_IsTarget)
        {
            // Restores only when it was selected last frame and is no longer the target, meaning
            // right after a release in a bad spot. The root is moved first because moving it also
            // moves this child; its own position is then set exactly.
            transform.root.position = _lastGoodPos;
            transform.position = _lastLocalGoodPos;
        }
    }

    /// <summary>
    /// True when the accessory is parented and its root's ModuleID ID equals the ID of the ModuleID
    /// found on or above the current target.
    /// </summary>
    public bool ParentIsTarget()
    {
        if (transform.parent != null) 
        if(StaticDatas.target != null)
        if (transform.root.GetComponent<ModuleID>() != null)
        if(transform.root.GetComponent<ModuleID>().ID == StaticDatas.target.GetComponentInParent<ModuleID>().ID)
            return true;
        return false;
    }

 
    
    // Regarde si il est bien place
    public bool checkInside()
    {
        // Supports are taken from its own root, which is the accessory itself when it has no
        // parent.
        Support[] supports = transform.root.GetComponentsInChildren<Support>();
        List <GameObject>supportsList = new List<GameObject>();
        foreach (Support s in supports)
            supportsList.Add(s.gameObject);

        List<GameObject> obstacles = StaticDatas.FindGameObjectsInRootChildWithTag(gameObject, "Obstacle");
        // Compatibility
        bool comp1 = !CompatibilityWithModules(StaticDatas.moduleList);
        bool comp2 = !CompatibilityWithModules(supportsList);
        bool comp3 = !CompatibilityWithModules(obstacles);
        // Returns true when any of the three lists holds a clashing object, so true means badly
        // placed.
        return comp2|comp1| comp3;
    }

    #region optimisation

    /// <summary>
    /// The target gets Select with whether it is misplaced. Any other misplaced accessory gets
    /// Select(true), and a well placed one is deselected and recoloured.
    /// </summary>
    void GlowManager()
    {
        CheckTarget();
        if (_IsTarget)
            GetComponent<ModuleID>().Select(!_wellPlaced);
        else
        {
            if (!_wellPlaced)
                GetComponent<ModuleID>().Select(true);
            else
            {
                GetComponent<ModuleID>().Deselect();
                Colorization();
            }
        }
            
    }

    /// <summary>
    /// On the first frame it becomes the target, the drag start position is stored. The flag drops
    /// back to false as soon as the target is anything else or null.
    /// </summary>
    bool CheckTarget()
    {
        if(StaticDatas.target != null) {
            if(StaticDatas.target == gameObject)
            {
                if (!_IsTarget)
                {
                    startDragPosition = transform.position;
                    _IsTarget = true;
                }
                return true;
            }
        }
        if (_IsTarget)
        {
            _IsTarget = false;
        }
        return false;
    }
    #endregion
    public ModuleID ID
    {
        get
        {
            return GetComponent<ModuleID>();
        }
    }

    public bool WellPlaced
    {
        get { return _wellPlaced; }
        set { _wellPlaced = value; }
    }

    #region PlacementMethods
    /// <summary>
    /// Works from the accessory's own current position, which Update passes in. The four best
    /// distances are reset so this search starts fresh.
    /// </summary>
    public void Place(Vector3 mousePosition)
    {
        _mousePosition = mousePosition;
        _infDistance = float.MaxValue;
        _supDistance = float.MaxValue;
        _infSupport = float.MaxValue;
        _supSupport = float.MaxValue;

        // Refreshes _neareastGos and _neareastSup and may set _supportMode; _neareastGos can come
        // back null.
        GetNearestsModules();

        // Metres between the inner edges of the two neighbours, or float.MaxValue when either is
        // missing.
        float distance = distanceBetweenNereastGos();
        if (_size == null) return;
        if (_size.Length == 0) return;

        GameObject[] gos = _neareastGos;
        
        // Caps the height at the lower of the two neighbours' heights, or at the wall height when
        // there are none.
        mousePosition.y = ScaleHeight(mousePosition.y);

        // With a 0.6 m gap, 600 is tested against each interval in turn; if the second interval is
        // built from 550 and 650 and contains 600, the width becomes 0.6 m, _idx becomes 1 and
        // _prices[1] is published.
        for (int i = 0; i < _size.Length; i++)//prix et dimensions
        {
            if (_size[i].inside(distance*1000))// met la largeur readaptee
            {
                // The current height is capped too, before Resize, and the chosen coordinates are
                // written a few lines below.
                transform.position = new Vector3(transform.position.x, ScaleHeight(transform.position.y), transform.position.z);
                // The x scale is set to the gap so the accessory exactly fills it.
                Resize(distance);

                // Half of d is the fixed coordinate across the wall: z = -0.2525 for the wall at
                // rotation 0 and x = 0.2525 on wall 1. The other horizontal coordinate is centred
                // in the gap.
                float d = 0.505f;
                if (!Wall1)
                    transform.position = new Vector3(ModuleInTheMiddle(distance, gos), mousePosition.y, - d/2);
                else transform.position = new Vector3(d / 2f, mousePosition.y, ModuleInTheMiddle(distance, gos));
                _wellPlaced = true;
                transform.hasChanged = false;
           
                
                // In support mode it is parented to the root of neighbour 0 so it follows that
                // module; otherwise it stays free.
                if (_supportMode)
                    transform.parent = _neareastGos[0].transform.root;
                else 
                    transform.parent = null;
            
                _idx = i;
                UpdateArticlePrice();
                break;
            }
            else _wellPlaced = false;
        }
        // With no fitting size it follows the pointer, capped at the wall height (wall1[0] or
        // wall2[0] in millimetres). On the second wall x is also capped at wall2[1], and the
        // coordinate across the wall is set to half its own width.
        if (!WellPlaced)
        {
            if (Wall1)
            {
                if (mousePosition.y >= StaticDatas.wall1[0] / 1000f) mousePosition.y = StaticDatas.wall1[0] / 1000f;
                transform.position = new Vector3(WidthMeter/2f, mousePosition.y, mousePosition.z);
            }
            else
            {
                if (mousePosition.y >= StaticDatas.wall2[0] / 1000f) mousePosition.y = StaticDatas.wall2[0] / 1000f;
                if (mousePosition.x >= StaticDatas.wall2[1] / 1000f) mousePosition.x = StaticDatas.wall2[1] / 1000f;
                transform.position = new Vector3(mousePosition.x, mousePosition.y, -WidthMeter / 2f);
            }

            _wellPlaced = false;
        }


    }
    #region NEAREST ELEMENTS AND SUPPORT MANAGEMENT

    // recupere les deux plus proches gameobjects
    private void GetNearestsModules()
    {
        // The previous neighbours are kept so that a support pair or a missing side can fall back
        // on them below.
        GameObject[] ptrGo = _neareastGos;
        GameObject[] ptrSup = _neareastSup;
        _neareastGos = new GameObject[2];
        _neareastSup = new GameObject[2];
        // Skips every dependant object, other accessories included, and the module with its own
        // ModuleID.
        foreach (GameObject go2 in StaticDatas.moduleList)
        {
            if (go2.GetComponent<_ModuleData>() is IDependantObject || (GetComponent<ModuleID>().ID == go2.GetComponent<ModuleID>().ID))
                continue;

            // Only modules facing the same rotation, or tagged "Angle", can be neighbours.
            if (transform.eulerAngles.y == go2.transform.eulerAngles.y || go2.tag == "Angle")
            {
                // A module lower than 0.9 m is skipped, and the search goes on with the next one.
                if (go2.GetComponent<_ModuleData>().HeightMeter < 0.9f)
                    continue;
                    // Runs for every module that reached this point, not only inside the height
                    // check above; its vertical supports then compete for the support slots.
                    AssignDistances(go2, _neareastGos, false);
                foreach (Support sup in go2.GetComponentsInChildren<Support>())
                {
                    if (sup.IsVertical)
                        AssignDistances(sup.gameObject, _neareastSup, true);
                }
            }
        }
        
        if(!SameRootSupport()) // Si pas le meme support alors on jete le support
            _neareastSup = ptrSup;

        // Chooses between the module pair and the support pair, and may set _supportMode; a null
        // result means one side has neither.
        _neareastGos = GetBestSupport();
        
        // Without a usable pair the accessory cannot hang on supports.
        if (_neareastGos == null) _supportMode = false;

        // A side left empty by this search takes the previous frame's neighbour, so losing one
        // side briefly keeps the last known one.
        if (_neareastGos != null) if (_neareastGos[0] == null) if (ptrGo[0] != null) _neareastGos[0] = ptrGo[0];
        if (_neareastGos != null) if (_neareastGos[1] == null) if (ptrGo[1] != null) _neareastGos[1] = ptrGo[1];
    
    }

    // Verifie que les deux supports nearest sont du meme module
    public bool SameRootSupport()
    {
        // The different defaults -1 and -2 make two empty slots compare unequal, so the result is
        // true only when both supports are found on one root, or when one found ID happens to
        // equal the other slot's default.
        int id = -1;
        int id2 = -2;
        if (_neareastSup[0] != null)
            id = _neareastSup[0].transform.root.GetComponent<ModuleID>().ID;
        if (_neareastSup[1] != null)
            id2 = _neareastSup[1].transform.root.GetComponent<ModuleID>().ID;
        if (id == id2)
            return true;
        return false;
    }

    //Calcule l'espace entre les deux obj
    public float distanceBetweenNereastGos()
    {
        // Example at rotation 0: neighbours at x 0 and 1.2, each 0.6 m wide, give 1.2 - 0.3 - 0.3
        // = 0.6 m. Other rotations use the difference of |z|.
        if (_neareastGos == null)
            return float.MaxValue;
        if (_neareastGos[0] != null && _neareastGos[1] != null)
        {
            _ModuleData st = _neareastGos[0].GetComponent<_ModuleData>();
            _ModuleData st2 = _neareastGos[1].GetComponent<_ModuleData>();
            float distance;
            if (transform.eulerAngles.y == 0f)
                distance = Mathf.Abs(_neareastGos[0].transform.position.x - _neareastGos[1].transform.position.x) - st.WidthMeter / 2f - st2.WidthMeter / 2f;
            else
                distance = Mathf.Abs(Mathf.Abs(_neareastGos[0].transform.position.z) - Mathf.Abs(_neareastGos[1].transform.position.z)) - st.WidthMeter / 2f - st2.WidthMeter / 2f;

            // Only a gap strictly between 0.707 and 0.708 with both nearest supports on one module
            // is replaced by 0.714.
            if (SameRootSupport() && distance > 0.707f && distance < 0.708f)// union distance
                distance = 0.714f;

            return distance;
        }
        else return float.MaxValue;
    }
    #endregion
    bool Wall1
    { 
        get 
        {
            // Exact float comparison with 270; any other rotation is treated as the other wall.
            _wall1 = transform.eulerAngles.y == 270f;
            return _wall1;
        }
        }
   

    //recupere la hauteur minimale
    public float ScaleHeight(float y)
    {
        // NearestHeight is in millimetres; for example neighbours of 900 and 1200 give a cap of
        // 0.9 m, so y 1.1 becomes 0.9 and y 0.5 stays.
        float minMoudleHeight = NearestHeight() / 1000;
        if (y > minMoudleHeight) y = minMoudleHeight;
        return y;
    }

    public float NearestHeight()
    {
        // Returns the smaller Height of the two neighbours; with either one missing, the height of
        // the wall for the current rotation is used.
        if (_neareastGos != null)
            if (_neareastGos[0] != null)
                if (_neareastGos[1] != null)
                    if(_neareastGos[0].GetComponent<_ModuleData>().Height < _neareastGos[1].GetComponent<_ModuleData>().Height)
                        return _neareastGos[0].GetComponent<_ModuleData>().Height;
                    else return _neareastGos[1].GetComponent<_ModuleData>().Height;
        // With no neighbour pair the wall height limit is used, wall1[0] for wall 1 and wall2[0]
        // otherwise.
        if (Wall1)
            return StaticDatas.wall1[0];
        else return StaticDatas.wall2[0];
    }

    public Intervalle limitHeight()
    {
        // Starts unbounded on both ends; only horizontal supports of the parent's module narrow
        // it, and only in support mode.
        Intervalle limit = new Intervalle(float.MinValue, float.MaxValue);
        if (_supportMode == true)
        {
            if (transform.parent != null)
            {
                Support[] sups = transform.parent.root.gameObject.GetComponentsInChildren<Support>();
                foreach (Support s in sups)
                {
                    if (!(s.IsVertical))
                    {
                        // A support above caps the maximum at its bottom edge and one below raises
                        // the minimum to its top edge, each compared against the support's centre
                        // height.
                        if (s.transform.position.y > transform.position.y)
                            limit.Max = limit.Max < s.transform.position.y ? limit.Max : s.transform.position.y - s.HeightMeter / 2f;
                        else
                            limit.Min = limit.Min > s.transform.position.y ? limit.Min : s.transform.position.y + s.HeightMeter / 2f;
                    }
                }
            }

        }

        // Bounds left unset fall back to the wall height in metres on top and 0 at the bottom.
        if (limit.Max == float.MaxValue)
        {

            if (Wall1)
                limit.Max = StaticDatas.wall1[0] / 1000f;
            else
                limit.Max = StaticDatas.wall2[0] / 1000f;

        }
        if (limit.Min == float.MinValue)
            limit.Min = 0;

        return limit;
    }
    #endregion
    #region ATTR_FUNCTIONS

    //resize with mesh size
    private void Resize(float distance)
    {
        // A parented accessory is detached before scaling so the scale is not taken relative to
        // the parent, then attached to neighbour 0's root.
        if (transform.parent != null)
        {
            transform.parent = null;
            transform.localScale = new Vector3(distance, _initialScale.y, _initialScale.z);
            transform.parent = _neareastGos[0].transform.root;
        }
        else transform.localScale = new Vector3(distance, _initialScale.y, _initialScale.z);
            
        // Stored as whole millimetres by truncation; for example 0.6049 m gives 604.
        distance *= 1000;
        _ActualSize = (int)distance;
    }

    public float ActualSize
    {
        get { return _ActualSize; }
    }

    public float Width
    {
        get { return _ActualSize; }
    }
    public float WidthMeter
    {
        get { return _ActualSize / 1000f; }
    }
    public string Ref
    {
        get { return _refs[_idx]; }
    }
    #endregion
    #region USEFUL_FUNCTIONS
    /// <summary>
    /// Centre of the gap measured from neighbour 0: at x 0 with width 0.6 and a 0.6 gap, its edge
    /// is at 0.3 and the centre at 0.3 + 0.3 = 0.6. On wall 1 the same offset is subtracted along
    /// z.
    /// </summary>
    public float ModuleInTheMiddle(float distance, GameObject[] tab)
    {
        float widthModules = tab[0].GetComponent<_ModuleData>().WidthMeter;
        if (Wall1) return (tab[0].transform.position.z - (distance + widthModules) / 2f);
        return (tab[0].transform.position.x + (distance + widthModules) / 2f);
    }

    //Attribue les gameobjects au tableau de distances<planches, support>
    public void AssignDistances(GameObject gobject, GameObject[] tab, bool support)
    {
        // Distance is measured in the horizontal x-z plane from the pointer to the candidate's
        // centre.
        Vector2 m = new Vector2(_mousePosition.x, _mousePosition.z);
        Vector2 gom = new Vector2(gobject.transform.position.x, gobject.transform.position.z);
        float distance = Vector2.Distance(m, gom);
        // Example at rotation 0 with the pointer at x 1.0: modules at 0.4, 1.8 and 2.5 put the 0.4
        // one in slot 0 and the 1.8 one in slot 1, since 0.8 is less than 1.5. An equal distance
        // replaces the stored one.
        if (transform.eulerAngles.y == 0f)
        {
            // Candidates beyond the pointer fill slot 1, but supports only when their Right flag
            // is false; "Angle" objects never go here.
            if (gobject.transform.position.x > _mousePosition.x && gobject.tag != "Angle")
            {
                if (support)
                {

                    if (!gobject.GetComponent<Support>().Right)
                    {
                        tab[1] = _supSupport < distance ? tab[1] : gobject;
                        _supSupport = _supSupport < distance ? _supSupport : distance;
                    }
                }
                else
                {
                    tab[1] = _supDistance < distance ? tab[1] : gobject;
                    _supDistance = _supDistance < distance ? _supDistance : distance;
                }
                return;
            }
            else if ((gobject.tag == "Angle" && gobject.transform.eulerAngles.y == 270f) || gobject.tag != "Angle")
            {
                if (support)
                {
                    if (gobject.GetComponent<Support>().Right)
                    {
                        tab[0] = _infSupport < distance ? tab[0] : gobject;
                        _infSupport = _infSupport < distance ? _infSupport : distance;
                    }
                }
                else
                {
                    tab[0] = _infDistance < distance ? tab[0] : gobject;
                    _infDistance = _infDistance < distance ? _infDistance : distance;
                }
                return;
            }
        }
        else
        {
            // Other rotations compare |z| instead of x but follow the same slot rules; slot 0
            // takes any non-"Angle" object, or an "Angle" rotated 270, with supports only when
            // Right.
            if (Mathf.Abs(gobject.transform.position.z) > Mathf.Abs(_mousePosition.z) && gobject.tag != "Angle")
            {
                if (support)
                {
                    if (!gobject.GetComponent<Support>().Right)
                    {
                        tab[1] = _supSupport < distance ? tab[1] : gobject;
                        _supSupport = _supSupport < distance ? _supSupport : distance;
                    }
                }
                else
                {
                    tab[1] = _supDistance < distance ? tab[1] : gobject;
                    _supDistance = _supDistance < distance ? _supDistance : distance;
                }
                return;
            }
            else if ((gobject.tag == "Angle" && gobject.transform.eulerAngles.y == 270f) || gobject.tag != "Angle")
            {
                if (support)
                {
                    if (gobject.GetComponent<Support>().Right)
                    {
                        tab[0] = _infSupport < distance ? tab[0] : gobject;
                        _infSupport = _infSupport < distance ? _infSupport : distance;
                    }
                }
                else
                {
                    tab[0] = _infDistance < distance ? tab[0] : gobject;
                    _infDistance = _infDistance < distance ? _infDistance : distance;
                }
                return;
            }

        }

    }
    // recupere le support le mieux place pour la planche
    public GameObject[] GetBestSupport()
    {
        // One side with neither a module nor a support leaves nothing to span, so null is
        // returned.
        if (_neareastGos[0] == null && _neareastSup[0] == null || _neareastGos[1] == null && _neareastSup[1] == null)
        {
            return null;
        }
        // When the module pair is incomplete but both supports exist, the supports are used in
        // support mode, and the reverse case below uses the modules.
        if (_neareastGos[0] == null || _neareastGos[1] == null)
            if (_neareastSup[0] != null && _neareastSup[1] != null)
            {
                _supportMode = true;
                return _neareastSup;
            }
        if (_neareastSup[0] == null || _neareastSup[1] == null)
            if (_neareastGos[0] != null && _neareastGos[1] != null)
            {
                _supportMode = false;
                return _neareastGos;
            }
        // If the accessory's current position lies between only one of the two pairs, that pair
        // wins and _supportMode is left unchanged.
        if (!IsInside(_neareastGos) && IsInside(_neareastSup))
            return _neareastSup;
        if (IsInside(_neareastGos) && !IsInside(_neareastSup))
            return _neareastGos;

        try
        {
            float distances1;
            float distances2;
            if (Wall1)
            {
                distances1 = Mathf.Abs(Mathf.Abs(_neareastGos[0].transform.position.z + _neareastGos[0].GetComponent<_ModuleData>().WidthMeter / 2f) -
                Mathf.Abs(_neareastGos[1].transform.position.z - _neareastGos[1].GetComponent<_ModuleData>().WidthMeter / 2f));
                distances2 = Mathf.Abs(_neareastSup[0].transform.position.z - _neareastSup[1].transform.position.z);
            }
            else
            {
                distances1 = Mathf.Abs(
                    Mathf.Abs(_neareastGos[0].transform.position.x + _neareastGos[0].GetComponent<_ModuleData>().WidthMeter / 2f -
                    (_neareastGos[1].transform.position.x - _neareastGos[1].GetComponent<_ModuleData>().WidthMeter / 2f)));
                distances2 = Mathf.Abs(_neareastSup[0].transform.position.x - _neareastSup[1].transform.position.x);
            }
            // Support mode is set when the module gap is wider than the support gap and the
            // support gap exceeds the first size's Size value, converted from millimetres to
            // metres.
            if (distances1 > distances2 && distances2 > _size[0].Size / 1000f)
                _supportMode = true;
            else
                _supportMode = false;
            // The module pair is returned only when its gap is the narrower one and still exceeds
            // that threshold; otherwise the supports are returned.
            return distances1 < distances2 && distances1 > _size[0].Size / 1000f ? _neareastGos : _neareastSup;
        }
        catch { return null; }
    }

    // verifie si la position est entre les deux elements de "tab"
    private bool IsInside(GameObject[] tab)
    {
        // The interval runs from neighbour 0's far edge to neighbour 1's near edge and is tested
        // against the accessory's own x, or its z on wall 1.
        Intervalle target;
        float pos;
        if (Wall1)
        {
            target = new Intervalle(tab[0].transform.position.z + tab[0].GetComponent<_ModuleData>().WidthMeter / 2f,
            tab[1].transform.position.z - tab[1].GetComponent<_ModuleData>().WidthMeter / 2f);
            pos = transform.position.z;
        }
        else
        {
            target = new Intervalle(tab[0].transform.position.x + tab[0].GetComponent<_ModuleData>().WidthMeter / 2f,
           tab[1].transform.position.x - tab[1].GetComponent<_ModuleData>().WidthMeter / 2f);
            pos = transform.position.x;
        }
        return target.inside(pos);

    }
    #endregion
    #region PRICE


    public float HTPrice
    {
        get { return _prices[_idx]; }
    }
    #endregion
    #region INTERACTIONS
    public bool CompatibilityWithModules(List<GameObject> listOfGos)
    {
        bool result = true;
        // Every object must be compatible; an empty list gives true, and the && stops calling
        // CompatibilityWithModule after the first clash.
        foreach (GameObject go in listOfGos)
        {
            result = result && CompatibilityWithModule(go);
        }
        return result;
    }
    /// <summary>
    /// Returns true when the two do not clash. The rules are tried in order and the first one that
    /// applies decides, so reordering them changes results.
    /// </summary>
    public bool CompatibilityWithModule(GameObject go2)
    {
        Vector2 m = new Vector2(transform.position.x, transform.position.z);
        Vector2 gom = new Vector2(go2.transform.position.x, go2.transform.position.z);
        float distance = Vector2.Distance(m, gom);

        float mindistance = float.MinValue;
        Accessoire accessoire1 = go2.GetComponent<Accessoire>();
        // A vertical accessory that has a parent and faces another rotation never clashes with
        // this one while it is in support mode.
        if (go2.GetComponent<Accessoire>() != null && accessoire1._vertical && _supportMode && go2.transform.parent !=  null)
        {
            if (transform.eulerAngles.y != go2.transform.eulerAngles.y)
                return true;
        }

        // Anything whose ModuleID matches the module this accessory hangs on is compatible.
        if (transform.parent != null)
        if (transform.root.GetComponent<ModuleID>() != null)
        if (go2.GetComponent<ModuleID>() != null)
        if (transform.root.GetComponent<ModuleID>().ID == go2.GetComponent<ModuleID>().ID) //Same root
            {
            
            return true;
        }
            

        // The accessory never clashes with itself.
        if (go2.GetComponent<ModuleID>() != null)
            if (GetComponent<ModuleID>().ID == go2.GetComponent<ModuleID>().ID)
            return true;

        // For other dependant objects the vertical gap comes from DistanceHeight, and a positive
        // gap is always enough.
        if (go2.GetComponent<_ModuleData>() is IDependantObject)
        {
            float height = DistanceHeight(go2);
            // Planks, same-rotation objects and other accessories pass when their centres are
            // farther apart than DistanceMin.
            if (go2.GetComponent<PlancheData>() != null)
            {
                mindistance = DistanceMin(go2);
                return (distance > mindistance || height > 0);
            }

            if (Mathf.Abs(transform.eulerAngles.y) == Mathf.Abs(go2.transform.eulerAngles.y))
            {

                mindistance = DistanceMin(go2);
                return (distance > mindistance || height > 0);
            }

            if (go2.GetComponent<Accessoire>() != null)
            {
                mindistance = DistanceMin(go2);
                return (distance > mindistance || height > 0);
            }
            //is an insert
            return (CheckLimit(go2) || height > 0);
        }
        else
            if (transform.eulerAngles.y == go2.transform.eulerAngles.y)
        {

            // A same-rotation non-dependant object passes on horizontal distance or a positive
            // vertical gap.
            float height = DistanceHeight(go2);
            mindistance = DistanceMin(go2);
            return (distance > mindistance || height > 0);
        }

        // A loose support without a ModuleID follows the same distance-or-height rule.
        if (go2.GetComponent<ModuleID>()==null  && go2.GetComponent<Support>() != null)
        {
            float height = DistanceHeight(go2);
            mindistance = DistanceMin(go2);
            return (distance > mindistance||  height > 0);
        }

        // An obstacle passes only when separated in height.
        if (go2.tag == "Obstacle")
        {
            float height = DistanceHeight(go2);
            mindistance = DistanceMin(go2);
            return (height > 0);
        }

        // An "Angle" module facing another rotation never clashes.
        if (transform.eulerAngles.y != go2.transform.eulerAngles.y && go2.tag == "Angle")
            return true;

        // Parts of an "Angle" module facing another rotation also pass at exactly the minimum
        // distance, since this check uses >=.
        if(transform.eulerAngles.y != go2.transform.root.eulerAngles.y && go2.transform.root.tag == "Angle")
        {
            float height = DistanceHeight(go2);
            mindistance = DistanceMin(go2);
            return (distance >= mindistance || height > 0);
        }


        // Anything left over is settled by the footprint test of CheckLimit.
        return CheckLimit(go2);

    }

    //est ce que mon element chevauche parfaitement le second
    protected bool CheckLimit(GameObject go2)
    {
        // On wall 1 the other object's |x| is compared with its half width plus this depth, and
        // this |z| with this half width plus its depth. A clash needs both to be below.
        if (transform.eulerAngles.y == 270f)
        {
            float x1 = Mathf.Abs(go2.transform.position.x);
            float vx = go2.GetComponent<_ModuleData>().WidthMeter / 2f + GetComponent<_ModuleData>().DepthMeter;
            float z1 = Mathf.Abs(transform.position.z);
            float wz = GetComponent<_ModuleData>().WidthMeter / 2f + go2.GetComponent<_ModuleData>().DepthMeter;

            // Example: |x| 0.3 against 0.3 + 0.4 = 0.7 is below, but |z| 1.0 against 0.3 + 0.6 =
            // 0.9 is not, so the result is compatible.
            return !(x1 < vx) || !(z1 < wz);
        }
        float x2 = Mathf.Abs(transform.position.x);
        float vx2 = GetComponent<_ModuleData>().WidthMeter / 2f + go2.GetComponent<_ModuleData>().DepthMeter;
        float z2 = Mathf.Abs(go2.transform.position.z);
        float wz2 = go2.GetComponent<_ModuleData>().WidthMeter / 2f + GetComponent<_ModuleData>().DepthMeter;

        bool result2 = !(x2 < vx2) || !(z2 < wz2);

        return result2;
    }
    //la distance minimale entre les deux objets
    protected float DistanceMin(GameObject go2)
    {
        // Facing an "Angle" rotated 270 while at rotation 0, the minimum equals the current
        // distance, so callers using a strict > fall back on the vertical gap.
        float mindistance = float.MinValue;
         if (transform.eulerAngles.y == 0f && go2.transform.eulerAngles.y == 270f && go2.tag == "Angle")
        {
            Vector2 m = new Vector2(transform.position.x, transform.position.z);
            Vector2 gom = new Vector2(go2.transform.position.x, go2.transform.position.z);
            mindistance = Vector2.Distance(m, gom);
        }
        else if (go2.GetComponent<_ModuleData>() is Accessoire && go2.GetComponent<Accessoire>()._vertical)
        {
            // A vertical accessory is counted by half its depth. Otherwise half widths are summed,
            // for example 0.6 and 0.8 m give 0.7.
            mindistance = Mathf.Abs(WidthMeter / 2f + go2.GetComponent<_ModuleData>().DepthMeter / 2f);
        }
        else
            mindistance = Mathf.Abs(WidthMeter / 2f + go2.GetComponent<_ModuleData>().WidthMeter / 2f);
        return mindistance;
    }

    /// <summary>
    /// Gap between the bottom of the higher object and the top of the lower one, negative when they
    /// overlap. Example: own y 1.0 and height 0.2 against y 0.5 and height 0.4 give 0.9 - 0.7 =
    /// 0.2.
    /// </summary>
    protected float DistanceHeight(GameObject go2)
    {
        var mod2 = go2.GetComponent<_ModuleData>();
        Vector3 pos2 = go2.transform.position;
        Vector3 pos1 = transform.position;
        if (pos1.y >= pos2.y)
            return pos1.y - HeightMeter / 2f - (pos2.y + mod2.HeightMeter / 2f);
        else return pos2.y - mod2.HeightMeter / 2f - (pos1.y + HeightMeter / 2f);

    }

    public void UpdateArticlePrice()
    {
        
        // The article whose ID equals LinkedID gets the current variant's price with two decimals
        // and the euro sign, for example 129.5 becomes "129.50€"; the decimal separator follows
        // the current culture.
        foreach (GameObject go in StaticDatas.articleList)
        {
            var art = go.GetComponent<Article>();
            if (LinkedID == art.ID)
            {
                art.Price = HTPrice.ToString("0.00") + "€";

            }
        }
        TotalCost.SetValue();
    }

    public string GetDimensions()
    {
        // For Height 300, width 604 and Depth 350 this gives the three lines "H300", "xL604" and
        // "xP350".
        return "H"+ Height.ToString() + "\r\nx" +
            "L" + Math.Round(_ActualSize,0).ToString()  + "\r\nx" +
            "P" + Depth.ToString();

    }


    #endregion
}
