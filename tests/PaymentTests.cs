/*
 * Checks the platform SDK bridge and the charge flow, reading every outgoing SDK call from
 * AndroidJavaObject.Calls, a list of method name and argument pairs. Channel switches the active
 * platform by feeding onGetFlag through ThirdPartyAPI.TestCall, and the tests then check which SDK
 * methods were called and what the screen shows. PreOrders catches ResponsePreOrder replies while
 * the player's steps run, Buy opens ChargeUIHandle and clicks a row, and AssertNothingCredited
 * checks that gold stayed at 500 on both sides after the payment step. Other tests cover sign-in,
 * the exit dialog, role reports and direct platform calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PaymentTests
{
    /// <summary>
    /// Counts recorded calls to method over the whole run, so a count also includes calls made at
    /// start-up and in earlier steps.
    /// </summary>
    static int Count(string method) { return AndroidJavaObject.Calls.Count(c => c.Key == method); }
    /// <summary>
    /// Arguments of the latest call to method; Last throws when there was none, which fails the
    /// test.
    /// </summary>
    static object[] Last(string method) { return AndroidJavaObject.Calls.Last(c => c.Key == method).Value; }
    /// <summary>
    /// Counts literal occurrences of part in a dump; it differs from the overload above by taking
    /// two strings.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    /// <summary>
    /// Sends the PlatformType's number as text, the way the SDK's onGetFlag callback would report
    /// it.
    /// </summary>
    static void Channel(PlatformType channel) { ThirdPartyAPI.TestCall("onGetFlag", ((int)channel).ToString()); }

    /// <summary>Runs the player's steps and returns the pre-order replies that came meanwhile.</summary>
    static List<Dictionary<string, object>> PreOrders(GameRun run, System.Action steps)
    {
        List<Dictionary<string, object>> replies = new List<Dictionary<string, object>>();
        // One delegate instance is kept so that the unregister below removes exactly the handler
        // that was added.
        MsgHandler.MsgEventHandler add = replies.Add;
        MsgHandler.RegistRequestFun(eMsgRequestType.ResponsePreOrder, add);
        steps();
        // Two frames let the server's replies be delivered before the handler is removed.
        run.Host.Frames(2);
        MsgHandler.UnRegistRequestFun(eMsgRequestType.ResponsePreOrder, add);
        return replies;
    }

    static List<Dictionary<string, object>> Buy(GameRun run, string row)
    {
        return PreOrders(run, () => { run.Host.Open("ChargeUIHandle"); run.Host.Click(row); });
    }

    static void AssertNothingCredited(GameRun run)
    {
        Assert.Equal(500, GameData.roleProperty.GoldCoin);
        // Reads the server's player record under a lock on it; its role_data entry "8" must still
        // hold 500 as well.
        lock (run.Server.Player) Assert.Equal(500, (int)run.Server.Player["role"]["role_data"]["8"]);
        Assert.DoesNotContain("WaitPanel", run.Host.Show());
    }

    [Fact]
    public void SdkStartsWithDebugThenInitAndTheReportedChannelSetsTheFlag()
    {
        using (GameRun run = new GameRun())
        {
            // Start-up must call SDK_setDebug, with debug on, before SDK_init, as the first two
            // recorded calls.
            Assert.Equal(new[] { "SDK_setDebug", "SDK_init" }, AndroidJavaObject.Calls.Select(c => c.Key).Take(2));
            Assert.Equal(true, Last("SDK_setDebug")[0]);
            // No channel has been reported yet, so the flag is 0.
            Assert.Equal(0, ThirdPartyAPI.platformFlag);

            // ChannelFlag is what the next init reports back; after two frames 51 must be set in
            // both ThirdPartyAPI and VersionController.
            AndroidJavaObject.ChannelFlag = "51";
            ThirdPartyAPI.setDebugAndInit();
            run.Host.Frames(2);
            Assert.Equal(51, ThirdPartyAPI.platformFlag);
            Assert.Equal(51, VersionController.Instance.PlatformNO);
        }
    }

    [Fact]
    public void SignInSignInAgainSignOutAndSwitchFollowThePlatform()
    {
        using (GameRun run = new GameRun())
        {
            ThirdPartyAPI.Login();
            run.Host.Settle();
            Assert.True(ThirdPartyAPI.userInfo.online);
            Assert.Equal("local-guest", ThirdPartyAPI.userInfo.userId);
            Assert.Equal("local-guest-token", ThirdPartyAPI.userInfo.token);

            // Signing in again makes a second SDK_login call; the count includes the first
            // sign-in.
            ThirdPartyAPI.LoginAgain();
            run.Host.Settle();
            Assert.Equal(2, Count("SDK_login"));
            Assert.True(ThirdPartyAPI.userInfo.online);

            // Sign-out clears the token and the online flag at once, while the login panel
            // replaces the main view only after frames.
            ThirdPartyAPI.Logout();
            Assert.Null(ThirdPartyAPI.userInfo.token);
            Assert.False(ThirdPartyAPI.userInfo.online);
            run.Host.Frames(2);
            string shown = run.Host.Show();
            Assert.Contains("Login(Clone) [dfPanel]", shown);
            Assert.DoesNotContain("MainView", shown);

            // Switching account calls the SDK once, and the main view comes back in place of the
            // login panel.
            ThirdPartyAPI.SwitchAccount();
            run.Host.Settle();
            Assert.Equal(1, Count("SDK_switchAccount"));
            Assert.True(ThirdPartyAPI.userInfo.online);
            shown = run.Host.Show();
            Assert.Contains("MainView", shown);
            Assert.DoesNotContain("Login(Clone)", shown);
        }
    }

    [Fact]
    public void YybSignsInThroughQqASecondSignInSignsOutAndWdjWaitsForThePlatform()
    {
        using (GameRun run = new GameRun())
        {
            // Under PLATFORM_YYB, Login makes no SDK_login call.
            Channel(PlatformType.PLATFORM_YYB);
            ThirdPartyAPI.Login();
            Assert.Equal(0, Count("SDK_login"));

            // A second sign-in on this channel shows the failure hint and the login panel.
            ThirdPartyAPI.LoginAgain();
            run.Host.Frames(2);
            Assert.Contains("\"Sign-in failed. Please sign in again.\"", run.Host.Show());
            Assert.Contains("Login(Clone) [dfPanel]", run.Host.Show());

            // LoginQQ signs the user in and must leave only one login panel.
            ThirdPartyAPI.LoginQQ();
            run.Host.Frames(1);
            Assert.True(ThirdPartyAPI.userInfo.online);
            Assert.Equal(1, Count(run.Host.Show(), "Login(Clone)"));

            // Under PLATFORM_WDJ with online cleared, Login still makes no SDK_login call and puts
            // up WaitPanel instead.
            Channel(PlatformType.PLATFORM_WDJ);
            ThirdPartyAPI.userInfo.online = false;
            Assert.DoesNotContain("WaitPanel", run.Host.Show());
            ThirdPartyAPI.Login();
            run.Host.Frames(1);
            Assert.Equal(0, Count("SDK_login"));
            Assert.Contains("WaitPanel [dfPanel]", run.Host.Show());
        }
    }

    [Fact]
    public void ChargeScreenShowsTheVipBarAndOneRowPerPack()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("ChargeUIHandle");
            string shown = run.Host.Show();
            // The VIP bar shows sprite 2, VIP3 as the next level and 240 still needed; the fill
            // must be 0.76 to three decimals.
            Assert.Contains("VIPLevel1 [dfSprite] sprite=2", shown);
            Assert.DoesNotContain("VIPLevel2", shown);
            Assert.Contains("NeedMoney [dfLabel] \"240\"", shown);
            Assert.Contains("NextVIP [dfLabel] \"VIP3\"", shown);
            Assert.Equal(0.76f, run.Host.Find<dfSprite>("ProgressBar").FillAmount, 3);
            // One month card row and three gold rows; two rows share the 100000 VND price and the
            // others show their own prices.
            Assert.Equal(1, Count(shown, "ScrollItemMonthCard"));
            Assert.Equal(3, Count(shown, "ScrollItemGold"));
            Assert.Equal(2, Count(shown, "Button [dfButton] \"100000 VND\""));
            Assert.Contains("Button [dfButton] \"20000 VND\"", shown);
            Assert.Contains("Button [dfButton] \"15 USD\"", shown);
            Assert.Contains("Bonus [dfLabel] \"Bonus: 30\"", shown);
            // Pack 2 is charged already (FirstCharge 2): only packs 1 and 3 keep their stamp.
            Assert.Contains("Stamp [dfSprite] sprite=stamp2", shown);
            Assert.Contains("Stamp [dfSprite] sprite=stamp3", shown);
            Assert.Equal(3, Count(shown, "Stamp [dfSprite]"));
        }
    }

    [Fact]
    public void ChargeScreenShowsTheMonthCardByItsFlagTheTopVipLabelAndWithChargingOffOnlyTheHint()
    {
        using (GameRun run = new GameRun())
        {
            // The charge switches are changed in place in the shared service data, so the screen
            // reads the new values when it opens.
            Dictionary<string, object> flags = (Dictionary<string, object>)GameData.ServiceData[7];
            // With coupon_flag false the month card row is left out.
            flags["coupon_flag"] = false;
            // VIP level 4 is treated as the top here: the bar is full and the next-level labels
            // are gone.
            GameData.roleProperty.roleData[RoleProperty.PropVipLevel] = 4;
            run.Host.Open("ChargeUIHandle");
            string shown = run.Host.Show();
            Assert.DoesNotContain("ScrollItemMonthCard", shown);
            Assert.Equal(3, Count(shown, "ScrollItemGold"));
            Assert.Contains("ProgressLabel [dfLabel] \"Top VIP level reached\"", shown);
            Assert.DoesNotContain("NeedMoney", shown);
            Assert.DoesNotContain("NextVIP", shown);
            Assert.Equal(1f, run.Host.Find<dfSprite>("ProgressBar").FillAmount);
            run.Host.Click("CloseButton");

            // charge_flag false takes effect after UpdateChargeFlag; the reopened screen shows the
            // closed hint and no pack list.
            flags["charge_flag"] = false;
            ChargeUIHandle.UpdateChargeFlag();
            run.Host.Open("ChargeUIHandle");
            shown = run.Host.Show();
            Assert.Contains("HintLabel [dfLabel] \"Charging is closed.\"", shown);
            Assert.DoesNotContain("ScrollChargePanel", shown);
        }
    }

    [Fact]
    public void BuyingAGoldPackPreOrdersAndThePlatformLeavesItUnpaid()
    {
        using (GameRun run = new GameRun())
        {
            // Exactly one pre-order reply arrives for the gold row, for product gold_980.
            List<Dictionary<string, object>> replies = Buy(run, "ScrollItemGold/Button");
            Assert.Single(replies);
            Assert.Equal("gold_980", replies[0]["product_id"]);
            // SDK_payment gets the server's order id at index 0, the price 15.0 at index 4 and the
            // product id at index 7.
            object[] payment = Last("SDK_payment");
            Assert.Equal(replies[0]["order_id"], payment[0]);
            Assert.Equal(15.0, payment[4]);
            Assert.Equal("gold_980", payment[7]);
            Assert.Equal("gold_980", ThirdPartyAPI.lastPayInfo.productId);
            // The platform never completes the payment, so no gold is credited and no WaitPanel is
            // left.
            AssertNothingCredited(run);
        }
    }

    [Fact]
    public void EachChannelsPreOrderCarriesWhatItsPaymentReadsAndThePlatformLeavesItUnpaid()
    {
        using (GameRun run = new GameRun())
        {
            // Each flag runs one purchase and closes the screen, so the payments below are in flag
            // order.
            int[] flags = { 1, 6, 10, 50, 53, 54, 60, 63, 64, 100 };
            foreach (int flag in flags)
            {
                Channel((PlatformType)flag);
                Buy(run, "ScrollItemGold/Button");
                run.Host.Click("CloseButton");
            }
            object[][] payments = AndroidJavaObject.Calls.Where(c => c.Key == "SDK_payment").Select(c => c.Value).ToArray();
            // One SDK_payment per flag shows that every channel got past its pre-order.
            Assert.Equal(flags.Length, payments.Length);
            // Spot checks of channel-specific arguments: a callback address at index 5 for the
            // first flag, a JSON argument naming the app for the fourth, and "3" at index 7 for
            // the eighth.
            Assert.Equal("http://localhost/event/garsatec", payments[0][5]);
            Assert.Contains("\"appName\": \"Game\"", (string)payments[3][8]);
            Assert.Equal("3", payments[7][7]);
            AssertNothingCredited(run);
        }
    }

    [Fact]
    public void APreOrderWithoutAnOrderIdEndsTheFlowBeforeThePlatform()
    {
        using (GameRun run = new GameRun())
        {
            Dictionary<string, object> packs = (Dictionary<string, object>)GameData.ServiceData[2];
            // A fifth pack copied from pack 1 is added; the pre-order reply then has no order_id,
            // and the flow stops with no SDK_payment and no WaitPanel.
            packs["5"] = new Dictionary<string, object>((Dictionary<string, object>)packs["1"]);
            Assert.False(Buy(run, "ScrollItemGold/Button").Single().ContainsKey("order_id"));
            Assert.Equal(0, Count("SDK_payment"));
            Assert.DoesNotContain("WaitPanel", run.Host.Show());
        }
    }

    [Fact]
    public void AMonthCardWithSixtyDaysLeftIsRefusedElseItIsConfirmedAndPreOrdered()
    {
        using (GameRun run = new GameRun())
        {
            // 60 days plus 100 seconds left, with 86400 seconds per day, is refused with a hint:
            // no confirmation box and no pre-order.
            GameData.roleProperty.roleData[RoleProperty.PropMonthCardTime] = (int)TimeUtil.GetServerStandardTimeStamp() + 60 * 86400 + 100;
            Assert.Empty(Buy(run, "ScrollItemMonthCard/Button"));
            Assert.Contains("\"Your month card still has 60 days or more.\"", run.Host.Show());
            Assert.DoesNotContain("MessageBoxPanel", run.Host.Show());

            // With 59 days left, the click asks for confirmation, and OK sends the pre-order for
            // month_card.
            GameData.roleProperty.roleData[RoleProperty.PropMonthCardTime] = (int)TimeUtil.GetServerStandardTimeStamp() + 59 * 86400;
            List<Dictionary<string, object>> replies = PreOrders(run, () =>
            {
                run.Host.Click("ScrollItemMonthCard/Button");
                Assert.Contains("TextLabel [dfLabel] \"Buy a month card?\"", run.Host.Show());
                run.Host.Click("OKButton");
            });
            Assert.Equal("month_card", replies.Single()["product_id"]);
            Assert.Equal("month_card", Last("SDK_payment")[7]);
            AssertNothingCredited(run);
        }
    }

    [Fact]
    public void AppStoreBuysByProductIdAndTheStoreLeavesItUnpaid()
    {
        using (GameRun run = new GameRun())
        {
            // Under the APPSTORE test flag no pre-order is sent: SDK_payment gets a null order id
            // and the product id, the role id is saved to PlayerPrefs, and the failure code is
            // shown.
            Channel((PlatformType)ThirdPartyAPI.TestPlatformFlag.APPSTORE);
            Assert.Empty(Buy(run, "ScrollItemGold/Button"));
            object[] payment = Last("SDK_payment");
            Assert.Null(payment[0]);
            Assert.Equal("gold_980", payment[7]);
            Assert.Equal("10001", PlayerPrefs.GetString("lastIOSPurchaseRoleId"));
            Assert.Contains("\"Purchase failed (code 1)\"", run.Host.Show());
            AssertNothingCredited(run);
        }
    }

    [Fact]
    public void GoToVipOpensTheVipViewAndCloseRemovesTheScreen()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("ChargeUIHandle");
            // GotoVip replaces the charge screen with the VIP panel.
            run.Host.Click("GotoVip");
            string shown = run.Host.Show();
            Assert.Contains("VIPPanel [dfPanel]", shown);
            Assert.DoesNotContain("ScrollChargePanel", shown);

            run.Host.Open("ChargeUIHandle");
            run.Host.Click("CloseButton");
            Assert.DoesNotContain("ScrollChargePanel", run.Host.Show());
        }
    }

    [Fact]
    public void FacebookInviteCallsThePlatformAndCloseRemovesThePanel()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("FacebookInvitePanel");
            Assert.Contains("InviteButton [dfButton] \"Invite friends\"", run.Host.Show());
            // Invite calls the SDK once; the callback, fed in under PLATFORM_YUENAN, then shows
            // the sent hint without a WaitPanel.
            run.Host.Click("InviteButton");
            Assert.Equal(1, Count("SDK_inviteFacebook"));
            Channel(PlatformType.PLATFORM_YUENAN);
            run.Host.Open("ThirdPartyAPI.TestCall", "onYuenanInviteFacebookCallback", "ok");
            Assert.Contains("\"Invitation sent.\"", run.Host.Show());
            Assert.DoesNotContain("WaitPanel", run.Host.Show());

            run.Host.Click("CloseButton");
            Assert.DoesNotContain("FacebookInvitePanel", run.Host.Show());
        }
    }

    [Fact]
    public void EscapeShowsOneExitDialogCancelClosesItEachTimeAndOkQuits()
    {
        using (GameRun run = new GameRun())
        {
            // Two rounds: a double Escape still shows one exit dialog, and Cancel removes it each
            // time.
            for (int i = 0; i < 2; i++)
            {
                run.Host.Key(KeyCode.Escape);
                run.Host.Key(KeyCode.Escape);
                Assert.Equal(1, Count(run.Host.Show(), "ExitGame(Clone)"));
                Assert.Contains("ButtonCancel [dfButton] \"Cancel\"", run.Host.Show());
                run.Host.Click("ButtonCancel");
                Assert.DoesNotContain("ExitGame", run.Host.Show());
            }
            run.Host.Key(KeyCode.Escape);
            // OK in the game's own dialog asks the engine to quit.
            run.Host.Click("ButtonOk");
            Assert.True(EngineHost.QuitRequested);
        }
    }

    [Fact]
    public void ChannelsQuitThroughTheirSdkOnceEvenAfterTwoEscapes()
    {
        using (GameRun run = new GameRun())
        {
            // On PLATFORM_KUGOU, OK hands quitting to one SDK_quit call, and the engine does not
            // quit by itself.
            Channel(PlatformType.PLATFORM_KUGOU);
            run.Host.Key(KeyCode.Escape);
            run.Host.Key(KeyCode.Escape);
            run.Host.Click("ButtonOk");
            Assert.Equal(1, Count("SDK_quit"));
            Assert.False(EngineHost.QuitRequested);

            // On PLATFORM_360, after the open dialog is cancelled, Escape goes straight to
            // SDK_quit and puts up no exit panel.
            Channel(PlatformType.PLATFORM_360);
            run.Host.Click("ButtonCancel");
            run.Host.Key(KeyCode.Escape);
            Assert.Equal(2, Count("SDK_quit"));
            Assert.DoesNotContain("ExitGame", run.Host.Show());
            // The SDK's own exit dialog is confirmed: the game quits, though it made no panel.
            ThirdPartyAPI.TestCall("closeGameCallback", "0");
            Assert.True(EngineHost.QuitRequested);
        }
    }

    [Fact]
    public void TheRoleReportAtLoginGoesToTheChannelOnce()
    {
        using (GameRun run = new GameRun())
        {
            // On PLATFORM_UC, sign-in sends exactly one role report, which carries the role name.
            Channel(PlatformType.PLATFORM_UC);
            ThirdPartyAPI.Login();
            run.Host.Settle();
            Assert.Equal(1, Count("SDK_extendInfoSubmit"));
            Assert.Contains("\"roleName\": \"Guest\"", (string)Last("SDK_extendInfoSubmit")[0]);
        }
    }

    [Fact]
    public void RoleDataGoesToTheChannelOnceBothPartsAreInAndOtherCallsReachThePlatform()
    {
        using (GameRun run = new GameRun())
        {
            Channel(PlatformType.PLATFORM_UC);
            ThirdPartyAPI.Login();
            // Two calls with the first flag false send nothing; once calls with it true follow,
            // exactly one report is sent.
            ThirdPartyAPI.OnRoleDataEnd(false, true);
            ThirdPartyAPI.OnRoleDataEnd(false, true);
            Assert.Equal(0, Count("SDK_extendInfoSubmit"));
            ThirdPartyAPI.OnRoleDataEnd(true, false);
            ThirdPartyAPI.OnRoleDataEnd(true, true);
            Assert.Equal(1, Count("SDK_extendInfoSubmit"));
            string report = (string)Last("SDK_extendInfoSubmit")[0];
            // The report carries the guest's id 10001, level 30 and zone Local, each as a string.
            Assert.Contains("\"roleId\": \"10001\"", report);
            Assert.Contains("\"roleLevel\": \"30\"", report);
            Assert.Contains("\"zoneName\": \"Local\"", report);

            // These pass straight to the platform: the web view gets the given address,
            // openGooglePlay opens the configured store address, UserCenter is called once, and
            // the action name reaches DoSDKAction.
            ThirdPartyAPI.OpenWebView("http://localhost/news");
            Assert.Equal("http://localhost/news", Last("StartWebView")[0]);
            ThirdPartyAPI.openGooglePlay();
            Assert.Equal("http://localhost/store", Last("OpenWeb")[0]);
            ThirdPartyAPI.UserCenter();
            Assert.Equal(1, Count("SDK_UserCenter"));
            ThirdPartyAPI.DoSDKAction("share");
            Assert.Equal("share", Last("DoSDKAction")[0]);
        }
    }
}
