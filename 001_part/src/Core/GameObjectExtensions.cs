using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's helpers on GameObject: creating objects from resources, destroying them, finding
/// controls and objects below them, parenting, layers and positions. Callable as extension methods
/// or as GameObjectExtensions.X(go, ...).
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>The numbers of the game's layers that objects are put in by name.</summary>
    private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>()
    {
        { "GUI", 8 },
        { "FightUI", 9 },
    };

    /// <summary>Loads the resource at <paramref name="path"/> and instantiates it; null when there is no such object.</summary>
    public static GameObject Create(this string path)
    {
        UnityEngine.Object res = ResourceManager.Instance.LoadResource(path);
        if (res == null)
        {
            return null;
        }
        GameObject prefab = res as GameObject;
        if (prefab == null)
        {
            Debug.LogError("GameObjectExtensions.Create: " + path + " is not an object");
            return null;
        }
        return Object.Instantiate(prefab) as GameObject;
    }

    /// <summary>Destroys the object: at the end of the frame, or at once when <paramref name="immediate"/> is true.</summary>
    public static void Destroy(this GameObject go, bool immediate = false)
    {
        if (go == null)
        {
            return;
        }
        if (immediate)
        {
            Object.DestroyImmediate(go);
        }
        else
        {
            Object.Destroy(go);
        }
    }

    /// <summary>The control on the child at <paramref name="path"/> ("a/b/c", relative to <paramref name="go"/>), or null.</summary>
    public static dfControl FindCtl(this GameObject go, string path)
    {
        GameObject child = FindGo(go, path);
        if (child == null)
        {
            return null;
        }
        return child.GetComponent<dfControl>();
    }

    /// <summary>The child object at <paramref name="path"/> ("a/b/c", relative to <paramref name="go"/>), or null.</summary>
    public static GameObject FindGo(this GameObject go, string path)
    {
        if (go == null || string.IsNullOrEmpty(path))
        {
            return null;
        }
        Transform t = go.transform.Find(path);
        if (t == null)
        {
            return null;
        }
        return t.gameObject;
    }

    /// <summary>The control on the object itself, or null.</summary>
    public static dfControl GetdfControl(this GameObject go)
    {
        if (go == null)
        {
            return null;
        }
        return go.GetComponent<dfControl>();
    }

    /// <summary>Makes <paramref name="child"/> a child of <paramref name="go"/>, at its origin, unrotated and at scale one.</summary>
    public static GameObject AddChild(this GameObject go, GameObject child)
    {
        if (go == null || child == null)
        {
            return child;
        }
        Transform t = child.transform;
        t.SetParent(go.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return child;
    }

    /// <summary>Puts the object and all its descendants in the named layer.</summary>
    public static void SetLayerRecursively(this GameObject go, string layerName)
    {
        if (go == null)
        {
            return;
        }
        SetLayer(go.transform, _layers[layerName]);
    }

    public static void SetLocalPosition(this GameObject go, float x, float y, float z = 0f)
    {
        SetLocalPosition(go, new Vector3(x, y, z));
    }

    public static void SetLocalPosition(this GameObject go, Vector3 pos)
    {
        if (go == null)
        {
            return;
        }
        go.transform.localPosition = pos;
    }

    private static void SetLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i), layer);
        }
    }
}
