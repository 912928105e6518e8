// The host's part, played on the stand-in engine: the planner's scenes and prefabs as Unity would
// hold them, with their inspector values set in code (scenes are not written as files here), and
// the user's pointer. Tests build the planner through this class too.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every pointer helper writes to Events, so LoadMenu must run before them. LoadPlanner only adds
/// objects, so the menu's event system and panels stay in the scene.
/// </summary>
public class PlannerScene
{
    /// <summary>
    /// _ModuleData.HTPrice reads this name: it gives catalogue prices only while the base material
    /// is null or named White. The same material colours every part and is the camera's base
    /// material.
    /// </summary>
    public readonly Material White = new Material((Shader)null) { name = "White" };
    public readonly Sprite Preview = new Sprite();
    /// <summary>
    /// Order matters: LoadPlanner makes Icons in this order, so Icons[0] places the 600 column and
    /// Icons[1] the 400 one.
    /// </summary>
    public readonly List<GameObject> Prefabs = new List<GameObject>();

    public EventSystem Events;
    public PanController OneWall, TwoWalls;
    public GameObject Room, Bars;
    public Collider Wall1, Wall2;
    public CameraController Camera;
    public LineDrawer Lines;
    public Toggle[] LineToggles;
    public Text Total;
    public OptionsController Options;
    public ScrollRect Menu;
    public readonly List<ModuleController> Icons = new List<ModuleController>();

    public PlannerScene()
    {
        // Dimensions are in millimetres, so this column is 0.6 × 2 × 0.5 m through WidthMeter,
        // HeightMeter and DepthMeter.
        Prefabs.Add(Part<_ModuleData>("Colonne 600", "COL600", 600, 2000, 500).gameObject);
        Prefabs.Add(Part<_ModuleData>("Colonne 400", "COL400", 400, 2000, 500).gameObject);
    }

