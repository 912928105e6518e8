using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While this hanging-rail option is enabled, the Support components on Removable children are
/// turned off, and back on when it is disabled.
/// </summary>
public class OptionPenderie : _ModuleData {
    List<GameObject> _goSupport;
    // Use this for initialization
    void Start ()
    {
        // Gathered in Start, which runs after the first OnEnable; that first OnEnable would hit a
        // null list if the object starts enabled.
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
