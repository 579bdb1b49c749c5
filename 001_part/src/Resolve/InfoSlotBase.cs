using UnityEngine;

/// <summary>The base of the rows that show one hero or item in MainPanel: icon, name in its quality colour, level.</summary>
public class InfoSlotBase : MonoBehaviour
{
    public dfControl MainPanel;

    private dfSprite _sprIcon;
    private dfLabel _lblName;
    private dfLabel _lblLevel;

    public void FindControls()
    {
        GameObject go = MainPanel.gameObject;
        _sprIcon = go.FindCtl("Icon") as dfSprite;
        _lblName = go.FindCtl("Name") as dfLabel;
        _lblLevel = go.FindCtl("Level") as dfLabel;
    }

    protected void Show(int objectType, int typeId, int level, bool showLevel)
    {
        CommonUtil.SetIcon(_sprIcon, objectType, typeId);
        _lblName.SetText(CommonUtil.GetObjectName(objectType, typeId));
        CommonUtil.SetRewardNameColor(_lblName, objectType, typeId);
        _lblLevel.SetText(level);
        _lblLevel.SetVisible(showLevel);
    }
}
