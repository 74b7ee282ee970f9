// Stand-in for the game's online server: a small in-memory HTTP server on 127.0.0.1 (players, gifts, map/char events, unpaid IAP).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

public class GameServer
{
    class Player
    {
        public string id, storeID;
        public double nextreward;
    }

    public string url;
    public double giftInterval;
    readonly List<string> log = new List<string>();
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    HttpListener listener;
    int counter;

    // Binds a free loopback port and answers requests until Stop; returns the base URL ("http://127.0.0.1:PORT/").
    public string Start(double giftIntervalSeconds)
    {
        giftInterval = giftIntervalSeconds;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Loop);
        return url;
    }

    public void Stop()
    {
        listener.Close();
    }

    // What reached the server so far, one line per request.
    public List<string> Log
    {
        get { lock (log) return new List<string>(log); }
    }

    static double Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
    }

    async Task Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                    body = reader.ReadToEnd();
                object answer;
                lock (log) answer = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(body));
                ctx.Response.StatusCode = answer == null ? 404 : 200;
                ctx.Response.ContentType = "application/json";
                byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer ?? new { error = "not found" }));
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }
    }

    // Finds the player by id, then by store id; an unknown id (from an earlier run of the server) is taken as it is.
    Player Find(string id, string storeID)
    {
        Player p;
        if (!string.IsNullOrEmpty(id) && players.TryGetValue(id, out p)) return p;
        if (!string.IsNullOrEmpty(storeID))
            foreach (Player q in players.Values)
                if (q.storeID == storeID) return q;
        if (string.IsNullOrEmpty(id))
            do id = "p" + (++counter); while (players.ContainsKey(id));
        p = new Player { id = id, nextreward = Now() };
        players[id] = p;
        log.Add("new player " + id);
        return p;
    }

    object Answer(string path, NameValueCollection f)
    {
        Player p = Find(f["id"], f["storeid"]);
        switch (path)
        {
            case "register":
                if (!string.IsNullOrEmpty(f["storeid"])) p.storeID = f["storeid"];
                log.Add("register " + p.id + (p.storeID == null ? "" : " store " + p.storeID));
                return new { id = p.id, servertime = Now(), nextreward = p.nextreward, link = url + "ref/" + p.id };
            case "gift":
                p.nextreward = Now() + giftInterval;
                log.Add("gift " + p.id + " " + f["coins"] + " coins");
                return new { servertime = Now(), nextreward = p.nextreward };
            case "map":
            case "char":
                log.Add(path + " " + f["event"] + " " + f["name"] + " by " + p.id);
                return new { ok = true };
            case "iap":
                log.Add("iap " + f["product"] + " token " + f["token"] + " transaction " + f["transaction"] + " by " + p.id + ": unpaid");
                return new { creward = 0, dreward = 0, paid = false, status = "unpaid" };
        }
        log.Add("unknown " + path);
        return null;
    }
}
