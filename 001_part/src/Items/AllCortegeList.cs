using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero picker: the player's heroes; choosing one sends what the picker was opened for, and
/// its answer closes the picker (the opener handles the answer too).
/// </summary>
public class AllCortegeList : ItemListUIHandleBase
{
    /// <summary>What the chosen hero is for: the guard of the ZhuLu city given as the id.</summary>
    public enum OpenType
    {
        ChangeCityGuard,
    }

    private int _id;

    public static void Create(GameObject parent, int id, OpenType openType)
    {
        AllCortegeList list = Open<AllCortegeList>(parent, AllEquipList.ViewPath);
        list._id = id;
        list.gameObject.FindCtl("CloseBtn").Click += (ctl, args) => list.gameObject.Destroy();
        dfScrollPanel rows = list.gameObject.FindCtl("ListPanel") as dfScrollPanel;
        foreach (CortegeProperty cp in GameData.cortegeList.Values)
        {
            long cortegeId = cp.ID;
            AddRow(rows, (int)ItemType.eTypeCortege, cp.typeID, cp.Level, (ctl, args) => list.PutGuard(cortegeId));
        }
        MsgHandler.RegistRequestFun(eMsgRequestType.eResPutGuard, list.OnPutGuardResult);
    }

    private void PutGuard(long cortegeId)
    {
        WaitUIHandle.Start();
        Network.SendCommonMsg(eMsgEventID.eMsgPutGuardReq, new Dictionary<string, object> { { "city_id", _id }, { "cortege_id", cortegeId } });
    }

    private void OnPutGuardResult(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        if (msg["response_type"].ToInt() == 0)
        {
            gameObject.Destroy();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eResPutGuard, OnPutGuardResult);
    }
}
