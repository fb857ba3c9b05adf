// Stand-in for the game's servers: the accounts and each player's state, kept in memory.
using System.Text.Json;

namespace Server;

public class Plane { public ushort Level = 1; public ushort Remain; public ushort[] Genius = new ushort[9]; }
public class Gate { public ushort Stars; public ushort Remain; public ushort ForceUnlock; public ushort GuideFlag; }
public class Goods { public uint Id, Price; public ushort Count, PriceType, Bought; }

public class Account
{
    // each stage's daily tries: its aTimes in the game's gateData.json (boss stages, 3, get one more from VIP 5, as the client counts)
    static readonly Dictionary<string, int> ATimes = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gateData.json")))
        .RootElement.EnumerateArray().ToDictionary(g => g.GetProperty("num").GetString(), g => g.GetProperty("aTimes").GetInt32());
    static readonly int[] VipRmb = { 6, 30, 100, 200, 500, 1000, 2000, 5000, 10000 };
    // the shop's catalogue: item id, count, price type (1 coins, 2 gems), price
    static readonly (uint id, ushort count, ushort type, uint price)[] Catalogue =
        { (11, 5, 1, 5000), (12, 5, 1, 5000), (21, 1, 2, 20), (31, 1, 1, 8000), (41, 1, 2, 30), (51, 2, 2, 40), (201, 1, 2, 50), (202, 5, 1, 10000) };

    public uint Id;
    public string Name, Password, Nick = "", Session;
    public HashSet<int> Servers = new();
    public int Money = 10000, Gem = 200, Tili = 60, SaoDang, Exp;
    public ushort Level = 1, ResetGenius = 3, HelpLevel, Assistant, AiLevel, LastPlane, YQTop, XLTop, GuideNo;
    public ushort[] Equip = { 1, 1, 1 };
    public uint Rmb, Power = 100, YQScore, XLScore, HelperId;
    public ushort LoginDay, DayRewardTaken, TiliReward, BoughtTili, UsedXL, GetXLReward, HelpBox, MysticalBox, ShopRefreshes;
    public ushort[] FirstView = new ushort[5], Enable = { 1, 1, 1, 1 }, TaskReward = new ushort[4];
    public DateTime Day;
    public Dictionary<ushort, Plane> Planes = new() { [1] = NewPlane(1) };
    public Dictionary<string, Gate> Gates = new();
    public Dictionary<uint, int> Items = new();
    public Dictionary<ushort, ushort> Assistants = new(), DayTask = new(), Achieve = new();
    public HashSet<ushort> Packages = new(), UsedDj = new();
    public HashSet<uint> Friends = new();
    public List<Goods> Shop = new();

    public ushort Vip => (ushort)VipRmb.Count(r => Rmb >= r);
    public ushort CanBuyTili => (ushort)(2 + (Vip >= 2 ? 1 : 0) + (Vip >= 4 ? 1 : 0) + (Vip >= 9 ? 2 : 0));
    public string Shown => Nick.Length > 0 ? Nick : Name;
    public ushort Plane => LastPlane == 0 ? (ushort)1 : LastPlane;
    public int LevelBase => Level * Level + 120 * Level + 40;

    public ushort Tries(string gate)
    {
        int t = ATimes.GetValueOrDefault(gate);
        return (ushort)(t == 3 && Vip >= 5 ? t + 1 : t);
    }

    public static Plane NewPlane(ushort id)
    {
        var p = new Plane();
        foreach (var j in id == 2 || id == 3 ? new[] { 0, 3, 6 } : new[] { 0, 2, 5 }) p.Genius[j] = 1;
        return p;
    }

    // Called at each log-in: a new day resets the daily counters and moves the login day on.
    public void StartDay()
    {
        var today = DateTime.Today;
        if (Day == today) return;
        LoginDay = (ushort)(Day == today.AddDays(-1) ? LoginDay % 7 + 1 : 1);
        Day = today;
        DayRewardTaken = TiliReward = BoughtTili = UsedXL = 0;
        DayTask.Clear();
        for (ushort t = 1; t <= 6; t++) DayTask[t] = 0;
        Array.Clear(TaskReward);
        foreach (var (id, g) in Gates) g.Remain = Tries(id);
        RefillShop();
    }

    public void RefillShop()
    {
        Shop.Clear();
        for (int i = 0; i < 6; i++)
        {
            var c = Catalogue[(i + ShopRefreshes) % Catalogue.Length];
            Shop.Add(new Goods { Id = c.id, Count = c.count, PriceType = c.type, Price = c.price });
        }
    }

    public int TaskScore()
    {
        int[] need = { 5, 2, 3, 1, 2, 1 }, points = { 20, 20, 30, 20, 10, 10 };
        return DayTask.Where(t => t.Key >= 1 && t.Key <= 6 && t.Value >= need[t.Key - 1]).Sum(t => points[t.Key - 1]);
    }

    public int Has(uint id) => id == 1 ? Money : id == 2 ? Gem : Items.GetValueOrDefault(id);

    public void Give(uint id, int n)
    {
        if (id == 1) Money += n;
        else if (id == 2) Gem += n;
        else Items[id] = Items.GetValueOrDefault(id) + n;
    }

    // "id-count,id-count" into pairs; empty parts are skipped.
    public static List<(uint id, int n)> ParseItems(string s) =>
        s.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('-'))
         .Select(p => (uint.Parse(p[0]), int.Parse(p[1]))).ToList();

    // Takes every listed item if all are there; returns the changes, or null when something is short.
    public List<(uint id, int n)> Take(string items)
    {
        var list = ParseItems(items);
        if (list.Any(p => Has(p.id) < p.n)) return null;
        foreach (var p in list) Give(p.id, -p.n);
        return list.Select(p => (p.id, -p.n)).ToList();
    }
}

public static class Accounts
{
    public static readonly object Lock = new();
    static readonly Dictionary<string, Account> byName = new();
    static uint nextId = 10001;

    public static IEnumerable<Account> All => byName.Values;
    public static Account Find(string name) => byName.GetValueOrDefault(name ?? "");
    public static Account ById(uint id) => byName.Values.FirstOrDefault(a => a.Id == id);
    public static Account BySession(string s) => s == null ? null : byName.Values.FirstOrDefault(a => a.Session == s);

    // A new account, or null when the name is taken or name or password is empty.
    public static Account Register(string name, string password)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password) || byName.ContainsKey(name)) return null;
        var a = new Account { Id = nextId++, Name = name, Password = password };
        byName[name] = a;
        return a;
    }
}
