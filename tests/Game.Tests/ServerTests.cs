/*
 * Runs the client's network code against an in-process server. A shared fixture starts
 * Server.ServerHost for the class and stops it afterwards. Each test registers an account over
 * HTTP, logs in through FJSocket2, and waits on its events for the answers to reach PlayerData.
 * FJSocket2 is a singleton whose one connection is reused across tests, so tests wait until a drop
 * has been heard before pointing it elsewhere, and each handler they add is removed again. One
 * test opens its own TcpListener as the game server and splits an answer across two writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class ServerFixture : IDisposable
{
    public ServerFixture() : this(0) { }
    /// <summary>
    /// Both ports are passed as 0, and the tests read the ports in use back from
    /// ServerHost.HttpPort and TcpPort.
    /// </summary>
    protected ServerFixture(int httpPort) => Server.ServerHost.Start(httpPort, 0);

    // FJSocket2 hears the dropped connection on its own thread: waited for here, so that it lands in no later class's test.
    public void Dispose()
    {
        // If the client is already disconnected there is no drop to wait for, so the wait starts
        // as done.
        bool dropped = !FJSocket2.Instance.isConnection();
        FJSocket2.Reconnect onDrop = () => dropped = true;
        FJSocket2.Instance.onReconnect += onDrop;
        var clock = Stopwatch.StartNew();
        // Stopping the server closes the connection. The loop then waits up to 3 s for onReconnect
        // and gives up without failing.
        Server.ServerHost.Stop();
        while (!dropped && clock.ElapsedMilliseconds < 3000) Thread.Sleep(10);
        FJSocket2.Instance.onReconnect -= onDrop;
    }
}

public class ServerTests : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Polls every 10 ms for up to 5 s, then checks once more, so a condition met during the last
    /// sleep still counts.
    /// </summary>
    static bool WaitFor(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000) Thread.Sleep(10);
        return done();
    }

    // Registers through the account centre, as LoginController does, and points FJSocket2 at the game server.
    static string Register(string name)
    {
        using var http = new HttpClient();
        // Every account gets the password that LogIn sends.
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["arg"] = "1", ["username"] = name, ["password"] = "xs123456" });
        var answer = http.PostAsync($"http://127.0.0.1:{Server.ServerHost.HttpPort}/center/register.php", form).Result.Content.ReadAsStringAsync().Result;
        // A successful registration answer starts with "0,".
        Assert.StartsWith("0,", answer);
        if (!FJSocket2.Instance.isConnection())   // one connection serves every log-in: closing races FJSocket2's own clean-up
        {
            FJSocket2.Instance.serverIp = "127.0.0.1";
            FJSocket2.Instance.serverPort = Server.ServerHost.TcpPort;
        }
        return name;
    }

    static void LogIn(string name)
    {
        int result = -1;
        bool info = false;
        // The handlers are held in locals so the same delegates can be removed after the wait.
        FJSocket2.LoginResult onLogin = r => result = r;
        FJSocket2.PlayerInfo onInfo = () => info = true;
        FJSocket2.Instance.onLoginResult += onLogin;
        FJSocket2.Instance.onPlayerInfo += onInfo;
        FJSocket2.Instance.SendLogin(name, "xs123456");
        // The wait is on the player-info event rather than the log-in result, so the PlayerData
        // fields are in place when it returns; the result code is checked afterwards.
        Assert.True(WaitFor(() => info));
        FJSocket2.Instance.onLoginResult -= onLogin;
        FJSocket2.Instance.onPlayerInfo -= onInfo;
        Assert.Equal(0, result);
    }

    [Fact]
    public void LogInFillsPlayerData()
    {
        // The fields are zeroed first, so the values asserted below must come from this log-in.
        PlayerData.Instance.money = PlayerData.Instance.gem = PlayerData.Instance.tili = 0;
        LogIn(Register("pilot-a"));
        Assert.Equal(10000, PlayerData.Instance.money);
        Assert.Equal(200, PlayerData.Instance.gem);
        Assert.Equal(60, PlayerData.Instance.tili);
        Assert.Equal("pilot-a", PlayerData.Instance.nickName);
        Assert.Equal(1, PlayerData.loginDay);
    }

    [Fact]
    public void BuyingStaminaSpendsGems()
    {
        LogIn(Register("pilot-b"));
        int calls = 0;
        FJSocket2.TiliResult onTili = () => calls++;
        FJSocket2.Instance.onTiliResult += onTili;
        FJSocket2.Instance.SendBuyTili();
        // Both the purchase count and at least two stamina results must arrive. Gems go 200 - 50 =
        // 150 and stamina 60 + 120 = 180.
        Assert.True(WaitFor(() => PlayerData.Instance.hasBuyTiliCount == 1 && calls >= 2));
        FJSocket2.Instance.onTiliResult -= onTili;
        Assert.Equal(150, PlayerData.Instance.gem);
        Assert.Equal(180, PlayerData.Instance.tili);
    }

    // Closes FJSocket2's connection and waits until FJSocket2 has heard of it, so that a new connection doesn't race its clean-up.
    static void Drop(Action close)
    {
        // If the client is already disconnected the wait starts as done, as in the fixture's
        // Dispose.
        bool dropped = !FJSocket2.Instance.isConnection();
        FJSocket2.Reconnect onDrop = () => dropped = true;
        FJSocket2.Instance.onReconnect += onDrop;
        close();
        Assert.True(WaitFor(() => dropped));
        FJSocket2.Instance.onReconnect -= onDrop;
    }

    [Fact]
    public void AnAnswerSplitAcrossTwoReadsArrivesWhole()
    {
        // The current connection is dropped first, so the next log-in opens a new connection to
        // this listener.
        Drop(FJSocket2.Instance.Closed);
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        var game = new TcpListener(IPAddress.Loopback, 0);
        game.Start();
        FJSocket2.Instance.serverIp = "127.0.0.1";
        FJSocket2.Instance.serverPort = ((IPEndPoint)game.LocalEndpoint).Port;
        int result = -1;
        FJSocket2.LoginResult onLogin = r => result = r;
        FJSocket2.Instance.onLoginResult += onLogin;
        FJSocket2.Instance.SendLogin("pilot-d", "xs123456");
        using (TcpClient peer = game.AcceptTcpClient())
        {
            NetworkStream stream = peer.GetStream();
            stream.ReadTimeout = 5000;
            var head = new byte[4];
            // Read may return fewer bytes than requested, so each loop keeps reading until its
            // buffer is full.
            for (int n = 0; n < 4; n += stream.Read(head, n, 4 - n)) { }
            // The first two header bytes give the body length, high byte first.
            var body = new byte[head[0] << 8 | head[1]];   // the log-in
            for (int n = 0; n < body.Length; n += stream.Read(body, n, body.Length - n)) { }
            byte[] answer = { 0, 8, 53, 0, 0, 0, 0, 0, 0, 0, 4, 0 };   // 53: log-in result 0, the boxes and the guide step
            // The answer goes out as 7 bytes and then, 200 ms later, the other 5, so the first
            // read ends partway through the message and the client must keep the partial bytes
            // until the rest arrives.
            stream.Write(answer, 0, 7);
            Thread.Sleep(200);
            stream.Write(answer, 7, 5);
            Assert.True(WaitFor(() => result == 0));
            FJSocket2.Instance.onLoginResult -= onLogin;
            // The peer closes while FJSocket2 is still connected, and the drop is awaited before
            // the listener stops.
            Drop(peer.Close);
        }
        game.Stop();
    }

    [Fact]
    public void ANewBestXLScoreAsksForTheRankAndMarksTheFirstRankReward()
    {
        // A fresh PlayerData starts with no XL score, so 500 is a new best.
        PlayerData.Instance = new PlayerData();
        LogIn(Register("pilot-e"));
        FJSocket2.Instance.SendXLBattleEnd(500, "", 1, 0, 3, 0, 0);
        Assert.True(WaitFor(() => PlayerData.Instance.selfXLRank != 0));   // the rank is asked for again after the new best
        Assert.Equal(500u, PlayerData.Instance.selfXLScore);
        Assert.Equal(1, PlayerData.Instance.getXLReward);
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        Register("pilot-c");
        int result = -1;
        FJSocket2.LoginResult onLogin = r => result = r;
        FJSocket2.Instance.onLoginResult += onLogin;
        FJSocket2.Instance.SendLogin("pilot-c", "wrong123");
        // Any answer ends the wait; only a code of 0 would mean success.
        Assert.True(WaitFor(() => result != -1));
        FJSocket2.Instance.onLoginResult -= onLogin;
        Assert.NotEqual(0, result);
    }
}
