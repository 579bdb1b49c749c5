using UnityEngine;

/// <summary>
/// The source tab of a treasure's info screen: where the object is got, from the text table
/// (object_source_&lt;object type&gt;_&lt;type id&gt;). ClickType is the kind of screen it was opened from.
/// </summary>
public class EquipSourceUIHandler : MonoBehaviour
{
    public int ShowObjectType;
    public int ShowTypeID;
    public eClickType ClickType;

    void Start()
    {
        ShowSource(gameObject, ShowObjectType, ShowTypeID);
    }

    public static void ShowSource(GameObject panel, int objectType, int typeId)
    {
        panel.FindCtl("SourceLabel").SetText(StrDict.GetStr("object_source_" + objectType + "_" + typeId));
    }
}
