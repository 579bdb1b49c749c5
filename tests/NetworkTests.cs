/*
 * Checks that the log-on reply from the server started by GameRun reaches handlers registered with
 * MsgHandler, on the thread that runs the test and pumps frames. Three handlers are registered for
 * eRequest_LogOn, and one of them removes itself during its first call. The handler after it must
 * still run that time, and on the second log-on only the other two may run. The finally block
 * unregisters all three so none stays registered for later tests.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Xunit;

[Collection("engine")]
public class NetworkTests
{
    [Fact]
    public void LogOnReplyReachesTheHandlersOnTheMainLoopEvenWhenOneUnregistersItself()
    {
        int mainThread = Thread.CurrentThread.ManagedThreadId;
        int replies = 0, selfRemovingCalls = 0, secondCalls = 0, handlerThread = -1;
        object responseType = null;
        MsgHandler.MsgEventHandler onReply = msg =>
        {
            replies++;
            responseType = msg["response_type"];
            handlerThread = Thread.CurrentThread.ManagedThreadId;
        };
        MsgHandler.MsgEventHandler selfRemoving = null;
        selfRemoving = msg =>
        {
            selfRemovingCalls++;
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, selfRemoving);
        };
        MsgHandler.MsgEventHandler second = msg => secondCalls++;
        using (GameRun run = new GameRun())
        {
            try
            {
                MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, onReply);
                MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, selfRemoving);
                MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, second);

                LogOnAndWaitForReply(run, () => replies == 1);
                // response_type must arrive boxed as an int with value 0.
                Assert.IsType<int>(responseType);
                Assert.Equal(0, (int)responseType);
                // The handler ran on the test's own thread, during Frames, not on a network
                // thread.
                Assert.Equal(mainThread, handlerThread);
                Assert.Equal(1, selfRemovingCalls);
                Assert.Equal(1, secondCalls);

                // The second reply reaches onReply and second but not the handler that removed
                // itself.
                LogOnAndWaitForReply(run, () => replies == 2);
                Assert.Equal(1, selfRemovingCalls);
                Assert.Equal(2, secondCalls);
            }
            finally
            {
                MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, onReply);
                MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, selfRemoving);
                MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, second);
            }
        }
    }

    /// <summary>
    /// Sends a log-on and pumps one frame every 10 ms until done holds or 5 seconds pass; the
    /// handlers are called while frames run, so waiting without frames would see no reply.
    /// </summary>
    static void LogOnAndWaitForReply(GameRun run, System.Func<bool> done)
    {
        Network.SendCommonMsg(eMsgEventID.eMsgEvent_LogOn, new Dictionary<string, object> { { "account", "guest" } });
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            run.Host.Frames(1);
            Thread.Sleep(10);
        }
        Assert.True(done(), "no reply within 5 s");
    }
}
