/*
 * Holds the shared editor state as static fields: wall sizes, placement flags, layer masks, the
 * lists of placed modules and their UI article rows, and saved transforms. NearestModule,
 * StickToNearest and OutOfArea snap a dragged target against its neighbours and clamp it to a
 * wall. The CompatibilityBetween methods test whether modules overlap. AddModule and CreateUi add
 * a module and its article together, and removals and color changes end by refreshing TotalCost or
 * LineDrawer. The lists, target, uiPrefab, productsContent and indestructible have no initializer
 * here and must be assigned before these methods run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class StaticDatas
{
    public static bool collision;
    
    // Maximum width of a module
    public static float depth = 0.200f;

    // Wall modelisation
    public static float[] wall1 = new float[] { 2750f, 2750f};
    /// <summary>
    /// Each wall is {height, length}, read after division by 1000. Resizer takes index 0 as height,
    /// and OutOfArea uses index 1 as the span in which a target may be placed.
    /// </summary>
    public static float[] wall2 = new float[] { 2750f, 5000f};

    // Spawn constraint
    public static bool occupied = false;
    public static bool moduleInitilized = false;
    public static bool onUi = false;
    /// <summary>
    /// When this is false, OutOfArea leaves a target that is not on wall 1 where it is, and
    /// InstantiateModuleList shifts the scene along z by half of wall 1.
    /// </summary>
    public static bool TwoWallsUsed = true;

    // List of all modules
    public static List<GameObject> moduleList;
    public static List<GameObject> articleList;
    /// <summary>
    /// InstantiateModuleList reads positionList, rotationList and scaleList by the same index as
    /// moduleList, so each list must hold at least as many entries as moduleList.
    /// </summary>
    public static List<Vector3> positionList;
    public static List<Vector3> scaleList;
    public static List<Quaternion> rotationList;

    public static bool  hasChanged = false;

    public static GameObject target;

    public static GameObject uiPrefab;
    public static GameObject productsContent;
    public static Material baseMaterial;

    public static OptionsController optionsPanel;

    public static CanvasController canvasInstance;

    /// <summary>
    /// Each mask has only the bit of the named layer set.
    /// </summary>
    public static int moduleMask = 1 << LayerMask.NameToLayer("Module");
    public static int wallMask = 1 << LayerMask.NameToLayer("Wall");
    public static int groundMask = 1 << LayerMask.NameToLayer("Ground");
    public static int accessoireMask = 1 << LayerMask.NameToLayer("Accessoire");
    public static int movableMask = 1 << LayerMask.NameToLayer("Movable");

    /// <summary>
    /// Tolerance of 0.05 world units, used for snapping in StickToNearest and for allowed overlap
    /// in CompatibilityBetweenModules.
    /// </summary>
    public static float seuil = 0.05f;

    public static GameObject indestructible;

    /// <summary>
    /// Checks only the direct children of parent and returns the first with the tag, or null;
    /// deeper descendants are not searched.
    /// </summary>
    public static GameObject FindGameObjectInChildWithTag(GameObject parent, string tag)
    {
        Transform t = parent.transform;

        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.tag == tag)
            {
                return t.GetChild(i).gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts from the root of parent's hierarchy and does not test the root itself. Direct
    /// children of the root are added whatever their active state. Deeper matches are kept only if
    /// their own activeSelf is true, regardless of whether their parents are active.
    /// </summary>
    public static List<GameObject> FindGameObjectsInRootChildWithTag(GameObject parent, string tag)
    {
        Transform t = parent.transform.root;
        List<GameObject> ret = new List<GameObject>();

        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.tag == tag)
            {
                ret.Add(t.GetChild(i).gameObject);
            }

            foreach(GameObject go in FindGameObjectsInChildsWithTag(t.GetChild(i).gameObject, tag))
            {
                if(go.activeSelf) 
                    ret.Add(go);
            }
        }
        return ret;
    }

    /// <summary>
    /// Depth-first recursive search that returns every descendant with the tag, active or not,
    /// listing each child before its own descendants.
    /// </summary>
    public static List<GameObject> FindGameObjectsInChildsWithTag(GameObject parent, string tag)
    {
        Transform t = parent.transform;
        List<GameObject> ret = new List<GameObject>();

        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.tag == tag)
            {
               ret.Add(t.GetChild(i).gameObject);
            }

            foreach (GameObject go in FindGameObjectsInChildsWithTag(t.GetChild(i).gameObject, tag))
            {
                ret.Add(go);
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns the module in moduleList nearest to go, measured in the horizontal x–z plane. It
    /// skips any module with go's ModuleID and any whose _ModuleData is an IDependantObject. If no
    /// module qualifies, it returns null and distance stays float.MaxValue.
    /// </summary>
    public static GameObject NearestModule(GameObject go, out float distance)
    {
        GameObject nearest = null;

        distance = float.MaxValue;
        foreach (GameObject m in moduleList)
        {

            if ((m.GetComponent<_ModuleData>() as IDependantObject) != null)
            {
                // Si c'est un support ou autre chose qui a besoin d'un module comme reference pour être placé
                // On l'ignore car on va se baser sur lui pour trouver la position.
                Debug.Log("LOL");
            }
            else
            {
                if (go.GetComponent<ModuleID>().ID != m.GetComponent<ModuleID>().ID)
                {
                    Debug.Log("ID  : " + go.GetComponent<ModuleID>().ID);
                    Vector2 p1 = new Vector2(go.transform.position.x, go.transform.position.z);
                    Vector2 p2 = new Vector2(m.transform.position.x, m.transform.position.z);

                    float tmp = Vector2.Distance(p1, p2);
                    // The comparison is strict, so on an exact tie the later module replaces the
                    // earlier one, and nearest and distance stay paired.
                    nearest = (distance < tmp) ? nearest : m;
                    distance = (distance < tmp) ? distance : Vector2.Distance(p1, p2);
                }
            }
        }

        return nearest;
    }

    /// <summary>
    /// Same search as the other overload, but measured from pos instead of go's position. go's ID
    /// is taken from the ModuleID found on go or its parents.
    /// </summary>
    public static GameObject NearestModule(Vector3 pos, GameObject go, out float distance)
    {
        GameObject nearest = null;

        distance = float.MaxValue;
        foreach (GameObject m in moduleList)
        {
            if ((m.GetComponent<_ModuleData>() as IDependantObject) == null && go.GetComponentInParent<ModuleID>().ID != m.GetComponent<ModuleID>().ID)
            {
                Vector2 p1 = new Vector2(pos.x, pos.z);
                Vector2 p2 = new Vector2(m.transform.position.x, m.transform.position.z);

                float tmp = Vector2.Distance(p1, p2);
                nearest = (distance < tmp) ? nearest : m;
                distance = (distance < tmp) ? distance : Vector2.Distance(p1, p2);
            }
        }

        return nearest;
    }

    /// <summary>
    /// Returns true when the two objects do not overlap in the x–z plane. It also returns true at
    /// once for accessories, for two objects with the same ModuleID (including an object compared
    /// with itself) and for dependent objects.
    /// </summary>
    public static bool CompatibilityBetweenModules(GameObject go, GameObject go2)
    {
        Vector2 p1 = new Vector2(go.transform.position.x, go.transform.position.z);
        Vector2 p2 = new Vector2(go2.transform.position.x, go2.transform.position.z);

        float distance = Vector2.Distance(p1, p2);
        float tmp = float.MinValue;

        if (go.GetComponent<Accessoire>() || go2.GetComponent<Accessoire>())
        {
            return true;
        }

        if (go.GetComponent<ModuleID>().ID == go2.GetComponent<ModuleID>().ID)
        {
            return true;
        }

        if ((go.GetComponent<_ModuleData>() as IDependantObject) != null || (go2.GetComponent<_ModuleData>() as IDependantObject) != null)
        {
            return true;
        }

        // With the same yaw, the modules sit along one wall. They pass when their centres are
        // farther apart than the sum of their half widths, less half of seuil. For example, widths
        // 0.6 and 0.4 give 0.5, so any distance above 0.475 passes.
        if (go.transform.eulerAngles.y == go2.transform.eulerAngles.y)
        {
            if (go.transform.rotation.y == 0)
            {
                tmp = Mathf.Abs(go.GetComponent<_ModuleData>().WidthMeter / 2.0f + go2.GetComponent<_ModuleData>().WidthMeter / 2.0f);
            }
            else
            {
                tmp = Mathf.Abs(go.GetComponent<_ModuleData>().WidthMeter / 2.0f + go2.GetComponent<_ModuleData>().WidthMeter / 2.0f);
            }
            return (distance > tmp - StaticDatas.seuil / 2.0f);

        }
        else if (go.transform.eulerAngles.y == 270)
        {
            float x1 = Mathf.Abs(go2.transform.position.x);
            float x2 = (go2.GetComponent<_ModuleData>().WidthMeter / 2.0f + go.GetComponent<_ModuleData>().DepthMeter);
            float z1 = Mathf.Abs(go.transform.position.z);
            float z2 = (go.GetComponent<_ModuleData>().WidthMeter / 2.0f + go2.GetComponent<_ModuleData>().DepthMeter);
            return !(x1 < x2 && z1 < z2);
        }
        else
        {
            float x1 = Mathf.Abs(go.transform.position.x);
            float x2 = (go.GetComponent<_ModuleData>().WidthMeter / 2.0f + go2.GetComponent<_ModuleData>().DepthMeter);
            float z1 = Mathf.Abs(go2.transform.position.z);
            float z2 = (go2.GetComponent<_ModuleData>().WidthMeter / 2.0f + go.GetComponent<_ModuleData>().DepthMeter);
            return (!(x1 < x2 && z1 < z2));
        }
    }

    /// <summary>
    /// Checks every ordered pair, including each module with itself, which passes through the
    /// same-ID rule. Because &amp;&amp; short-circuits, no further pairs are evaluated after the
    /// first failure.
    /// </summary>
    public static bool CompatibilityBetweenModuleList()
    {
        bool res = true;

        foreach (GameObject go in moduleList)
        {
            foreach (GameObject go2 in moduleList)
            {
                res = res && CompatibilityBetweenModules(go, go2);
            }
        }

        return res;
    }

    /// <summary>
    /// Tests each object in otherList against every module in moduleList and stops evaluating after
    /// the first incompatible pair.
    /// </summary>
    public static bool CompatibilityBetweenModuleLists(List<GameObject> otherList)
    {
        bool res = true;

        foreach (GameObject go in otherList)
        {
            foreach (GameObject go2 in moduleList)
            {
                res = res && CompatibilityBetweenModules(go, go2);
            }
        }

        return res;
    }

    /// <summary>
    /// Tests go against every module in moduleList; an empty list gives true.
    /// </summary>
    public static bool CompatibilityBetweenModuleAndList(GameObject go)
    {
        bool res = true;

        foreach (GameObject go2 in moduleList)
        {
            res = res && CompatibilityBetweenModules(go2, go);
        }

        return res;
    }

    /// <summary>
    /// Moves target to newPos, clamped to the chosen wall, and returns true. It returns false
    /// without moving target when target would stick out past both ends of that wall at once. When
    /// the target is not on wall 1 and TwoWallsUsed is false, it returns true without moving
    /// target.
    /// </summary>
    public static bool OutOfArea(Vector3 newPos, bool isOnWall1)
    {
        // Si c'est un style ou un ouate, on ne le snap pas a l'élément le plus proche
        // Ils seront gardés dans la zone des modules uniquement
        if ((target.GetComponent<_ModuleData>() as IDependantObject) == null)
            newPos = StickToNearest(newPos);

        // width is half of the target's width, so the checks below compare the target's edges with
        // the wall ends.
        float width = target.GetComponent<_ModuleData>().WidthMeter / 2.0f;
        float depth = target.GetComponent<_ModuleData>().DepthMeter / 2.0f;
        float height = target.GetComponent<_ModuleData>().HeightMeter;

        // Wall 1 runs along negative z from 0 to minus its length. With a length of 2750, giving
        // 2.75, a target 0.6 wide at z = -2.6 has an edge at 2.9 and is pulled back to z = -2.45.
        if (isOnWall1)
        {
            if (Mathf.Abs(newPos.z) + width > (wall1[1] / 1000.0f) && Mathf.Abs(newPos.z) - width < 0)
            {
                return false;
            }

            if (Mathf.Abs(newPos.z) + width > (wall1[1] / 1000.0f))
            {
                newPos.z = -((wall1[1] / 1000.0f) - width);
            }
            else if (Mathf.Abs(newPos.z) - width < 0)
            {
                newPos.z = -width;
            }

            target.transform.position = newPos;
            // Objects on wall 1 are turned to yaw -90, which eulerAngles reports in its 0–360
            // range as 270, the value StickToNearest and CompatibilityBetweenModules test for.
            target.transform.eulerAngles = new Vector3(0, -90, 0);
        }
        else
        {
            if (TwoWallsUsed)
            {
                // Wall 2 runs along positive x from 0 to its length, and the same end clamp
                // applies; for example, 5000 gives a span of 5.0.
                if (newPos.x + width > wall2[1] / 1000.0f && (newPos.x - width) < 0)
                {
                    return false;
                }

                if (newPos.x + width > wall2[1] / 1000.0f)
                {
                    newPos.x = (wall2[1] / 1000.0f) - width;
                }
                else if (newPos.x - width < 0)
                {
                    newPos.x = width;
                }

                target.transform.position = newPos;
                target.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }

        // Each successful placement clears a ResizableAccessoire's WellPlaced flag, which
        // ValidateBudget reads.
        if (target.GetComponent<ResizableAccessoire>() != null)
            target.GetComponent<ResizableAccessoire>().WellPlaced = false;

        return true;
    }

    /// <summary>
    /// Returns pos snapped against the nearest other module when it is within seuil of touching it;
    /// otherwise pos is returned unchanged. If there is no other module, pos is returned unchanged.
    /// Parallel modules use Bounds() sizes, while perpendicular ones use WidthMeter and DepthMeter.
    /// </summary>
    public static Vector3 StickToNearest(Vector3 pos)
    {
        float dist = 0.0f;
        GameObject nearest = NearestModule(pos, target, out dist);
        Vector3 ret = pos;

        if (nearest == null)
        {
            return ret;
        }

        Vector3 size = target.GetComponent<_ModuleData>().Bounds();
        Vector3 size2 = nearest.GetComponent<_ModuleData>().Bounds();

        if (target.transform.eulerAngles.y == nearest.transform.eulerAngles.y)
        {
            if (target.transform.eulerAngles.y == 0)
            {
                // dist becomes the gap between facing edges. For example, centres 1.0 apart with
                // widths 0.6 and 0.4 leave 0.5, which is above 0.05, so nothing moves. A gap of
                // 0.03 would snap pos to touch nearest on the side where pos lies.
                dist = dist - size.x / 2 - size2.x / 2;
                if (dist <= StaticDatas.seuil)
                {
                    if (pos.x > nearest.transform.position.x)
                    {
                        ret = new Vector3((nearest.transform.position.x + size.x / 2 + size2.x / 2), ret.y, ret.z);
                    }
                    else
                    {
                        ret = new Vector3(nearest.transform.position.x - size.x / 2 - size2.x / 2, ret.y, ret.z);
                    }
                }
            }
            else
            {
                dist = dist - size.x / 2 - size2.x / 2;
                if (dist <= StaticDatas.seuil)
                {
                    if (ret.z > nearest.transform.position.z)
                    {
                        float newZ = nearest.transform.position.z + size.x / 2 + size2.x / 2;
                        // A snap toward positive z is dropped if it would put the centre past z =
                        // 0, the start of wall 1 in OutOfArea; snapping the other way has no such
                        // check.
                        if (newZ < 0)
                        {
                            ret = new Vector3(ret.x, ret.y, newZ);
                        }
                    }
                    else
                    {
                        ret = new Vector3(ret.x, ret.y, nearest.transform.position.z - size.x / 2 - size2.x / 2);
                    }
                }
            }
        }
        // S'il sont perpendiculaires
        else
        {
            // The target is on wall 1, perpendicular to nearest. If nearest reaches into the
            // corner along x and the target is within its half width plus nearest's depth along z,
            // or up to seuil beyond that, the target is pushed along z to clear nearest. For
            // example, depth 0.6 and width 0.8 give z = -1.0.
            if (target.transform.eulerAngles.y == 270)
            {
                float z1 = Mathf.Abs(nearest.transform.position.x);
                float z2 = (nearest.GetComponent<_ModuleData>().WidthMeter / 2.0f + target.GetComponent<_ModuleData>().DepthMeter);
                float x1 = Mathf.Abs(ret.z);
                float x2 = (target.GetComponent<_ModuleData>().WidthMeter / 2.0f + nearest.GetComponent<_ModuleData>().DepthMeter);

                if ((z1 < z2 && x1 <= x2) || (z1 < z2 && x1 > x2 && x1 - x2 <= StaticDatas.seuil))
                {
                    ret = new Vector3(ret.x, ret.y, -nearest.GetComponent<_ModuleData>().DepthMeter - target.GetComponent<_ModuleData>().WidthMeter / 2.0f);
                }
            }
            else
            {
                float x1 = Mathf.Abs(ret.x);
                float x2 = (target.GetComponent<_ModuleData>().WidthMeter / 2.0f + nearest.GetComponent<_ModuleData>().DepthMeter);
                float z1 = Mathf.Abs(nearest.transform.position.z);
                float z2 = (nearest.GetComponent<_ModuleData>().WidthMeter / 2.0f + target.GetComponent<_ModuleData>().DepthMeter); 

                if ((x1 <= x2 && z1 < z2) || (x1 > x2 && z1 < z2 && x1 - x2 <= StaticDatas.seuil ))
                {
                    ret = new Vector3(nearest.GetComponent<_ModuleData>().DepthMeter + (target.GetComponent<_ModuleData>().WidthMeter / 2.0f), 
                        ret.y,
                        ret.z);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Stores mat as the material AddModule applies to later modules. It recolors each module that
    /// has a ModuleID and is neither an Accessoire nor a ResizableAccessoire, then refreshes the
    /// displayed total.
    /// </summary>
    public static void ChangeAllColors(Material mat)
    {
        baseMaterial = mat;
        foreach (GameObject go in moduleList)
        {     
            if (go.GetComponent<ModuleID>() == null)
            {
                Debug.Log("NULL");
                continue;
            }

            if (go.GetComponent<Accessoire>() != null)
            {
                Debug.Log("Accessoire");
                continue;
            }
            else if (go.GetComponent<ResizableAccessoire>() != null)
            {
                Debug.Log("Resizable");
                continue;
            }
            else
            {
                go.GetComponent<ModuleID>().SetColor(mat);
            }
        }

        TotalCost.SetValue();
    }

    /// <summary>
    /// Matches by ModuleID rather than by reference and handles only the first match. It removes
    /// the module's article by LinkedID, then destroys the module. Does nothing if module has no
    /// ModuleID; every entry in moduleList must have one.
    /// </summary>
    public static void RemoveModule(GameObject module)
    {
        if (module.GetComponent<ModuleID>() == null)
            return;
     
        for (int i = 0; i < moduleList.Count; i++)
        {
            if (moduleList[i].GetComponent<ModuleID>().ID == module.GetComponent<ModuleID>().ID)
            {
                GameObject toBeRemoved = moduleList[i];
                moduleList.RemoveAt(i);
                RemoveArticle(toBeRemoved.GetComponent<_ModuleData>().LinkedID);
                Object.Destroy(toBeRemoved);
                return;
            }
        }
    }

    /// <summary>
    /// Applies baseMaterial only when one is set and the module is not an accessory, then registers
    /// the module, creates its article row and redraws the lines. preview is read, so it must not
    /// be null.
    /// </summary>
    public static void AddModule(GameObject module, Image preview)
    {
        if (baseMaterial != null && module.GetComponent<Accessoire>() == null && module.GetComponent<ResizableAccessoire>() == null)
        {
            module.GetComponent<ModuleID>().SetColor(baseMaterial);
        }

        moduleList.Add(module);
        CreateUi(module, preview.sprite);
        LineDrawer.Instance.UpdateLines();
    }

    /// <summary>
    /// Creates an article row under productsContent with identity local scale, rotation and
    /// position, links it to module and adds it to articleList. The row must exist in the list
    /// before TotalCost.SetValue sums it.
    /// </summary>
    public static void CreateUi(GameObject module, Sprite preview)
    {
        GameObject o = Object.Instantiate(uiPrefab);
        Article art = o.GetComponent<Article>();

        o.transform.SetParent(productsContent.transform);
        o.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        o.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        o.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        art.Module = module;
        if (art != null)
        {
            art.UpdatePreview(preview);
        }

        articleList.Add(o);

        art.UpdateModule();

        TotalCost.SetValue();
    }

    /// <summary>
    /// Variant that also links articleGameObject to the row, does not call UpdateModule, and
    /// returns the new article's ID.
    /// </summary>
    public static int CreateUi(GameObject module, Sprite preview, GameObject articleGameObject)
    {
        GameObject o = Object.Instantiate(uiPrefab);
        Article art = o.GetComponent<Article>();

        o.transform.SetParent(productsContent.transform);
        o.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        o.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        o.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        art.Module = module;
        art._gameObject = articleGameObject;
        if (art != null)
        {
            art.UpdatePreview(preview);
        }

        articleList.Add(o);

        TotalCost.SetValue();

        return art.ID;
    }

    /// <summary>
    /// Removes and destroys the first article whose _previewID equals id, then refreshes the lines
    /// and the total. Returns false and changes nothing when no article matches.
    /// </summary>
    public static bool RemoveArticle(int id)
    {

        for (int i = 0; i < articleList.Count; i++)
        {
            if (articleList[i].GetComponent<Article>()._previewID == id)
            {
                GameObject toBeRemoved = articleList[i];
                articleList.RemoveAt(i);
                Object.Destroy(toBeRemoved);
                LineDrawer.Instance.UpdateLines();
                Debug.Log("Fin du remove il reste : " + articleList.Count.ToString() + " articles");
                TotalCost.SetValue();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Finds the article whose _gameObject is g. If none is found, Find yields null and Remove
    /// leaves the list unchanged. g is destroyed in either case.
    /// </summary>
    public static void RemoveArticle(GameObject g)
    {
        GameObject toBeRemoved = articleList.Find(
            delegate (GameObject a)
            {
                return (a.GetComponent<Article>()._gameObject != null && a.GetComponent<Article>()._gameObject == g);
            }
            );

        articleList.Remove(toBeRemoved);
        Object.Destroy(g);
        Object.Destroy(toBeRemoved);
        LineDrawer.Instance.UpdateLines();
        TotalCost.SetValue();
    }

    /// <summary>
    /// Sums the pre-tax price over articleList rather than moduleList, so only modules that have an
    /// article row are counted.
    /// </summary>
    public static float GetTotalPrice()
    {
        float ret = 0.0f;

        foreach (GameObject go in articleList)
        {
            _ModuleData mod = go.GetComponent<Article>().Module.GetComponent<_ModuleData>();
            // The subtypes are tried in order and the first match wins. PlancheData goes through
            // GetHTPrice, and any other module uses the base HTPrice.
            if (mod as Accessoire)
            {
                ret = ret + mod.GetComponent<Accessoire>().HTPrice;
            } else if (mod as ResizableAccessoire)
            {
                ret = ret + mod.GetComponent<ResizableAccessoire>().HTPrice;
            } else if (mod as ResizableOption)
            {
                ret = ret + mod.GetComponent<ResizableOption>().HTPrice;
            } else if (mod as BarreAccessoire)
            {
                ret = ret + mod.GetComponent<BarreAccessoire>().HTPrice;
            } else if (mod as PlancheData)
            {
                ret = ret + mod.GetComponent<PlancheData>().GetHTPrice();
            }
            else
            {
              
                ret = ret + mod.HTPrice;
            }
        }

        return ret;
    }

    public static int Size()
    {
        return articleList.Count;
    }

    /// <summary>
    /// Returns true when the left mouse button or a touch is active and an EventSystem raycast at
    /// its position hits anything. The mouse is used in preference to a touch. Requires
    /// EventSystem.current.
    /// </summary>
    public static bool IsPointerOverUI()
    {
        PointerEventData pe = new PointerEventData(EventSystem.current);

        if (Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
            return false;
        }

        if (!Input.GetMouseButton(0))
        {
            pe.position = Input.GetTouch(0).position;
        }
        else
        {
            pe.position = Input.mousePosition;
        }

        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pe, hits);
        return (hits.Count > 0);
    }

    public static void InstantiateModuleList()
    {
        indestructible.SetActive(true);
        if (TwoWallsUsed)
        {
            indestructible.transform.position = Vector3.zero;
        }
        else
        {
            // With one wall, the scene is shifted back by half of wall 1; for example, 2750 gives
            // z = -1.375.
            indestructible.transform.position = new Vector3(0.0f, 0.0f, (((StaticDatas.wall1[1] / -2000.0f))));
        }
            
        indestructible.transform.localScale = Vector3.one;

        int index = 0;

        // The true argument includes inactive children, so every _ModuleData under indestructible
        // is re-enabled.
        foreach( _ModuleData data in indestructible.GetComponentsInChildren<_ModuleData>(true))
        {
            data.enabled = true;
        }

        // Each module is detached, activated and given the position, rotation and scale saved at
        // the same index.
        foreach (GameObject go in StaticDatas.moduleList)
        {
            if(go.GetComponent<_ModuleData>() != null)
            {
                go.GetComponent<_ModuleData>().enabled = true;
            }


            // Si il appartient a une autre hiérarchie on le détache
            go.transform.parent = null;

            // On l'active
            go.SetActive(true);

            Debug.Log("Go active");

            // On lui redonne sa position, sa rotation et son échelle enregistrées
            go.transform.position = positionList[index];
            go.transform.rotation = rotationList[index];
            go.transform.localScale = scaleList[index];

            // Only a direct child tagged Options is shown again.
            GameObject options = StaticDatas.FindGameObjectInChildWithTag(go, "Options");
            if(options != null)
            {
                options.SetActive(true);
            }

            Debug.Log("Pos go : " + go.transform.position);

            index++;
        }

    }

    /// <summary>
    /// Builds a new quaternion from the same components; as structs, both values are independent
    /// copies.
    /// </summary>
    public static Quaternion NewQuaternion(Quaternion q)
    {
        return new Quaternion(q.x, q.y, q.z, q.w);

    }

    /// <summary>
    /// Builds a new vector from the same components.
    /// </summary>
    public static Vector3 NewVector3(Vector3 v)
    {
        return new Vector3(v.x, v.y, v.z);
    }

    /// <summary>
    /// Returns true only when every PlancheData, Accessoire and ResizableAccessoire in moduleList
    /// has WellPlaced set. Other module types do not affect the result, and an empty list gives
    /// true.
    /// </summary>
    public static bool ValidateBudget()
    {
        bool ret = true;
       
        foreach(GameObject go in moduleList)
        {
            _ModuleData data = go.GetComponent<_ModuleData>();
            if(data is PlancheData)
            {
                ret = ret && go.GetComponent<PlancheData>().WellPlaced;
            }
            else if (data is Accessoire)
            {
                ret = ret && go.GetComponent<Accessoire>().WellPlaced;
            }
            else if (data is ResizableAccessoire)
            {
                ret = ret && go.GetComponent<ResizableAccessoire>().WellPlaced;
            }
        }
        return ret;
    }

    public static bool StyleoOnWall = false;

    /// <summary>
    /// Flips StyleoOnWall and passes the new value to each StyleoModule in moduleList.
    /// </summary>
    public static void ChangeStyleoMode()
    {
        StyleoOnWall = !StyleoOnWall;
        foreach(GameObject go in StaticDatas.moduleList)
        {
            Debug.Log("Start...");
            if (go.GetComponent<_ModuleData>() as StyleoModule)
            {
                go.GetComponent<StyleoModule>().changeMode(StyleoOnWall);
                Debug.Log("Styleo module found");
            }
        }
    }
}
