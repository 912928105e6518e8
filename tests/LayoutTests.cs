/*
 * Checks room setup, module placement from the menu, moves, clashes, snapping, tinting, the camera
 * and freely movable objects, all driven through PlannerScene. Positions are in metres along a
 * wall. On wall 2 they run along x and modules sit at z -0.25; on wall 1 they run along negative z
 * and modules sit at x 0.25, turned to 270 degrees. Engine.Frame and Engine.Frames let per-frame
 * updates run before a tint or a camera pose is read.
 */
using UnityEngine;
using Xunit;

public class LayoutTests
{
    [Fact]
    public void Job1_WallChoiceShapesTheRoom()
    {
        PlannerScene scene = Planner.Open(walls: 1);

        Assert.False(StaticDatas.TwoWallsUsed);
        Assert.Equal(Color.white, scene.TwoWalls._backGround.color);
        Assert.Equal(new Color(0.2f, 0.6f, 0.9f), scene.OneWall._backGround.color);
        // With one wall, the room's z scale drops to 1 and the bars move to z -1.38, which is half
        // the 2.76 x scale.
        Assert.Equal(new Vector3(2.76f, 2.75f, 1), scene.Room.transform.localScale);
        Assert.False(scene.Wall2.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, -1.38f), scene.Bars.transform.position);

