// Stand-in for the game's servers: the game server's answer to each FJSocket2 command, worked out from the account's state.
namespace Server;

partial class Conn
{
    const int BattleTili = 5, FreeTili = 60, BoughtTili = 120, TiliGems = 50, VipTili = 50, UnlockGems = 50, RefreshGems = 20;
    static readonly int[] MoneyGems = { 10, 50, 100, 500, 1000 };
    static readonly float[] MoneyRates = { 1f, 5.2f, 11f, 55f, 110f };
    // what the shop pays for one of an item, as the client's item list shows it
    static int SalePrice(uint id) => id switch { 11 or 12 => 50, 21 => 30, 22 or 51 => 100, 23 => 150, 24 or 31 => 200, 32 => 300,
        33 => 400, 34 => 500, 41 => 80, > 100 and <= 108 => 500, _ => 0 };
    // the gates of region 1 whose guide the client opens when their guide flag is 1
    static readonly int[] GuideGates = { 3, 5, 6, 7, 8, 10, 11, 12, 16 };
    static readonly int[] TaskRewardScore = { 20, 50, 80, 100 };
    // each achievement's reward "id-count", as the client's achievement list shows it
    static readonly string[] AchieveRewards = ("2-20 2-30 1-5000 2-50 21-10 1-5000 1-5000 31-2 1-10000 21-20 2-60 1-10000 1-10000 2-20 21-30 " +
        "11-20 1-8000 41-5 1-5000 21-40 2-80 1-20000 1-20000 32-2 22-10 41-10 2-50 1-20000 12-30 22-20 2-100 1-30000 1-30000 1-10000 23-10 " +
        "33-2 1-30000 41-15 12-50 23-20 2-120 1-50000 1-50000 2-60 24-10 2-80 12-80 34-2 41-20 24-20 2-100 2-100 2-100 2-200 24-30 " +
        "2-200 2-150 2-150 2-100 2-300 2-200 2-200 2-300 2-100 2-200").Split(' ');

