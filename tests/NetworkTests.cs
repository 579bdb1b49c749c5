using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[Collection("engine")]
public class NetworkTests
{
    [Fact]
    public void LogOnReplyReachesTheHandlersOnTheMainLoopEvenWhenOneUnregistersItself()
    {
        GameServerHost server = new GameServerHost();
        server.Start(0);
        GameHost host = null;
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
        try
        {
            // Boots the game, which connects through the connection setting and logs in.
            host = new GameHost(Path.Combine(Path.GetTempPath(), "network-test"), server.Port);
            Assert.True(Network.Connect("127.0.0.1", server.Port));
            MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, onReply);
            MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, selfRemoving);
            MsgHandler.RegistRequestFun(eMsgRequestType.eRequest_LogOn, second);

            Network.SendCommonMsg(eMsgEventID.eMsgEvent_LogOn, new Dictionary<string, object> { { "account", "guest" } });
            RunFramesUntil(host, () => replies == 1);

            Assert.IsType<int>(responseType);
            Assert.Equal(0, (int)responseType);
            Assert.Equal(mainThread, handlerThread);
            Assert.Equal(1, selfRemovingCalls);
            Assert.Equal(1, secondCalls);

            Network.SendCommonMsg(eMsgEventID.eMsgEvent_LogOn, new Dictionary<string, object> { { "account", "guest" } });
            RunFramesUntil(host, () => replies == 2);
            Assert.Equal(1, selfRemovingCalls);
            Assert.Equal(2, secondCalls);
        }
        finally
        {
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, onReply);
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, selfRemoving);
            MsgHandler.UnRegistRequestFun(eMsgRequestType.eRequest_LogOn, second);
            Network.Close();
            if (host != null) host.Shutdown();
            server.Stop();
        }
    }

    static void RunFramesUntil(GameHost host, System.Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            host.Frames(1);
            Thread.Sleep(10);
        }
        Assert.True(done(), "no reply within 5 s");
    }
}
