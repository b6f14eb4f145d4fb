// Stand-in of the game's web service (wsapp.ashx): log in, register and store team tactics for the
// users it keeps in a JSON file. Listens on 127.0.0.1 only; always answers HTTP 200, as the client expects.
// Usage: dotnet run --project stubs/WebService -- PORT [STORE-FILE] [USC]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class WebService
{
    readonly string _storeFile;
    readonly string _usc;
    readonly object _lock = new object();

    public WebService(string storeFile, string usc)
    {
        _storeFile = storeFile;
        _usc = usc;
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8088;
        new WebService(args.Length > 1 ? args[1] : "wsapp-store.json", args.Length > 2 ? args[2] : "YOUR_USC_CODE").Serve(port);
        Console.WriteLine("wsapp.ashx stand-in on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    // Answers on a background thread until the returned listener is stopped.
    public HttpListener Serve(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            try { while (true) Reply(listener.GetContext()); }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
        return listener;
    }

    void Reply(HttpListenerContext ctx)
    {
        string body;
        using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
        byte[] bytes = Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath.EndsWith("wsapp.ashx") ? Answer(ParseForm(body)) : "error");
        ctx.Response.StatusCode = 200;
        ctx.Response.ContentType = "text/plain; charset=utf-8";
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    static Dictionary<string, string> ParseForm(string body)
    {
        var form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
            form[key] = i < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(i + 1));
        }
        return form;
    }

    public string Answer(Dictionary<string, string> form)
    {
        if (Get(form, "usc") != _usc) return "error";
        lock (_lock)
        {
            JsonObject store = Load();
            var users = (JsonArray)store["users"];
            string action = Get(form, "__action");
            if (action == "app_login")
            {
                JsonObject u = FindUser(users, Get(form, "eposta"));
                if (u == null || (string)u["hash"] != Hash(Get(form, "pwd"), (string)u["salt"])) return "error";
                return UserJson(u);
            }
            if (action == "app_register")
            {
                string isim = Get(form, "isim").Trim(), eposta = Get(form, "eposta").Trim().ToLowerInvariant(), pwd = Get(form, "pwd");
                if (isim.Length == 0 || eposta.Length <= 5 || pwd.Length <= 5 || FindUser(users, eposta) != null) return "error";
                string salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                var u = new JsonObject { ["id"] = users.Count + 1, ["isim"] = isim, ["eposta"] = eposta, ["salt"] = salt, ["hash"] = Hash(pwd, salt) };
                users.Add(u);
                Save(store);
                return UserJson(u);
            }
            if (action == "set_takim_taktik")
            {
                int user;
                if (!int.TryParse(Get(form, "user"), out user) || !users.Any(u => (int)u["id"] == user)) return "error";
                var tactics = new JsonObject();
                foreach (var kv in form.Where(kv => kv.Key != "__action" && kv.Key != "usc" && kv.Key != "user")) tactics[kv.Key] = kv.Value;
                ((JsonObject)store["tactics"])[user.ToString()] = tactics;
                Save(store);
                return "ok";
            }
            return "error";
        }
    }

    static string Get(Dictionary<string, string> form, string key)
    {
        string v;
        return form.TryGetValue(key, out v) ? v : string.Empty;
    }

    static JsonObject FindUser(JsonArray users, string eposta)
    {
        eposta = eposta.Trim().ToLowerInvariant();
        return users.OfType<JsonObject>().FirstOrDefault(u => (string)u["eposta"] == eposta);
    }

    static string UserJson(JsonObject u)
    {
        return new JsonObject { ["id"] = (int)u["id"], ["isim"] = (string)u["isim"], ["eposta"] = (string)u["eposta"] }.ToJsonString();
    }

    static string Hash(string pwd, string salt)
    {
        return Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(pwd, Convert.FromHexString(salt), 100000, HashAlgorithmName.SHA256, 32));
    }

    JsonObject Load()
    {
        if (File.Exists(_storeFile)) return (JsonObject)JsonNode.Parse(File.ReadAllText(_storeFile));
        return new JsonObject { ["users"] = new JsonArray(), ["tactics"] = new JsonObject() };
    }

    void Save(JsonObject store)
    {
        File.WriteAllText(_storeFile, store.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }
}
