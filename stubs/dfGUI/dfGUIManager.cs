// Replacement of the Daikon Forge GUI library's dfGUIManager (the root of a UI), written for this
// project. Nothing is rendered, so RefreshAll has nothing to redraw.
using System.Collections.Generic;
using UnityEngine;

public class dfGUIManager : MonoBehaviour
{
    static readonly List<dfGUIManager> activeInstances = new List<dfGUIManager>();

    /// <summary>The enabled managers, in the order they were enabled.</summary>
    public static IEnumerable<dfGUIManager> ActiveManagers { get { return activeInstances; } }

    /// <summary>Redraws every UI; the replacement draws nothing, so this does nothing.</summary>
    public static void RefreshAll(bool force = false) { }

    /// <summary>Instantiates the prefab (keeping its name) under this manager, above its other controls.</summary>
    public dfControl AddPrefab(GameObject prefab)
    {
        dfControl control = dfControl.InstantiateControl(prefab);
        control.transform.SetParent(transform);
        control.BringToFront();
        return control;
    }

    void OnEnable() { if (!activeInstances.Contains(this)) activeInstances.Add(this); }
    void OnDisable() { activeInstances.Remove(this); }
    void OnDestroy() { activeInstances.Remove(this); }
}
