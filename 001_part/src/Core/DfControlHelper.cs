using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's helpers on the GUI controls: adding view prefabs as child controls, and short
/// setters and getters for visibility, texts, sprites, colours, positions and scroll panels.
/// </summary>
public static class DfControlHelper
{
    private static readonly Color32 _grayColor = new Color32(128, 128, 128, 255);
    private static readonly Color32 _greenColor = new Color32(0, 255, 0, 255);

    /// <summary>Adds a component of type T to the control's GameObject.</summary>
    public static T AddComponent<T>(this dfControl ctl) where T : Component
    {
        return ctl.gameObject.AddComponent<T>();
    }

    // ---- prefabs ----

    /// <summary>Loads the view prefab at <paramref name="path"/> and adds it as a child control; null when it does not load.</summary>
    public static dfControl AddPrefab(this dfControl parent, string path)
    {
        GameObject prefab = LoadPrefab(path);
        if (prefab == null)
        {
            return null;
        }
        return parent.AddPrefab(prefab);
    }

    public static dfControl AddPrefab(this dfGUIManager manager, string path)
    {
        GameObject prefab = LoadPrefab(path);
        if (prefab == null)
        {
            return null;
        }
        return manager.AddPrefab(prefab);
    }

    /// <summary>Like AddPrefab, with the child's centre on the parent's centre.</summary>
    public static dfControl AddPrefabConcentric(this dfControl parent, string path)
    {
        dfControl child = AddPrefab(parent, path);
        if (child != null)
        {
            child.RelativePosition = new Vector3(CentredX(parent.Size, child), CentredY(parent.Size, child), 0f);
        }
        return child;
    }

    /// <summary>
    /// Like AddPrefab, centred on the manager's control when its GameObject carries one; a bare
    /// manager has no size, so the child keeps the prefab's position.
    /// </summary>
    public static dfControl AddPrefabConcentric(this dfGUIManager manager, string path)
    {
        dfControl root = manager.GetComponent<dfControl>();
        if (root != null)
        {
            return AddPrefabConcentric(root, path);
        }
        return AddPrefab(manager, path);
    }

    /// <summary>Like AddPrefab, centred horizontally on the parent, at <paramref name="y"/> from its top.</summary>
    public static dfControl AddPrefabConcentricY(this dfControl parent, string path, float y)
    {
        dfControl child = AddPrefab(parent, path);
        if (child != null)
        {
            child.RelativePosition = new Vector3(CentredX(parent.Size, child), y, 0f);
        }
        return child;
    }

    /// <summary>Like AddPrefab, at the relative position <paramref name="pos"/>.</summary>
    public static dfControl AddPrefabWithPosition(this dfControl parent, string path, Vector3 pos)
    {
        dfControl child = AddPrefab(parent, path);
        if (child != null)
        {
            child.RelativePosition = pos;
        }
        return child;
    }

