/*
 * Opens the show-type selection window after fetching its data from the server. The public Create
 * keeps the parent object and sends the request with both receivers registered. EventReceiver then
 * builds the window under that parent, keeping a weak reference that Instance exposes to the
 * scroll items. The list first fills 18 items and adds six more each time scrolling reaches the
 * end. The close button or a selection destroys the window, and OnDestroy unregisters the
 * receivers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CommonExtensions;

public class ShowTypeUIHandle : MonoBehaviour 
{
    enum eCtlTags
    {
        Close,
    }
    
    private const int _StartAddItemCount = 18;          // 开始给listPanel添加的数量
    private const int _DynamicAddItemCount = 6;         // 滑动时 每次到底部添加数量
    
    private List<ShowTypeData> _showTypeData;
    
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();
    
    private dfControl _btnClose;
    private dfScrollPanel _scpShowType;
    
    private void Awake()
    {
        Dictionary<eCtlTags, string> ctlsDict = new Dictionary<eCtlTags, string>()
        {
            {eCtlTags.Close,"ShowTypePanel/CloseButton"},
        };
        
        GameObject rootGo = this.gameObject;

        foreach (var pair in ctlsDict)
        {
            eCtlTags eTags = pair.Key;
            dfControl ctl = rootGo.FindCtl(pair.Value);
            ctl.Tag = eTags;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(eTags, ctl);
        }

        _scpShowType = rootGo.FindCtl("ShowTypePanel/ShowTypeScrollPanel") as dfScrollPanel;
    }
    
    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        eCtlTags eTags = (eCtlTags)ctl.Tag;
        
        Print.P(new object[]{"CtlClickHandler",eTags});
        
        switch (eTags)
        {
            case eCtlTags.Close:
            {
                Clear();
            }
                break;
        }
    }
    
    void OnDestroy()
    {
        // Removes both server receivers in case they are still registered when the window goes
        // away.
        MsgHandler.UnRegistEventFun((eMsgEventID)(eMsgResponseType.ShowType), EventReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.ShowType, RequestReceiver);
        
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }
    
    public void Clear()
    {
        this.gameObject.Destroy();
    }

    private void InitOneItem(ShowTypeData info)
    {
        ShowTypeScrollItemUIHandle.Create(_scpShowType, info);
    }


    private void AddOneItem()
    {
        // The count of items already in the panel is the index of the next entry, so items go in
        // list order and stop once all are shown. With 25 entries, 18 go in at start, the first
        // scroll end reaches 24, and the next adds one and returns early five times.
        int uiItemCount = _scpShowType.GetItemCount();
        if (uiItemCount >= _showTypeData.Count)
        {
            return;
        }
        var info = _showTypeData[uiItemCount];
        if (info == null)
        {
            Print.E(new object[] {"show type data is null in ShowTypeUIHandle.AddOneRow"});
            return;
        }

        InitOneItem(info);
    }

    private void DynamicAddScrollItem(dfControl ctl)
    {
        for (int i = 0; i < _DynamicAddItemCount; i++)
        {
            AddOneItem();
        }
    }
    
    private void InitScrollPanel()
    {
        for (int i = 0; i < _StartAddItemCount; i++)
        {
            AddOneItem();
        }
        _scpShowType.RegisterScrollEndHandler(DynamicAddScrollItem);       //注册自动添加新项
        // The list starts scrolled to the top and becomes visible only after the first batch has
        // been added.
        _scpShowType.SetScrollPosition(0,0);
        _scpShowType.SetVisible(true);
    }

    private void Init(Dictionary<string, object> msg)
    {
        _showTypeData = BuildShowTypeData(msg);
        InitScrollPanel();
    }

    private static List<ShowTypeData> BuildShowTypeData(Dictionary<string, object> msg)
    {
        // show_type_list maps the strings "1" to "n" to entries, and reading them in counting
        // order keeps the list ordered by that key whatever order the dictionary holds. A gap in
        // the numbering throws KeyNotFoundException.
        Dictionary<string, object> listMsg = (Dictionary<string, object>) msg["show_type_list"];
        int listLen = listMsg.Count;
        
        List<ShowTypeData> list = new List<ShowTypeData>();
        
        // 防止序号乱了
        for (int i = 1; i <= listLen; i++)
        {
            object data = listMsg[i.ToString()];
            list.Add(new ShowTypeData(data.ToMsg()));
        }

        return list;
    }
    
    private static void Create(Dictionary<string, object> msg)
    {
        dfControl ctlRoot = RootGo.GetdfControl().AddPrefabWithPosition("UIPanel/MainUI/MAIN_ShowTypeRootPanel", new Vector3(0,0,0));
        // Instance is set before Init, so scroll items built during Init can already reach the
        // window.
        _wrInstance = new WeakReference(ctlRoot.AddComponent<ShowTypeUIHandle>());
        Instance.Init(msg);
    }
    
    private static void EventReceiver(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        Print.P(new object[]{"ShowType EventReceiver"});
        // The event receiver fires once: it removes itself before building the window, so a later
        // event of the same kind opens no second window.
        MsgHandler.UnRegistEventFun((eMsgEventID)(eMsgResponseType.ShowType), EventReceiver);
        
        Create(msg);
    }

    private static void RequestReceiver(Dictionary<string, object> msg)
    {
        WaitUIHandle.Stop();
        Print.P(new object[]{"ShowType RequestReceiver",msg});

        eMsgRequestType eType = (eMsgRequestType) msg["request_type"].ToInt();
        eMsgResponseType eResType = (eMsgResponseType) msg["response_type"].ToInt();

        // Only a ShowType request result unregisters this receiver.
        if (eType == eMsgRequestType.ShowType)
        {
            MsgHandler.UnRegistRequestFun(eMsgRequestType.ShowType, RequestReceiver);
        }
    }
    
    private static void SendMsg()
    {
        WaitUIHandle.Start(20, "wait_server_tip_default");
        
        // Both receivers are removed before being added again, so a repeated Create does not leave
        // a second pair registered.
        MsgHandler.UnRegistEventFun((eMsgEventID)(eMsgResponseType.ShowType), EventReceiver);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.ShowType, RequestReceiver);
        
        MsgHandler.RegistEventFun((eMsgEventID)(eMsgResponseType.ShowType), EventReceiver);
        MsgHandler.RegistRequestFun(eMsgRequestType.ShowType, RequestReceiver);
        
        Dictionary<string, object> msg = new Dictionary<string, object>()
        {
            { "flag", 1},
        };

        Network.SendCommonMsg(eMsgEventID.ShowTypeGet, msg);
    }
    
    private static WeakReference _wrInstance;
    /// <summary>
    /// Held through a weak reference, so the static field alone does not keep the window component
    /// from garbage collection; scroll items use it to close the window.
    /// </summary>
    public static ShowTypeUIHandle Instance { get { return _wrInstance.ToOrigin<ShowTypeUIHandle>(); } }
    
    private static WeakReference _wrRootGo;
    public static GameObject RootGo { get { return _wrRootGo.ToOrigin<GameObject>(); } }
    
    public static void Create(GameObject rootGo)
    {
        // The parent is held only weakly until the server responds and the private Create places
        // the window under it.
        _wrRootGo = new WeakReference(rootGo);
        SendMsg();
    }
}
