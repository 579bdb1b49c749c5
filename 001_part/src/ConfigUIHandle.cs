/*
 * Drives the settings panel. Awake finds the controls. Sound and music checkboxes are set from
 * AudioController and wired to PropertyChangedHandler, which switches effects or music. Every
 * other control is wired to CtlClickHandler. Awake also fills a hidden info panel with AdvertTool
 * activation values and two PlayerPrefs counters. Pressing the four Secret buttons in order
 * reveals that panel. The ShowType button registers RequestReceiver and opens the show-type panel.
 * OnDestroy detaches all handlers and the receiver.
 */
using System.Collections.Generic;
using CommonExtensions;
using UnityEngine;

public class ConfigUIHandle : MonoBehaviour
{
    #region 引用

    public dfControl btnClose;

    public dfCheckbox cbxSound;
    public dfCheckbox cbxMusic;

    /// <summary>
    /// Hidden info panel, shown only when ShowSecret completes the full sequence.
    /// </summary>
    private dfControl _pnlSecretInfo;  //secret info
    private dfLabel _lblCenter;
    private dfLabel _lblIdfa;
    private dfLabel _lblMac;
    private dfLabel _lblAdChannel;
    private dfLabel _lblAdId;
    private dfLabel _lblNet;
    private dfLabel _lblModel;
    #endregion

    //var
    private Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    //const value
    private enum eCtlTags
    {
        Close = 0,
        ReturnLogin,
        Sound,
        Music,
        Secret1,
        Secret2,
        Secret3,
        Secret4,
        ShowType,
    }

    /// <summary>
    /// Text written into the info panel's center label.
    /// </summary>
    private static readonly string _copyRight = "Copyright© 2015 Garsatec Game, All rights reserved.";

    #region MonoBehaviour function

    private void Awake()
    {
        var dic = new Dictionary<eCtlTags, string>
        {
            { eCtlTags.Close,        "ConfigPanel/CloseButton" },
            { eCtlTags.Sound,        "ConfigPanel/SoundPanel/CheckBox" },
            { eCtlTags.Music,        "ConfigPanel/MusicPanel/CheckBox" },

            { eCtlTags.Secret1,        "SecretPanel/Secret1" },
            { eCtlTags.Secret2,        "SecretPanel/Secret2" },
            { eCtlTags.Secret3,        "SecretPanel/Secret3" },
            { eCtlTags.Secret4,        "SecretPanel/Secret4" },

            { eCtlTags.ShowType,        "MAIN_playerInfoModifyPortraitButton" },
        };

        var rootGo = gameObject;
        foreach (var elm in dic)
        {
            var tag = elm.Key;
            var ctl = rootGo.FindCtl(elm.Value);
            ctl.Tag = tag;
            // An exact type match, so only controls whose runtime type is dfCheckbox take this
            // branch.
            if (ctl.GetType() == typeof(dfCheckbox))
            {
                var ck = ctl as dfCheckbox;


                // Audio is off while the initial state is set. CheckChanged is subscribed only
                // afterwards, so this setup does not call PropertyChangedHandler.
                ck.AudioEnable = false;

                if (tag == eCtlTags.Sound)
                {
                    ck.IsChecked = AudioController.EffectOn;
                }
                else if (tag == eCtlTags.Music)
                {
                    ck.IsChecked = AudioController.MusicOn;
                }

                ck.CheckChanged += PropertyChangedHandler;
                ck.AudioEnable = true;
            }
            else
            {
                ctl.Click += CtlClickHandler;
                // The range relies on Secret1–Secret4 being consecutive in the enum. These
                // controls are cast to dfButton, and their clicks play no sound.
                if (tag >= eCtlTags.Secret1 && tag <= eCtlTags.Secret4)
                {
                    var btn = ctl as dfButton;
                    btn.AudioEnable = false;
                }
            }

            _clickCtls.Add(tag, ctl);
        }

        cbxSound = _clickCtls[eCtlTags.Sound] as dfCheckbox;
        cbxMusic = _clickCtls[eCtlTags.Music] as dfCheckbox;

        // Found separately and not added to the tag dictionary, so the info panel itself has no
        // click handler.
        _pnlSecretInfo = rootGo.FindCtl("SecretPanel/InfoPanel");
        var goSecretInfo =_pnlSecretInfo.gameObject;
        _lblCenter = goSecretInfo.FindCtl("Center") as dfLabel;

        var goRight = goSecretInfo.FindGo("RightPanel");
        _lblIdfa = goRight.FindCtl("Idfa") as dfLabel;
        _lblMac = goRight.FindCtl("Mac") as dfLabel;
        _lblAdChannel = goRight.FindCtl("AdChannel") as dfLabel;
        _lblAdId = goRight.FindCtl("AdId") as dfLabel;
        _lblNet = goRight.FindCtl("Net") as dfLabel;
        _lblModel = goRight.FindCtl("Model") as dfLabel;

        _lblCenter.SetText(_copyRight);

        _lblMac.SetText(AdvertTool.ActivateArgs.Mac);
        // Dashes in the IDFA are shown as spaces.
        _lblIdfa.SetText(AdvertTool.ActivateArgs.Idfa.Replace("-", " "));

        var channel = AdvertTool.ActivateArgs.AdChannel;
        _lblAdChannel.SetText(string.Format("adch={0}, adid={1}", channel, AdvertTool.ActivateArgs.AdId));
        _lblAdId.SetText(string.Format("{0}, pfid={1}", AdvertTool.ActivateArgs.Ip, ThirdPartyAPI.platformFlag));

        // Each counter stays 0 when its PlayerPrefs key is absent.
        var res = 0;
        var req = 0;

        if (PlayerPrefs.HasKey("activate_key_res__201504161501"))
        {
            res = PlayerPrefs.GetInt("activate_key_res__201504161501");
        }

        if (PlayerPrefs.HasKey("activate_key_req__201504161501"))
        {
            req = PlayerPrefs.GetInt("activate_key_req__201504161501");
        }

        _lblNet.SetText(string.Format("{0}, res={1}, req={2}", AdvertTool.ActivateArgs.Net, res, req));
        _lblModel.SetText(AdvertTool.ActivateArgs.Model);
    }

