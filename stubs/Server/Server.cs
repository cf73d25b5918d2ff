// Stands in for the servers the player asks online (OVal.isNormalGame): the prop shop (PropShop), the stamina
// service (HpSys), the platform's user state and clock; the cloud saves add their routes in their own file.
// One HttpListener on 127.0.0.1; per-user state in memory, keyed by token. Nothing is given unless a call does.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public partial class Server
{
    // A request path (and "?action=" for the platform) answered by the method: object M(User, query) or M(query).
    [AttributeUsage(AttributeTargets.Method)]
    public class GetAttribute : Attribute
    {
        public readonly string Path;
        public GetAttribute(string path) { Path = path; }
    }

    public partial class User
    {
        public string Uid;
        public int Coins, Hp, Status = 2;
        public long FreeUntil;
        public DateTime HpDay;
        public Dictionary<int, int> Owned = new Dictionary<int, int>();
    }

    public string Url;
    public Dictionary<string, User> Users = new Dictionary<string, User>();
    public Dictionary<int, int> Prices = new Dictionary<int, int>();
    public HashSet<int> HpItems = new HashSet<int>();
    public Dictionary<string, int> LockCosts = new Dictionary<string, int>();
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, MethodInfo> routes = new Dictionary<string, MethodInfo>();

    // Port 0 takes a free port. Returns the running server; Url is what the player's serverAddress names.
    public static Server Start(int port = 0)
    {
        if (port == 0)
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            port = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
        }
        Server s = new Server { Url = "http://127.0.0.1:" + port };
        foreach (MethodInfo m in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            foreach (GetAttribute g in m.GetCustomAttributes<GetAttribute>()) s.routes[g.Path] = m;
        s.listener.Prefixes.Add(s.Url + "/");
        s.listener.Start();
        new Thread(s.Loop) { IsBackground = true }.Start();
        return s;
    }

    public void Stop()
    {
        listener.Close();
    }

    void Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = listener.GetContext(); }
            catch (Exception) { return; }
            // a client gone before its answer, or the server stopped meanwhile, ends that answer only
            ThreadPool.QueueUserWorkItem(_ => { try { Serve(c); } catch (HttpListenerException) { } catch (ObjectDisposedException) { } });
        }
    }

    void Serve(HttpListenerContext c)
    {
        NameValueCollection q = HttpUtility.ParseQueryString(c.Request.Url.Query);
        if (c.Request.HasEntityBody)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd());
            foreach (string k in form) q[k] = form[k];
        }
        string path = c.Request.Url.AbsolutePath + (q["action"] == null ? "" : "?action=" + q["action"]);
        MethodInfo m;
        object answer = null;
        if (routes.TryGetValue(path, out m))
            lock (this)
            {
                User u;
                if (m.GetParameters().Length == 1) answer = m.Invoke(this, new object[] { q });
                else if (q["token"] == null || !Users.TryGetValue(q["token"], out u)) answer = Fail("用户未登录");
                else if (q["sign"] != null && !Md5(q["token"]).Contains(q["sign"])) answer = Fail("签名错误");
                else answer = m.Invoke(this, new object[] { u, q });
            }
        byte[] body = answer as byte[] ?? Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
        c.Response.StatusCode = answer == null ? 404 : 200;
        c.Response.OutputStream.Write(body, 0, body.Length);
        c.Response.Close();
    }

    public static string Md5(string s)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));
    }

    public static object Ok(object data)
    {
        return new Dictionary<string, object> { { "status", "1" }, { "data", data } };
    }

    public static object Fail(string msg)
    {
        return new Dictionary<string, object> { { "status", "0" }, { "msg", msg } };
    }

    static long Unix(DateTime t)
    {
        return new DateTimeOffset(t).ToUnixTimeSeconds();
    }

    int Count(User u, int id)
    {
        int n;
        return u.Owned.TryGetValue(id, out n) ? n : 0;
    }

    [Get("/server/time")]
    object Time(NameValueCollection q)
    {
        return Ok(new { time = Unix(DateTime.Now) });
    }

    [Get("/PropShop/engine/v1/user/getMyAccountMoney")]
    object Money(User u, NameValueCollection q)
    {
        return Ok(new { coin_count = u.Coins });
    }

    [Get("/PropShop/engine/v1/user/getUserHaveAllPropNum")]
    object AllProps(User u, NameValueCollection q)
    {
        return Ok(u.Owned.Select(p => new { goods_id = p.Key, using_num = p.Value }).ToList());
    }

    [Get("/PropShop/engine/v1/PropOrder/createBuyOrder")]
    object Order(User u, NameValueCollection q)
    {
        int id = int.Parse(q["goods_id"]), n = int.Parse(q["buy_num"]), price;
        if (!Prices.TryGetValue(id, out price)) return Fail("商品不存在");
        if (n < 1) return Fail("购买数量错误");
        long cost = (long)price * 100 * n;
        if (u.Coins < cost) return Fail("鲜花不足");
        u.Coins -= (int)cost;
        u.Owned[id] = Count(u, id) + n;
        return Ok(new { goods_id = id, buy_num = u.Owned[id] });
    }

    // One item; not owned during a free period also gives its end and the md5 SLockStory.GetMd5 checks.
    [Get("/PropShop/engine/v2/user/getUserHavePropNum")]
    object PropNum(User u, NameValueCollection q)
    {
        int id = int.Parse(q["goods_id"]), n = Count(u, id);
        if (n > 0 || u.FreeUntil <= Unix(DateTime.Now)) return Ok(new { using_num = n });
        return Ok(new { using_num = n, expire_time = u.FreeUntil, md5 = Md5(u.Uid + id + Md5("" + u.FreeUntil + q["gindex"])) });
    }

    // 200 stamina a day; a lock passes while the day's stamina covers its cost, or free with an HP item.
    [Get("/HpSys/engine/v1/user/un_lock")]
    object UnLock(User u, NameValueCollection q)
    {
        string id = q["lock_id"];
        int cost;
        if (!LockCosts.TryGetValue(id, out cost)) return Fail("体力锁不存在");
        if (u.HpDay != DateTime.Today)
        {
            u.HpDay = DateTime.Today;
            u.Hp = 200;
        }
        if (!u.Owned.Any(p => p.Value > 0 && HpItems.Contains(p.Key)))
        {
            if (u.Hp < cost) return Fail("体力不足");
            u.Hp -= cost;
        }
        long t = Unix(DateTime.Today.AddDays(1));
        return Ok(new { expire_time = t, md5 = Md5("" + t + q["gindex"] + u.Uid + id + "0") });
    }

    [Get("/api/newClient?action=get_user_code_state")]
    object CodeState(User u, NameValueCollection q)
    {
        return new Dictionary<string, object> { { "status", u.Status.ToString() }, { "message", null } };
    }

    // The operator's calls. Tests call them all; the console takes the catalogue and user ones as lines
    // "name arg ...": coins, items, cloud rights and free periods are given by a test's own call only.
    public void AddUser(string token, string uid)
    {
        lock (this) Users[token] = new User { Uid = uid };
    }

    public void Credit(string token, int coins)
    {
        lock (this) Users[token].Coins += coins;
    }

    public void Give(string token, int goods, int count)
    {
        lock (this) Users[token].Owned[goods] = Count(Users[token], goods) + count;
    }

    public void SetStatus(string token, int status)
    {
        lock (this) Users[token].Status = status;
    }

    public void FreePeriod(string token, int seconds)
    {
        lock (this) Users[token].FreeUntil = Unix(DateTime.Now) + seconds;
    }

    public void Item(int goods, int price, bool unlocksHp = false)
    {
        if (price < 0) throw new ArgumentOutOfRangeException(nameof(price));
        lock (this)
        {
            Prices[goods] = price;
            if (unlocksHp) HpItems.Add(goods);
        }
    }

    public void Lock(string lockId, int cost)
    {
        if (cost < 0) throw new ArgumentOutOfRangeException(nameof(cost));
        lock (this) LockCosts[lockId] = cost;
    }

    public static void Main(string[] args)
    {
        Server s = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("serverAddress=" + s.Url);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            MethodInfo m = a.Length == 0 ? null : typeof(Server).GetMethod(a[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (m == null || Array.IndexOf(new[] { "AddUser", "Item", "Lock", "SetStatus" }, m.Name) < 0) continue;
            ParameterInfo[] p = m.GetParameters();
            try
            {
                m.Invoke(s, p.Select((x, i) => i + 1 < a.Length ? Convert.ChangeType(a[i + 1], x.ParameterType) : x.DefaultValue).ToArray());
                Console.WriteLine("ok");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.InnerException?.Message ?? e.Message);
            }
        }
        Thread.Sleep(Timeout.Infinite);
    }
}
