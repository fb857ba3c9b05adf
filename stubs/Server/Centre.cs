// Stand-in for the game's servers: the HTTP account centre (register, log-in, server list) and the resource pack.
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace Server;

public class Centre
{
    readonly HttpListener listener = new();
    readonly int gamePort;

    public Centre(int port, int gamePort)
    {
        this.gamePort = gamePort;
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(Loop);
    }

    public void Stop() => listener.Close();

    async Task Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); } catch { return; }
            _ = Task.Run(() => Serve(ctx));
        }
    }

    void Serve(HttpListenerContext ctx)
    {
        try
        {
            var form = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                form.Add(HttpUtility.ParseQueryString(r.ReadToEnd()));
            var path = ctx.Request.Url.AbsolutePath;
            Console.WriteLine($"centre: {path}");
            byte[] body;
            if (path == "/download/text.assetbundle") body = Pack();
            else
            {
                string text;
                lock (Accounts.Lock) text = Answer(path, form);
                if (text == null) { ctx.Response.StatusCode = 404; text = "not found"; }
                body = Encoding.UTF8.GetBytes(text);
            }
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body);
        }
        catch (Exception e) { Console.WriteLine("centre: " + e.Message); ctx.Response.StatusCode = 500; }
        ctx.Response.Close();
    }

    // The body of each centre page: "0" or "0,<session>" when it worked, another code when not.
    string Answer(string path, System.Collections.Specialized.NameValueCollection f)
    {
        switch (path)
        {
            case "/center/register.php":
                if (f["arg"] == "1")
                {
                    var a = Accounts.Register(f["username"], f["password"]);
                    if (a == null) return "1";
                    a.Session = Guid.NewGuid().ToString("N");
                    return "0," + a.Session;
                }
                if (f["arg"] == "2")
                {
                    var a = Accounts.BySession(f["session"]);
                    if (a == null || string.IsNullOrWhiteSpace(f["name"])) return "1";
                    a.Nick = f["name"].Trim();
                    return "0";
                }
                return "2";
            case "/center/passport.php":
            {
                var a = Accounts.Find(f["username"]);
                if (a == null) return "1";
                if (a.Password != f["password"]) return "2";
                a.Session = Guid.NewGuid().ToString("N");
                return "0," + a.Session;
            }
            case "/center/server.php":
            {
                var a = Accounts.BySession(f["session"]);
                if (a == null) return "1";
                var used = a.Servers.Count == 0 ? "0" : string.Join(",", a.Servers);
                return $"{used}\n1,Server 1,127.0.0.1,{gamePort},{(a.Servers.Contains(1) ? 0 : 1)}\n";
            }
        }
        return null;
    }

    // The resource pack as the engine stand-in reads it: a bundle whose "text" asset is one header byte and another bundle.
    static byte[] Pack()
    {
        var inner = Bundle("text", Encoding.UTF8.GetBytes("Program resources 1"));
        return Bundle("text", new byte[] { 1 }.Concat(inner).ToArray());
    }

    static byte[] Bundle(string name, byte[] bytes) =>
        JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, string> { [name] = Convert.ToBase64String(bytes) });
}