    void Handle(int cmd, Req r)
    {
        Console.WriteLine($"game: {a?.Name ?? "-"} cmd {cmd}");
        if (a == null && cmd != 50 && cmd != 52) return;
        switch (cmd)
        {
            case 50: Send(new Frame(51).U16(Accounts.Register(r.Str(), r.Str()) == null ? 1 : 0)); break;
            case 52: Login(r.Str(), r.Str()); break;
            case 54: { var n = r.Str().Trim(); if (n.Length > 0) a.Nick = n; Send(new Frame(55).U16(n.Length > 0 ? 0 : 1)); break; }
            case 101: Send(PlayerInfo()); break;
            case 105:
            {
                if (a.DayRewardTaken == 1) { Send(new Frame(106).U16(1)); break; }
                a.DayRewardTaken = 1;
                var items = $"1-{1000 * a.LoginDay},2-{5 * a.LoginDay}";
                Send(new Frame(106).U16(0).Str(items));
                Give(Account.ParseItems(items));
                break;
            }
            case 201:
            {
                var key = r.U16() + "-" + r.U16();
                bool ok = a.Tili >= BattleTili && (!a.Gates.TryGetValue(key, out var g) || g.Remain > 0);
                if (ok) { a.Tili -= BattleTili; Send(new Frame(103).U32(a.Tili)); }
                Send(new Frame(202).U16(ok ? 0 : 1));
                break;
            }
            case 203:
            {
                ushort big = r.U16(), small = r.U16(), stars = r.U16();
                var g = GateOf(big, small);
                if (g.Stars == 0 && stars > 0 && big == 1 && GuideGates.Contains(small))
                {   // a guide gate's first clear opens its guide: its 134 as before this battle, which the 204 then counts
                    g.GuideFlag = 1;
                    Send(GateRow(new Frame(134).U16(1), big, small, g));
                }
                g.Stars = Math.Max(g.Stars, stars);
                if (g.Remain > 0) g.Remain--;
                var items = r.Str();
                Send(new Frame(204).U16(0));
                Gain(r.U32(), r.U32(), r.U32(), r.U32(), items);
                break;
            }
            case 205: case 209:
            {
                uint money = r.U32(), gem = r.U32();
                ushort plane = r.U16();
                int result = a.Money < money || a.Gem < gem ? 1 : a.Tili < BattleTili ? 2 : 0;   // 1 = ErrorBattleBeginCode.MoneyLack
                if (result == 0)
                {
                    a.Money -= (int)money; a.Gem -= (int)gem; a.Tili -= BattleTili; a.LastPlane = plane;
                    Send(Wallet()); Send(new Frame(103).U32(a.Tili));
                }
                Send(new Frame(cmd + 1).U16(result));
                break;
            }
            case 207: case 211:
            {
                uint score = r.U32(); var items = r.Str(); uint lv = r.U32(), exp = r.U32(); ushort layer = r.U16();
                if (cmd == 207) { a.YQScore = Math.Max(a.YQScore, score); a.YQTop = Math.Max(a.YQTop, layer); }
                else
                {
                    if (a.XLScore == 0 && score > 0) a.GetXLReward = 1;   // the first XL rank earns the rank reward box, as the client marks it
                    a.XLScore = Math.Max(a.XLScore, score); a.XLTop = Math.Max(a.XLTop, layer); a.UsedXL++;
                }
                Send(new Frame(cmd + 1).U16(0));
                Gain(lv, exp, r.U32(), r.U32(), items);
                break;
            }
            case 143:
            {
                int type = r.U16(), begin = (int)Math.Max(1, r.U32());
                var page = Ranked(type, Accounts.All).Skip(begin - 1).Take((int)r.U32()).ToList();
                for (int i = 0; i == 0 || i < page.Count; i += 10)
                    Send(Ranks(144, type, page.Skip(i).Take(10)));
                break;
            }
            case 145:
            {
                int type = r.U16();
                uint rank = (uint)Ranked(type, Accounts.All).IndexOf(a) + 1;
                Send(new Frame(146).U16(type).U32(Score(a, type)).U32(type == 2 && a.XLScore == 0 ? 0 : rank));
                break;
            }
            case 147: { int type = r.U16(); Send(Ranks(148, type, Ranked(type, a.Friends.Select(Accounts.ById)).Take(Math.Min(10, (int)r.U16())))); break; }
            case 149: Send(Ranks(150, r.U16(), Ranked(1, Accounts.All.Where(x => x != a && !a.Friends.Contains(x.Id))).Take(10))); break;
            case 117:
            {
                var t = Accounts.ById(r.U32());
                if (t == null || t == a) break;
                a.Friends.Add(t.Id);
                Push(t.Id, new Frame(118).U32(a.Id).Str(a.Shown).U16(a.Plane));
                break;
            }
            case 119:
            {
                var t = Accounts.ById(r.U32()); ushort reply = r.U16();
                if (t == null || t == a) break;
                if (reply == 0) { a.Friends.Add(t.Id); t.Friends.Add(a.Id); }
                Push(t.Id, new Frame(120).Str(a.Shown).U16(reply).U16(a.Plane));
                break;
            }
            case 151:
            {
                uint id = r.U32(), cost = r.U32();
                var h = Accounts.ById(id);
                if (id != 0 && (h == null || h == a || a.Money < cost)) { Send(new Frame(152).U16(1)); break; }
                a.HelperId = id;
                Send(new Frame(152).U16(0).U32(id));
                break;
            }
            case 154:
            {
                ushort id = r.U16(); uint gem = r.U32();
                bool ok = id >= 1 && id <= 8 && !a.Assistants.ContainsKey(id) && a.Gem >= gem;
                if (ok) { a.Gem -= (int)gem; a.Assistants[id] = 1; Send(Wallet()); }
                Send(ok ? new Frame(155).U16(0).U16(id) : new Frame(155).U16(1));
                break;
            }
            case 156: { var id = r.U16(); if (id == 0 || a.Assistants.ContainsKey(id)) a.Assistant = id; break; }
            case 158:
            {
                ushort id = r.U16();
                bool ok = a.Assistants.TryGetValue(id, out var lv) && lv < 5 && Pay(r.Str());
                if (ok) a.Assistants[id]++;
                Send(new Frame(159).U16(ok ? 0 : 1));
                break;
            }
            case 123:
            {
                ushort id = r.U16();
                bool ok = id >= 1 && id <= 3 && Pay(r.Str());
                if (ok) a.Equip[id - 1]++;
                Send(new Frame(124).U16(ok ? 0 : 1).U16(id));
                break;
            }
            case 127:
            {
                bool ok = a.Planes.TryGetValue(r.U16(), out var p) && p.Level < 4 && Pay(r.Str());
                if (ok) p.Level++;
                Send(new Frame(128).U16(ok ? 0 : 1));
                break;
            }
            case 121: { bool ok = a.AiLevel < 11 && Pay(r.Str()); if (ok) a.AiLevel++; Send(new Frame(122).U16(ok ? 0 : 1)); break; }
            case 160: { bool ok = a.HelpLevel < 6 && Pay(r.Str()); if (ok) a.HelpLevel++; Send(new Frame(161).U16(ok ? 0 : 1)); break; }
            case 129:
            {
                int id = a.Planes.TryGetValue(r.U16(), out var p) ? r.U16() : 0;
                bool ok = id >= 1 && id <= 9 && p.Remain > 0 && p.Genius[id - 1] == 0;
                if (ok) { p.Genius[id - 1] = 1; p.Remain--; }
                Send(new Frame(130).U16(ok ? 0 : 1));
                break;
            }
            case 131:
            {
                bool ok = a.Planes.TryGetValue(r.U16(), out var p) && a.ResetGenius > 0;
                if (ok) { a.ResetGenius--; p.Remain += (ushort)p.Genius.Sum(g => g); Array.Clear(p.Genius); }
                Send(new Frame(132).U16(ok ? 0 : 1));
                break;
            }
            case 189:
            {
                int price = a.Vip >= 7 ? 100 : 150;
                bool ok = a.Gem >= price;
                if (ok) { a.Gem -= price; a.ResetGenius++; Send(Wallet()); }
                Send(ok ? new Frame(190).U16(0).U16(a.ResetGenius) : new Frame(190).U16(1));
                break;
            }
            case 141: a.Power = r.U32(); Send(new Frame(142).U16(0)); break;
            case 107:
            {
                int hour = DateTime.Now.Hour;
                ushort slot = (ushort)(hour >= 12 && hour < 14 ? 1 : hour >= 18 && hour < 20 ? 2 : 0);   // lunch and dinner, as the activity page offers them
                bool ok = slot != 0 && a.TiliReward != slot;
                if (ok) { a.TiliReward = slot; a.Tili += FreeTili; Send(new Frame(103).U32(a.Tili)); }
                Send(new Frame(108).U16(ok ? 0 : 1));
                break;
            }
            case 179:
            {
                bool ok = a.BoughtTili < a.CanBuyTili && a.Gem >= TiliGems;
                if (ok) { a.Gem -= TiliGems; a.Tili += BoughtTili; a.BoughtTili++; Send(Wallet()); Send(new Frame(103).U32(a.Tili)); }
                Send(new Frame(187).U16(ok ? 0 : 1));
                break;
            }
            case 196:
            {
                bool ok = a.Vip >= 6;
                if (ok) { a.Tili += VipTili; Send(new Frame(103).U32(a.Tili)); }
                Send(new Frame(197).U16(ok ? 0 : 1));
                break;
            }
            case 113:
            {
                r.U32();   // the client's price; the server charges its own
                if (a.Gem >= RefreshGems) { a.Gem -= RefreshGems; a.ShopRefreshes++; a.RefillShop(); }
                Send(Wallet()); Send(ShopList());
                break;
            }
            case 115:
            {
                uint id = r.U32(); ushort count = r.U16();
                var g = a.Shop.FirstOrDefault(x => x.Id == id);
                if (g == null) { Send(new Frame(116).U16(0).U16((int)id)); Give(new() { (id, count) }); break; }   // a paid order
                bool ok = g.Bought == 0 && a.Has(g.PriceType) >= g.Price;
                if (ok) { a.Give(g.PriceType, -(int)g.Price); g.Bought = 1; Send(Wallet()); }
                Send(new Frame(116).U16(ok ? 0 : 1).U16((int)id));
                if (ok) Give(new() { (id, g.Count) });
                break;
            }
            case 125:
            {
                ushort id = r.U16(); int price = id == 2 ? 400 : 0;   // plane 2 is bought with gems, the others with a paid order
                bool ok = id >= 1 && id <= 6 && !a.Planes.ContainsKey(id) && a.Gem >= price;
                if (ok) { a.Planes[id] = Account.NewPlane(id); a.Gem -= price; Send(Wallet()); }
                Send(new Frame(126).U16(ok ? 0 : 1).U16(id));
                break;
            }
            case 171:
            {
                ushort kind = r.U16(); r.U16();
                ref ushort left = ref (kind == 0 ? ref a.HelpBox : ref (kind == 2 ? ref a.MysticalBox : ref a.GetXLReward));
                if (left == 0) break;
                left = (ushort)(kind == 1 ? 0 : left - 1);
                Give(Account.ParseItems(r.Str()).Where(i => i.id != 251).ToList());   // a VIP's stamina (251) comes by 196
                break;
            }
            case 172:
            {
                int gem = r.U16(), i = Array.IndexOf(MoneyGems, gem);
                if (i >= 0 && a.Gem >= gem) { a.Gem -= gem; a.Money += (int)(MoneyRates[i] * a.LevelBase); }
                Send(Wallet());
                break;
            }
            case 174:
            {
                ushort id = r.U16(), count = r.U16();
                if (count == 0 || a.Has(id) < count || id <= 2) break;
                a.Give(id, -count); a.Money += SalePrice(id) * count;
                Send(new Frame(175).U16(id).U16(count)); Send(Wallet());
                break;
            }
            case 180: a.Money += (int)r.U32(); a.Gem += (int)r.U32(); Send(Wallet()); break;
            case 177:
            {
                var old = a.Vip;
                a.Rmb += r.U32();
                var gift = a.Vip > old && a.Vip == 6 ? "202-10" : a.Vip > old && a.Vip == 7 ? "201-2" : "";
                Send(new Frame(178).U16(a.Vip).Str(gift));
                Give(Account.ParseItems(gift));
                break;
            }
            case 111:
            {
                ushort id = r.U16();
                if (id < 1 || id > 65 || a.Achieve.GetValueOrDefault(id) != 0) break;
                a.Achieve[id] = 1;
                Send(new Frame(112).U16(id));
                break;
            }
            case 182:
            {
                ushort id = r.U16();
                if (a.Achieve.GetValueOrDefault(id) != 1) break;
                a.Achieve[id] = 2;
                var reward = AchieveRewards[id - 1];
                var (item, n) = Account.ParseItems(reward)[0];
                a.Give(item, n);
                Send(new Frame(183).U16(id).U16(1).Str(reward));
                if (item <= 2) Send(Wallet());   // the client files the reward as an item, so coins and gems come as the wallet too
                break;
            }
            case 184:
            {
                ushort id = r.U16();
                if (id < 1 || id > 13 || a.Packages.Contains(id) || Enumerable.Range(5 * id - 4, 5).Any(x => a.Achieve.GetValueOrDefault((ushort)x) == 0)) break;
                a.Packages.Add(id); a.ResetGenius++;
                Send(new Frame(183).U16(id).U16(3).Str("1"));
                break;
            }
            case 163: { var id = r.U16(); if (id >= 1 && id <= 6) { a.DayTask[id] = (ushort)(a.DayTask.GetValueOrDefault(id) + 1); Send(new Frame(164).U16(id)); } break; }
            case 165:
            {
                ushort id = r.U16();
                bool ok = id >= 1 && id <= 4 && a.TaskReward[id - 1] == 0 && a.TaskScore() >= TaskRewardScore[id - 1];
                Send(new Frame(166).U16(ok ? 0 : 1).U16(id));
                if (!ok) break;
                a.TaskReward[id - 1] = 1;
                int lv = a.Level;
                Give(id switch
                {
                    1 => new() { (1, (int)(0.2f * (55 * lv - 50))) },
                    2 => new() { (11, (int)(0.25f * (0.07f * lv * lv + 10 * lv))), (12, (int)(0.1111f * (0.07f * lv * lv + 10 * lv))) },
                    3 => new() { (1, (int)(0.3333f * (55 * lv - 50))) },
                    _ => new() { (2, 15) },
                });
                break;
            }
            case 186: foreach (var d in r.Str().Split(',', StringSplitOptions.RemoveEmptyEntries)) a.UsedDj.Add(ushort.Parse(d)); Send(new Frame(188).U16(0)); break;
            case 194:
            {
                ushort id = r.U16();
                (uint item, int price) cost = id == 14 ? (2u, 35) : id == 13 ? (1u, 2 * a.LevelBase) : (1u, (int)(0.25f * a.LevelBase));
                if (a.Vip >= 3) cost.price = id == 14 && a.Vip >= 9 ? 0 : (int)(cost.price * 0.75f);   // ReadyController's VIP prices
                bool ok = id >= 1 && id <= 14 && a.Has(cost.item) >= cost.price;
                if (ok) { a.Give(cost.item, -cost.price); Send(Wallet()); }
                Send(ok ? new Frame(195).U16(0).U16(id) : new Frame(195).U16(1));
                break;
            }
            case 222:
            {
                int gem = r.U16();
                bool ok = a.Gem >= gem;
                if (ok) { a.Gem -= gem; Send(Wallet()); }
                Send(new Frame(223).U16(ok ? 0 : 1));
                break;
            }
            case 220:
            {
                var g = GateOf(r.U16(), r.U16());
                bool ok = g.ForceUnlock == 0 && a.Gem >= UnlockGems;
                if (ok) { g.ForceUnlock = 1; a.Gem -= UnlockGems; Send(Wallet()); }
                Send(new Frame(221).U16(ok ? 0 : 1));
                break;
            }
            case 224: { var g = GateOf(r.U16(), r.U16()); g.GuideFlag = r.U16(); break; }
            case 191: a.SaoDang += r.U16(); break;
            case 192: a.GuideNo = r.U16(); break;
            case 193: { int no = r.U16(); if (no >= 1 && no <= 5) a.FirstView[no - 1] = r.U16(); break; }
            case 198: { int id = r.U16(); if (id >= 1 && id <= 4) a.Enable[id - 1] = 1; break; }
            case 300: Give(Account.ParseItems(r.Str())); break;
        }
    }

