/*
 * Drives menu drops and moves in a planner scene to check how accessories attach to supports:
 * which support they snap to, what position and mirroring they take, how bars size themselves, and
 * how placement feeds the budget, the article list and the colours. Each test opens its scene
 * through Open and adds a column or shelves before any accessory, so that every accessory has
 * something to land on.
 */
using UnityEngine;
using Xunit;

public class AccessoryTests
{
    /// <summary>
    /// Registers five prefabs after the default menu entries. The tests reach them in this order as
    /// Icons[2] to Icons[6]: the supported column, Panier, Porte-pantalons, Barre and the shelf.
    /// </summary>
    private static PlannerScene Open()
    {
        return Planner.Open(prefabs: s =>
        {
            s.Prefabs.Add(Prefabs.WithSupports(s));
            s.Prefabs.Add(Prefabs.Accessory<Accessoire>(s, "Panier", 500, 150, false).gameObject);
            s.Prefabs.Add(Prefabs.Accessory<Accessoire>(s, "Porte-pantalons", 450, 400, true).gameObject);
            s.Prefabs.Add(Prefabs.Accessory<BarreAccessoire>(s, "Barre", 400, 30, false).gameObject);
            s.Prefabs.Add(Prefabs.Shelf(s));
        });
    }

    [Fact]
    public void Job9_AccessoriesSnapOntoTheNearestFittingSupport()
    {
        PlannerScene scene = Open();
        GameObject column = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1));

        Accessoire basket = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.55f, 1.45f)).GetComponent<Accessoire>();
        Assert.Equal("Tablette", basket.transform.parent.name);
        Assert.Equal(new Vector3(1.5f, 1.515f, -0.475f), basket.transform.position);
        Assert.True(basket.WellPlaced);

        // The Porte-pantalons takes the upright on the pointer's side of the column at 1.5. At 1.2
        // it goes to Montant gauche at x 1.335, and at 1.8 it goes to Montant droit at 1.665, each
        // 0.165 from the centre. The right one is mirrored through a negative x scale.
        Accessoire rack = scene.AddFromMenu(scene.Icons[4], scene.OnWall(2, 1.2f, 0.5f)).GetComponent<Accessoire>();
        Assert.Equal("Montant gauche", rack.transform.parent.name);
        Assert.Equal(new Vector3(1.335f, 0.5f, -0.5f), rack.transform.position);
        Assert.True(rack.WellPlaced);

        Accessoire other = scene.AddFromMenu(scene.Icons[4], scene.OnWall(2, 1.8f, 1.1f)).GetComponent<Accessoire>();
        Assert.Equal("Montant droit", other.transform.parent.name);
        Assert.Equal(new Vector3(1.665f, 1.1f, -0.5f), other.transform.position);
        Assert.Equal(new Vector3(-1, 1, 1), other.transform.localScale);
        Assert.True(StaticDatas.ValidateBudget());
        Assert.Equal(4, StaticDatas.articleList.Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AccessoryDroppedOnAClashGoesBackToItsLastGoodSpot()
    {
        PlannerScene scene = Open();
        scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1));
        scene.AddFromMenu(scene.Icons[4], scene.OnWall(2, 1.2f, 0.5f));
        // The second rack sits at 1.1 on the left upright. Moving it to 0.6 brings it within 0.1
        // of the first rack at 0.5, which clashes, so it returns to 1.1 instead of staying where
        // it was dropped.
        Accessoire rack = scene.AddFromMenu(scene.Icons[4], scene.OnWall(2, 1.2f, 1.1f)).GetComponent<Accessoire>();

        scene.Move(rack.gameObject, scene.OnWall(2, 1.2f, 0.6f));

        Assert.Equal(new Vector3(1.335f, 1.1f, -0.5f), rack.transform.position);
        Assert.True(rack.WellPlaced);
    }

    [Fact]
    public void BarTakesItsSupportsWidthLess2cmWithin40To100cm()
    {
        PlannerScene scene = Open();
        scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1));

        // The bar's width becomes 740, which shows as _fitSize and as a world x scale of 0.74. The
        // test name gives this as its support's width less 2 cm, kept within 40 to 100 cm.
        BarreAccessoire bar = scene.AddFromMenu(scene.Icons[5], scene.OnWall(2, 1.52f, 1.45f)).GetComponent<BarreAccessoire>();

        Assert.True(bar.WellPlaced);
        Assert.Equal(0.74f, bar.transform.lossyScale.x, 4);
        Assert.Equal(740, bar._fitSize);
    }

    [Fact]
    public void AccessoryRefusesASupportOnTheSideItDoesNotFaceOrShallowerThanItself()
    {
        PlannerScene scene = Open();
        GameObject column = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1));

        Accessoire rack = scene.AddFromMenu(scene.Icons[4], scene.OnWall(2, 1.07f, 0.5f)).GetComponent<Accessoire>();

        Assert.Null(rack.transform.parent);
        Assert.False(rack.WellPlaced);
        Assert.Equal(Color.red, Planner.Tint(rack.gameObject));
        Assert.False(StaticDatas.ValidateBudget());

        // Support [2]'s _depth is cut to 300, below the 500 the Panier prefab was built with.
        // After that, the same drop that reached Tablette in Job9 leaves the basket without a
        // parent.
        column.GetComponentsInChildren<Support>()[2]._depth = 300;
        Accessoire basket = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.55f, 1.45f)).GetComponent<Accessoire>();
        Assert.Null(basket.transform.parent);
    }

    [Fact]
    public void AccessoryMovedToAnotherShelfLeavesTheFirstOne()
    {
        PlannerScene scene = Open();
        GameObject left = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.2f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 3.4f, 1));
        GameObject first = scene.AddFromMenu(scene.Icons[6], scene.OnWall(2, 1.6f, 1.2f));
        GameObject second = scene.AddFromMenu(scene.Icons[6], scene.OnWall(2, 2.8f, 1.2f));
        Accessoire basket = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.6f, 1.1f)).GetComponent<Accessoire>();

        scene.Move(basket.gameObject, scene.OnWall(2, 2.8f, 1.1f));
        Assert.Same(second.transform, basket.transform.parent);
        // Moving the left column to 1.15 puts its right edge at 1.45, while the middle column's
        // left edge stays at 1.9. The first shelf, which no longer holds the basket, therefore
        // scales to the 0.45 gap.
        scene.Move(left, scene.OnWall(2, 1.15f, 1));
        Assert.Equal(0.45f, first.transform.localScale.x, 4);
    }

    [Fact]
    public void BarUnderAShelfWiderThan102cmFallsToItsMinimumWidth()
    {
        PlannerScene scene = Open();
        // Columns at 1.0 and 2.65 leave 1.05 m between their edges at 1.3 and 2.35, which is over
        // 1.02. The bar therefore falls to its 0.4 minimum and is centred at 1.825, the middle of
        // that gap.
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.65f, 1));
        scene.AddFromMenu(scene.Icons[6], scene.OnWall(2, 1.8f, 1.2f));

        BarreAccessoire bar = scene.AddFromMenu(scene.Icons[5], scene.OnWall(2, 1.8f, 1.1f)).GetComponent<BarreAccessoire>();

        Assert.True(bar.WellPlaced);
        Assert.Equal(0.4f, bar.transform.lossyScale.x, 4);
        Assert.Equal(new Vector3(1.825f, 1.175f, -0.25f), bar.transform.position);
    }

    [Fact]
    public void ColourChangeLeavesAccessoriesTheirOwnColour()
    {
        PlannerScene scene = Open();
        GameObject column = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1));
        Accessoire basket = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.55f, 1.45f)).GetComponent<Accessoire>();
        Material oak = new Material((Shader)null) { name = "Chêne" };

        StaticDatas.ChangeAllColors(oak);

        Assert.Same(oak, column.GetComponent<_ModuleData>().Color);
        Assert.Same(scene.White, basket.Color);
    }
}
