/*
 * Checks the game's core services: the guest data and main view after start, the view stack kept
 * by ViewController, the fight power hint on a view change, and handler registration on a
 * GallaVanScriptBase screen. The view tests rely on CreateView hiding the current top view and
 * DestroyView removing the top one and reactivating the view below. The last test builds its own
 * screen without GameRun and feeds messages straight into MsgHandler.Dispatch.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CoreJobsTests
{
    [Fact]
    public void StartLogsInAndPutsUpTheMainView()
    {
        using (GameRun run = new GameRun())
        {
            // These values come from the start-up login; other test files rely on the same guest
            // with ID 10001, level 30 and 500 gold.
            Assert.Equal("Guest", GameData.roleProperty.Name);
            Assert.Equal(10001, GameData.roleProperty.ID);
            Assert.Equal(30, GameData.PlayerLevel);
            Assert.Equal(500, GameData.roleProperty.GoldCoin);
            Assert.Equal("guest", GameData.GetStringProperty("game_account"));
            Assert.NotNull(GameScriptProxy.Instance.netProxy);
            Assert.Contains("MainView [dfPanel]", run.Host.Show());
        }
    }

    [Fact]
    public void ViewStackHidesRestoresAndForgets()
    {
        using (GameRun run = new GameRun())
        {
            GameObject main = MainUIHandle.Instance.gameObject;
            int reactivated = 0;
            // CreateView hides the current top view, here the main view, and keeps the callback,
            // which runs when this view is on top again.
            GameObject first = ViewController.CreateView(MainUIHandle.ViewPath, () => reactivated++);
            Assert.False(main.activeSelf);
            GameObject second = ViewController.CreateView(MainUIHandle.ViewPath, null);
            Assert.False(first.activeSelf);

            // DestroyView removes the top view, but the object is only gone after a frame; Unity's
            // overloaded == then makes the destroyed GameObject compare equal to null.
            ViewController.DestroyView();
            run.Host.Frames(1);
            Assert.True(second == null);
            Assert.True(first.activeSelf);
            // The callback given with first ran exactly once, when second was removed.
            Assert.Equal(1, reactivated);

            // After ClearStack the stack no longer holds first, so the following DestroyView
            // leaves it alive and active.
            ViewController.ClearStack();
            ViewController.DestroyView();
            run.Host.Frames(1);
            Assert.True(first != null && first.activeSelf);
        }
    }

    [Fact]
    public void AViewChangeShowsHowTheFightPowerMovedUnlessAScreenBlocksIt()
    {
        using (GameRun run = new GameRun())
        {
            // Raises the team fight capacity by 100 so the next view change has a difference to
            // report.
            GameData.roleProperty.roleData[RoleProperty.PropTeamFightCapacity] += 100;
            // With the block on, the view change must not put up a HintPanel.
            FightPower.popBlockOn();
            ViewController.CreateView(MainUIHandle.ViewPath, null);
            run.Host.Frames(1);
            Assert.DoesNotContain("HintPanel", run.Host.Show());

            // With the block off, the next change reports the full +100, so the blocked change did
            // not use up the difference.
            FightPower.popBlockOff();
            ViewController.DestroyView();
            run.Host.Frames(1);
            Assert.Contains("\"Fight power +100\"", run.Host.Show());
        }
    }

    /// <summary>
    /// Exposes the protected handler tables and registration calls of GallaVanScriptBase; every
    /// stored handler only counts calls.
    /// </summary>
    private class Screen : GallaVanScriptBase
    {
        public int calls;
        public void Store(eMsgEventID id, eMsgRequestType type)
        {
            // Handlers go into the tables first; RegistEventFun and RegistRequestFun take only the
            // key, so they register what is stored here.
            _eventReceivers[id] = msg => calls++;
            _requestReceivers[type] = msg => calls++;
        }
        public void Register(eMsgEventID id, eMsgRequestType type) { RegistEventFun(id); RegistRequestFun(type); }
        public void Unregister(eMsgEventID id, eMsgRequestType type) { UnRegistEventFun(id); UnRegistRequestFun(type); }
    }

    [Fact]
    public void StoredHandlersRegisterOnceAndUnregister()
    {
        Screen screen = new GameObject("Screen").AddComponent<Screen>();
        eMsgEventID push = eMsgEventID.ShowTypeGet;
        eMsgRequestType reply = eMsgRequestType.ShowType;
        screen.Store(push, reply);
        screen.Register(push, reply);
        // Registering twice must not double the handlers: each dispatch below adds only one call.
        screen.Register(push, reply);

        // A message with event_id reaches the event handler. The second message carries both keys,
        // yet the total is 2, so it is handled once.
        MsgHandler.Dispatch(new Dictionary<string, object> { { "event_id", (int)push } });
        MsgHandler.Dispatch(new Dictionary<string, object> { { "request_type", (int)reply }, { "event_id", (int)push } });
        Assert.Equal(2, screen.calls);

        // After unregistering, neither kind of message is counted any more.
        screen.Unregister(push, reply);
        MsgHandler.Dispatch(new Dictionary<string, object> { { "event_id", (int)push } });
        MsgHandler.Dispatch(new Dictionary<string, object> { { "request_type", (int)reply } });
        Assert.Equal(2, screen.calls);
    }
}
