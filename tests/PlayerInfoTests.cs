/*
 * Drives the player info card and the panels it opens through a GameRun, which holds a UI host and
 * an in-process server, and checks the screen dump, the client's GameData and the server's player
 * record after each step. Show returns the UI tree as text, so most checks look for one control
 * line in it. The helpers read countdown labels as seconds, assert a hint and then let game time
 * pass, and read the server's stored password and support questions under a lock on its player
 * object. Each test builds and disposes its own GameRun, and the "engine" collection keeps xUnit
 * from running these classes in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PlayerInfoTests
{
    /// <summary>
    /// Parses the label text as a TimeSpan and truncates its total seconds, so "00:05:59" gives
    /// 359.
    /// </summary>
    static long Secs(GameRun run, string label)
    {
        return (long)TimeSpan.Parse(run.Host.Find<dfLabel>(label).Text).TotalSeconds;
    }

    /// <summary>
    /// Looks for the exact HintLabel line in the dump, then lets 3 seconds of game time pass before
    /// the caller's next step.
    /// </summary>
    static void AssertHint(GameRun run, string text)
    {
        Assert.Contains("HintLabel [dfLabel] \"" + text + "\"", run.Host.Show());
        run.Host.Wait(3);
    }

    /// <summary>
    /// Reads under a lock on the server's player object, as every server read in this file does.
    /// </summary>
    static string ServerPassword(GameRun run)
    {
        lock (run.Server.Player) return (string)run.Server.Player["password"];
    }

    /// <summary>
    /// Returns the question text stored at problem_list[ticket].detail[n].ask; ticket and entry
    /// keys are strings such as "2" and "1".
    /// </summary>
    static string Ask(GameRun run, string ticket, string n)
    {
        lock (run.Server.Player) return (string)run.Server.Player["problem_list"][ticket]["detail"][n]["ask"];
    }

    [Fact]
    public void PlayerCardShowsTheRoleAndTicksItsCountdowns()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            string shown = run.Host.Show();
            Assert.Contains("MAIN_playerInfoPlayerName [dfLabel] \"Guest\"", shown);
            Assert.Contains("MAIN_playerInfoZhandouliNumber [dfLabel] \"12345\"", shown);
            Assert.Contains("MAIN_playerInfoPortrait [dfSprite] sprite=hero_110012000", shown);
            Assert.Contains("MAIN_playerInfovipIcon [dfSprite] sprite=2", shown);
            // The line ends straight after the type, so the second VIP digit sprite carries no
            // sprite name while the level has one digit.
            Assert.Contains("MAIN_playerInfovipIcon2 [dfSprite]" + Environment.NewLine, shown);
            Assert.Contains("MAIN_playerInfoPresentButton", shown);
            Assert.Contains("MAIN_playerInfoServiceButton", shown);

            long strengthFull = Secs(run, "MAIN_playerInfoContent2");
            long energyFull = Secs(run, "MAIN_playerInfoContent4");
            // The bounds are 30 × 360 = 10800 and 5 × 1800 = 9000 full-refill seconds, each
            // lowered by one interval plus 5 seconds, so a refill already under way is accepted.
            Assert.InRange(strengthFull, 30 * 360 - 365, 30 * 360);
            Assert.InRange(energyFull, 5 * 1800 - 1805, 5 * 1800);
            // The next-point countdown must equal the full countdown modulo its interval: a full
            // time of 10790 gives 10790 % 360 = 350.
            Assert.Equal(strengthFull % 360, Secs(run, "MAIN_playerInfoContent1"));
            Assert.Equal(energyFull % 1800, Secs(run, "MAIN_playerInfoContent3"));
            // Two seconds later both full-refill countdowns have dropped by exactly 2, so the
            // labels follow game time while the card stays open.
            run.Host.Wait(2);
            Assert.Equal(strengthFull - 2, Secs(run, "MAIN_playerInfoContent2"));
            Assert.Equal(energyFull - 2, Secs(run, "MAIN_playerInfoContent4"));

            // Closing and reopening makes the card read the changed coupon flag of service entry 7
            // and VIP level 12 afresh.
            run.Host.Click("MAIN_playerInfoCloseButton");
            ((Dictionary<string, object>)GameData.ServiceData[7])["coupon_flag"] = false;
            GameData.roleProperty.roleData[RoleProperty.PropVipLevel] = 12;
            run.Host.Open("PlayerInfoUIHandle");
            shown = run.Host.Show();
            // Level 12 shows as two digit sprites, 1 and 2, and after these changes neither the
            // present button nor the service button is built.
            Assert.Contains("MAIN_playerInfovipIcon [dfSprite] sprite=1", shown);
            Assert.Contains("MAIN_playerInfovipIcon2 [dfSprite] sprite=2", shown);
            Assert.DoesNotContain("MAIN_playerInfoPresentButton", shown);
            Assert.DoesNotContain("MAIN_playerInfoServiceButton", shown);
        }
    }

    [Fact]
    public void NoticeOpensAndAGiftCodeSentShowsThePrizesOfTheAnswer()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            // The notice button opens the bulletin with its welcome text, and its close button
            // removes the whole panel.
            run.Host.Click("MAIN_playerInfoProclameButton");
            Assert.Contains("ContentLabel [dfRichTextLabel] \"Welcome!", run.Host.Show());
            run.Host.Click("BulletinPanel/CloseButton");
            Assert.DoesNotContain("BulletinPanel", run.Host.Show());

            // A gift code goes through the input panel; the answer closes it, titles a reward
            // panel, lists each prize by name and count, and raises the gold coin total to 600.
            run.Host.Click("MAIN_playerInfoPresentButton");
            run.Host.Type("InputTextbox", "WELCOME2015");
            run.Host.Click("OkButton");
            string shown = run.Host.Show();
            Assert.DoesNotContain("CommonInputPanel", shown);
            Assert.Contains("Title [dfLabel] \"Gift code used\"", shown);
            Assert.Contains("Name1 [dfLabel] \"Goldx100\"", shown);
            Assert.Contains("Name2 [dfLabel] \"Silverx5000\"", shown);
            Assert.Equal(600, GameData.roleProperty.GoldCoin);
        }
    }

    [Fact]
    public void PortraitChosenFromTheCardOrTheSettingsIsSentAndTheAnswerShown()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            // The portrait picker lists 4 show types and marks the current one with a SplashSprite
            // directly under its IconSprite.
            run.Host.Click("MAIN_playerInfoPortrait");
            string shown = run.Host.Show();
            Assert.Equal(4, run.Host.Find<dfScrollPanel>("ShowTypeScrollPanel").Controls.Count);
            Assert.Contains("IconSprite [dfSprite] sprite=hero_110012000" + Environment.NewLine + "          SplashSprite", shown);
            // Choosing closes the picker, changes the card portrait and shows the hint; reopening
            // the card proves the new portrait is kept.
            run.Host.Click("IconSprite");
            Assert.DoesNotContain("MAIN_ShowTypeRootPanel", run.Host.Show());
            Assert.Contains("MAIN_playerInfoPortrait [dfSprite] sprite=hero_110030001", run.Host.Show());
            AssertHint(run, "Portrait changed.");
            run.Host.Click("MAIN_playerInfoCloseButton");
            run.Host.Open("PlayerInfoUIHandle");
            Assert.Contains("MAIN_playerInfoPortrait [dfSprite] sprite=hero_110030001", run.Host.Show());

            // The same picker opened from settings; the second row is clicked on the control
            // itself rather than through Host.Click, followed by Settle before the hint check.
            run.Host.Click("MAIN_playerInfoConfigButton");
            run.Host.Click("MAIN_playerInfoModifyPortraitButton");
            run.Host.Find<dfScrollPanel>("ShowTypeScrollPanel").Controls[1].Find("IconSprite").DoClick();
            run.Host.Settle();
            AssertHint(run, "Portrait changed.");
            // Server and client both hold show type 110012001 after the second choice.
            lock (run.Server.Player) Assert.Equal(110012001, (int)run.Server.Player["role"]["show_type"]);
            Assert.Equal(110012001, GameData.roleProperty.ShowType);
        }
    }

    [Fact]
    public void BindAccountSendsTheAccountAndPasswordMd5AndKeepsTheAnswer()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            // With game_account emptied, the community button leads to the bind panel, whose
            // quick-register button opens a panel that closes back onto it.
            GameData.SetStringProperty("game_account", "");
            run.Host.Click("MAIN_playerInfoCommunityButton");
            run.Host.Click("QuickRegisterButton");
            Assert.Contains("QuickRegisterPanel", run.Host.Show());
            run.Host.Click("QuickRegisterPanel/MainPanel/CloseButton");

            run.Host.Type("NameTextbox", "player01");
            run.Host.Type("PasswordTextbox", "secret1");
            run.Host.Click("BindButton");
            Assert.DoesNotContain("BindAccountPanel", run.Host.Show());
            AssertHint(run, "Account bound.");
            // The bound name lands in pf_username, game_account and PlayerPrefs "account", and the
            // server stores the MD5 of the password rather than its text.
            Assert.Equal("player01", GameData.GetStringProperty("pf_username"));
            Assert.Equal("player01", GameData.GetStringProperty("game_account"));
            Assert.Equal("player01", PlayerPrefs.GetString("account"));
            Assert.Equal(CommonUtil.StringToMD5("secret1"), ServerPassword(run));
        }
    }

    [Fact]
    public void ChangePasswordSendsOldAndNewMd5AndClosesOnSuccess()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            run.Host.Click("MAIN_playerInfoCommunityButton");
            // The personal centre's RightButton opens the password panel; the new password is
            // typed twice to match.
            run.Host.Click("RightButton");
            run.Host.Type("OldPasswordTextbox", "123456");
            run.Host.Type("PasswordTextbox", "abcdef");
            run.Host.Type("RPasswordTextbox", "abcdef");
            run.Host.Click("ModifyButton");
            Assert.DoesNotContain("ChangePasswordPanel", run.Host.Show());
            AssertHint(run, "Password changed.");
            // The server now holds the MD5 of the new password, so the change went through before
            // the panel closed.
            Assert.Equal(CommonUtil.StringToMD5("abcdef"), ServerPassword(run));
        }
    }

    [Fact]
    public void AccountAndPasswordChecksShowTheirHintAndSendNothing()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            // Captured first so the end can show that no failed check sent a change.
            string password = ServerPassword(run);
            run.Host.Open("BindAccountUIHandle");
            run.Host.Click("BindButton");
            // Empty fields are refused before any length check.
            AssertHint(run, "Please enter the account and the password.");
            run.Host.Type("NameTextbox", "player01");
            // Passwords of 5 and of 21 characters fall outside the 6 to 20 range and give the same
            // hint.
            run.Host.Type("PasswordTextbox", "12345");
            run.Host.Click("BindButton");
            AssertHint(run, "A password has 6 to 20 characters.");
            run.Host.Type("PasswordTextbox", new string('a', 21));
            run.Host.Click("BindButton");
            AssertHint(run, "A password has 6 to 20 characters.");

            run.Host.Click("QuickRegisterButton");
            // Full paths pick the quick-register textboxes because the bind panel, still open, has
            // controls with the same names; RPasswordTextbox exists only here, so its short name
            // suffices.
            run.Host.Type("QuickRegisterPanel/MainPanel/InnerPanel/InputPanel/NameTextbox", "player02");
            run.Host.Type("QuickRegisterPanel/MainPanel/InnerPanel/InputPanel/PasswordTextbox", "abcdef");
            run.Host.Type("RPasswordTextbox", "abcdeg");
            run.Host.Click("RegisterButton");
            AssertHint(run, "The two passwords differ.");

            // Change-password checks come in order: empty fields, then an old password too short,
            // then an old password equal to the new; the new-password boxes need full paths since
            // the quick-register panel has the same names.
            run.Host.Open("ChangePasswordUIHandle");
            run.Host.Click("ModifyButton");
            AssertHint(run, "Please enter the old and the new password.");
            run.Host.Type("OldPasswordTextbox", "12345");
            run.Host.Type("ChangePasswordPanel/MainPanel/InnerPanel/InputPanel/PasswordTextbox", "abcdef");
            run.Host.Type("ChangePasswordPanel/MainPanel/InnerPanel/InputPanel/RPasswordTextbox", "abcdef");
            run.Host.Click("ModifyButton");
            AssertHint(run, "A password has 6 to 20 characters.");
            run.Host.Type("OldPasswordTextbox", "abcdef");
            run.Host.Click("ModifyButton");
            AssertHint(run, "The new password must differ from the old one.");

            // No WaitPanel, the account still "guest" and the unchanged server password show that
            // none of the refused inputs reached the server.
            Assert.DoesNotContain("WaitPanel", run.Host.Show());
            Assert.Equal("guest", GameData.GetStringProperty("game_account"));
            Assert.Equal(password, ServerPassword(run));
        }
    }

    [Fact]
    public void QuickRegisterAndRealNameRegistrationSendAndTakeTheirAnswers()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            // A matching pair of passwords registers the account, closes the panel and writes the
            // name to pf_username and game_account.
            run.Host.Open("QuickRegisterUIHandle");
            run.Host.Type("NameTextbox", "player02");
            run.Host.Type("PasswordTextbox", "222222");
            run.Host.Type("RPasswordTextbox", "222222");
            run.Host.Click("RegisterButton");
            Assert.DoesNotContain("QuickRegisterPanel", run.Host.Show());
            AssertHint(run, "Account registered.");
            Assert.Equal("player02", GameData.GetStringProperty("pf_username"));
            Assert.Equal("player02", GameData.GetStringProperty("game_account"));

            run.Host.Open("RegisterIdUIHandle");
            // The real-name panel shows the account just registered; a name without an ID number
            // is refused with a hint.
            Assert.Contains("AccountLabel [dfLabel] \"player02\"", run.Host.Show());
            run.Host.Type("NameTextbox", "Zhang San");
            run.Host.Click("LeftButton");
            AssertHint(run, "Please enter your name and ID card number.");
            run.Host.Type("IDTextbox", "110101199001011234");
            run.Host.Click("LeftButton");
            // With both fields filled the panel closes, real_name and id_card_num keep the entries
            // and register_real_time is no longer empty.
            Assert.DoesNotContain("RegisterIdPanel", run.Host.Show());
            AssertHint(run, "Real name registered.");
            Assert.Equal("Zhang San", GameData.GetStringProperty("real_name"));
            Assert.Equal("110101199001011234", GameData.GetStringProperty("id_card_num"));
            Assert.NotEqual("", GameData.GetStringProperty("register_real_time"));
        }
    }

    [Fact]
    public void PersonalCentreOpensRegistrationAndPasswordAndMovesItsButtonsOnceRegistered()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            run.Host.Click("MAIN_playerInfoCommunityButton");
            string shown = run.Host.Show();
            // For the "guest" account the centre reports a bound account; the real-name submit
            // uses a full path because the centre has its own LeftButton.
            Assert.Contains("AccountLabel [dfLabel] \"guest\"", shown);
            Assert.Contains("Desc2Label [dfRichTextLabel] \"Your account is bound.", shown);
            run.Host.Click("LeftButton");
            run.Host.Type("NameTextbox", "Zhang San");
            run.Host.Type("IDTextbox", "110101199001011234");
            run.Host.Click("RegisterIdPanel/MainPanel/InnerPanel/LeftButton");
            // Once registered, the centre drops its LeftButton and moves RightButton to (198, 274,
            // 0), which still opens the password panel.
            Assert.DoesNotContain("LeftButton", run.Host.Show());
            Assert.Equal(new Vector3(198, 274, 0), run.Host.Find("RightButton").RelativePosition);
            run.Host.Click("RightButton");
            Assert.Contains("ChangePasswordPanel", run.Host.Show());

            // Reopening the centre rebuilds the same layout, so it follows the kept registration
            // rather than the earlier open panel.
            run.Host.Click("PersonalCenterPanel/MainPanel/CloseButton");
            run.Host.Click("MAIN_playerInfoCommunityButton");
            Assert.DoesNotContain("PersonalCenterPanel/MainPanel/InnerPanel/LeftButton", run.Host.Show());
            Assert.Equal(new Vector3(198, 274, 0), run.Host.Find("PersonalCenterPanel/MainPanel/InnerPanel/RightButton").RelativePosition);
        }
    }

    [Fact]
    public void SettingsKeepTheSwitchesAndTheSecretButtonsInOrderShowTheDeviceAndOpenCharging()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            run.Host.Click("MAIN_playerInfoConfigButton");
            // Checking each box turns off sound effects and music in AudioController; reopening
            // settings shows both boxes unchecked, so the switches outlast closing.
            run.Host.Check("SoundPanel/CheckBox");
            run.Host.Check("MusicPanel/CheckBox");
            Assert.False(AudioController.EffectOn);
            Assert.False(AudioController.MusicOn);
            run.Host.Click("ConfigPanel/CloseButton");
            Assert.DoesNotContain("MAIN_ConfigRootPanel", run.Host.Show());
            run.Host.Click("MAIN_playerInfoConfigButton");
            Assert.Contains("SoundPanel [dfPanel]" + Environment.NewLine + "        CheckBox [dfCheckbox] [ ]", run.Host.Show());
            Assert.Contains("MusicPanel [dfPanel]" + Environment.NewLine + "        CheckBox [dfCheckbox] [ ]", run.Host.Show());

            // IsOpen is cleared first so its later true can only come from the secret buttons.
            ChargeUIHandle.IsOpen = false;
            // Secret1 to Secret3 alone show no device label; Secret4 after them shows the Mac from
            // AdvertTool.ActivateArgs and opens charging, and Secret2 then hides the label again.
            foreach (string secret in new[] { "Secret1", "Secret2", "Secret3" }) run.Host.Click(secret);
            Assert.DoesNotContain("Center [dfLabel]", run.Host.Show());
            run.Host.Click("Secret4");
            Assert.Contains("Mac [dfLabel] \"" + AdvertTool.ActivateArgs.Mac + "\"", run.Host.Show());
            Assert.True(ChargeUIHandle.IsOpen);
            run.Host.Click("Secret2");
            Assert.DoesNotContain("Center [dfLabel]", run.Host.Show());
        }
    }

    [Fact]
    public void CustomerServiceShowsItsTextsCachesTheTicketsAndSendsQuestionsAndReplies()
    {
        using (GameRun run = new GameRun())
        {
            run.Host.Open("PlayerInfoUIHandle");
            run.Host.Click("MAIN_playerInfoServiceButton");
            string shown = run.Host.Show();
            // The service panel shows player ID 10001, the hotline and player-group lines in its
            // rich text, and the QR texture named "we_chat".
            Assert.Contains("MAIN_servicePlayerID [dfLabel] \"10001\"", shown);
            Assert.Contains("Service hotline</span>  010-0000 0000<br><span", shown);
            Assert.Contains("Player group</span>  Ask in the game or in the player group<br>\"", shown);
            Assert.Equal("we_chat", run.Host.Find<dfTextureSprite>("MAIN_serviceQRCode").Texture.name);
            // Opening the panel caches the tickets: ReadEmail(false) returns exactly one, ticket
            // 501, with its first reply.
            emailData ticket = emailDataList.ReadEmail(false).myEmailDataList.Single();
            Assert.Equal(501, ticket.emailId);
            Assert.Equal("Stamina refills by one point every 6 minutes.", ticket.questionList[0].ReplyList[0].content);

            run.Host.Click("MAIN_serviceQuestionButton");
            // An empty question is refused; a typed one closes the panel and reaches the server as
            // entry "1" of ticket key "2".
            run.Host.Click("QuestionSubmitBtn");
            AssertHint(run, "Please enter some text.");
            run.Host.Type("QuestionInputText", "Where is my gift?");
            run.Host.Click("QuestionSubmitBtn");
            Assert.DoesNotContain("MAIN_serviceQuestionPanel", run.Host.Show());
            Assert.Equal("Where is my gift?", Ask(run, "2", "1"));

            // Opening QuestionUIHandle with "501" replies on that cached ticket; the server keeps
            // the text as entry "2" of ticket key "1".
            run.Host.Open("QuestionUIHandle", "501");
            run.Host.Type("QuestionInputText", "Thanks!");
            run.Host.Click("QuestionSubmitBtn");
            Assert.Equal("Thanks!", Ask(run, "1", "2"));

            run.Host.Click("MAIN_serviceCloseButton");
            Assert.DoesNotContain("MAIN_servicePanel", run.Host.Show());
        }
    }

    [Fact]
    public void SignOutReturnsToLoginAndTheCommunityButtonFollowsTheChannel()
    {
        using (GameRun run = new GameRun())
        {
            // Under platformFlag 51 the community button calls "SDK_UserCenter" through
            // AndroidJavaObject, recorded in Calls, instead of opening the personal centre.
            ThirdPartyAPI.platformFlag = 51;
            run.Host.Open("PlayerInfoUIHandle");
            run.Host.Click("MAIN_playerInfoCommunityButton");
            Assert.Contains(AndroidJavaObject.Calls, c => c.Key == "SDK_UserCenter");
            Assert.DoesNotContain("PersonalCenterPanel", run.Host.Show());
            run.Host.Click("MAIN_playerInfoCloseButton");

            // Under platformFlag 7 the card is built without the community button.
            ThirdPartyAPI.platformFlag = 7;
            run.Host.Open("PlayerInfoUIHandle");
            Assert.DoesNotContain("MAIN_playerInfoCommunityButton", run.Host.Show());

            // Returning to login replaces the main view with a Login clone.
            run.Host.Click("ReturnLoginButton");
            string shown = run.Host.Show();
            Assert.Contains("Login(Clone)", shown);
            Assert.DoesNotContain("MainView", shown);
        }
    }
}
