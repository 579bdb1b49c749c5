using UnityEngine;

/// <summary>The source tab of the newer treasure screens: where the item EquipTypeID is got.</summary>
public class EquipSourceUIHandler_new : MonoBehaviour
{
    public int EquipTypeID;

    void Start()
    {
        EquipSourceUIHandler.ShowSource(gameObject, (int)ItemType.eTypeEquip, EquipTypeID);
    }
}
