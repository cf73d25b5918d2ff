// Stands in for the cloud-save service (OperationCloud, OFreeLimit): per user the cloud right (1 none, 2 one slot,
// 3 all), twelve slots with their thumbnails, the ex variables and the free-limit state. Nothing is given unless a call does.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;

public partial class Server
{
    public partial class User
    {
        public int Cloud = 1;
        public bool OpenLock;
        public Dictionary<int, JsonElement> Slots = new Dictionary<int, JsonElement>();
        public Dictionary<string, byte[]> Thumbnails = new Dictionary<string, byte[]>();
        public JsonElement? Ex;
    }

    // Flowers a user sends to keep the saves of an ended free period.
    public int FreeLimitFlowers = 10;

    [Get("/cloud/state")]
    object CloudState(User u, NameValueCollection q)
    {
        return Ok(new { cloud_state = u.Cloud, index_list = u.Slots.Keys.OrderBy(i => i).ToList() });
    }

    // Right 3: any slot; 2: the slot in use, or any while none is; 1: none.
    [Get("/cloud/upload")]
    object CloudUpload(User u, NameValueCollection q)
    {
        int index = int.Parse(q["index"]);
        if (index < 0 || index >= 12) return Fail("档位不存在");
        if (u.Cloud == 1) return Fail("充值任意金额即可享受云存档特权。");
        if (u.Cloud == 2 && u.Slots.Count > 0 && !u.Slots.ContainsKey(index)) return Fail("送花或分享后开启所有档位。");
        u.Slots[index] = JsonSerializer.Deserialize<JsonElement>(q["data"]);
        if (!string.IsNullOrEmpty(q["thumbnail"])) u.Thumbnails[q["name"]] = Convert.FromBase64String(q["thumbnail"]);
        return Ok(new { index = index });
    }

    [Get("/cloud/list")]
    object CloudList(User u, NameValueCollection q)
    {
        if (u.Cloud == 1) return Fail("充值任意金额即可享受云存档特权。");
        return Ok(Enumerable.Range(0, 12).Select(i => u.Slots.ContainsKey(i) ? (object)u.Slots[i] : null).ToList());
    }

    [Get("/cloud/thumbnail")]
    object CloudThumbnail(User u, NameValueCollection q)
    {
        byte[] b;
        return u.Thumbnails.TryGetValue(q["name"] ?? "", out b) ? b : null;
    }

    [Get("/cloud/exupload")]
    object CloudExUpload(User u, NameValueCollection q)
    {
        u.Ex = JsonSerializer.Deserialize<JsonElement>(q["data"]);
        return Ok(null);
    }

    [Get("/cloud/exdownload")]
    object CloudExDownload(User u, NameValueCollection q)
    {
        return Ok(u.Ex);
    }

    // The free period (FreePeriod) left in seconds, the flowers that keep its saves, and whether they were sent.
    [Get("/cloud/freelimit")]
    object FreeLimit(User u, NameValueCollection q)
    {
        long left = Math.Max(0, u.FreeUntil - Unix(DateTime.Now));
        return Ok(new { left_time = left, need_flower = u.OpenLock ? 0 : FreeLimitFlowers, open_lock = u.OpenLock ? 1 : 0 });
    }

    // The operator's calls: the cloud right bought, the flowers for the free-limit saves sent.
    public void CloudRight(string token, int state)
    {
        lock (this) Users[token].Cloud = state;
    }

    public void SendFlowers(string token)
    {
        lock (this) Users[token].OpenLock = true;
    }
}
