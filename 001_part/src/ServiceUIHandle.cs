/*
 * Builds and drives a single customer-service panel. Create instantiates the panel prefab under a
 * given root and stores it in a static field. Start then fills in the player ID, the service text
 * and the default QR texture, wires the close and question buttons, and swaps in a
 * platform-specific QR sprite. The button handlers open the question dialog, close the panel, or
 * send the player-info action to either the third-party SDK user center or the in-game personal
 * center, depending on the platform flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class ServiceUIHandle : MonoBehaviour
{
    /// <summary>
    /// Shared across instances: while it is non-null Create does nothing, and Start reads every
    /// child control from it, so Create must run before Start.
    /// </summary>
    private static dfControl ServiceUIPanel = null;
    private dfControl QuestionInputText;

    private dfControl MAIN_serviceCloseButton;
    private dfControl MAIN_serviceQuestionButton;

    /// <summary>
    /// Maps each platform to a QR sprite name and pixel size; platforms missing from this table
    /// keep the default texture loaded in Start.
    /// </summary>
    private static readonly Dictionary<PlatformType, KeyValuePair<string, Vector2>> _thirdQrData =
        new Dictionary<PlatformType, KeyValuePair<string, Vector2>>()
        {
            { PlatformType.UC, new KeyValuePair<string, Vector2>("we_chat_uc",new Vector2(144,144))},
            { PlatformType.AnZhuoSanXing, new KeyValuePair<string, Vector2>("we_chat_pp",new Vector2(152,152))},
            { PlatformType.WanDouJia, new KeyValuePair<string, Vector2>("we_chat_null",new Vector2(152,152))},
            { PlatformType.HuaWei, new KeyValuePair<string, Vector2>("we_chat_as",new Vector2(152,152))},
            { PlatformType.L9, new KeyValuePair<string, Vector2>("we_chat_itools",new Vector2(152,152))},
            { PlatformType.JinLiYX, new KeyValuePair<string, Vector2>("we_chat_yuenan",new Vector2(152,152))},
            { PlatformType.SZYunWang, new KeyValuePair<string, Vector2>("we_chat_yuenan",new Vector2(152,152))},
        };


    public void OnClose(dfControl control, dfMouseEventArgs args)
    {
        // Unity destroys the object at the end of the frame, so the click handlers can still be
        // detached below in the same call.
        UnityEngine.Object.Destroy(gameObject);

        MAIN_serviceCloseButton.Click -= OnClose;
        MAIN_serviceQuestionButton.Click -= OnQuestion;
    }

    public void OnPlayerInfo(dfControl control, dfMouseEventArgs args)
    {
        // Flag 51 yields 1 and opens the SDK user center, flag 0 yields 2 and opens the in-game
        // personal center, and any other unlisted flag yields 3, so nothing happens.
        if (getShowUserCenterType(ThirdPartyAPI.platformFlag) == 1)
        {
            ThirdPartyAPI.UserCenter();
        }

        else if (getShowUserCenterType(ThirdPartyAPI.platformFlag) == 2)
        {
            PersonalCenterUIHandle.Create(PlayerInfoUIHandle.RootGo);
        }
    }

    public void OnQuestion(dfControl control, dfMouseEventArgs args)
    {
        QuestionUIHandle.Create(ServiceUIPanel.gameObject, 0L);
    }

    private int getShowUserCenterType(int pt)
    {
        // The result comes from ThirdPartyAPI.platformFlag read here; the pt argument is not
        // consulted.
        switch (ThirdPartyAPI.platformFlag)
        {
            case 51:
            case 56:
                return 1;
            case 0:
            case 2:
            case 3:
            case 4:
                return 2;
            default:
                return 3;
        }
    }

    // Use this for initialization
    void Start ()
    {
        (ServiceUIPanel.Find("MAIN_servicePlayerID") as dfLabel).Text = string.Format("{0}", GameData.roleProperty.ID);
        (ServiceUIPanel.Find("MAIN_serviceContent1") as dfRichTextLabel).Text = ServiceInfo.ServiceContent1;
        (ServiceUIPanel.Find("MAIN_serviceContent2") as dfRichTextLabel).Text = ServiceInfo.ServiceContent2;
        (ServiceUIPanel.Find("MAIN_serviceQRCode") as dfTextureSprite).Texture = ResourceManager.Instance.LoadResource("Bkg/Texture/we_chat") as Texture;

        QuestionInputText = ServiceUIPanel.Find("QuestionInputText") as dfControl;

        MAIN_serviceCloseButton = ServiceUIPanel.Find("MAIN_serviceCloseButton") as dfControl;
        MAIN_serviceQuestionButton = ServiceUIPanel.Find("MAIN_serviceQuestionButton") as dfControl;
        MAIN_serviceCloseButton.Click += OnClose;
        MAIN_serviceQuestionButton.Click += OnQuestion;

        SetThirdQrCode();
        QuestionDataQuery.QueryQuestion();
    }

    private void SetThirdQrCode()
    {
        var pt = (PlatformType)ThirdPartyAPI.platformFlag;
        // Unlisted platforms return early, leaving the default QR texture visible.
        if (!_thirdQrData.ContainsKey(pt))
        {
            return;
        }

        var QRNull = gameObject.FindCtl("MainPanel/MAIN_serviceWechat/MAIN_serviceQRNull") as dfSprite;
        var QRCode = gameObject.FindCtl("MainPanel/MAIN_serviceWechat/MAIN_serviceQRCode");

        // For example, PlatformType.UC resizes the sprite to 144 by 144, shows we_chat_uc, and
        // then hides the texture QR code.
        var qrData = _thirdQrData[pt];
        var name = qrData.Key;
        var size = qrData.Value;
        QRNull.SetSize(size);
        QRNull.SetSpriteName(name);
        QRNull.SetVisible(true);
        QRCode.SetVisible(false);
    }

    public static void Create(GameObject rootGo)
    {
        // Only one panel can exist while the static reference is set.
        if (ServiceUIPanel != null)
        {
            return;
        }

        ServiceUIPanel = rootGo.GetdfControl().AddPrefabWithPosition("UIPanel/MainUI/MAIN_servicePanel", new Vector3(0, 0, 0));
        // Attaches this script to the new panel by name, passing InitData as the method name.
        ResourceManager.Instance.LoadScript(ServiceUIPanel.gameObject, "ServiceUIHandle", "InitData");
    }

    public void InitData()
    {

    }
}
