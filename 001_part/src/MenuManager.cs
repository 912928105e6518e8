using UnityEngine;

/// <summary>
/// Wall choice of the start menu; the planner reads it from StaticDatas.TwoWallsUsed.
/// </summary>
public class MenuManager : MonoBehaviour {

    private static int _nbOfWalls = 2;

    public static int NbOfWalls
    {
        get { return _nbOfWalls; }
        set
        {
            _nbOfWalls = value;
            StaticDatas.TwoWallsUsed = value == 2;
        }
    }
}