        scene = Planner.Open(walls: 2);
        Assert.True(StaticDatas.TwoWallsUsed);
        Assert.Equal(new Vector3(2.76f, 2.75f, 5.01f), scene.Room.transform.localScale);
        Assert.True(scene.Wall2.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, scene.Bars.transform.position);
    }

    [Fact]
    public void Job3_ModuleDraggedFromTheMenuIsPlacedPricedAndListed()
    {
        PlannerScene scene = Planner.Open();
        Assert.Equal("Colonne 600", scene.Icons[0]._name.text);
        Assert.Equal("H2000 X L600", scene.Icons[0]._dimensions.text);

        GameObject module = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1.2f));

        // The x of 1.0 follows the pointer, y stays at 1.0 even though the pointer is at 1.2, and
        // z -0.25 is half the P500 depth.
        Assert.Equal(new Vector3(1.0f, 1.0f, -0.25f), module.transform.position);
        Assert.Equal(0, module.transform.eulerAngles.y);
        Assert.Equal(249.90f, module.GetComponent<_ModuleData>().HTPrice);
        Article row = Assert.Single(StaticDatas.articleList).GetComponent<Article>();
        Assert.Equal("Colonne 600", row._name.text);
        Assert.Equal("H2000\r\nxL600\r\nxP500", row._dimensions.text);
        Assert.Equal("249.90€", row.Price);
        Assert.Equal("249.90€ HT", scene.Total.text);
        Assert.Null(StaticDatas.target);
        Assert.Equal(Color.white, Planner.Tint(module));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job3_DropOnAClashRemovesTheModuleAndItsRow()
    {
        PlannerScene scene = Planner.Open();
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.0f, 1));

        // At 1.5 the 0.6-wide module would span 1.2 to 1.8, overlapping both neighbours at 0.7–1.3
        // and 1.7–2.3. It is removed together with its row, which leaves two modules, two rows and
        // a total of 2 × 249.90.
        GameObject clash = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.5f, 1));

        Assert.True(clash == null);
        Assert.Equal(2, StaticDatas.moduleList.Count);
        Assert.Equal(2, StaticDatas.articleList.Count);
        Assert.Equal("499.80€ HT", scene.Total.text);
    }

    [Fact]
    public void Job3_QuickDragScrollsTheMenuInstead()
    {
        PlannerScene scene = Planner.Open();

        // A hold of only 0.1 scrolls the menu instead of picking up a module. No module is made,
        // and the menu content moves by the drag delta through ScrollRect.OnDrag.
        GameObject module = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1), hold: 0.1f);

        Assert.True(module == null);
        Assert.Empty(StaticDatas.moduleList);
        Assert.Equal(new Vector3(0, 40, 0), scene.Menu.content.localPosition);
    }

    [Fact]
    public void Job4_ModuleMovesToTheOtherWallInsideItAndTurnsToIt()
    {
        PlannerScene scene = Planner.Open();
        GameObject module = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));

        scene.Move(module, scene.OnWall(1, 1.5f, 1));
        Assert.Equal(new Vector3(0.25f, 1, -1.5f), module.transform.position);
        Assert.Equal(270, module.transform.eulerAngles.y);

        // Drops past a wall's end are pulled back: 2.7 on wall 1 becomes 2.45 and 5.5 on wall 2
        // becomes 4.7. In both cases the module's 0.3 half-width then ends at 2.75 and 5.0
        // respectively.
        scene.Move(module, scene.OnWall(1, 2.7f, 1));
        Assert.Equal(new Vector3(0.25f, 1, -2.45f), module.transform.position);

        scene.Move(module, scene.OnWall(2, 5.5f, 1));
        Assert.Equal(new Vector3(4.7f, 1, -0.25f), module.transform.position);
        Assert.Equal(0, module.transform.eulerAngles.y);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job4_ReleasedOnAClashTheModuleGoesBackToItsLastFreeSpot()
    {
        PlannerScene scene = Planner.Open();
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 2.0f, 1));
        GameObject third = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 3.5f, 1));

        scene.Move(third, scene.OnWall(2, 1.5f, 1));

        Assert.Equal(new Vector3(3.5f, 1, -0.25f), third.transform.position);
        Assert.Equal(Color.white, Planner.Tint(third));
    }

    [Fact]
    public void Job4_ModulesTallerThanTheirWallOrClashingShowRed()
    {
        PlannerScene scene = Planner.Open();
        GameObject module = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        Assert.Equal(Color.white, Planner.Tint(module));

        // Setting wall2[0] below the module's 2000 height turns the module on wall 2 red. The same
        // value on wall1[0] leaves it white.
        StaticDatas.wall2[0] = 1900;
        Engine.Frame();
        Assert.Equal(Color.red, Planner.Tint(module));

        StaticDatas.wall2[0] = 2750;
        StaticDatas.wall1[0] = 1900;
        Engine.Frame();
        Assert.Equal(Color.white, Planner.Tint(module));

        GameObject other = scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 2.0f, 1));
        // The 0.4-wide module is moved by hand rather than dropped, so it spans 1.2 to 1.6 across
        // the first module's 0.7 to 1.3. The next frame tints both modules red.
        other.transform.position = new Vector3(1.4f, 1, -0.25f);
        Engine.Frame();
        Assert.Equal(Color.red, Planner.Tint(module));
        Assert.Equal(Color.red, Planner.Tint(other));
    }

    [Fact]
    public void ModulesSnapToANeighbourWithin5cmOnBothWalls()
    {
        PlannerScene scene = Planner.Open();
        scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        // The 0.4-wide module at 1.53 has its left edge 3 cm from the first module's right edge at
        // 1.3, so it snaps to 1.5. At 0.46 the 4 cm gap to 0.7 snaps it to 0.5. At 2.56 no edge is
        // within 5 cm, so it stays put.
        Assert.Equal(1.5f, scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 1.53f, 1)).transform.position.x, 4);
        Assert.Equal(0.5f, scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 0.46f, 1)).transform.position.x, 4);
        Assert.Equal(2.56f, scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 2.56f, 1)).transform.position.x, 4);

        scene.AddFromMenu(scene.Icons[0], scene.OnWall(1, 1.5f, 1));
        // On wall 1 the same rule applies along z. A drop at 2.04 leaves a 4 cm gap to the edge at
        // -1.8 and snaps to -2.0.
        Assert.Equal(-2.0f, scene.AddFromMenu(scene.Icons[1], scene.OnWall(1, 2.04f, 1)).transform.position.z, 4);
    }

    [Fact]
    public void OutOfAreaRefusesAModuleWiderThanItsWallAndLeavesWall2AloneWithOneWall()
    {
        PlannerScene scene = Planner.Open();
        GameObject module = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        StaticDatas.target = module;

        StaticDatas.wall1[1] = 500;
        Assert.False(StaticDatas.OutOfArea(new Vector3(0.25f, 1, -0.25f), true));
        StaticDatas.TwoWallsUsed = false;
        Assert.True(StaticDatas.OutOfArea(new Vector3(3, 1, -0.25f), false));

        Assert.Equal(new Vector3(1, 1, -0.25f), module.transform.position);
        StaticDatas.target = null;
    }

    [Fact]
    public void ModulesOnPerpendicularWallsKeepClearOfTheCorner()
    {
        PlannerScene scene = Planner.Open();
        GameObject onWall1 = scene.AddFromMenu(scene.Icons[0], scene.OnWall(1, 0.3f, 1));

        GameObject onWall2 = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 0.4f, 1));
        // The drop at 0.4 is pushed to 0.8, which puts its left edge (0.8 − 0.3) at 0.5, just
        // clear of the 500-deep module on wall 1.
        Assert.Equal(new Vector3(0.8f, 1, -0.25f), onWall2.transform.position);
        Assert.True(StaticDatas.CompatibilityBetweenModules(onWall1, onWall2));

        // At 0.7 the left edge reaches 0.4, inside that depth, and the check fails in either
        // argument order. Once the wall-1 module moves to z -0.8, the two are compatible again.
        onWall2.transform.position = new Vector3(0.7f, 1, -0.25f);
        Assert.False(StaticDatas.CompatibilityBetweenModules(onWall1, onWall2));
        Assert.False(StaticDatas.CompatibilityBetweenModules(onWall2, onWall1));
        onWall2.transform.position = new Vector3(0.7f, 1, -0.25f);
        onWall1.transform.position = new Vector3(0.25f, 1, -0.8f);
        Assert.True(StaticDatas.CompatibilityBetweenModules(onWall2, onWall1));
    }

    [Fact]
    public void ParallelModulesClashOnlyWhenCloserThanTheirHalfWidthsLessHalfTheSnap()
    {
        PlannerScene scene = Planner.Open();
        GameObject a = scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
        GameObject b = scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 2.0f, 1));

        // The limit is the 0.3 + 0.2 half-widths less half the 5 cm snap, which is 0.475. So 0.48
        // apart passes, 0.47 apart clashes, and a module is always compatible with itself.
        b.transform.position = new Vector3(1.48f, 1, -0.25f);
        Assert.True(StaticDatas.CompatibilityBetweenModules(a, b));
        b.transform.position = new Vector3(1.47f, 1, -0.25f);
        Assert.False(StaticDatas.CompatibilityBetweenModules(a, b));
        Assert.True(StaticDatas.CompatibilityBetweenModules(a, a));
    }

    [Fact]
    public void Job5_CameraOrbitsPansAndZoomsWithinItsLimits()
    {
        PlannerScene scene = Planner.Open();
        Transform pivot = scene.Camera.transform.parent;
        Assert.Equal(new Vector3(25, 315, 0), pivot.eulerAngles);

        Input.SetMouseButton(0, true);
        Input.SetAxis("Mouse X", -10);
        Input.SetAxis("Mouse Y", -10);
        Engine.Frames(120);
        // Dragging with the left button orbits the pivot. After the long drags, yaw stays within
        // 270–315 and then 315–360, and pitch stays within 25–85.
        Assert.InRange(pivot.eulerAngles.y, 270.0f, 315);
        Assert.InRange(pivot.eulerAngles.x, 25.0f, 85);
        Input.SetAxis("Mouse X", 10);
        Engine.Frames(240);
        Assert.InRange(pivot.eulerAngles.y, 315.0f, 360);
        Input.SetMouseButton(0, false);

        Vector3 lookAt = scene.Camera._lookAt.transform.position;
        Input.SetMouseButton(1, true);
        Engine.Frames(10);
        Input.SetMouseButton(1, false);
        Assert.NotEqual(lookAt, scene.Camera._lookAt.transform.position);
        Assert.Equal(scene.Camera._lookAt.transform.position, pivot.position);

        Input.SetAxis("Mouse ScrollWheel", 1);
        Engine.Frames(200);
        // Starting from a distance of 6, zooming in ends between 2 and 5.9 and zooming out ends
        // between 6.1 and 10.
        Assert.InRange(Vector3.Distance(scene.Camera.transform.position, pivot.position), 2, 5.9f);
        Input.SetAxis("Mouse ScrollWheel", -1);
        Engine.Frames(400);
        Assert.InRange(Vector3.Distance(scene.Camera.transform.position, pivot.position), 6.1f, 10);
    }

    [Fact]
    public void Job5_CameraStaysStillOverTheUiOrWhileAModuleIsHeld()
    {
        PlannerScene scene = Planner.Open();
        Transform pivot = scene.Camera.transform.parent;
        Input.SetAxis("Mouse X", 10);
        Input.SetAxis("Mouse ScrollWheel", 1);
        Input.SetMouseButton(0, true);

        // First the pointer is over the menu, then a module is marked as held through occupied. In
        // both cases the pressed button and the set axes leave pitch, yaw and distance at their
        // starting values.
        scene.PointAtUI(scene.Menu.gameObject);
        Engine.Frames(30);
        StaticDatas.occupied = true;
        scene.PointAt();
        Engine.Frames(30);

        Assert.Equal(new Vector3(25, 315, 0), pivot.eulerAngles);
        Assert.Equal(6, Vector3.Distance(scene.Camera.transform.position, pivot.position), 4);
    }

    [Fact]
    public void Job18_MovableObjectFollowsThePointersHeightOnly()
    {
        PlannerScene scene = Planner.Open();
        GameObject lamp = new GameObject("Lamp") { layer = LayerMask.NameToLayer("Movable") };
        lamp.AddComponent<BoxCollider>();
        lamp.AddComponent<MovableObject>();
        lamp.transform.position = new Vector3(2, 1, -0.1f);

        // Only y follows the pointer, to 1.6; x and z keep 2 and -0.1, and no target is left set
        // afterwards.
        scene.Move(lamp, scene.OnWall(2, 3.5f, 1.6f));

        Assert.Equal(new Vector3(2, 1.6f, -0.1f), lamp.transform.position);
        Assert.Null(StaticDatas.target);
        Assert.Empty(Engine.Errors);
    }
}
