/*
 * Checks the plank from Prefabs.Shelf. It takes the gap between its neighbours, refits when one
 * moves, fits only gaps from 200 to 1100 mm, stays no higher than the lower neighbour and snaps to
 * a nearby plank's height. A badly placed plank keeps its last width, turns red and makes the
 * budget invalid. Open registers the plank as the only extra prefab, so it is Icons[2].
 */
using UnityEngine;
using Xunit;

public class ShelfTests
{
    private static PlannerScene Open()
    {
        return Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.Shelf(s)));
    }

    [Fact]
    public void Job8_ShelfTakesTheGapBetweenTwoModulesAndReFitsWhenOneMoves()
    {
        PlannerScene scene = Open();
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        GameObject right = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.0f, 1));

        // Columns at 1.0 and 2.0 m leave 1.3 to 1.7 m: width 0.4, centred at 1.5. The bill is 2 ×
        // 249.90 + 39.90 = 539.70.
        GameObject shelf = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.4f, 1.2f));
        PlancheData data = shelf.GetComponent<PlancheData>();
        Assert.Equal(new Vector3(1.5f, 1.2f, -0.25f), shelf.transform.position);
        Assert.Equal(0.4f, data.WidthMeter, 4);
        Assert.Equal(0.4f, shelf.transform.localScale.x, 4);
        Assert.True(data.WellPlaced);
        Assert.Equal(Color.white, Planner.Tint(shelf));
        Assert.Equal("39.90€", StaticDatas.articleList[2].GetComponent<Article>().Price);
        Assert.Equal("539.70€ HT", scene.Total.text);

        // With the right column at 2.3 m the gap is 1.3 to 2.0 m: width 0.7, centred at 1.65,
        // checked after two frames.
        scene.Move(right, scene.OnWall(2, 2.3f, 1));
        Engine.Frames(2);
        Assert.Equal(new Vector3(1.65f, 1.2f, -0.25f), shelf.transform.position);
        Assert.Equal(0.7f, data.WidthMeter, 4);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShelfFitsOnlyGapsFrom20To110cm()
    {
        PlannerScene scene = Open();
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        // At 2.65 m the gap is 1.3 to 2.35 m, so 1.05 m, inside the range.
        GameObject right = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.65f, 1));
        PlancheData shelf = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.8f, 1.2f)).GetComponent<PlancheData>();
        Assert.Equal(1.05f, shelf.WidthMeter, 4);
        Assert.True(shelf.WellPlaced);

        // At 2.8 m the gap is 1.2 m, over 1.1; at 1.75 m it is 0.15 m, under 0.2. In both cases
        // the plank keeps 1.05 m and turns red.
        foreach (float x in new[] { 2.8f, 1.75f })
        {
            scene.Move(right, scene.OnWall(2, x, 1));
            Assert.False(shelf.WellPlaced);
            Assert.Equal(1.05f, shelf.WidthMeter, 4);
            Assert.Equal(Color.red, Planner.Tint(shelf.gameObject));
            Assert.False(StaticDatas.ValidateBudget());
        }
    }

    [Fact]
    public void ShelfHeightStaysUnderTheLowerNeighbourAndSnapsToANearbyShelf()
    {
        PlannerScene scene = Open();
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 3.0f, 1));

        // Dropped at 2.4 m, the plank is held at 2.0 m, the 2000 mm top of its neighbours.
        GameObject high = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 2.4f));
        Assert.Equal(2.0f, high.transform.position.y, 4);

        GameObject first = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1.2f));
        // The plank at 1.24 m snaps to the 1.2 m plank in the next gap, while the one at 0.9 m
        // keeps its height.
        GameObject near = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 2.5f, 1.24f));
        GameObject far = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 2.5f, 0.9f));
        Assert.Equal(1.2f, first.transform.position.y, 4);
        Assert.Equal(1.2f, near.transform.position.y, 4);
        Assert.Equal(0.9f, far.transform.position.y, 4);
    }

    [Fact]
    public void ShelfLowOverALowModuleIsRedAndColourSwitchesItsPrice()
    {
        PlannerScene scene = Planner.Open(prefabs: s =>
        {
            s.Prefabs.Add(Prefabs.Shelf(s));
            s.Prefabs.Add(s.Part<_ModuleData>("Bas", "COL400", 400, 700, 500).gameObject);
        });
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.2f, 1));
        // The low Bas column, 400 mm wide and 700 mm high, stands at 1.6 m inside the 1.3 to 1.9 m
        // gap. A plank at 0.5 m, below its top, still spans 0.6 m but is red; at 1.0 m, above it,
        // the plank is valid.
        scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 1.6f, 1));

        GameObject shelf = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.6f, 0.5f));
        Assert.Equal(0.6f, shelf.GetComponent<PlancheData>().WidthMeter, 4);
        Assert.False(shelf.GetComponent<PlancheData>().WellPlaced);
        Assert.Equal(Color.red, Planner.Tint(shelf));

        scene.Move(shelf, scene.OnWall(2, 1.6f, 1.0f));
        Assert.True(shelf.GetComponent<PlancheData>().WellPlaced);

        // A colour raises the plank from 39.90 to 49.90; it is the fourth row, after the three
        // columns.
        StaticDatas.ChangeAllColors(new Material((Shader)null) { name = "Chêne" });
        Assert.Equal("49.90€", StaticDatas.articleList[3].GetComponent<Article>().Price);
    }
}