    /// <summary>
    /// A module prefab: its data, its ModuleID and collider, and one body with a renderer.
    /// </summary>
    public T Part<T>(string name, string reference, float width, float height, float depth, string layer = "Module") where T : _ModuleData, new()
    {
        // Engine.Prefab keeps the part out of the scene: its scripts get no messages and scene
        // searches miss it until a copy is instantiated.
        return Engine.Prefab(() =>
        {
            GameObject root = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
            T data = root.AddComponent<T>();
            data._name = name;
            data._ref = reference;
            data._width = width;
            data._height = height;
            data._depth = depth;
            data._color = White;
            root.AddComponent<ModuleID>();
            root.AddComponent<BoxCollider>();
            // Colorize finds this renderer through GetComponentsInChildren, so recolouring a
            // module reaches its body.
            Child(root, "Body").AddComponent<MeshRenderer>().material = White;
            return data;
        });
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static T Widget<T>(GameObject parent, string name) where T : Component, new()
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// The start menu: the event system and the two wall-count panels; its first frame runs.
    /// </summary>
    public void LoadMenu()
    {
        // Engine.Load holds back Awake and OnEnable until the lambda ends, so _backGround,
        // _otherPan and _nbOfWalls are already set when the panels wake.
        Engine.Load(() =>
        {
            Events = new GameObject("EventSystem").AddComponent<EventSystem>();
            OneWall = new GameObject("1 wall").AddComponent<PanController>();
            TwoWalls = new GameObject("2 walls").AddComponent<PanController>();
            foreach (PanController pan in new[] { OneWall, TwoWalls })
            {
                pan._backGround = pan.gameObject.AddComponent<Image>();
                pan._backGround.color = new Color(0.2f, 0.6f, 0.9f);
                // Each panel points to the other and carries the wall count it stands for, 1 or 2.
                pan._otherPan = pan == OneWall ? TwoWalls : OneWall;
                pan._nbOfWalls = pan == OneWall ? 1 : 2;
            }
        });
        Engine.Frame();
    }

    /// <summary>
    /// The planner: room, bars, camera, lines, total, prices, options panel and the menu, with one
    /// icon per module prefab; its first frame runs.
    /// </summary>
    public void LoadPlanner()
    {
        // As in LoadMenu, every field wired below is set before any of these objects wakes; the
        // closing Frame runs their Start.
        Engine.Load(() =>
        {
            Room = new GameObject("Room");
            Resizer resizer = Room.AddComponent<Resizer>();
            // The walls are children of Room, tagged 1wall and 2walls and put on the Wall layer;
            // OnWall builds its hits on their colliders.
            Wall1 = Wall("Wall 1", "1wall");
            Wall2 = Wall("Wall 2", "2walls");
            resizer._target = Child(Room, "Representation");

            Bars = new GameObject("Bars");
            Bars.AddComponent<Indestructible>();
            Bars.AddComponent<ArObject>();

            new GameObject("InputManager").AddComponent<InputManager>();
            new GameObject("PriceManager").AddComponent<PriceManager>();
            Total = new GameObject("Total").AddComponent<Text>();
            Total.gameObject.AddComponent<TotalCost>();

            Lines = new GameObject("LineDrawer").AddComponent<LineDrawer>();
            LineToggles = new Toggle[4];
            Lines.mat = new List<Material>();
            // One toggle and one material per LineDrawer.LineType value 0 to 3, all on and named
            // after the enum; the fields below take them in that same order.
            for (int i = 0; i < 4; i++)
            {
                LineToggles[i] = Widget<Toggle>(Lines.gameObject, "Toggle " + (LineDrawer.LineType)i);
                LineToggles[i].isOn = true;
                Lines.mat.Add(new Material((Shader)null) { name = "Line " + (LineDrawer.LineType)i });
            }
            Lines._empty = LineToggles[0];
            Lines._furniture = LineToggles[1];
            Lines._Cheek = LineToggles[2];
            Lines._plank = LineToggles[3];

            Options = new GameObject("Options").AddComponent<OptionsController>();
            Options._content = Child(Options.gameObject, "Content").transform;
            Options._itemPrefab = Engine.Prefab(() =>
            {
                MultipleOptionItem item = new GameObject("Option").AddComponent<MultipleOptionItem>();
                item._toggle = Widget<Toggle>(item.gameObject, "Toggle");
                item._name = Widget<Text>(item.gameObject, "Name");
                item._preview = Widget<Image>(item.gameObject, "Preview");
                return item;
            });
            // The panel starts inactive, and Load only wakes active objects, so its
            // OptionsController gets no Awake until something activates it.
            Options.gameObject.SetActive(false);

            GameObject products = new GameObject("Products");
            GameObject pivot = new GameObject("Camera pivot");
            GameObject lookAt = new GameObject("Look at");
            lookAt.transform.position = new Vector3(1.5f, 1, -1.5f);
            // Main Camera is a child of the pivot, 6 m back along the pivot's local z, so turning
            // the pivot swings the camera around it.
            GameObject cameraObject = Child(pivot, "Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.localPosition = new Vector3(0, 0, -6);
            cameraObject.AddComponent<Camera>();
            Camera = cameraObject.AddComponent<CameraController>();
            Camera._lookAt = lookAt;
            Camera._uiPrefab = ArticlePrefab();
            Camera._productsContent = products;
            Camera._optionsPanel = Options;
            Camera._baseMaterial = White;
            // lerpRate is a non-public instance field of CameraController, reached through
            // reflection; if it is renamed, GetField gives null and SetValue throws.
            typeof(CameraController).GetField("lerpRate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Camera, 0.1f);

            Menu = new GameObject("Menu").AddComponent<ScrollRect>();
            Menu.content = Child(Menu.gameObject, "Content").transform;
            foreach (GameObject prefab in Prefabs)
                Icons.Add(Icon(prefab));
        });
        Engine.Frame();
    }

    private Collider Wall(string name, string tag)
    {
        GameObject wall = Child(Room, name);
        wall.tag = tag;
        wall.layer = LayerMask.NameToLayer("Wall");
        return wall.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// The article row is a prefab, so Article.Awake does not run for it and it takes no row
    /// number; only its copies count.
    /// </summary>
    private GameObject ArticlePrefab()
    {
        return Engine.Prefab(() =>
        {
            Article article = new GameObject("Article").AddComponent<Article>();
            article._name = Widget<Text>(article.gameObject, "Name");
            article._dimensions = Widget<Text>(article.gameObject, "Dimensions");
            article._price = Widget<Text>(article.gameObject, "Price");
            article._preview = Widget<Image>(article.gameObject, "Preview");
            return article.gameObject;
        });
    }

    private ModuleController Icon(GameObject prefab)
    {
        // Icons are made inside LoadPlanner's build, under the menu's content, so unlike the
        // prefabs they are scene objects and wake with it.
        GameObject icon = Child(Menu.content.gameObject, "Icon " + prefab.name);
        icon.AddComponent<Image>();
        ModuleController controller = icon.AddComponent<ModuleController>();
        controller._background = Widget<Image>(icon, "Background");
        controller._preview = Widget<Image>(icon, "Preview");
        controller._preview.sprite = Preview;
        controller._name = Widget<Text>(icon, "Name");
        controller._dimensions = Widget<Text>(icon, "Dimensions");
        controller._module3DModel = prefab.transform;
        return controller;
    }

    /// <summary>
    /// A point on a wall: metres from the corner along the wall, and height.
    /// </summary>
    public RaycastHit OnWall(int wall, float along, float height)
    {
        // Wall 1 lies on x = 0 and runs towards negative z; wall 2 lies on z = 0 and runs along x.
        // OnWall(2, 1.0f, 1) gives the point (1, 1, 0) and OnWall(1, 0.5f, 1) gives (0, 1, -0.5).
        if (wall == 1)
            return new RaycastHit(Wall1, new Vector3(0, height, -along), Vector3.right, 5);
        return new RaycastHit(Wall2, new Vector3(along, height, 0), new Vector3(0, 0, -1), 5);
    }

    /// <summary>
    /// The point of the wall behind an object.
    /// </summary>
    public RaycastHit Behind(GameObject obj)
    {
        Vector3 p = obj.transform.position;
        // Only an object turned to exactly 270° about y counts as on wall 1; any other angle means
        // wall 2. An object at (0, 1, -0.8) turned 270° maps to OnWall(1, 0.8, 1), back at (0, 1,
        // -0.8).
        return obj.transform.eulerAngles.y == 270 ? OnWall(1, -p.z, p.y) : OnWall(2, p.x, p.y);
    }

    public void PointAtUI(GameObject ui)
    {
        // Hits are cleared so that only the UI element is under the pointer.
        Physics.Hits.Clear();
        Events.uiUnderPointer = ui;
    }

    public void PointAt(params RaycastHit[] hits)
    {
        Events.uiUnderPointer = null;
        // Replaces any earlier hits and UI, keeping the order given; Move passes the grabbed
        // object first, then its wall.
        Physics.Hits.Clear();
        Physics.Hits.AddRange(hits);
    }

    public void Click(IPointerClickHandler target)
    {
        // Calls the handler directly, with no frame run and no pointer position.
        target.OnPointerClick(new PointerEventData(Events));
    }

    /// <summary>
    /// Presses a menu icon, holds it for the given time, drags it to the wall point and releases;
    /// gives the module made, or null when none stays.
    /// </summary>
    public GameObject AddFromMenu(ModuleController icon, RaycastHit to, float hold = 0.25f)
    {
        PointerEventData e = new PointerEventData(Events);
        PointAtUI(icon.gameObject);
        Input.SetMouseButton(0, true);
        icon.OnPointerDown(e);
        // The hold becomes whole frames at 60 per second, truncated: 0.25 s gives 15 frames, and
        // anything under 1/60 s gives none.
        Engine.Frames((int)(hold * 60));
        icon.OnBeginDrag(e);
        PointAt(to);
        e.delta = new Vector2(0, 40);
        icon.OnDrag(e);
        // The module is read right after the first drag, before the release and its frames run.
        GameObject module = StaticDatas.target;
        Engine.Frames(3);
        // The button is released before OnEndDrag and OnPointerUp. The two last frames let Updates
        // see the release and carry out any Destroy asked for.
        Input.SetMouseButton(0, false);
        icon.OnEndDrag(e);
        icon.OnPointerUp(e);
        Engine.Frames(2);
        return module;
    }

    /// <summary>
    /// Clicks a placed object, drags it to the wall point for the given frames and releases.
    /// </summary>
    public void Move(GameObject obj, RaycastHit to, int frames = 3)
    {
        Collider grabbed = obj.GetComponent<Collider>();
        // The first hit is the object's own collider and the second is the wall point behind it,
        // so pressing grabs the object where it already sits; one frame later the pointer moves to
        // the target.
        PointAt(new RaycastHit(grabbed, obj.transform.position, Vector3.up, 4), Behind(obj));
        Input.SetMouseButton(0, true);
        Engine.Frame();
        PointAt(to);
        Engine.Frames(frames);
        Input.SetMouseButton(0, false);
        Engine.Frames(2);
    }
}
