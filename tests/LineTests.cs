/*
 * Checks that dimension lines appear as coloured TextMesh labels, and that each colour group is
 * switched by exactly one toggle.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LineTests
{
    /// <summary>
    /// Collects the text of every TextMesh in the scene that has the given colour, in the order
    /// FindObjectsOfType returns them.
    /// </summary>
    private static string[] Labels(Color color)
    {
        return Object.FindObjectsOfType<TextMesh>().Where(t => t.color == color).Select(t => t.text).ToArray();
    }

    [Fact]
    public void Job13_LinesLabelFreeWallFurnitureCheekAndShelfGapsWhileTheirToggleIsOn()
    {
        PlannerScene scene = Planner.Open(prefabs: s => { s.Prefabs.Add(Prefabs.Shelf(s)); s.Prefabs.Add(Prefabs.WithCheek(s)); });
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.0f, 1));
        scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.5f, 1.2f));
        GameObject withCheek = scene.AddFromMenu(scene.Icons[3], scene.OnWall(2, 3.5f, 1));
        withCheek.GetComponent<ModuleID>().ChangeState();
        scene.Options.GetMultipleOptionItem(withCheek.GetComponent<ModuleID>()._optionsList[0])._toggle.isOn = true;
        // One frame lets the lines be rebuilt after the cheek toggle, before any labels are read.
        Engine.Frame();

        Assert.Equal(new[] { "2750mm", "700mm", "400mm", "919mm", "1181mm" }, Labels(Color.black));
        Assert.Equal(3, Labels(Color.red).Length);
        Assert.All(Labels(Color.red), label => Assert.Matches("^(599|600)mm$", label));
        Assert.Equal(new[] { "3209mm" }, Labels(Color.green));
        Assert.Equal(new[] { "1190mm" }, Labels(Color.cyan));
        // The ten line renderers match the ten labels: five black, three red, one green and one
        // cyan.
        Assert.Equal(10, Object.FindObjectsOfType<LineRenderer>().Length);

        Color[] colours = { Color.black, Color.red, Color.green, Color.cyan };
        for (int i = 0; i < 4; i++)
        {
            // Each toggle in turn must hide only its own colour's labels. It is switched back on
            // afterwards, so every pass starts with all four groups shown.
            scene.LineToggles[i].isOn = false;
            Engine.Frame();
            for (int j = 0; j < 4; j++)
                Assert.Equal(j == i, Labels(colours[j]).Length == 0);
            scene.LineToggles[i].isOn = true;
        }
        Assert.Empty(Engine.Errors);
    }
}
