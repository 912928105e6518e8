/*
 * Checks the sliding shelf from Prefabs.Resizable as it is dropped into gaps: between two modules,
 * between a column's side panels, where a module pair and a panel pair overlap, and on wall 1 past
 * a low module. The asserts cover its position, its width through scale, the reference and price
 * picked by gap size, and WellPlaced, which turns false when no range fits.
 */
using UnityEngine;
using Xunit;

public class ResizableTests
{
    [Fact]
    public void Job10_ResizableAccessoryFitsTheGapWithItsRangesPriceAndReference()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.Resizable(s)));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        GameObject right = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.9f, 1));

        // Columns 600 mm wide at 1.0 and 1.9 m leave 1.3 to 1.6 m: a 300 mm gap centred at 1.45,
        // inside 200-400. That gives RA-S at 30.00 and a total of 2 × 249.90 + 30 = 529.80.
        ResizableAccessoire accessory = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.4f, 1.2f)).GetComponent<ResizableAccessoire>();

        Assert.True(accessory.WellPlaced);
        Assert.Equal(new Vector3(1.45f, 1.2f, -0.2525f), accessory.transform.position);
        Assert.Equal(0.3f, accessory.transform.localScale.x, 4);
        Assert.Equal("RA-S", accessory.Ref);
        Article row = StaticDatas.articleList[2].GetComponent<Article>();
        Assert.Equal("30.00€", row.Price);
        Assert.Equal("529.80€ HT", scene.Total.text);

        // With the right column at 2.3 m the gap is 1.3 to 2.0 m: 700 mm, centred at 1.65, which
        // gives RA-M at 45.00. The same row object shows the new price.
        scene.Move(right, scene.OnWall(2, 2.3f, 1));
        Engine.Frame();
        Assert.Equal("RA-M", accessory.Ref);
        Assert.Equal(1.65f, accessory.transform.position.x, 4);
        Assert.Equal("45.00€", row.Price);

        // At 3.2 m the gap is 1.3 to 2.9 m, 1600 mm, above the last range's 1200 mm. The shelf is
        // therefore badly placed and the budget invalid.
        scene.Move(right, scene.OnWall(2, 3.2f, 1));
        Engine.Frame();
        Assert.False(accessory.WellPlaced);
        Assert.False(StaticDatas.ValidateBudget());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ResizableAccessoryFitsBetweenTheSidePanelsOfAColumn()
    {
        PlannerScene scene = Planner.Open(prefabs: s => { s.Prefabs.Add(Prefabs.WithSupports(s)); s.Prefabs.Add(Prefabs.Resizable(s)); });
        GameObject column = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1));

        // The 800 mm column's panel faces at 1.5 ± 0.38 m give a 760 mm gap centred on the column,
        // in the RA-M range. The accessory ends up under the column, so its world scale is read
        // through lossyScale.
        ResizableAccessoire accessory = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.45f, 0.8f)).GetComponent<ResizableAccessoire>();

        Assert.True(accessory.WellPlaced);
        Assert.Equal(1.5f, accessory.transform.position.x, 4);
        Assert.Equal(0.76f, accessory.transform.lossyScale.x, 3);
        Assert.Equal("RA-M", accessory.Ref);
        Assert.Same(column.transform, accessory.transform.root);
    }

    /// <summary>A 600 mm column whose arm carries two side panels beyond its right side, 0.45 and 1.45 m from its centre.</summary>
    private static GameObject WithArm(PlannerScene scene)
    {
        GameObject module = scene.Part<_ModuleData>("Colonne bras", "COL600", 600, 2000, 500).gameObject;
        Engine.Prefab(() =>
        {
            // With the column at 1.0 m these panels stand at 1.45 and 2.45 m, framing 980 mm
            // between their inner faces.
            Prefabs.Support(module, "Montant bras", new Vector3(0.45f, 0, 0), 20, 2000, true, true);
            return Prefabs.Support(module, "Montant bout", new Vector3(1.45f, 0, 0), 20, 2000, true, false);
        });
        return module;
    }

    [Fact]
    public void ResizableAccessoryFramedByAModulePairAndAPanelPairTakesTheNarrowerGap()
    {
        PlannerScene scene = Planner.Open(prefabs: s => { s.Prefabs.Add(WithArm(s)); s.Prefabs.Add(Prefabs.Resizable(s)); });
        scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1));
        // The Colonne 400 at 2.2 m has its left side at 2.0 m, so the module pair frames 1.3 to
        // 2.0 m: 700 mm, centred at 1.65. That gap is narrower than the panel pair's, and the
        // accessory takes it.
        scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 2.2f, 1));

        ResizableAccessoire accessory = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.65f, 1.2f)).GetComponent<ResizableAccessoire>();

        Assert.Equal("RA-M", accessory.Ref);
        Assert.Equal(1.65f, accessory.transform.position.x, 4);
        Assert.True(accessory.WellPlaced);
    }

    [Fact]
    public void ResizableAccessoryLooksPastLowModulesAndAQuickDragOntoWall1CentresItInTheGap()
    {
        // The Bas column is 600 mm high, below the 1.2 m drop height, and is expected not to count
        // as a neighbour.
        PlannerScene scene = Planner.Open(prefabs: s => { s.Prefabs.Add(s.Part<_ModuleData>("Bas", "COL400", 400, 600, 500).gameObject); s.Prefabs.Add(Prefabs.Resizable(s)); });
        scene.AddFromMenu(scene.Icons[2], scene.OnWall(1, 3.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(1, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(1, 1.9f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.9f, 1));
        ResizableAccessoire accessory = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.4f, 1.2f)).GetComponent<ResizableAccessoire>();

        // The accessory, first dropped on wall 2, moves to 1.4 m on wall 1, between the columns at
        // 1.0 and 1.9 m there. On wall 1 the distance along the wall shows as -z, so the gap
        // centre 1.45 becomes z = -1.45.
        scene.Move(accessory.gameObject, scene.OnWall(1, 1.4f, 1.2f), 1);

        Assert.True(accessory.WellPlaced);
        Assert.Equal(new Vector3(0.2525f, 1.2f, -1.45f), accessory.transform.position);
    }
}