    private void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)ctl.Tag;
        Print.P("CtlClickHandler", tag);

        switch (tag)
        {
            case eCtlTags.Close:
                Clear();
                break;
            case eCtlTags.Secret1:
            case eCtlTags.Secret2:
            case eCtlTags.Secret3:
            case eCtlTags.Secret4:
                ShowSecret(tag);
                break;
            case eCtlTags.ShowType:
                // Registered before the show-type panel opens, so that request's response is
                // handled here while this panel exists.
                MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_ChangePlayerShowType, RequestReceiver);
                MsgHandler.RegistRequestFun(eMsgRequestType.CS_ChangePlayerShowType, RequestReceiver);
                ShowTypeUIHandle.Create(PlayerInfoUIHandle.RootGo);
                break;
            default:
                break;
        }
    }

    private void PropertyChangedHandler(dfControl ctl, bool value)
    {
        var tag = (eCtlTags)ctl.Tag;
        Print.P("PropertyChangedHandler", tag);

        switch (tag)
        {
            case eCtlTags.Sound:
                AudioController.TurnOnOffEffect(value);
                break;
            case eCtlTags.Music:
                AudioController.TurnOnOffMusic(value);
                break;
            default:
                break;
        }
    }

    private void RequestReceiver(Dictionary<string, object> msg)
    {
        // Called for every message delivered here, before the request type is checked.
        WaitUIHandle.Stop();
        var requestType = (eMsgRequestType)msg["request_type"].ToInt();
        var responseType = (eMsgResponseType)msg["response_type"].ToInt();

        if (requestType == eMsgRequestType.CS_ChangePlayerShowType)
        {
            MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_ChangePlayerShowType, RequestReceiver);
            // Only CommonSeccess shows a hint. Other responses just unregister.
            if (responseType == eMsgResponseType.SC_MsgResponse_CommonSeccess)
            {
                var showType = msg["show_type"].ToInt();
                CommonUtil.DisplayHint("change_show_type_success");
            }

        }
    }

    private void OnDestroy()
    {
        // Every control has Click detached, and checkboxes also lose CheckChanged.
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
            if (ctl.GetType() == typeof(dfCheckbox))
            {
                (ctl as dfCheckbox).CheckChanged -= PropertyChangedHandler;
            }
        }

        MsgHandler.UnRegistRequestFun(eMsgRequestType.CS_ChangePlayerShowType, RequestReceiver);
    }

    #endregion

    #region private function

    private void Clear()
    {
        GameObjectExtensions.Destroy(gameObject, false);
    }


    /// <summary>
    /// Bit i is set once Secret(i+1) has been pressed in sequence.
    /// </summary>
    private int _secretFlag = 0;
    private void ShowSecret(eCtlTags tag)
    {
        // A press counts only if all lower bits are already set, meaning the flag equals (1 <<
        // ndx) - 1. Trace: Secret1 needs 0 and sets 1, Secret2 needs 1 and sets 3, Secret3 needs 3
        // and sets 7, Secret4 needs 7 and sets 15. An out-of-order press resets the flag and hides
        // the panel. So does any press after 15 is reached, since 15 matches no expected value.
        var ndx = (int)tag - (int)eCtlTags.Secret1;
        if (_secretFlag != ((1 << ndx) - 1))
        {
            _secretFlag = 0;
            _pnlSecretInfo.SetVisible(false);
            return;
        }

        _secretFlag |= (1 << ndx);
        // length is 4, so the panel opens when the flag reaches 15.
        var length = (int)eCtlTags.Secret4 - (int)eCtlTags.Secret1 + 1;
        if (_secretFlag != ((1 << length) - 1))
        {
            return;
        }

        _pnlSecretInfo.SetVisible(true);
        // Revealing the panel also sets ChargeUIHandle.IsOpen.
        ChargeUIHandle.IsOpen = true;
    }

    #endregion


    #region control function

    /// <summary>
    /// Same effect as Clear, with a log line added.
    /// </summary>
    public void BtnCloseClickHandler()
    {
        Print.P("########### Config panel is closed");
        GameObjectExtensions.Destroy(gameObject, false);
    }

    public void CbxSoundClickHandler()
    {
    }

    public void CbxMusicClickHandler()
    {
    }

    /// <summary>
    /// Same sync as in Awake, but without switching AudioEnable off around it.
    /// </summary>
    private void Init()
    {
        cbxSound.IsChecked = AudioController.EffectOn;
        cbxMusic.IsChecked = AudioController.MusicOn;
    }


    #region return login

    public void OnReturnLogin(dfControl control, dfMouseEventArgs mouseEvent)
    {
    }
    #endregion

    #endregion

    public static void Create(GameObject rootGo)
    {
        var root = rootGo.GetdfControl();
        // The prefab is added at local origin under the root's dfControl, and Awake runs when the
        // component is attached.
        var ui = root.AddPrefabWithPosition("UIPanel/MainUI/MAIN_ConfigRootPanel", new Vector3(0, 0, 0));
        ui.AddComponent<ConfigUIHandle>();
    }
}
