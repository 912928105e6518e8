/*
 * Checks prices, colours and options through the planner's static state. Each test opens a fresh
 * scene and places modules from the menu icons. It then calls StaticDatas or ModuleID methods or
 * sets the option panel's toggles and counts, and reads back the article rows and the total text.
 * Prices come from the example's Colonne 600 at 249.90 and Colonne 400 at 199.90, plus the option
 * prices set in Prefabs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PriceAndOptionTests
{
    /// <summary>
    /// Rows joins each article's name and price text in StaticDatas.articleList order, so one
    /// assert compares the whole bill, line by line.
    /// </summary>
    private static string[] Rows()
    {
        return StaticDatas.articleList.Select(r => r.GetComponent<Article>()._name.text + " " + r.GetComponent<Article>().Price).ToArray();
    }

    [Fact]
    public void Job6_ColourReachesModulesAndSwitchesToColourPrices()
    {
        PlannerScene scene = Planner.Open();
        Material oak = new Material((Shader)null) { name = "Chêne", color = new Color(0.6f, 0.4f, 0.2f) };
        GameObject first = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));

        // The second module is placed after the colour change, so the checks cover both a module
        // already placed and one added later.
        StaticDatas.ChangeAllColors(oak);
        GameObject second = scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 2.0f, 1));

        foreach (GameObject module in new[] { first, second })
        {
            Assert.Same(oak, module.GetComponent<_ModuleData>().Color);
            Assert.Equal(oak.color, Planner.Tint(module));
        }
        // Coloured prices: 289.90 + 229.90 = 519.80.
        Assert.Equal(new[] { "Colonne 600 289.90€", "Colonne 400 229.90€" }, Rows());
        Assert.Equal("519.80€ HT", scene.Total.text);

        // Switching to scene.White brings back the plain prices: 249.90 + 199.90 = 449.80.
        StaticDatas.ChangeAllColors(scene.White);
        Assert.Equal(new[] { "Colonne 600 249.90€", "Colonne 400 199.90€" }, Rows());
        Assert.Equal("449.80€ HT", scene.Total.text);
        // The oak material itself keeps its colour after the switch away from it.
        Assert.Equal(new Color(0.6f, 0.4f, 0.2f), oak.color);
    }

    [Fact]
    public void PartsTaggedKeepColorKeepTheirOwnColourThroughColourChangeAndSelection()
    {
        Color blue = new Color(0.2f, 0.3f, 0.9f);
        PlannerScene scene = Planner.Open(prefabs: s =>
        {
            GameObject module = s.Part<_ModuleData>("Colonne miroir", "COL600", 600, 2000, 500).gameObject;
            Engine.Prefab(() =>
            {
                GameObject mirror = PlannerScene.Child(module, "Miroir");
                // The KeepColor tag marks the renderer that the colour change and the later Move
                // are expected to leave blue.
                mirror.tag = "KeepColor";
                mirror.AddComponent<MeshRenderer>().material = new Material((Shader)null) { name = "Verre", color = blue };
                return mirror;
            });
            // Added as the only extra prefab, so its icon is Icons[2].
            s.Prefabs.Add(module);
        });
        GameObject placed = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1));
        StaticDatas.ChangeAllColors(new Material((Shader)null) { name = "Chêne" });
        scene.Move(placed, scene.OnWall(2, 1.5f, 1));

        Assert.Equal(blue, placed.GetComponentsInChildren<Renderer>().Single(r => r.tag == "KeepColor").material.color);
    }

    [Fact]
    public void Job7_OptionsAreTickedShownPricedAndCounted()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithOptions(s)));
        GameObject module = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1));
        ModuleID id = module.GetComponent<ModuleID>();
        _ModuleData drawer = id._optionsList[0];
        // Options start inactive on a placed module.
        Assert.False(drawer.gameObject.activeSelf);

        // ChangeState opens the options panel for this module; the item found for the drawer
        // starts unticked.
        id.ChangeState();
        Assert.True(scene.Options.gameObject.activeSelf);
        MultipleOptionItem item = scene.Options.GetMultipleOptionItem(drawer);
        Assert.Equal("Tiroir", item._name.text);
        Assert.False(item._toggle.isOn);

        item._toggle.isOn = true;
        Assert.True(drawer.gameObject.activeSelf);
        Assert.Equal(new[] { "Colonne options 249.90€", "Tiroir 59.90€" }, Rows());
        Assert.Equal("309.80€ HT", scene.Total.text);
        // 249.90 + 59.90 = 309.80, both in the total text and from ModuleID.GetTotalPrice,
        // compared to three decimals.
        Assert.Equal(309.80f, id.GetTotalPrice(), 3);

        // A count of 3 is expected to mean the drawer plus two copies: drawer.count is 2, three
        // Tiroir transforms exist and the bill has four rows. The total is 249.90 + 3 × 59.90 =
        // 429.60.
        item.Count = 3;
        Engine.Frame();
        Assert.Equal(2, drawer.count);
        Assert.Equal(3, module.GetComponentsInChildren<Transform>().Count(t => t.name == "Tiroir"));
        Assert.Equal(4, StaticDatas.articleList.Count);
        Assert.Equal("429.60€ HT", scene.Total.text);

        // Unticking hides the drawer, sets drawer.count back to 0 and item.Count back to 1, and
        // drops every drawer row.
        item._toggle.isOn = false;
        Engine.Frame();
        Assert.False(drawer.gameObject.activeSelf);
        Assert.Equal(0, drawer.count);
        Assert.Equal(1, item.Count);
        Assert.Equal(new[] { "Colonne options 249.90€" }, Rows());
        Assert.Equal("249.90€ HT", scene.Total.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OptionsCountInTheModulesTotalHeightAndWidth()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithOptions(s)));
        ModuleID id = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1)).GetComponent<ModuleID>();
        // The Surmeuble is widened to 700 mm while still unticked; an inactive option leaves the
        // height at the module's 2000.
        id._optionsList[1]._width = 700;
        Assert.Equal(2000, id.GetTotalHeight(false));

        id.ChangeState();
        scene.Options.GetMultipleOptionItem(id._optionsList[1])._toggle.isOn = true;

        // Once the Surmeuble is ticked, the flag true gives 2.4 (metres) where false gave 2000
        // (millimetres). The 700 mm option outweighs the 600 mm column in width, and the price is
        // 249.90 + 120 = 369.90.
        Assert.Equal(2.4f, id.GetTotalHeight(true));
        Assert.Equal(700, id.GetTotalWidth(false));
        Assert.Equal(369.90f, id.GetTotalPrice(), 3);
    }

    [Fact]
    public void OnlyOneModeUnticksTheOtherOptions()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithOptions(s, ModuleID.OptionMode.OnlyOne)));
        ModuleID id = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1)).GetComponent<ModuleID>();
        id.ChangeState();

        // In OnlyOne mode, ticking the Surmeuble unticks the drawer: the drawer is hidden, its
        // toggle reads off, and only the Surmeuble row is left beside the module.
        scene.Options.GetMultipleOptionItem(id._optionsList[0])._toggle.isOn = true;
        scene.Options.GetMultipleOptionItem(id._optionsList[1])._toggle.isOn = true;

        Assert.False(id._optionsList[0].gameObject.activeSelf);
        Assert.False(id._optionsList[0]._toggle.isOn);
        Assert.True(id._optionsList[1].gameObject.activeSelf);
        Assert.Equal(new[] { "Colonne options 249.90€", "Surmeuble 120.00€" }, Rows());
    }

    [Fact]
    public void DeletingAModuleRemovesItsOptionRowsAndCopies()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithOptions(s)));
        // A plain Colonne 600 stays placed, so the bill after the deletion still has a row.
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 3.0f, 1));
        GameObject module = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1));
        ModuleID id = module.GetComponent<ModuleID>();
        id.ChangeState();
        MultipleOptionItem item = scene.Options.GetMultipleOptionItem(id._optionsList[0]);
        item._toggle.isOn = true;
        item.Count = 2;

        // The removed module carries a ticked drawer counted twice. After a frame the module is
        // destroyed, which the Unity-overloaded == null detects, and every one of its option rows
        // is gone.
        StaticDatas.RemoveModule(module);
        Engine.Frame();

        Assert.True(module == null);
        Assert.Equal(new[] { "Colonne 600 249.90€" }, Rows());
        Assert.Equal("249.90€ HT", scene.Total.text);
    }

    [Fact]
    public void Job14_WallMountedModeSwitchesStyleoModulesAndTheRailOptionTakesOutItsSupports()
    {
        PlannerScene scene = Planner.Open(prefabs: s => { s.Prefabs.Add(Prefabs.Styleo(s)); s.Prefabs.Add(Prefabs.WithRail(s)); });
        StyleoModule first = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1)).GetComponent<StyleoModule>();
        Assert.True(first._complete.activeSelf);

        // ChangeStyleoMode toggles. The first call switches both the module already placed and the
        // next one placed to _half, and the second call switches both back to _complete.
        StaticDatas.ChangeStyleoMode();
        StyleoModule second = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 2.0f, 1)).GetComponent<StyleoModule>();
        Assert.True(first._half.activeSelf && second._half.activeSelf);
        Assert.False(first._complete.activeSelf || second._complete.activeSelf);
        StaticDatas.ChangeStyleoMode();
        Assert.True(first._complete.activeSelf && second._complete.activeSelf);

        ModuleID rail = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 3.5f, 1)).GetComponent<ModuleID>();
        // Only the support tagged Removable is expected to go off when the rail is ticked, and to
        // come back on when it is unticked.
        Support shelf = rail.GetComponentsInChildren<Support>().Single(s => s.tag == "Removable");
        rail.ChangeState();
        scene.Options.GetMultipleOptionItem(rail._optionsList[0])._toggle.isOn = true;
        Assert.False(shelf.enabled);
        scene.Options.GetMultipleOptionItem(rail._optionsList[0])._toggle.isOn = false;
        Assert.True(shelf.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job17_BudgetIsValidOnlyWithEveryShelfWellPlaced()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.Shelf(s)));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.0f, 1));
        // Two plain modules with no shelf give a valid budget.
        Assert.True(StaticDatas.ValidateBudget());

        // At 3.5 m the shelf lies beyond the second module's right side at 2.3 m, with no module
        // on its right, and the budget turns invalid. Moving it to 1.5 m, between the modules,
        // makes the budget valid again.
        GameObject shelf = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 3.5f, 1.2f));
        Engine.Frame();
        Assert.False(StaticDatas.ValidateBudget());

        scene.Move(shelf, scene.OnWall(2, 1.5f, 1.2f));
        Assert.True(StaticDatas.ValidateBudget());
    }
}
