/*
 * Exercises the side panels a module can carry, and the extension module. Turning on a module's
 * first option shows a panel on one side, shifts the module, sizes the panel and adds an article
 * row; turning it off undoes all of that. CheekItem calls ChangeState to open the module's options
 * before it fetches the item, so every toggle change here goes through that order.
 */
using UnityEngine;
using Xunit;

public class CheekTests
{
    private static MultipleOptionItem CheekItem(PlannerScene scene, GameObject module)
    {
        ModuleID id = module.GetComponent<ModuleID>();
        id.ChangeState();
        return scene.Options.GetMultipleOptionItem(id._optionsList[0]);
    }

    [Fact]
    public void Job12_CheekShowsOnTheWallsSideFittedToTheLowerWallAndShiftsItsModule()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithCheek(s)));
        // Wall 1 is made 2500 high, the lower wall. The cheek therefore takes 2500 as its Height
        // and 2500/2800 as its y scale.
        StaticDatas.wall1[0] = 2500;
        GameObject module = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f, 1));
        JoueData cheek = module.GetComponentsInChildren<JoueData>(true)[0];

        CheekItem(scene, module)._toggle.isOn = true;
        Assert.True(cheek.IsActive);
        Assert.True(cheek._joueG.activeSelf);
        Assert.False(cheek._joueD.activeSelf);
        // Turning the cheek on moves the module 19 mm, from 1.0 to 1.019. Turning it off brings
        // the module back to 1.0.
        Assert.Equal(1.019f, module.transform.position.x, 4);
        Assert.Equal(2500, cheek.Height);
        Assert.Equal(2500f / 2800, cheek.transform.localScale.y, 4);
        Assert.Equal(-0.15f, cheek.transform.position.y - module.transform.position.y, 4);
        Assert.Equal(2, StaticDatas.articleList.Count);

        CheekItem(scene, module)._toggle.isOn = false;
        Assert.False(cheek.IsActive);
        Assert.Equal(1.0f, module.transform.position.x, 4);
        Assert.Single(StaticDatas.articleList);

        CheekItem(scene, module)._toggle.isOn = true;
        scene.Move(module, scene.OnWall(1, 1.5f, 1));
        Assert.True(cheek._joueD.activeSelf);
        Assert.False(cheek._joueG.activeSelf);
        CheekItem(scene, module)._toggle.isOn = false;
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OnOneWallTheCheekSideFollowsTheMiddleOfWall1AndItsModuleGoesBack()
    {
        PlannerScene scene = Planner.Open(1, s => s.Prefabs.Add(Prefabs.WithCheek(s)));
        // Wall 1 is 4000 wide here, so its middle is at 2.0. Both 0.5 and 1.6 lie below that
        // middle, and both modules show joueG.
        StaticDatas.wall1[1] = 4000;
        GameObject near = scene.AddFromMenu(scene.Icons[2], scene.OnWall(1, 0.5f, 1));
        GameObject far = scene.AddFromMenu(scene.Icons[2], scene.OnWall(1, 1.6f, 1));

        CheekItem(scene, far)._toggle.isOn = true;
        Assert.True(far.GetComponentsInChildren<JoueData>(true)[0]._joueG.activeSelf);
        CheekItem(scene, far)._toggle.isOn = false;
        CheekItem(scene, near)._toggle.isOn = true;
        Assert.True(near.GetComponentsInChildren<JoueData>(true)[0]._joueG.activeSelf);
        CheekItem(scene, near)._toggle.isOn = false;
        // After the cheek goes off, the near module is back at z -0.5, where it was dropped.
        Assert.Equal(-0.5f, near.transform.position.z, 4);
    }

    [Fact]
    public void AtMostTwoCheeksInTheLayout()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithCheek(s)));
        GameObject[] modules = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            modules[i] = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 1.0f + i, 1));
            CheekItem(scene, modules[i])._toggle.isOn = true;
        }

        // The third cheek request is refused. The cheek object stays inactive, its toggle is
        // switched back off and the module keeps x 3.0. The five rows are the three modules plus
        // two cheeks.
        JoueData third = modules[2].GetComponentsInChildren<JoueData>(true)[0];
        Assert.False(third.gameObject.activeSelf);
        Assert.False(third._toggle.isOn);
        Assert.Equal(3.0f, modules[2].transform.position.x, 4);
        Assert.Equal(5, StaticDatas.articleList.Count);

        CheekItem(scene, modules[0])._toggle.isOn = false;
        CheekItem(scene, modules[2])._toggle.isOn = true;
        Assert.True(third.IsActive);
    }

    [Fact]
    public void Job12_ExtensionIsKeptInsideTheWallAndReversesWithItsSupports()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.Extension(s)));
        ExtensionData extension = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 0.5f, 1)).GetComponent<ExtensionData>();
        // Dropped at 0.5, the extension is pushed to x 0.908 so that it stays inside the wall.
        Assert.Equal(new Vector3(0.908f, 1, -0.25f), extension.transform.position);

        // Reversing mirrors the x scale, flips each support's Right flag and swaps the cheek
        // sides, so _joueG becomes null and _joueD holds the object named Joue gauche. A second
        // reverse restores the scale and the flags.
        extension.ReverseObject();
        Assert.Equal(new Vector3(-1, 1, 1), extension.transform.localScale);
        Support[] supports = extension.GetComponentsInChildren<Support>();
        Assert.False(supports[0].Right);
        Assert.True(supports[1].Right);
        Assert.Null(extension._joueData._joueG);
        Assert.Equal("Joue gauche", extension._joueData._joueD.name);

        extension.ReverseObject();
        Assert.Equal(Vector3.one, extension.transform.localScale);
        Assert.True(supports[0].Right);
        Assert.Empty(Engine.Errors);
    }
}
