/*
 * Draws measurement lines with millimetre labels along one or two walls for the modules in
 * StaticDatas.moduleList. Each rebuild destroys the previous line and label objects. It then sorts
 * the modules into spans per wall: furniture, plank columns and cheek positions. drawLines turns
 * each free gap and each span into a LineRenderer and TextMesh pair through drawLine and
 * CreateLine. A rebuild starts when any of the four toggles changes, when Update sees one of the
 * polled flags, or through the static entry points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class LineDrawer : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to wake. Later instances destroy their own GameObject, so
    /// UpdateInstance always reaches the first one.
    /// </summary>
    public static LineDrawer Instance { get; private set; }

    /// <summary>
    /// Indexed by (int)LineType in CreateLine, so it needs at least four entries in the enum's
    /// order: Wall, Furniture, Cheek, Plank.
    /// </summary>
    public List<Material> mat;
    public enum LineType
    {
        Wall,
        Furniture,
        Cheek,
        Plank
    }
    /// <summary>
    /// Label colors, indexed by (int)LineType in the same order as the enum.
    /// </summary>
    private List<Color> colors = new List<Color>
    {
        Color.black,
        Color.red,
        Color.green,
        Color.cyan
    };
    private List<float> height = new List<float>
    {
        0.15f,
        -0.02f,
        0.04f,
        0.00f
    };

    /// <summary>
    /// Occupied spans on each wall, sorted by ascending Min in FillLists. Wall 1 runs along z and
    /// wall 2 along x.
    /// </summary>
    private List<Intervalle> _modulesWall1;
    private List<Intervalle> _modulesWall2;
    private List<GameObject> _lineList = new List<GameObject>();
    /// <summary>
    /// One entry per plank column: the column's z (wall 1) or x (wall 2), and the vertical spans of
    /// the planks in it, sorted by Min.
    /// </summary>
    private List<System.Tuple<float, List<Intervalle>>> _dependantWall1;
    private List<System.Tuple<float, List<Intervalle>>> _dependantWall2;
    public Toggle _empty;
    public Toggle _furniture;
    public Toggle _Cheek;
    public Toggle _plank;

    /// <summary>
    /// Cheek positions found by defineJoue. Index 0 is the farthest cheek on wall 1. Index 1 is the
    /// nearest cheek on wall 1 when only one wall is used, or the farthest cheek along wall 2
    /// otherwise.
    /// </summary>
    public Vector3[] _joueDatas = new Vector3[2];
    /// <summary>
    /// Marks whether each _joueDatas slot was set. drawLines reads these flags only in single-wall
    /// mode.
    /// </summary>
    public bool[] _joueBool = new bool[2];
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    private void Start()
    {
        // Keeps the drawer, and the lines it owns, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // Changing any visibility toggle rebuilds all lines, because CreateLine reads the toggles
        // only while it creates objects.
        _empty.onValueChanged.AddListener(
            delegate
            {
                UpdateLines();
            });
        _furniture.onValueChanged.AddListener(
            delegate
            {
                UpdateLines();
            });
        _Cheek.onValueChanged.AddListener(
            delegate
            {
                UpdateLines();
            });
        _plank.onValueChanged.AddListener(
            delegate
            {
                UpdateLines();
            });
    }

    // Update is called once per frame
    void Update()
    {
        // Resized and Enabled are cleared after a rebuild. occupied is not cleared here, so while
        // it stays true the lines are rebuilt every frame. With no modules the flags stay set
        // until modules appear.
        if (JoueData.Enabled || PlancheData.Resized || StaticDatas.occupied)
        {
            if (StaticDatas.moduleList.Count > 0)
            {
                UpdateLines();
                PlancheData.Resized = false;
                JoueData.Enabled = false;
                return;
            }
        }

        if (StaticDatas.moduleList.Count == 0)
        {
            DestroyAllLines();
        }
    }

    public static void UpdateInstance()
    {
        Instance.UpdateLines();
    }

    /// <summary>
    /// Order matters: the old objects go first, then the lists are rebuilt, and only then are the
    /// lines drawn from them.
    /// </summary>
    public void UpdateLines()
    {
        DestroyAllLines();
        FillLists();
        drawLines();
    }

    void FillLists()
    {
        // Initialize each list and fill them
        List<Intervalle> list1TMP = new List<Intervalle>();
        List<Intervalle> list2TMP = new List<Intervalle>();
        _modulesWall1 = new List<Intervalle>();
        _modulesWall2 = new List<Intervalle>();
        _dependantWall1 = new List<System.Tuple<float, List<Intervalle>>>();
        _dependantWall2 = new List<System.Tuple<float, List<Intervalle>>>();

        // Clears the cheek results from the previous rebuild before defineJoue compares new
        // positions against them.
        _joueDatas[0] = Vector3.zero;
        _joueDatas[1] = Vector3.zero;
        _joueBool[0] = false;
        _joueBool[1] = false;
        if (!StaticDatas.TwoWallsUsed)
        {
            // In single-wall mode slot 1 keeps the smallest |z|. Starting it at float.MaxValue
            // lets the first candidate always replace it.
            _joueDatas[1] = Vector3.one * float.MaxValue;
        }
        foreach (var module in StaticDatas.moduleList)
        {
            float z = module.transform.position.z;
            float x = module.transform.position.x;
            float width = module.GetComponent<_ModuleData>().WidthMeter;
            // A module rotated to exactly 270 degrees about y belongs to wall 1. Any other angle
            // counts as wall 2.
            bool wall1 = module.transform.eulerAngles.y == 270;

            JoueData[] joueDataObj = module.GetComponentsInChildren<JoueData>();
            foreach (var joue in joueDataObj)
            {
                defineJoue(joue, module, wall1);
            }
            var script = module.GetComponent<_ModuleData>();
            // Plank modules go into column buckets and not into the wall spans. Any other
            // dependant type is skipped entirely.
            if (script is IDependantObject)
            {
                if (script is PlancheData)
                {
                    if (wall1)
                    {
                        bool isPresent = false;
                        foreach (var item in _dependantWall1)
                        {
                            // Columns are matched by exact float equality of the module's z.
                            // Planks whose positions differ even slightly start a new column.
                            if (item.Item1 == module.transform.position.z)
                            {
                                // Each plank covers its centre y plus and minus half its height.
                                item.Item2.Add(new Intervalle(script.transform.position.y + script.HeightMeter / 2, script.transform.position.y - script.HeightMeter / 2));
                                isPresent = true;
                            }
                        }
                        if (!isPresent)
                        {
                            List<Intervalle> tmpInterList = new List<Intervalle>();
                            tmpInterList.Add(new Intervalle(script.transform.position.y + script.HeightMeter / 2, script.transform.position.y - script.HeightMeter / 2));
                            _dependantWall1.Add(new System.Tuple<float, List<Intervalle>>(module.transform.position.z, tmpInterList));
                        }
                    }
                    else
                    {
                        bool isPresent = false;
                        foreach (var item in _dependantWall2)
                        {
                            if (item.Item1 == module.transform.position.x)
                            {
                                item.Item2.Add(new Intervalle(script.transform.position.y + script.HeightMeter / 2, script.transform.position.y - script.HeightMeter / 2));
                                isPresent = true;
                            }
                        }
                        if (!isPresent)
                        {
                            List<Intervalle> tmpInterList2 = new List<Intervalle>();
                            tmpInterList2.Add(new Intervalle(script.transform.position.y + script.HeightMeter / 2, script.transform.position.y - script.HeightMeter / 2));
                            _dependantWall2.Add(new System.Tuple<float, List<Intervalle>>(module.transform.position.x, tmpInterList2));
                        }
                    }

                }
            }
            else if (module.transform.eulerAngles.y == 270)
            {
                list1TMP.Add(new Intervalle(z + width / 2, z - width / 2));

                // A module whose inner edge lies within 0.505 of the corner also blocks its own
                // depth on the other wall. For example, z = -0.8 and width 0.6 give 0.8 - 0.3 =
                // 0.5, so the span (0, depth) is added to wall 2.
                if (Mathf.Abs(z) - width / 2 < 0.505)
                {
                    list2TMP.Add(new Intervalle(0, module.GetComponent<_ModuleData>().DepthMeter));
                }
            }
            else
            {
                list2TMP.Add(new Intervalle(x + width / 2, x - width / 2));
                if (Mathf.Abs(x) - width / 2 < 0.505)
                {
                    // Wall 1 runs along negative z, so the corner span here uses the negated
                    // depth.
                    list1TMP.Add(new Intervalle(0, -module.GetComponent<_ModuleData>().DepthMeter));
                }
            }
        }
        // Selection sort by Min: the smallest remaining span is moved over each pass. With equal
        // Min values, the earlier entry wins.
        while (list1TMP.Count > 0)
        {
            // we take the first module of list1TMP
            int tmp = 0;
            float min = float.MaxValue;
            for (int i = 0; i < list1TMP.Count; i++)
            {
                if (min > list1TMP[i].Min)
                {
                    tmp = i;
                    min = list1TMP[i].Min;
                }
            }
            _modulesWall1.Add(list1TMP[tmp]);
            list1TMP.RemoveAt(tmp);
        }
        while (list2TMP.Count > 0)
        {
            int tmp = 0;
            float min = float.MaxValue;
            for (int i = 0; i < list2TMP.Count; i++)
            {
                if (min > list2TMP[i].Min)
                {
                    tmp = i;
                    min = list2TMP[i].Min;
                }
            }
            _modulesWall2.Add(list2TMP[tmp]);
            list2TMP.RemoveAt(tmp);
        }

        OrderDependantList(_dependantWall1);
        OrderDependantList(_dependantWall2);
    }

    public void DestroyAllLines()
    {
        foreach (var item in _lineList)
        {
            Destroy(item);
        }
        _lineList = new List<GameObject>();
    }

    public void drawLines()
    {
        // The wall 1 length in wall1[1] is in millimetres, and dividing by 1000 gives metres. Wall
        // 1 occupies z from minus that length up to 0.
        Intervalle wholeInter = new Intervalle(-StaticDatas.wall1[1] / 1000f, 0);

        // Walks the sorted spans with a running start. The gap from the start to the span's Min is
        // a Wall line, the span itself is a Furniture line, and the start then moves to the span's
        // Max. Pieces of 1 cm or less are skipped. Overlapping spans can pull the start backwards.
        foreach (var item in _modulesWall1)
        {
            Intervalle inter = new Intervalle(wholeInter.Min, item.Min);
            if (inter.Size > 0.01)
            {
                drawLine(inter, true, LineType.Wall);
            }
            if (item.Size > 0.01)
            {
                drawLine(item, true, LineType.Furniture);
            }
            wholeInter.Min = item.Max;
        }

        // Whatever remains after the last span, up to the wall end, is drawn as a final free gap.
        if (wholeInter.Size > 0.01)
        {
            drawLine(wholeInter, true, LineType.Wall);
        }

        wholeInter = new Intervalle(StaticDatas.wall2[1] / 1000f, 0);

        foreach (var item in _modulesWall2)
        {
            Intervalle inter = new Intervalle(wholeInter.Min, item.Min);
            if (inter.Size > 0.01)
            {
                drawLine(inter, false, LineType.Wall);
            }
            wholeInter.Min = item.Max;
            if (item.Size > 0.01)
            {
                drawLine(item, false, LineType.Furniture);
            }
        }

        if (wholeInter.Size > 0.01)
        {
            drawLine(wholeInter, false, LineType.Wall);
        }

        // For each plank column, draws the vertical gaps starting from the wall1[0] value in
        // metres, at the column's z. Gaps must exceed 2 cm, and no line is drawn past the last
        // plank.
        foreach (var tuple in _dependantWall1)
        {
            wholeInter = new Intervalle(StaticDatas.wall1[0] / 1000f, 0);

            foreach (var item in tuple.Item2)
            {
                Intervalle inter = new Intervalle(wholeInter.Min, item.Min);

                if (inter.Size > 0.02)
                {
                    drawLine(inter, true, LineType.Plank, tuple.Item1);
                }
                wholeInter.Min = item.Max;
            }
        }

        foreach (var tuple in _dependantWall2)
        {
            wholeInter = new Intervalle(StaticDatas.wall2[0] / 1000f, 0);

            foreach (var item in tuple.Item2)
            {
                Intervalle inter = new Intervalle(wholeInter.Min, item.Min);

                if (inter.Size > 0.02)
                {
                    drawLine(inter, false, LineType.Plank, tuple.Item1);
                }
                wholeInter.Min = item.Max;
            }
        }


        // With two walls, each wall gets a cheek line from the corner to its farthest cheek. A
        // value of 0 means no cheek was recorded.
        if (StaticDatas.TwoWallsUsed)
        {
            if (_joueDatas[0].z != 0)
            {
                drawLine(new Intervalle(0, _joueDatas[0].z), true, LineType.Cheek);

            }
            if (_joueDatas[1].x != 0)
            {
                drawLine(new Intervalle(0, _joueDatas[1].x), false, LineType.Cheek);

            }
        }
        else
        {
            // With one wall, the line spans the nearest cheek to the farthest cheek, and only when
            // both were found.
            if (_joueBool[0] && _joueBool[1])
            {
                Intervalle inter = new Intervalle(_joueDatas[1].z, _joueDatas[0].z);
                if (inter.Size > 0.01)
                {
                    drawLine(inter, true, LineType.Cheek);

                }
            }
        }
    }

    /// <summary>
    /// Turns an interval into world endpoints. Wall-1 lines sit at x = 0.01 and run along z. Wall-2
    /// lines sit at z = -0.01 and run along x. Plank lines run vertically at the column position
    /// abs. With wall 2 in single-wall mode the endpoints stay at zero, and CreateLine discards
    /// them.
    /// </summary>
    public void drawLine(Intervalle inter, bool wall1, LineType color, float abs = 0)
    {
        Vector3 start = Vector3.zero;
        Vector3 end = Vector3.zero;

        // wall1[0] and wall2[0] are read in millimetres. Wall and furniture lines are placed at
        // the larger of the two, and cheek lines at the smaller.
        float longerWall = StaticDatas.wall2[0] > StaticDatas.wall1[0] ? StaticDatas.wall2[0] / 1000f : StaticDatas.wall1[0] / 1000f;
        float smallerWall = StaticDatas.wall2[0] < StaticDatas.wall1[0] ? StaticDatas.wall2[0] / 1000f : StaticDatas.wall1[0] / 1000f;

        switch (color)
        {
            case LineType.Wall:

                if (wall1)
                {
                    start = new Vector3(0.01f, longerWall, inter.Min);
                    end = new Vector3(0.01f, longerWall, inter.Max);
                }
                else if (StaticDatas.TwoWallsUsed)
                {
                    start = new Vector3(inter.Min, longerWall, -0.01f);
                    end = new Vector3(inter.Max, longerWall, -0.01f);
                }

                break;
            case LineType.Furniture:
                if (wall1)
                {
                    start = new Vector3(0.01f, longerWall, inter.Min);
                    end = new Vector3(0.01f, longerWall, inter.Max);
                }
                else if (StaticDatas.TwoWallsUsed)
                {
                    start = new Vector3(inter.Min, longerWall, -0.01f);
                    end = new Vector3(inter.Max, longerWall, -0.01f);
                }
                break;
            case LineType.Cheek:
                // Cheek lines are capped at a height of 2.55.
                if (smallerWall > 2.55)
                {
                    smallerWall = 2.55f;
                }
                if (wall1)
                {
                    start = new Vector3(0.01f, smallerWall, inter.Min);
                    end = new Vector3(0.01f, smallerWall, inter.Max);
                }
                else if (StaticDatas.TwoWallsUsed)
                {
                    start = new Vector3(inter.Min, smallerWall, -0.01f);
                    end = new Vector3(inter.Max, smallerWall, -0.01f);
                }
                break;
            case LineType.Plank:
                if (wall1)
                {
                    start = new Vector3(0.01f, inter.Min, abs);
                    end = new Vector3(0.01f, inter.Max, abs);
                }
                else if (StaticDatas.TwoWallsUsed)
                {
                    start = new Vector3(abs, inter.Min, -0.01f);
                    end = new Vector3(abs, inter.Max, -0.01f);
                }

                break;
            default:
                break;
        }

        CreateLine(start, end, inter, wall1, color);
    }

    void DrawHorizontalLine(Intervalle inter, bool wall1, LineType color)
    {

    }

    private void CreateLine(Vector3 start, Vector3 end, Intervalle inter, bool wall1, LineType type)
    {
        // Nothing is created for wall 2 unless two walls are in use, and nothing is created for a
        // type whose toggle is off.
        if (!wall1 && !StaticDatas.TwoWallsUsed)
        {
            return;
        }
        switch (type)
        {
            case LineType.Wall:
                if (!_empty.isOn)
                {
                    return;
                }
                break;
            case LineType.Furniture:
                if (!_furniture.isOn)
                {
                    return;
                }
                break;
            case LineType.Cheek:
                if (!_Cheek.isOn)
                {
                    return;
                }
                break;
            case LineType.Plank:
                if (!_plank.isOn)
                {
                    return;
                }
                break;
        }


        TextMesh tm_inter = new GameObject().AddComponent<TextMesh>();
        tm_inter.fontSize = 100;
        // The label text is the truncated length in millimetres. A size of 1.2345 gives "1234mm".
        tm_inter.text = Mathf.Floor(inter.Size * 1000f).ToString() + "mm";
        tm_inter.color = colors[(int)type];
        // The label grows slightly with length. A 2 m interval gives (0.06 + 0.02) / 8 = 0.01 per
        // axis.
        tm_inter.transform.localScale = new Vector3(0.06f, 0.06f, 0.06f) + new Vector3(0.01f, 0.01f, 0.01f) * inter.Size;
        tm_inter.transform.localScale /= 8;
        if (wall1)
        {
            // Turns wall-1 labels to read along the z axis.
            tm_inter.transform.eulerAngles = new Vector3(0, -90, 0);
        }

        // A cheek line reaches the taller wall's height only when both walls are equal and no
        // higher than 2.55. In that case it is lowered by one label height.
        if (LineType.Cheek == type)
        {
            float biggerWall = StaticDatas.wall2[0] > StaticDatas.wall1[0] ? StaticDatas.wall2[0] / 1000f : StaticDatas.wall1[0] / 1000f;
            if (start.y == biggerWall)
            {
                start.y -= tm_inter.GetComponent<MeshRenderer>().bounds.extents.y * 2;
                end.y -= tm_inter.GetComponent<MeshRenderer>().bounds.extents.y * 2;
            }
        }

        GameObject myLine = new GameObject();
        myLine.transform.position = start;
        myLine.AddComponent<LineRenderer>();
        LineRenderer lr = myLine.GetComponent<LineRenderer>();
        lr.material = mat[(int)type];
        lr.SetWidth(0.02f, 0.02f);
        // The line uses start and end as they are at this point. The later changes to start only
        // move the label.
        lr.SetPosition(0, start);
        lr.SetPosition(1, end);

        // Furniture labels are raised by one label height. Plank labels are moved to the vertical
        // middle of their gap.
        if (LineType.Furniture == type)
        {
            start.y += tm_inter.GetComponent<MeshRenderer>().bounds.extents.y * 2;
        }
        else if (type == LineType.Plank)
        {
            start.y = (inter.Min + inter.Max) / 2;
        }

        if (type == LineType.Furniture || type == LineType.Wall)
        {
            if (wall1)
            {
                // Centres the label along the line by offsetting from the midpoint by half the
                // label's extent.
                start.z = (start.z + end.z) / 2 - tm_inter.GetComponent<MeshRenderer>().bounds.extents.z;
            }
            else
            {
                start.x = (start.x + end.x) / 2 - tm_inter.GetComponent<MeshRenderer>().bounds.extents.x;
            }
        }
        else if (type == LineType.Cheek && !StaticDatas.TwoWallsUsed)
        {
            if (wall1)
            {
                start.z = (start.z + end.z) / 2 - tm_inter.GetComponent<MeshRenderer>().bounds.extents.z;
            }
        }

        // Both the line and its label are recorded so that DestroyAllLines removes them together.
        _lineList.Add(myLine);
        tm_inter.transform.position = start;
        _lineList.Add(tm_inter.gameObject);
    }

    /// <summary>
    /// Sorts each column's plank spans by ascending Min in place, using a selection sort into a
    /// temporary list and then copying back. With equal Min values, the later entry is taken first.
    /// </summary>
    private void OrderDependantList(List<System.Tuple<float, List<Intervalle>>> tupleList)
    {
        foreach (var tuple in tupleList)
        {
            List<Intervalle> tmpList = new List<Intervalle>();
            while (tuple.Item2.Count != 0)
            {
                int tmpI = -1;
                float min = float.MaxValue;
                for (int i = 0; i < tuple.Item2.Count; i++)
                {
                    tmpI = min < tuple.Item2[i].Min ? tmpI : i;
                    min = min < tuple.Item2[i].Min ? min : tuple.Item2[i].Min;
                }

                if (tmpI != -1)
                {
                    tmpList.Add(tuple.Item2[tmpI]);

                    tuple.Item2.RemoveAt(tmpI);
                }

            }

            foreach (var item in tmpList)
            {
                tuple.Item2.Add(item);
            }
        }
    }

    /// <summary>
    /// The redraw runs on the coroutine's first step, and the coroutine then yields for one frame.
    /// </summary>
    public static IEnumerator WaitForUpdate()
    {
        UpdateInstance();
        yield return null;
    }

    /// <summary>
    /// Keeps only the extreme cheek positions across all modules, so the result does not depend on
    /// module order. Cheeks tagged "Angle" are never treated as wall-1 cheeks.
    /// </summary>
    public void defineJoue(JoueData joue, GameObject go, bool wall1)
    {
        if (joue != null)
        {
            Vector3 pos = joue.Position;


            if (wall1 && joue.tag != "Angle")
            {
                if (!StaticDatas.TwoWallsUsed)
                {
                    // In single-wall mode the wall's midpoint, wall1[1] / 2000 in metres, splits
                    // far cheeks from near ones. Far cheeks keep the largest |z| in slot 0. Near
                    // cheeks keep the smallest |z| in slot 1.
                    if (Mathf.Abs(pos.z) > StaticDatas.wall1[1] / 2000f && joue.tag != "Angle")
                    {
                        if (Mathf.Abs(pos.z) > Mathf.Abs(_joueDatas[0].z))
                        {
                            _joueDatas[0] = pos;
                            _joueBool[0] = true;
                        }
                    }
                    else if (joue.tag != "Angle" && Mathf.Abs(pos.z) < Mathf.Abs(_joueDatas[1].z))
                    {
                        _joueDatas[1] = pos;
                        _joueBool[1] = true;

                    }

                }
                else
                {
                    if (joue.tag != "Angle" && Mathf.Abs(pos.z) > Mathf.Abs(_joueDatas[0].z))
                    {
                        _joueDatas[0] = pos;
                    }
                }
            }
            else
            {
                // Angle cheeks, and wall-2 cheeks when two walls are used, keep the largest x in
                // slot 1. Only the Angle branch sets _joueBool[1].
                if (joue.tag == "Angle" && pos.x > _joueDatas[1].x)
                {
                    _joueDatas[1] = pos;
                    _joueBool[1] = true;
                }
                else if (StaticDatas.TwoWallsUsed && joue.tag != "Angle" && pos.x > _joueDatas[1].x)
                {
                    _joueDatas[1] = pos;

                }
            }
        }

    }
}