    void Login(string name, string password)
    {
        var acc = Accounts.Find(name);
        int code = acc == null ? 2 : acc.Password != password ? 1 : 0;
        if (code != 0) { Send(new Frame(53).U16(code).U16(0).U16(0).U16(0)); return; }
        a = acc;
        a.StartDay();
        a.Servers.Add(1);
        lock (GameServer.Online) GameServer.Online[a.Id] = this;
        Send(new Frame(53).U16(0).U16(a.HelpBox).U16(a.MysticalBox).U16(a.GuideNo));
        Send(PlayerInfo());
        foreach (var part in Parts(a.Gates, 80))
        {
            var f = new Frame(134).U16(part.Length);
            foreach (var (k, g) in part)
            {
                var id = k.Split('-');
                GateRow(f, ushort.Parse(id[0]), ushort.Parse(id[1]), g);
            }
            Send(f);
        }
        var planes = new Frame(136).U16(a.Planes.Count);
        foreach (var (id, p) in a.Planes) { planes.U16(id).U16(p.Level).U16(p.Remain); foreach (var g in p.Genius) planes.U16(g); }
        Send(planes);
        foreach (var part in Parts(a.Items.Where(i => i.Value > 0), 100))
        {
            var f = new Frame(137).U16(part.Length);
            foreach (var (id, n) in part) f.U32(id).U32(n);
            Send(f);
        }
        var helpers = new Frame(153).U16(a.Assistants.Count);
        foreach (var (id, lv) in a.Assistants) helpers.U16(id).U16(lv);
        Send(helpers);
        foreach (var part in Parts(a.Friends.Select(Accounts.ById), 20))
        {
            var f = new Frame(138).U16(part.Length);
            foreach (var x in part) f.Str(x.Shown).U16(x.Level).U32(x.Power);
            Send(f);
        }
        var tasks = new Frame(162).U16(a.DayTask.Count);
        foreach (var (id, n) in a.DayTask) tasks.U16(id).U16(n);
        foreach (var t in a.TaskReward) tasks.U16(t);
        Send(tasks);
        Send(ShopList());
        var done = a.Achieve.Where(x => x.Value != 0).ToList();
        var achieve = new Frame(181).U16(done.Count);
        foreach (var (id, s) in done) achieve.U16(id).U16(s);
        achieve.U16(a.Packages.Count);
        foreach (var p in a.Packages) achieve.U16(p);
        Send(achieve);
    }