    /// <summary>Detaches and destroys all child controls.</summary>
    public static void RemoveAllControl(this dfControl ctl)
    {
        foreach (dfControl child in ctl.Controls)
        {
            ctl.RemoveControl(child);
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    // ---- visibility and state ----

    public static void SetVisible(this dfControl ctl, bool visible)
    {
        ctl.IsVisible = visible;
    }

    public static bool GetVisible(this dfControl ctl)
    {
        return ctl.IsVisible;
    }

    public static void SetEnable(this dfControl ctl, bool enable)
    {
        ctl.IsEnabled = enable;
    }

    /// <summary>Sets the check state; a change raises CheckChanged.</summary>
    public static void SetChecked(this dfCheckbox cbx, bool isChecked)
    {
        cbx.IsChecked = isChecked;
    }

    public static bool GetChecked(this dfCheckbox cbx)
    {
        return cbx.IsChecked;
    }

    public static void SetZOrder(this dfControl ctl, int zOrder)
    {
        ctl.ZOrder = zOrder;
    }

    // ---- texts ----

    /// <summary>
    /// Shows <paramref name="text"/> on a label, rich text label, button or text box. Numbers are
    /// written plainly; a string that is a key of the text table shows its text, as localized
    /// controls do.
    /// </summary>
    public static void SetText(this dfControl ctl, object text)
    {
        string value = ToText(text);
        if (ctl is dfLabel)
        {
            ((dfLabel)ctl).Text = value;
        }
        else if (ctl is dfRichTextLabel)
        {
            ((dfRichTextLabel)ctl).Text = value;
        }
        else if (ctl is dfButton)
        {
            ((dfButton)ctl).Text = value;
        }
        else if (ctl is dfTextbox)
        {
            ((dfTextbox)ctl).Text = value;
        }
        else
        {
            Debug.LogError("SetText: " + ctl.name + " shows no text");
        }
    }

    /// <summary>The text of a text box, label, rich text label or button; "" for other controls.</summary>
    public static string GetText(this dfControl ctl)
    {
        if (ctl is dfTextbox)
        {
            return ((dfTextbox)ctl).Text;
        }
        if (ctl is dfLabel)
        {
            return ((dfLabel)ctl).Text;
        }
        if (ctl is dfRichTextLabel)
        {
            return ((dfRichTextLabel)ctl).Text;
        }
        if (ctl is dfButton)
        {
            return ((dfButton)ctl).Text;
        }
        return string.Empty;
    }

    // ---- sprites and textures ----

    public static void SetSpriteName(this dfSprite sprite, string spriteName)
    {
        sprite.SpriteName = spriteName;
    }

    /// <summary>Shows no sprite.</summary>
    public static void SetSpriteNone(this dfSprite sprite)
    {
        sprite.SpriteName = string.Empty;
    }

    public static void SetBackgroundSprite(this dfButton button, string spriteName)
    {
        button.BackgroundSprite = spriteName;
    }

    public static void SetTexture(this dfTextureSprite sprite, Texture texture)
    {
        sprite.Texture = texture;
    }

    // ---- colours ----

    public static void SetColor(this dfControl ctl, Color32 color)
    {
        ctl.Color = color;
    }

    /// <summary>Sets the colour from components between 0 and 1.</summary>
    public static void SetColor(this dfControl ctl, float r, float g, float b, float a)
    {
        ctl.Color = new Color(r, g, b, a);
    }

    /// <summary>Sets the panel's background colour from components between 0 and 1.</summary>
    public static void SetBkgColor(this dfPanel panel, float r, float g, float b, float a)
    {
        panel.BackgroundColor = new Color(r, g, b, a);
    }

    public static void SetColorGray(this dfControl ctl)
    {
        ctl.Color = _grayColor;
    }

    public static void SetColorGreen(this dfControl ctl)
    {
        ctl.Color = _greenColor;
    }

    // ---- size and position ----

    public static void SetSize(this dfControl ctl, Vector2 size)
    {
        ctl.Size = size;
    }

    public static Vector2 GetSize(this dfControl ctl)
    {
        return ctl.Size;
    }

    /// <summary>Sets the position from the parent's top-left corner (y downwards).</summary>
    public static void SetRelativePosition(this dfControl ctl, Vector3 pos)
    {
        ctl.RelativePosition = pos;
    }

    public static void SetRelativePosition(this dfControl ctl, float x, float y, float z = 0f)
    {
        ctl.RelativePosition = new Vector3(x, y, z);
    }

    public static void SetRelativePositionX(this dfControl ctl, float x)
    {
        Vector3 pos = ctl.RelativePosition;
        ctl.RelativePosition = new Vector3(x, pos.y, pos.z);
    }

    public static Vector3 GetRelativePosition(this dfControl ctl)
    {
        return ctl.RelativePosition;
    }

    // ---- scroll panels ----

    public static void SetScrollPosition(this dfScrollPanel panel, float x, float y)
    {
        panel.ScrollPosition = new Vector2(x, y);
    }

    /// <summary>The number of rows (child controls) in the scroll panel.</summary>
    public static int GetItemCount(this dfScrollPanel panel)
    {
        return panel.Controls.Count;
    }

    /// <summary>
    /// Calls <paramref name="handler"/> with the panel each time it is scrolled to the end of its
    /// content (or past it), so that the caller can add more rows. The end is where the lowest
    /// child control ends (the rightmost one for a panel whose content only overflows sideways).
    /// </summary>
    public static void RegisterScrollEndHandler(this dfScrollPanel panel, Action<dfControl> handler)
    {
        if (handler == null)
        {
            return;
        }
        panel.ScrollPositionChanged += (ctl, pos) =>
        {
            if (IsScrolledToEnd(panel, pos))
            {
                handler(panel);
            }
        };
    }

    private static bool IsScrolledToEnd(dfScrollPanel panel, Vector2 pos)
    {
        const float tolerance = 0.5f;
        float right = 0f;
        float bottom = 0f;
        IList<dfControl> rows = panel.Controls;
        for (int i = 0; i < rows.Count; i++)
        {
            Vector3 rp = rows[i].RelativePosition;
            right = Math.Max(right, rp.x + rows[i].Width);
            bottom = Math.Max(bottom, rp.y + rows[i].Height);
        }
        bool sideways = right > panel.Width && bottom <= panel.Height;
        if (sideways)
        {
            return pos.x + panel.Width >= right - tolerance;
        }
        return pos.y + panel.Height >= bottom - tolerance;
    }

    // ---- helpers ----

    private static GameObject LoadPrefab(string path)
    {
        UnityEngine.Object res = ResourceManager.Instance.LoadResource(path);
        if (res == null)
        {
            return null;
        }
        GameObject prefab = res as GameObject;
        if (prefab == null)
        {
            Debug.LogError("AddPrefab: " + path + " is not a view prefab");
        }
        return prefab;
    }

    private static float CentredX(Vector2 parentSize, dfControl child)
    {
        return (parentSize.x - child.Width) / 2f;
    }

    private static float CentredY(Vector2 parentSize, dfControl child)
    {
        return (parentSize.y - child.Height) / 2f;
    }

    private static string ToText(object text)
    {
        if (text == null)
        {
            return string.Empty;
        }
        string s = text as string;
        if (s != null)
        {
            return dfLanguageManager.Localize(s);
        }
        IFormattable f = text as IFormattable;
        if (f != null)
        {
            return f.ToString(null, CultureInfo.InvariantCulture);
        }
        return text.ToString();
    }
}
