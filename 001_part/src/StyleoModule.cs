/*
 * Shows either the complete or the half child object, starting from StaticDatas.StyleoOnWall, and
 * changeMode can switch them later.
 */
using UnityEngine;

public class StyleoModule : _ModuleData {

    private bool _attachOnWall;
    public GameObject _complete, _half;
 
    void Awake()
    {
        changeMode(StaticDatas.StyleoOnWall);
    }

    public void changeMode(bool mode)
    {
        _attachOnWall = mode;
        _complete.SetActive(!_attachOnWall);
        _half.SetActive(_attachOnWall);
    }
}
