// Test helper: the module prefabs of the jobs beyond the example's two plain modules, built as the
// scene's prefabs would hold them.
using UnityEngine;

/// <summary>
/// Each builder makes its parts through scene.Part and adds children and fields inside
/// Engine.Prefab lambdas. Tests add the results to scene.Prefabs in the callback that Planner.Open
/// invokes before the menu loads, so the first one added appears as Icons[2] and the second as
/// Icons[3], after the example's two plain modules.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Adds an option named name under module and registers it in the module's ModuleID. Each call
    /// appends the data to _optionsList and scene.Preview to _optionsPreview, so the two lists keep
    /// the same length and matching indexes.
    /// </summary>
    public static T Option<T>(PlannerScene scene, GameObject module, string name, float width, float height, float price) where T : _ModuleData, new()
    {
        return Engine.Prefab(() =>
        {
            GameObject option = PlannerScene.Child(module, name);
            // The option's renderer sits on its Body child, in scene.White.
            PlannerScene.Child(option, "Body").AddComponent<MeshRenderer>().material = scene.White;
            T data = option.AddComponent<T>();
            data._name = name;
            data._width = width;
            data._height = height;
            data._depth = 500;
            data._price = price;
            // The colour price is always the plain price plus 10: the drawer's 59.90 gives 69.90,
            // and the cheek's 35 gives 45.
            data._colorPrice = price + 10;
            data._color = scene.White;
            data.heightOffset = 0.3f;
            ModuleID id = module.GetComponent<ModuleID>();
            id._optionsList.Add(data);
            id._optionsPreview.Add(scene.Preview);
            return data;
        });
    }

    /// <summary>A 600 mm column with a drawer (59.90) and a top unit 2400 mm high (120.00).</summary>
    public static GameObject WithOptions(PlannerScene scene, ModuleID.OptionMode mode = ModuleID.OptionMode.Multiple)
    {
        // Option reads the module's ModuleID, so the module has to be made first.
        GameObject module = scene.Part<_ModuleData>("Colonne options", "COL600", 600, 2000, 500).gameObject;
        // The mode passed in governs how ticked options affect each other; OnlyOne is expected to
        // untick the others.
        module.GetComponent<ModuleID>().mode = mode;
        Option<_ModuleData>(scene, module, "Tiroir", 600, 200, 59.90f);
        Option<_ModuleData>(scene, module, "Surmeuble", 600, 2400, 120);
        return module;
    }

    /// <summary>A column whose hanging-rail option takes out its removable shelf support.</summary>
    public static GameObject WithRail(PlannerScene scene)
    {
        GameObject module = scene.Part<_ModuleData>("Colonne penderie", "COL600", 600, 2000, 500).gameObject;
        // The rail is 560 mm wide, the same as the removable shelf support added below.
        Option<OptionPenderie>(scene, module, "Penderie", 560, 30, 25);
        // The "Removable" tag marks the support that Job14 expects the rail option to switch off
        // while it is ticked.
        Engine.Prefab(() => Support(module, "Tablette", new Vector3(0, 0.3f, 0), 560, 20, false, false).tag = "Removable");
        return module;
    }

    public static GameObject Styleo(PlannerScene scene)
    {
        StyleoModule module = scene.Part<StyleoModule>("Styleo", "COL600", 600, 2000, 500);
        Engine.Prefab(() =>
        {
            // Job14 expects _complete to be active by default and _half to be active in
            // wall-mounted mode.
            module._complete = PlannerScene.Child(module.gameObject, "Complete");
            module._half = PlannerScene.Child(module.gameObject, "Half");
            return module;
        });
        return module.gameObject;
    }

    public static GameObject Shelf(PlannerScene scene)
    {
        // A plank 600 mm wide, 20 mm high and 500 mm deep; the planner fits its width to the gap
        // it is dropped into.
        return scene.Part<PlancheData>("Planche", "PLA", 600, 20, 500).gameObject;
    }

    public static Support Support(GameObject module, string name, Vector3 position, float width, float height, bool vertical, bool right)
    {
        // Each support is a new child of module at the given local position. Width, height and
        // depth are in millimetres while positions are in metres, e.g. 20 mm panels at ±0.39 m.
        Support support = PlannerScene.Child(module, name).AddComponent<Support>();
        support.transform.localPosition = position;
        support._width = width;
        support._height = height;
        support._depth = 500;
        support._vertical = vertical;
        support._right = right;
        return support;
    }

    /// <summary>An 800 mm column: side panels facing in, and a fixed shelf 1.6 m up (on the floor).</summary>
    public static GameObject WithSupports(PlannerScene scene)
    {
        GameObject module = scene.Part<_ModuleData>("Colonne 800", "COL800", 800, 2000, 500).gameObject;
        Engine.Prefab(() =>
        {
            // Panel centres at ±0.39 m with 20 mm width put the inner faces at ±0.38 m. That
            // leaves a 760 mm gap, which the 760 mm shelf fills and which ResizableTests expects
            // the sliding shelf to take.
            Support(module, "Montant gauche", new Vector3(-0.39f, 0, 0), 20, 2000, true, true);
            Support(module, "Montant droit", new Vector3(0.39f, 0, 0), 20, 2000, true, false);
            return Support(module, "Tablette", new Vector3(0, 0.6f, 0), 760, 20, false, false);
        });
        return module;
    }

    public static T Accessory<T>(PlannerScene scene, string name, float width, float height, bool vertical) where T : Accessoire, new()
    {
        // Accessories use name as their reference as well, with a fixed 450 mm depth, a price of
        // 15 and "Accessoire" as Part's extra argument.
        T accessory = scene.Part<T>(name, name, width, height, 450, "Accessoire");
        accessory._vertical = vertical;
        accessory._price = 15;
        return accessory;
    }

    /// <summary>A sliding shelf in three size ranges: 200-400 mm, 401-800 mm and 801-1200 mm.</summary>
    public static GameObject Resizable(PlannerScene scene)
    {
        ResizableAccessoire accessory = scene.Part<ResizableAccessoire>("Etagère coulissante", "RA", 400, 300, 450, "Accessoire");
        // The arrays are matched by index. A 300 mm gap falls in the first range and gives RA-S at
        // 30, and a 700 mm gap gives RA-M at 45. A 1600 mm gap fits no range.
        accessory._mins = new float[] { 200, 401, 801 };
        accessory._maxs = new float[] { 400, 800, 1200 };
        accessory._prices = new float[] { 30, 45, 60 };
        accessory._refs = new[] { "RA-S", "RA-M", "RA-L" };
        return accessory.gameObject;
    }

    /// <summary>A 600 mm column with a 300 mm filler on its left side, carrying a panel.</summary>
    public static GameObject WithFiller(PlannerScene scene)
    {
        GameObject module = scene.Part<_ModuleData>("Colonne fileur", "COL600", 600, 2000, 500).gameObject;
        Engine.Prefab(() =>
        {
            AdaptableSupport filler = PlannerScene.Child(module, "Fileur").AddComponent<AdaptableSupport>();
            // At -0.45 m the 300 mm filler spans -0.6 to -0.3 m, flush against the left side of
            // the 600 mm column.
            filler.transform.localPosition = new Vector3(-0.45f, 0, 0);
            filler._width = 300;
            filler._height = 2000;
            filler._depth = 500;
            return PlannerScene.Child(filler.gameObject, "Panneau");
        });
        return module;
    }

    /// <summary>A cheek option 2800 mm high, with a left and a right panel.</summary>
    public static JoueData Cheek(PlannerScene scene, GameObject module, bool right = true)
    {
        // The cheek option is 19 mm wide and 2800 mm high, priced 35.
        JoueData cheek = Option<JoueData>(scene, module, "Joue", 19, 2800, 35);
        Engine.Prefab(() =>
        {
            cheek._joueG = PlannerScene.Child(cheek.gameObject, "Joue gauche");
            // At ±0.31 m the panels sit just outside the 600 mm column's sides at ±0.30 m.
            cheek._joueG.transform.localPosition = new Vector3(-0.31f, 0, 0);
            // With right false only the left panel is made and _joueD is left unset, as in
            // Extension.
            if (right)
            {
                cheek._joueD = PlannerScene.Child(cheek.gameObject, "Joue droite");
                cheek._joueD.transform.localPosition = new Vector3(0.31f, 0, 0);
            }
            return cheek;
        });
        return cheek;
    }

    public static GameObject WithCheek(PlannerScene scene)
    {
        GameObject module = scene.Part<_ModuleData>("Colonne joue", "COL600", 600, 2000, 500).gameObject;
        Cheek(scene, module);
        return module;
    }

    /// <summary>An extension whose arm reaches 0.88 m to its left, with a cheek and two side supports.</summary>
    public static GameObject Extension(PlannerScene scene)
    {
        ExtensionData extension = scene.Part<ExtensionData>("Extension", "EXT", 600, 2000, 500);
        // The cheek is registered as one of the extension's own options and also kept in
        // _joueData.
        extension._joueData = Cheek(scene, extension.gameObject, false);
        Engine.Prefab(() =>
        {
            // The limit child marks the arm's reach, 0.88 m to the left of the extension's centre.
            extension._limitObject = PlannerScene.Child(extension.gameObject, "Limite");
            extension._limitObject.transform.localPosition = new Vector3(-0.88f, 0, 0);
            // Supports at ±0.29 m with 20 mm width leave a 560 mm gap between their inner faces.
            Support(extension.gameObject, "Montant gauche", new Vector3(-0.29f, 0, 0), 20, 2000, true, true);
            return Support(extension.gameObject, "Montant droit", new Vector3(0.29f, 0, 0), 20, 2000, true, false);
        });
        return extension.gameObject;
    }
}
