// Stand-in for the game's servers: starts the account centre and the game server, from the command line or in-process.
namespace Server;

public static class ServerHost
{
    static Centre centre;
    static GameServer game;
    public static int HttpPort { get; private set; }
    public static int TcpPort => game.Port;

    // Port 0 picks a free port.
    public static void Start(int httpPort, int tcpPort)
    {
        game = new GameServer(tcpPort);
        HttpPort = httpPort != 0 ? httpPort : FreePort();
        centre = new Centre(HttpPort, game.Port);
    }

    public static void Stop()
    {
        centre?.Stop();
        game?.Stop();
        centre = null;
        game = null;
    }

    static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}

public static class Program
{
    static int Port(string[] args, int i, string env, int fallback) =>
        int.Parse(args.Length > i ? args[i] : Environment.GetEnvironmentVariable(env) ?? fallback.ToString());

    public static void Main(string[] args)
    {
        ServerHost.Start(Port(args, 0, "PROGRAM_HTTP_PORT", 8008), Port(args, 1, "PROGRAM_TCP_PORT", 3001));
        Console.WriteLine($"centre on http://127.0.0.1:{ServerHost.HttpPort}/, game server on 127.0.0.1:{ServerHost.TcpPort}; Ctrl+C stops");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
        stop.Wait();
        ServerHost.Stop();
    }
}