    Frame PlayerInfo()
    {
        var h = Accounts.ById(a.HelperId);
        return new Frame(102).U32(a.Money).U32(a.Gem).U32(a.Tili).U32(a.SaoDang)
            .U16(a.LoginDay).U16(a.DayRewardTaken).U16(a.ResetGenius).U16(a.Vip).U16(a.Level).U32(a.Exp).Str(a.Shown)
            .U16(a.UsedXL).U16(a.HelpLevel).Str(h?.Shown).U16(a.Assistant).U16(a.Equip[0]).U16(a.Equip[1]).U16(a.Equip[2])
            .U16(a.TiliReward).U16(a.AiLevel).U16(h?.HelpLevel ?? 0).U32(a.YQScore).U32(a.XLScore).U16(a.LastPlane)
            .U16(a.YQTop).U16(a.XLTop).Str("").Str("").U16(a.GetXLReward).U16(a.HelpBox).U32(a.Rmb).U16(a.CanBuyTili)
            .U32(a.Power).U16(a.MysticalBox).U16(a.BoughtTili).Str(string.Concat(a.UsedDj.Select(d => d + ",")))
            .U32(h?.Power ?? 0).U16(h?.Plane ?? 1).U16(0).U16(a.FirstView[0])
            .U16(a.Enable[0]).U16(a.Enable[1]).U16(a.Enable[2]).U16(a.Enable[3])
            .U16(a.FirstView[1]).U16(a.FirstView[2]).U16(a.FirstView[3]).U16(a.FirstView[4]);
    }

