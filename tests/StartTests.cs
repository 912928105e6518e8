/*
 * Checks start-time and AR behaviour: pinch scaling with easing and limits, one-finger turning,
 * restoring a saved layout once the camera is rebuilt, and the single-instance and platform rules
 * of small components. Touches go in through Input.SetTouches and frames through Engine.Frame. The
 * save is written by hand into StaticDatas' lists before Engine.Load runs the reload.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Every finger sits at height 300; only x, the drag delta and the phase change.
    /// </summary>
    private static Touch Finger(float x, TouchPhase phase, float dx = 0)
    {
        return new Touch { position = new Vector2(x, 300), deltaPosition = new Vector2(dx, 0), phase = phase };
    }

    [Fact]
    public void Job15_PinchScalesEasedWithinItsLimitsAndADragTurns()
    {
        PlannerScene scene = Planner.Open();
        ArObject ar = scene.Bars.GetComponent<ArObject>();
        // Enabling ArObject and running one frame leaves Bars at scale 0.5, the starting point for
        // the pinch.
        ar.enabled = true;
        Engine.Frame();
        Assert.Equal(0.5f, scene.Bars.transform.localScale.x);

        // The fingers go from 100 px to 150 px apart, and the asserts expect a target scale of
        // 0.58. The first frame moves a sixth of the 0.08 still to go, and sixty frames land
        // within 0.01 of the target.
        Input.SetTouches(Finger(100, TouchPhase.Began), Finger(200, TouchPhase.Began));
        ar.Scale();
        Input.SetTouches(Finger(75, TouchPhase.Moved), Finger(225, TouchPhase.Moved));
        ar.Scale();
        Engine.Frame();
        Assert.Equal(0.5f + 0.08f / 6, scene.Bars.transform.localScale.x, 5);
        Engine.Frames(60);
        Assert.Equal(0.58f, scene.Bars.transform.localScale.x, 2);

        // Fingers pulled ever further apart push the scale up to its upper limit, near 2. Drawn in
        // from 10000 px apart, they push it down to its lower limit, between 0.125 and 0.2.
        for (int i = 0; i < 100; i++)
        {
            Input.SetTouches(Finger(100 - 100 * i, TouchPhase.Moved), Finger(200 + 100 * i, TouchPhase.Moved));
            ar.Scale();
            Engine.Frame();
        }
        Assert.InRange(scene.Bars.transform.localScale.x, 1.9f, 2);
        for (int i = 0; i < 100; i++)
        {
            Input.SetTouches(Finger(500, TouchPhase.Moved), Finger(10500 - 100 * i, TouchPhase.Moved));
            ar.Scale();
            Engine.Frame();
        }
        Assert.InRange(scene.Bars.transform.localScale.x, 0.125f, 0.2f);

        float yaw = scene.Bars.transform.eulerAngles.y;
        // A -10 px drag turns Bars by +4 degrees; the same call with the pointer over the menu
        // leaves the yaw as it was.
        Input.SetTouches(Finger(100, TouchPhase.Moved, -10));
        ar.Rotate();
        Assert.Equal(yaw + 4, scene.Bars.transform.eulerAngles.y, 3);
        scene.PointAtUI(scene.Menu.gameObject);
        ar.Rotate();
        Assert.Equal(yaw + 4, scene.Bars.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void Job16_RestoredLayoutComesBackAtItsSavedPlaces()
    {
        PlannerScene scene = Planner.Open(prefabs: s => s.Prefabs.Add(Prefabs.WithOptions(s)));
        GameObject plain = scene.AddFromMenu(scene.Icons[0], scene.OnWall(1, 1.0f, 1));
        GameObject withOptions = scene.AddFromMenu(scene.Icons[2], scene.OnWall(2, 2.0f, 1));
        GameObject options = withOptions.GetComponent<ModuleID>()._optionsList[0].gameObject;
        options.tag = "Options";

        // These lists, filled in moduleList order from each module's transform, stand for the
        // saved layout. The loop then parents each module to Bars, disables its _ModuleData and
        // hides it.
        StaticDatas.positionList = new System.Collections.Generic.List<Vector3>();
        StaticDatas.rotationList = new System.Collections.Generic.List<Quaternion>();
        StaticDatas.scaleList = new System.Collections.Generic.List<Vector3>();
        foreach (GameObject module in StaticDatas.moduleList)
        {
            StaticDatas.positionList.Add(module.transform.position);
            StaticDatas.rotationList.Add(module.transform.rotation);
            StaticDatas.scaleList.Add(module.transform.localScale);
            module.transform.SetParent(scene.Bars.transform);
            module.GetComponent<_ModuleData>().enabled = false;
            module.SetActive(false);
        }
        // Bars is moved, halved in scale and hidden, and the camera rig is destroyed, so the
        // restore has to undo each of these.
        scene.Bars.transform.position = new Vector3(3, 0, 3);
        scene.Bars.transform.localScale = Vector3.one * 0.5f;
        scene.Bars.SetActive(false);
        Object.Destroy(scene.Camera.transform.parent.gameObject);
        Engine.Frame();

        // The reload builds a new camera pivot holding a Main Camera with Camera and
        // CameraController. A frame later Bars is expected to be active again at the origin with
        // unit scale. Every module should be back in place, unparented and enabled, including the
        // option tagged Options, which started hidden.
        Engine.Load(() =>
        {
            GameObject camera = PlannerScene.Child(new GameObject("Camera pivot"), "Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraController>()._lookAt = new GameObject("Look at");
        });
        Engine.Frame();

        Assert.True(scene.Bars.activeSelf);
        Assert.Equal(Vector3.zero, scene.Bars.transform.position);
        Assert.Equal(Vector3.one, scene.Bars.transform.localScale);
        Assert.True(plain.activeSelf && withOptions.activeSelf && options.activeSelf);
        Assert.Null(plain.transform.parent);
        Assert.True(plain.GetComponent<_ModuleData>().enabled);
        // The plain module at 1.0 m on wall 1 sits at x 0.25, z -1, facing yaw 270; the module at
        // 2.0 m on wall 2 sits at x 2, z -0.25.
        Assert.Equal(new Vector3(0.25f, 1, -1), plain.transform.position);
        Assert.Equal(270, plain.transform.eulerAngles.y);
        Assert.Equal(new Vector3(2, 1, -0.25f), withOptions.transform.position);
        Assert.Equal(Vector3.one, withOptions.transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job19_SingleInstancesAndSmallBehavioursAtStart()
    {
        Planner.Open();
        // These are second copies of Indestructible, TotalCost and LineDrawer, made after the
        // scene's own. A frame later their objects are destroyed, and each Instance field still
        // points at the first copy.
        GameObject copy = new GameObject("Copy");
        copy.AddComponent<Text>();
        Indestructible bars = copy.AddComponent<Indestructible>();
        TotalCost total = copy.AddComponent<TotalCost>();
        GameObject lines = new GameObject("Lines copy");
        lines.AddComponent<LineDrawer>();
        GameObject windowsOnly = new GameObject("Windows only");
        windowsOnly.AddComponent<DisplayOnWindows>();
        PlaneResizer plane = new GameObject("Plane").AddComponent<PlaneResizer>();
        Engine.Frame();

        Assert.True(copy == null && lines == null);
        Assert.NotEqual(total, TotalCost.Instance);
        Assert.NotEqual(bars, Indestructible.Instance);
        Assert.True(TotalCost.Instance != null && LineDrawer.Instance != null && Indestructible.Instance != null);
        // The DisplayOnWindows object ends inactive here, and PlaneResizer sets its object's scale
        // to 0.1.
        Assert.False(windowsOnly.activeSelf);
        Assert.Equal(Vector3.one * 0.1f, plane.transform.localScale);
    }
}
