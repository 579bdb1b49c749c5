using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The social screen: one row per entry of its config (shejiao_config: the entries' text keys, in
/// order), each row carrying a ShejiaoRowItem; clicking a row selects it.
/// </summary>
public class ShejiaoUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/Shejiao/ShejiaoPanel";
    public const string RowPath = "UIPanel/Shejiao/ShejiaoRow";

    private List<dfControl> _rows = new List<dfControl>();

    public static void Create()
    {
        CommonUtil.GetDfControl(ViewPath).AddComponent<ShejiaoUIHandle>();
    }

    void Start()
    {
        dfControl list = gameObject.FindCtl("RowList");
        foreach (JToken entry in JSONConfigManager.GetArrayConfigData("shejiao_config"))
        {
            dfControl row = list.AddPrefab(RowPath);
            row.name = (string)entry;
            row.gameObject.FindCtl("Name").SetText((string)entry);
            row.Click += ItemClick;
            row.AddComponent<ShejiaoRowItem>().script = this;
            _rows.Add(row);
        }
        gameObject.FindCtl("CloseButton").Click += OnClickClose;
    }

    /// <summary>Selects the clicked row: only its Selected mark shows.</summary>
    public void ItemClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        foreach (dfControl row in _rows)
        {
            row.gameObject.FindCtl("Selected").SetVisible(row == control);
        }
    }

    private void OnClickClose(dfControl control, dfMouseEventArgs mouseEvent)
    {
        control.Click -= OnClickClose;
        gameObject.Destroy();
    }
}
