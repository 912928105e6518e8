using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While this hanging-rail option is enabled, the Support components on Removable children are
/// turned off, and back on when it is disabled.
/// </summary>
public class OptionPenderie : _ModuleData {
    List<GameObject> _goSupport;
    // Use this for initialization
    void Awake ()
    {
        // Gathered in Awake, which runs before the first OnEnable.
        _goSupport = StaticDatas.FindGameObjectsInRootChildWithTag(gameObject, "Removable");
    }

    public void OnEnable()
    {
        foreach(var go in _goSupport)
        {
            go.GetComponent<Support>().enabled = false;
        }
    }

    public void OnDisable()
    {
        foreach(var go in _goSupport)
        {
            go.GetComponent<Support>().enabled = true;
        }
    }
}
