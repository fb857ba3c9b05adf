/*
 * Plays the start and log-in jobs against a centre server held on port 8008 by CentreFixture. Most
 * tests open the Login scene for a device through EnterLogin, fill fields and call the
 * controller's send methods. They then wait with Paced, which keeps frames near real time so
 * network answers arrive inside LittleLoad's window. Results are checked on the visible pane, the
 * tip, PlayerPrefs and the server's account records, and every test ends with Leave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestWorld;

// The centre on port 8008, the port LoginController's URLs name; another test run holding the port is waited for.
public class CentreFixture : ServerFixture
{
    /// <summary>
    /// The base fixture gets 8008 only after Free has waited for it.
    /// </summary>
    public CentreFixture() : base(Free(8008)) { }

    static int Free(int port)
    {
        // Probes by binding and releasing the port every 100 ms, up to 1200 tries (120 s); after
        // that the port is returned whether or not it came free.
        for (int i = 0; i < 1200; i++)
            try { var l = new TcpListener(IPAddress.Loopback, port); l.Start(); l.Stop(); break; }
            catch (SocketException) { Thread.Sleep(100); }
        return port;
    }
}

// Jobs 1 and 3-6 (job 2, the resource pack, is the start's test): the start, the guest start, registration, log-in and the dropped connection.
public class LoginJobTests : IClassFixture<CentreFixture>
{
    /// <summary>
    /// An 11-character name: "p" and the first 10 hex digits of a new GUID, different on each call.
    /// </summary>
    static string NewName() => "p" + Guid.NewGuid().ToString("N").Substring(0, 10);

    // The Login scene on a device (its id names the guest account), on the first run or a later one, after its first frame.
    static LoginController EnterLogin(string device, bool firstRun = false)
    {
        // The "first" preference marks a device that has run before; deleting it makes the scene
        // treat this run as the first.
        if (firstRun) PlayerPrefs.DeleteKey("first"); else PlayerPrefs.SetInt("first", 1);
        FrameLoop.Reset();
        // onlyID is the device id the guest start names its account after.
        PlayerData.Instance = new PlayerData { onlyID = device };
        Scenes.Register();
        Application.LoadLevel("Login");
        Run(() => LoginController.Instance != null, 5);
        return LoginController.Instance;
    }

    // An account the centre already knows, with password abc123.
    static Server.Account Account(string name, string nick = "", ushort guideNo = 0, bool played = false)
    {
        lock (Server.Accounts.Lock)
        {
            // Registered under the lock; played adds server 1 to the servers the account has
            // played on.
            var a = Server.Accounts.Register(name, "abc123");
            a.Nick = nick;
            a.GuideNo = guideNo;
            if (played) a.Servers.Add(1);
            return a;
        }
    }

    // Frames at the game's own pace (1/30 s), so the centre's answers come within LittleLoad's 6 s, as in the game.
    static string Paced(Func<bool> done, int frames)
    {
        string log = "";
        // done is checked before each frame, and each frame sleeps 33 ms, so 300 frames span about
        // 10 s.
        for (int i = 0; i < frames && !done(); i++) { log += Run(() => false, 1); Thread.Sleep(33); }
        return log;
    }

    /// <summary>
    /// null, not "", while no tip shows, so a wait can end on any tip.
    /// </summary>
    static string Tip() => TipController.Instance.gameObject.activeSelf ? TipController.Instance.content.spriteName : null;

    // Logs in with name and password and waits for the server list; returns the log.
    static string LogInToList(LoginController login, string name, string password)
    {
        login.loginInputName.value = name;
        login.loginInputPassword.value = password;
        login.SendLogin();
        // Either the server list or any tip, such as a refusal, ends the wait.
        return Paced(() => login.selectServer_pane.activeSelf || Tip() != null, 300);
    }

    // Picks the first server of the list and waits for the scene the log-in leads to.
    static string PickServer(LoginController login, string scene)
    {
        login.allServerParent.GetChild(0).gameObject.SendMessage("OnClick");
        // The hand-off to Load waits on the centre, so it is paced; the Load scene then counts on
        // its own, so plain frames suffice.
        return Paced(() => Application.loadedLevelName == "Load", 300) + Run(() => Application.loadedLevelName == scene, 600);
    }

    [Fact]
    public void Job1_LoadingShowsItsProgressThenOpensLogin()
    {
        FrameLoop.Reset();
        PlayerData.Instance = new PlayerData();
        SceneLoading.TargetScene = "Login";
        typeof(SceneLoading).GetField("firstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Scenes.Register();
        Application.LoadLevel("Load");
        var shown = new List<int>();
        string log = Run(() =>
        {
            var loading = UnityEngine.Object.FindObjectOfType<SceneLoading>();
            // Records each numeric reading of the loading text while the Load scene lives.
            if (loading && int.TryParse(loading.text.text, out int p)) shown.Add(p);
            return Application.loadedLevelName == "Login";
        }, 400);
        Assert.Equal("Login", Application.loadedLevelName);
        Assert.Equal(100, shown.Last());
        Assert.True(shown.Count > 50 && shown.SequenceEqual(shown.OrderBy(p => p)));   // counted up frame by frame
        Assert.Equal(Environment.MachineName, PlayerData.Instance.onlyID);                   // the device id the guest account uses
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void Job3_AGuestStartsOnTheDeviceAccount()
    {
        string device = NewName();
        LoginController login = EnterLogin(device, firstRun: true);
        // On a first run, SendLogin with empty fields takes the guest start, which asks for a
        // nickname.
        login.SendLogin();
        string log = Paced(() => login.nickName_pane.activeSelf, 300);
        login.nickName.text = "Ace";
        login.SendNickName();
        log += Paced(() => login.selectServer_pane.activeSelf, 300);
        Assert.True(login.selectServer_pane.activeSelf);
        Assert.Equal("Ace", Server.Accounts.Find(device + "@pelsavo.com").Nick);
        Assert.NotEqual("xs123456", Server.Accounts.Find(device + "@pelsavo.com").Password);   // no password that the code gives every guest
        // Success stores first = 1, so the next run is no longer a first run.
        Assert.Equal(1, PlayerPrefs.GetInt("first"));
        Assert.Equal(1, login.allServerParent.childCount);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void AGuestWhoseDeviceAccountExistsGetsTheLogInFilledIn()
    {
        string device = NewName();
        // The device's guest account already exists, so the guest start is refused with tip9 and
        // the login pane opens with that name filled in.
        Account(device + "@pelsavo.com");
        LoginController login = EnterLogin(device, firstRun: true);
        login.SendLogin();
        Paced(() => Tip() != null, 300);
        Assert.Equal("tip9", Tip());
        Assert.True(login.login_pane.activeSelf);
        Assert.Equal(device + "@pelsavo.com", login.loginInputName.value);
        Assert.Equal(1, PlayerPrefs.GetInt("first"));
        Leave();
    }

    // Registers name with password abc123 through the registration pane and waits for the nickname pane; returns the log.
    static string Register(LoginController login, string name)
    {
        login.ShowRegist();
        login.input_name.value = name;
        login.input_password.value = login.input_confirmPassword.value = "abc123";
        login.SendRegist();
        return Paced(() => login.nickName_pane.activeSelf, 300);
    }

    [Fact]
    public void Job4_ARegisteredAccountPicksANickNameAndSeesTheServers()
    {
        string name = NewName();
        LoginController login = EnterLogin(NewName());
        string log = Register(login, name);
        login.nickName.text = "Bee";
        login.SendNickName();
        log += Paced(() => login.selectServer_pane.activeSelf, 300);
        Assert.True(login.selectServer_pane.activeSelf);
        Assert.Equal("Bee", Server.Accounts.Find(name).Nick);
        Assert.Equal("abc123", Server.Accounts.Find(name).Password);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void ANickNameTheCentreRefusesShowsTip12AndLiftsTheLoading()
    {
        string name = NewName();
        LoginController login = EnterLogin(NewName());
        Register(login, name);
        lock (Server.Accounts.Lock) Server.Accounts.Find(name).Session = null;   // the registration's session has run out
        login.nickName.text = "Eve";
        login.SendNickName();
        Paced(() => Tip() != null, 300);
        Assert.Equal("tip12", Tip());
        // The refusal also hides the LittleLoad overlay, leaving the pane usable.
        Assert.False(LittleLoad.Instance.gameObject.activeSelf);
        Leave();
    }

    [Fact]
    public void EachRegistrationFieldShowsItsTipAndBadFieldsRegisterNothing()
    {
        LoginController login = EnterLogin(NewName());
        login.ShowRegist();
        // Each field is checked as it loses focus: the name "abc" gives tip14, the password
        // "abcdefg" tip7, and a confirmation that differs tip8.
        var checks = new (UIInput input, string value, string tip)[]
        {
            (login.input_name, "abc", "tip14"), (login.input_password, "abcdefg", "tip7"), (login.input_confirmPassword, "abcdefh", "tip8"),
        };
        foreach (var (input, value, tip) in checks)
        {
            input.value = value;
            input.gameObject.SendMessage("OnSelect", false);   // the field loses focus
            Assert.Equal(tip, Tip());
        }
        Assert.Equal("x", login.nameValid.spriteName);
        Assert.Equal("x", login.confirmPasswordValid.spriteName);
        login.input_name.value = NewName();
        // The name is now valid but the password still is not, so sending is refused with tip7, no
        // account is made and the pane stays open.
        login.SendRegist();
        Run(() => false, 30);
        Assert.Equal("tip7", Tip());
        Assert.Null(Server.Accounts.Find(login.input_name.value));
        Assert.True(login.regist_pane.activeSelf);
        Leave();
    }

    [Fact]
    public void Job5_APlayerLogsInPicksTheServerAndEntersTheMenu()
    {
        string name = NewName();
        // With GuideNo at guideLength the log-in leads to the Menu rather than the tutorial
        // battle.
        Account(name, "Cy", PlayerData.guideLength, played: true);
        LoginController login = EnterLogin(NewName());
        string log = LogInToList(login, name, "abc123");
        Assert.True(login.selectServer_pane.activeSelf);
        Assert.Equal(1, login.allLoginedServerParent.childCount);                 // the servers played on come first
        // With one played server listed above it, the full list sits at 230 − 90.
        Assert.Equal(230 - 90, login.allServerPane.transform.localPosition.y);
        log += PickServer(login, "Menu");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal("Cy", PlayerData.Instance.nickName);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void AFirstLogInGoesToTheTutorialBattle()
    {
        string name = NewName();
        Server.Account account = Account(name, "Di");
        LoginController login = EnterLogin(NewName());
        LogInToList(login, name, "abc123");
        // No played servers; GuideNo 0 sends this log-in to the Main scene in battle mode Main.
        Assert.Equal(0, login.allLoginedServerParent.childCount);
        PickServer(login, "Main");
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal((int)PlayerData.BattleMode.Main, PlayerData.Instance.battleMode);
        // The server's GuideNo is written after the scene loads, so it is waited for.
        Paced(() => account.GuideNo == 1, 30);
        Assert.Equal(1, account.GuideNo);   // the tutorial's first step, saved on the server
        Leave();
    }

    [Fact]
    public void AWrongPasswordShowsTip3()
    {
        string name = NewName();
        Account(name);
        LoginController login = EnterLogin(NewName());
        LogInToList(login, name, "abc999");
        Assert.Equal("tip3", Tip());
        Assert.False(login.selectServer_pane.activeSelf);
        TipController.Instance.GoBuy();   // the tip closed
        // This log-in succeeds; the stored password changes only afterwards, so the refusal comes
        // from picking the server, not from the list.
        LogInToList(login, name, "abc123");
        lock (Server.Accounts.Lock) Server.Accounts.Find(name).Password = "abc999";   // changed on another device meanwhile
        login.allServerParent.GetChild(0).gameObject.SendMessage("OnClick");
        Paced(() => Tip() != null, 300);
        Assert.Equal("tip3", Tip());   // the game server refuses the log-in
        Assert.False(LittleLoad.Instance.gameObject.activeSelf);
        Leave();
    }

    [Fact]
    public void RememberMeFillsInTheNextLogInUntilItIsTurnedOff()
    {
        string name = NewName();
        Account(name);
        // Remember-me is on in preferences before the scene opens.
        PlayerPrefs.SetInt("remember", 1);
        LoginController login = EnterLogin(NewName());
        Assert.True(login.toggle.value);
        LogInToList(login, name, "abc123");
        Leave();
        // A new device id shows that the saved name and password come from preferences, not from
        // the device.
        login = EnterLogin(NewName());
        Assert.Equal(name, login.loginInputName.value);
        Assert.Equal("abc123", login.loginInputPassword.value);
        login.toggle.SendMessage("OnClick");
        // The click flips the toggle and RememberChange stores it, so the next entry fills nothing
        // in.
        login.RememberChange();
        Leave();
        login = EnterLogin(NewName());
        Assert.False(login.toggle.value);
        Assert.Equal("", login.loginInputName.value);
        Leave();
    }

    [Fact]
    public void Job6_ADroppedConnectionShowsTheReconnectTipAndGoesBackToLogIn()
    {
        string log = EnterMenu(NewName());
        log += Run(() => TipController.Instance != null, 30);
        Server.ServerHost.Stop();   // the server goes away, closing the connection
        // Restarting on 8008 leaves the fixture's port served again.
        Server.ServerHost.Start(8008, 0);
        log += Paced(() => Tip() != null, 300);
        Assert.Equal("tip36", Tip());
        TipController.Instance.GoBuy();
        // Closing the tip leads back to the Login scene within 400 frames.
        log += Run(() => Application.loadedLevelName == "Login", 400);
        Assert.Equal("Login", Application.loadedLevelName);
        Leave();
        Assert.DoesNotContain("Error:", log.Replace("Error: not network", ""));   // the drop itself
    }
}
