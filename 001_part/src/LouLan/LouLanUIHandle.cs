using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The LouLan ranking screen: asks the server for the ranking and the prizes of its rank tiers and
/// lists them, one LouLanScrollItemUIHandle row each.
/// </summary>
public class LouLanUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/LouLan/LouLanPanel";

    public static void Create()
    {
        Network.SendCommonMsg(eMsgEventID.eMsgLouLanTopList, new Dictionary<string, object> { { "flag", 1 } });
        MsgHandler.RegistRequestFun(eMsgRequestType.eResLouLanTopList, OnTopList);
        WaitUIHandle.Start();
    }

    /// <summary>The texture at <paramref name="path"/> under Resources, or null.</summary>
    public static Texture LoadTexture(string path)
    {
        return ResourceManager.Instance.LoadResource(path) as Texture;
    }

    /// <summary>The server's answer: top_list {"1".. : LouLanTopInfo}, prize_list {"1".. : LouLanPrize}.</summary>
    private static void OnTopList(Dictionary<string, object> msg)
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eResLouLanTopList, OnTopList);
        WaitUIHandle.Stop(false);
        if (msg["response_type"].ToInt() != 0)
        {
            return;
        }
        CommonUtil.GetDfControl(ViewPath).AddComponent<LouLanUIHandle>().Init(msg);
    }

    private void Init(Dictionary<string, object> msg)
    {
        dfScrollPanel topList = gameObject.FindCtl("TopList") as dfScrollPanel;
        foreach (KeyValuePair<string, object> kv in msg["top_list"].ToMsg().OrderBy(kv => kv.Key.ToInt()))
        {
            LouLanScrollItemUIHandle.Create(topList, LouLanTopInfo.FromMsg(kv.Value.ToMsg()), true);
        }
        dfScrollPanel prizeList = gameObject.FindCtl("PrizeList") as dfScrollPanel;
        foreach (KeyValuePair<string, object> kv in msg["prize_list"].ToMsg().OrderBy(kv => kv.Key.ToInt()))
        {
            LouLanScrollItemUIHandle.Create(prizeList, LouLanPrize.FromMsg(kv.Value.ToMsg()), false);
        }
        gameObject.FindCtl("CloseButton").Click += OnClickClose;
    }

    private void OnClickClose(dfControl control, dfMouseEventArgs mouseEvent)
    {
        control.Click -= OnClickClose;
        gameObject.Destroy();
    }
}
