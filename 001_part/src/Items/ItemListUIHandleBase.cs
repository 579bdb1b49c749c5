using UnityEngine;

/// <summary>
/// The base of the screens that list the player's things. itemList is the item list screen open
/// now (null when none). The helpers open a list view and add its rows.
/// </summary>
public class ItemListUIHandleBase : MonoBehaviour
{
    public const string RowPath = "UIPanel/CommonPanel/ObjectRow";

    public static ItemListUIHandleBase itemList;

    /// <summary>
    /// Adds the view at <paramref name="path"/> centred on <paramref name="parent"/> (a GUI
    /// manager's object or a control's) with the screen T on it.
    /// </summary>
    protected static T Open<T>(GameObject parent, string path) where T : Component
    {
        dfGUIManager manager = parent.GetComponent<dfGUIManager>();
        dfControl view = manager != null ? manager.AddPrefabConcentric(path) : parent.GetdfControl().AddPrefabConcentric(path);
        return view.AddComponent<T>();
    }

    /// <summary>Adds a row (icon, name, level) of an object to the list; its button runs <paramref name="choose"/>, and no choose hides it.</summary>
    public static dfControl AddRow(dfScrollPanel list, int objectType, int typeId, int level, MouseEventHandler choose)
    {
        dfControl row = list.AddPrefab(RowPath);
        GameObject go = row.gameObject;
        CommonUtil.SetIcon(go.FindCtl("Icon") as dfSprite, objectType, typeId);
        go.FindCtl("Name").SetText(CommonUtil.GetObjectName(objectType, typeId));
        go.FindCtl("Level").SetText(level);
        dfControl button = go.FindCtl("ChooseBtn");
        button.SetVisible(choose != null);
        button.Click += choose;
        return row;
    }

    protected virtual void OnDestroy()
    {
        if (itemList == this)
        {
            itemList = null;
        }
    }
}
