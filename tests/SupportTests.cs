/*
 * Checks the filler from Prefabs.WithFiller. With the column at 2.0 m it spans 1.4 to 1.7 m. A
 * neighbour at 0.5 m (right side at 0.8 m) leaves it at 300 mm, and one at 1.2 m (right side at
 * 1.5 m) shrinks it to 200 mm. Moving the neighbour back restores 300 mm at -0.45 m.
 */
using UnityEngine;
using Xunit;

public class SupportTests
{
    [Fact]
    public void Job11_AdaptableSupportShrinksToTheGapButNeverGrowsPastItsWidth()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithFiller(s)));
        GameObject module = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 2.0f, 1));
        AdaptableSupport filler = module.GetComponentsInChildren<AdaptableSupport>()[0];
        Transform panel = filler.transform.GetChild(0);
        Assert.Equal(300, filler.Width);

        GameObject neighbour = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 0.5f, 1));
        Assert.Equal(300, filler.Width);

        scene.Move(neighbour, scene.OnWall(2, 1.2f, 1));
        Assert.Equal(200, filler.Width, 2);
        Assert.Equal(-0.3f, filler.transform.localPosition.x, 4);
        Assert.Equal(new Vector3(1.55f, 1, -0.25f), panel.position);

        scene.Move(neighbour, scene.OnWall(2, 0.5f, 1));
        Assert.Equal(300, filler.Width, 2);
        Assert.Equal(-0.45f, filler.transform.localPosition.x, 4);
        Assert.Empty(Engine.Errors);
    }
}