    Frame ShopList()
    {
        var f = new Frame(167).U16(a.Shop.Count);
        foreach (var g in a.Shop) f.U32(g.Id).U16(g.Count).U16(g.PriceType).U32(g.Price).U16(g.Bought);
        return f.U32((long)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds);
    }

    Frame Wallet() => new Frame(176).U32(a.Money).U32(a.Gem);

    // One gate of a 134 list, as FJSocket2 reads it.
    static Frame GateRow(Frame f, ushort big, ushort small, Gate g) =>
        f.U16(big).U16(small).U16(g.Stars).U16(g.Remain).U16(g.ForceUnlock).U16(g.GuideFlag);

    Gate GateOf(ushort big, ushort small)
    {
        var key = big + "-" + small;
        return a.Gates.TryGetValue(key, out var g) ? g : a.Gates[key] = new Gate { Remain = a.Tries(key) };
    }

    // Credits items (1 coins, 2 gems) and tells the client the changes (104).
    void Give(List<(uint id, int n)> items)
    {
        var f = new Frame(104);
        foreach (var (id, n) in items) { a.Give(id, n); f.U32(id).I32(n); }
        if (items.Count > 0) Send(f);
    }

    // Takes an upgrade's cost "id-n,..." if the account holds it all, and tells the client.
    bool Pay(string items)
    {
        var taken = a.Take(items);
        if (taken == null) return false;
        var f = new Frame(104);
        foreach (var (id, n) in taken) f.U32(id).I32(n);
        Send(f);
        return true;
    }

