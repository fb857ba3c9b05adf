// Stand-in for the game's servers: the TCP game server answering FJSocket2's commands from each account's state.
using System.Net;
using System.Net.Sockets;

namespace Server;

public class GameServer
{
    readonly TcpListener listener;
    internal static readonly Dictionary<uint, Conn> Online = new();
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public GameServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Loop);
    }

    public void Stop()
    {
        listener.Stop();
        lock (Online) { foreach (var c in Online.Values.ToList()) c.Close(); Online.Clear(); }
    }

    async Task Loop()
    {
        while (true)
        {
            TcpClient c;
            try { c = await listener.AcceptTcpClientAsync(); } catch { return; }
            new Thread(new Conn(c).Run) { IsBackground = true }.Start();
        }
    }
}

// One client connection: reads whole frames, answers each, and writes the answers in whole frames.
partial class Conn
{
    const int MaxWrite = 1024, PaceMs = 20;
    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly List<Frame> queue = new();
    Account a;

    public Conn(TcpClient c) { client = c; c.NoDelay = true; stream = c.GetStream(); }

    public void Close() => client.Close();

    public void Run()
    {
        var head = new byte[4];
        try
        {
            while (ReadAll(head))
            {
                var payload = new byte[head[0] << 8 | head[1]];
                int cmd = BitConverter.ToUInt16(head, 2);
                if (!ReadAll(payload)) break;
                try { lock (Accounts.Lock) Handle(cmd, new Req(payload)); }
                catch (Exception e) { Console.WriteLine($"game: cmd {cmd} not understood: {e.Message}"); }
                Flush();
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        lock (GameServer.Online) if (a != null && GameServer.Online.GetValueOrDefault(a.Id) == this) GameServer.Online.Remove(a.Id);
        client.Close();
    }

    bool ReadAll(byte[] buf)
    {
        for (int n = 0, r; n < buf.Length; n += r)
            if ((r = stream.Read(buf, n, buf.Length - n)) == 0) return false;
        return true;
    }

    void Send(Frame f) { lock (queue) queue.Add(f); }

    // A frame for another player's connection, if that player is online.
    static void Push(uint id, Frame f)
    {
        Conn c;
        lock (GameServer.Online) c = GameServer.Online.GetValueOrDefault(id);
        if (c == null) return;
        c.Send(f);
        Task.Run(c.Flush);
    }

    // Frames go out whole, at most 1,024 bytes a write, with a pause between writes.
    void Flush()
    {
        lock (stream)
        {
            List<byte[]> frames;
            lock (queue) { frames = queue.Select(f => f.Bytes()).ToList(); queue.Clear(); }
            var write = new List<byte>();
            foreach (var f in frames.Append(null))
            {
                if (write.Count > 0 && (f == null || write.Count + f.Length > MaxWrite))
                {
                    try { stream.Write(write.ToArray()); } catch (Exception e) when (e is IOException || e is ObjectDisposedException) { return; }
                    write.Clear();
                    Thread.Sleep(PaceMs);
                }
                if (f != null) write.AddRange(f);
            }
        }
    }
}
