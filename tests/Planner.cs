// Test helper: opens the example's planner scene from a fresh start, as a new run of the program
// would find it (the scripts keep their state in statics).
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Planner
{
    public static PlannerScene Open(int walls = 2, Action<PlannerScene> prefabs = null)
    {
        Fresh();
        PlannerScene scene = new PlannerScene();
        prefabs?.Invoke(scene);
        scene.LoadMenu();
        scene.Click(walls == 1 ? scene.OneWall : scene.TwoWalls);
        scene.LoadPlanner();
        return scene;
    }

    /// <summary>The colour a module shows: its first renderer's.</summary>
    public static Color Tint(GameObject module)
    {
        return module.GetComponentsInChildren<Renderer>()[0].material.color;
    }

    public static void Fresh()
    {
        Engine.Reset();
        StaticDatas.moduleList = StaticDatas.articleList = null;
        StaticDatas.positionList = StaticDatas.scaleList = null;
        StaticDatas.rotationList = null;
        StaticDatas.target = null;
        StaticDatas.baseMaterial = null;
        StaticDatas.occupied = StaticDatas.hasChanged = StaticDatas.StyleoOnWall = false;
        StaticDatas.wall1 = new float[] { 2750f, 2750f };
        StaticDatas.wall2 = new float[] { 2750f, 5000f };
        PlancheData.Resized = JoueData.Enabled = false;
    }
}