    // A battle's result: level and experience as the client worked them out, coins, gems and items won.
    void Gain(uint lv, uint exp, uint money, uint gem, string items)
    {
        if (lv > 0) a.Level = (ushort)lv;
        a.Exp = (int)exp;
        a.Money += (int)money; a.Gem += (int)gem;
        var won = Account.ParseItems(items);
        foreach (var (id, n) in won.Where(i => i.id <= 2)) a.Give(id, n);
        Send(Wallet());
        Give(won.Where(i => i.id > 2).ToList());
    }

    static uint Score(Account x, int type) => type == 1 ? x.Power : x.XLScore;

    static List<Account> Ranked(int type, IEnumerable<Account> who) =>
        who.Where(x => x != null).OrderByDescending(x => Score(x, type)).ThenBy(x => x.Id).ToList();

    // RankEntry as FJSocket2 reads it: name, score, plane, rank, player id, level, power, help level.
    // The rank is the place in the world ranking, friends' too (the client keys its rank lists by it, next to the player's own).
    static Frame Ranks(int cmd, int type, IEnumerable<Account> who)
    {
        var list = who.ToList();
        var world = Ranked(type, Accounts.All);
        var f = new Frame(cmd).U16(type).U16(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            var x = list[i];
            f.Str(x.Shown).U32(Score(x, type)).U16(x.Plane).U32(world.IndexOf(x) + 1).U32(x.Id).U16(x.Level).U32(x.Power).U16(x.HelpLevel);
        }
        return f;
    }

    static IEnumerable<T[]> Parts<T>(IEnumerable<T> all, int size)
    {
        var arr = all.ToArray();
        for (int i = 0; i == 0 || i < arr.Length; i += size) yield return arr.Skip(i).Take(size).ToArray();
    }
}
