/*
 * Drives one entry in the show-type scroll list. Create adds the item prefab to the scroll panel
 * and attaches this component, whose Awake wires the icon's click and finds the sprites before
 * Init stores the entry and draws it. Clicking the icon closes the list window and asks the server
 * to switch to that show type, unless that type is already in use.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonExtensions;

public class ShowTypeScrollItemUIHandle : MonoBehaviour 
{
    private enum eCtlTags
    {
        Icon,
    }
    
    Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    private dfControl _sprSplash;
    private dfSprite _sprShowType;
    private ShowTypeData _info;
    
    private void Awake()
    {
        Dictionary<eCtlTags, string> ctlsDict = new Dictionary<eCtlTags, string>()
        {
            {eCtlTags.Icon,"IconSprite"},
        };
        
        GameObject rootGo = this.gameObject;

        foreach (var pair in ctlsDict)
        {
            eCtlTags eTags = pair.Key;
            dfControl ctl = rootGo.FindCtl(pair.Value);
            // The enum tag lets the shared click handler tell which control fired.
            ctl.Tag = eTags;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(eTags, ctl);
        }

        _sprShowType = _clickCtls[eCtlTags.Icon] as dfSprite;
        _sprSplash = rootGo.FindCtl("SplashSprite");
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        eCtlTags eTags = (eCtlTags)ctl.Tag;
        
        Print.P(new object[]{"CtlClickHandler",eTags});
        
        switch (eTags)
        {
            case eCtlTags.Icon:
            {
                SendMsg(_info);
            }
                break;
        }
    }

    void OnDestroy()
    {
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }

    private void SendMsg(ShowTypeData info)
    {
        // Clicking the entry already in use sends nothing and leaves the window open.
        if (info.InUse)
        {
            return;
        }
        
        WaitUIHandle.Start(20, "wait_server_tip_default");
        
        Print.Pf("Show Type change to [{0}]",info.ShowType);
        // The list window is closed before the request goes out, and this item handles no reply.
        ShowTypeUIHandle.Instance.Clear();
        
        Dictionary<string, object> msg = new Dictionary<string, object>()
        {
            { "order",info.Order},
            { "show_type",info.ShowType},
        };
        Network.SendCommonMsg(eMsgEventID.ShowTypeChange, msg);
    }
    
    
    private void Init(ShowTypeData info)
    {
        _info = info;

        // The splash sprite is visible only on the entry in use.
        _sprSplash.SetVisible(_info.InUse);
        
        CommonUtil.SetIcon(_sprShowType, (int)eShowObjeceType.ShowType, _info.ShowType, false);
        
        Print.P(new object[]{"ShowTypeData " + _info.ShowType});
    }
    
    public static void Create(dfScrollPanel fatherScp,ShowTypeData info)
    {
        dfControl ctlRoot = fatherScp.AddPrefab("UIPanel/MainUI/MAIN_ShowTypeScrollItem");

        var ui = ctlRoot.AddComponent<ShowTypeScrollItemUIHandle>();
        
        ui.Init(info);
    }
    

}
