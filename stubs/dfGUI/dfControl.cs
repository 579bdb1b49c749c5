// Replacement of the Daikon Forge GUI library's dfControl (the base of every control), its mouse
// event arguments and the event delegate types, written for this project. Nothing is drawn: a
// control keeps the state the game sets, and the host delivers input through DoClick().
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Handler of the mouse events (Click, MouseUp).</summary>
public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);

/// <summary>Handler of a property's change event (CheckChanged, SelectedIndexChanged, ...).</summary>
public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);

public class dfMouseEventArgs
{
    public dfMouseEventArgs(dfControl source) { Source = source; }

    /// <summary>The control the mouse event was delivered to.</summary>
    public dfControl Source { get; set; }
}

public class dfControl : MonoBehaviour
{
    bool isVisible = true;
    bool isEnabled = true;
    bool isGray;
    Vector2 size;
    Vector3 relativePosition;
    Color32 color = new Color32(255, 255, 255, 255);
    float opacity = 1f;

    public event MouseEventHandler Click;
    public event MouseEventHandler MouseUp;

    /// <summary>
    /// Set: the control's own visibility flag. Get: whether the control is shown, i.e. its own
    /// flag and that of every control above it are set and its GameObject is active.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            if (!isVisible || ReferenceEquals(gameObject, null) || !gameObject.activeInHierarchy) return false;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                dfControl c = t.GetComponent<dfControl>();
                if (c != null && !c.isVisible) return false;
            }
            return true;
        }
        set { isVisible = value; }
    }

    /// <summary>Set: the control's own flag. Get: its own flag and that of every control above it.</summary>
    public bool IsEnabled
    {
        get
        {
            if (!isEnabled || ReferenceEquals(gameObject, null)) return isEnabled;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                dfControl c = t.GetComponent<dfControl>();
                if (c != null && !c.isEnabled) return false;
            }
            return true;
        }
        set { isEnabled = value; }
    }

    /// <summary>Added to the library by the game: greyed look. It does not block input.</summary>
    public bool IsGray { get { return isGray; } set { isGray = value; } }
    public bool GetGray() { return isGray; }
    public void SetGray(bool gray) { isGray = gray; }

    /// <summary>Added to the library by the game: an integer the game's scripts attach to a control.</summary>
    public int LuaTag { get; set; }

    /// <summary>Added to the library by the game: whether a click on the control plays the click sound.</summary>
    public bool AudioEnable { get; set; } = true;

    public object Tag { get; set; }
    public int TabIndex { get; set; }

    /// <summary>Drawing order among the sibling controls; Controls is sorted by it.</summary>
    public int ZOrder { get; set; }

    public Vector2 Size { get { return size; } set { size = value; } }
    public float Width { get { return size.x; } set { size = new Vector2(value, size.y); } }
    public float Height { get { return size.y; } set { size = new Vector2(size.x, value); } }

    /// <summary>Position of the top-left corner from the parent control's top-left corner, y downwards, in pixels.</summary>
    public Vector3 RelativePosition { get { return relativePosition; } set { relativePosition = value; } }

    /// <summary>The same position with y upwards, as the library's Position has it.</summary>
    public Vector3 Position
    {
        get { return new Vector3(relativePosition.x, -relativePosition.y, relativePosition.z); }
        set { relativePosition = new Vector3(value.x, -value.y, value.z); }
    }

    public float Opacity { get { return opacity; } set { opacity = Math.Max(0f, Math.Min(1f, value)); } }
    public Color32 Color { get { return color; } set { color = value; } }

    /// <summary>The control on the parent GameObject, or null.</summary>
    public dfControl Parent
    {
        get { Transform p = transform.parent; return p == null ? null : p.GetComponent<dfControl>(); }
    }

    /// <summary>The controls on the direct children of this control's GameObject, in ZOrder.</summary>
    public IList<dfControl> Controls
    {
        get { return ChildControls(transform).OrderBy(c => c.ZOrder).ToList(); }
    }

    internal static IEnumerable<dfControl> ChildControls(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            dfControl c = parent.GetChild(i).GetComponent<dfControl>();
            if (c != null) yield return c;
        }
    }

    /// <summary>Puts the control above its siblings.</summary>
    public void BringToFront()
    {
        Transform p = transform.parent;
        if (p == null) return;
        int top = ChildControls(p).Where(c => c != this).Select(c => c.ZOrder).DefaultIfEmpty(-1).Max();
        if (ZOrder <= top) ZOrder = top + 1;
    }

    /// <summary>The first control among the descendants (breadth-first) whose object has that name.</summary>
    public dfControl Find(string controlName)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(transform);
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject == null) continue;
                if (child.name == controlName)
                {
                    dfControl c = child.GetComponent<dfControl>();
                    if (c != null) return c;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }

    public T Find<T>(string controlName) where T : dfControl { return Find(controlName) as T; }

    /// <summary>Makes the control a child of this one, above the existing children.</summary>
    public dfControl AddControl(dfControl child)
    {
        child.transform.SetParent(transform);
        child.BringToFront();
        return child;
    }

    /// <summary>Creates a new GameObject with a control of type T as a child of this control.</summary>
    public T AddControl<T>() where T : dfControl
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(transform);
        T child = go.AddComponent<T>();
        child.BringToFront();
        return child;
    }

    /// <summary>Instantiates the prefab (keeping its name) as a child control; the prefab's root must hold a control.</summary>
    public dfControl AddPrefab(GameObject prefab)
    {
        return AddControl(InstantiateControl(prefab));
    }

    internal static dfControl InstantiateControl(GameObject prefab)
    {
        if (prefab == null) throw new ArgumentNullException("prefab");
        if (prefab.GetComponent<dfControl>() == null)
            throw new InvalidCastException("The prefab " + prefab.name + " has no dfControl on its root");
        GameObject go = (GameObject)Instantiate(prefab);
        go.name = prefab.name;
        return go.GetComponent<dfControl>();
    }

    /// <summary>Detaches a child control from this one (the caller destroys it if it wants).</summary>
    public void RemoveControl(dfControl child)
    {
        if (child != null && child.transform.parent == transform)
            child.transform.SetParent(null);
    }

    /// <summary>
    /// Host input: delivers a click (MouseUp, then Click) if the control is visible and enabled.
    /// Returns whether it was delivered. Events do not bubble to the parent control.
    /// </summary>
    public bool DoClick()
    {
        if (!IsVisible || !IsEnabled) return false;
        dfMouseEventArgs args = new dfMouseEventArgs(this);
        OnMouseUp(args);
        OnClick(args);
        dfControl parent = Parent;
        if (parent != null) parent.OnChildClick(this);
        return true;
    }

    protected virtual void OnMouseUp(dfMouseEventArgs args)
    {
        if (MouseUp != null) MouseUp(this, args);
    }

    protected virtual void OnClick(dfMouseEventArgs args)
    {
        if (Click != null) Click(this, args);
    }

    /// <summary>Called after a child control was clicked (a tab strip selects the clicked tab).</summary>
    protected virtual void OnChildClick(dfControl child) { }
}
