// Stand-in for the mobile invoicing panel's sync API (setting MobilnaApiUrl = Adres): an HTTP
// server on 127.0.0.1 with the panel's records (firms, documents, price list). auth checks the
// login and password; GET firmy / dokumenty / cennik return the records not yet synced (up to
// "limit"); POST .../mark-synced marks them; POST firmy / dokumenty / cennik take the program's
// records (append=false starts the list anew). Every answer carries "success".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace MobilnaApi
{
    public sealed class PanelMobilny : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _zsynchronizowane = new HashSet<string>();

        public PanelMobilny(string login, string haslo)
        {
            Login = login;
            Haslo = haslo;
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Adres = "http://127.0.0.1:" + port + "/api/sync/";
            _listener.Prefixes.Add(Adres);
            _listener.Start();
            Task.Run(Petla);
        }

        public string Adres { get; }
        public string Login { get; }
        public string Haslo { get; }

        /// <summary>Rekordy panelu (każdy z polem "id").</summary>
        public List<JsonObject> Firmy { get; } = new List<JsonObject>();
        public List<JsonObject> Dokumenty { get; } = new List<JsonObject>();
        public List<JsonObject> Cennik { get; } = new List<JsonObject>();

        /// <summary>Rekordy przysłane przez program.</summary>
        public List<JsonObject> FirmyOdProgramu { get; } = new List<JsonObject>();
        public List<JsonObject> DokumentyOdProgramu { get; } = new List<JsonObject>();
        public List<JsonObject> CennikOdProgramu { get; } = new List<JsonObject>();

        public bool CzyZsynchronizowany(string zasob, int id) => _zsynchronizowane.Contains(zasob + ":" + id);

        private async Task Petla()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch { return; }
                int kod;
                string odp;
                try
                {
                    lock (this)
                        (kod, odp) = Obsluz(ctx.Request);
                }
                catch (Exception ex)
                {
                    (kod, odp) = (500, new JsonObject { ["success"] = false, ["error"] = ex.Message }.ToJsonString());
                }
                try
                {
                    byte[] bajty = Encoding.UTF8.GetBytes(odp);
                    ctx.Response.StatusCode = kod;
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    ctx.Response.ContentLength64 = bajty.Length;
                    ctx.Response.OutputStream.Write(bajty, 0, bajty.Length);
                    ctx.Response.OutputStream.Close();
                }
                catch { }
            }
        }

        private (int, string) Obsluz(HttpListenerRequest z)
        {
            string endpoint = z.Url.AbsolutePath.Substring(new Uri(Adres).AbsolutePath.Length).Trim('/');
            JsonObject cialo = null;
            string login, haslo;
            if (z.HttpMethod == "POST")
            {
                using var r = new StreamReader(z.InputStream, Encoding.UTF8);
                cialo = JsonNode.Parse(r.ReadToEnd()) as JsonObject ?? new JsonObject();
                login = (string)cialo["login"];
                haslo = (string)cialo["password"];
            }
            else
            {
                login = z.QueryString["login"];
                haslo = z.QueryString["password"];
            }
            if (login != Login || haslo != Haslo)
                return (401, "{\"success\":false,\"error\":\"Nieprawidlowy login lub haslo\"}");

            var ok = new JsonObject { ["success"] = true };
            switch (z.HttpMethod + " " + endpoint)
            {
                case "POST auth":
                    return (200, ok.ToJsonString());
                case "GET firmy":
                    ok["firmy"] = Niezsynchronizowane("firmy", Firmy, z);
                    return (200, ok.ToJsonString());
                case "GET dokumenty":
                    ok["dokumenty"] = Niezsynchronizowane("dokumenty", Dokumenty, z);
                    return (200, ok.ToJsonString());
                case "GET cennik":
                    ok["pozycje"] = Niezsynchronizowane("cennik", Cennik, z);
                    return (200, ok.ToJsonString());
                case "POST firmy/mark-synced":
                    foreach (var f in (cialo["firmy"] as JsonArray ?? new JsonArray()))
                        _zsynchronizowane.Add("firmy:" + (int)f["id"]);
                    return (200, ok.ToJsonString());
                case "POST dokumenty/mark-synced":
                    Oznacz("dokumenty", (string)cialo["doc_ids"]);
                    return (200, ok.ToJsonString());
                case "POST cennik/mark-synced":
                    Oznacz("cennik", (string)cialo["ids"]);
                    return (200, ok.ToJsonString());
                case "POST firmy":
                    return Przyjmij(cialo, "firmy", FirmyOdProgramu, ok);
                case "POST dokumenty":
                    return Przyjmij(cialo, "dokumenty", DokumentyOdProgramu, ok);
                case "POST cennik":
                    return Przyjmij(cialo, "pozycje", CennikOdProgramu, ok);
                default:
                    return (404, "{\"success\":false,\"error\":\"Nieznany endpoint\"}");
            }
        }

        private JsonArray Niezsynchronizowane(string zasob, List<JsonObject> lista, HttpListenerRequest z)
        {
            int limit = int.TryParse(z.QueryString["limit"], out int l) ? l : 100;
            return new JsonArray(lista.Where(x => !_zsynchronizowane.Contains(zasob + ":" + (int)x["id"]))
                .Take(limit).Select(x => x.DeepClone()).ToArray());
        }

        private void Oznacz(string zasob, string ids)
        {
            foreach (var id in (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                _zsynchronizowane.Add(zasob + ":" + int.Parse(id.Trim()));
        }

        private static (int, string) Przyjmij(JsonObject cialo, string pole, List<JsonObject> cel, JsonObject ok)
        {
            if (!(cialo[pole] is JsonArray rekordy))
                return (400, "{\"success\":false,\"error\":\"Brak pola " + pole + "\"}");
            if (!((bool?)cialo["append"] ?? false))
                cel.Clear();
            cel.AddRange(rekordy.Select(x => (JsonObject)x.DeepClone()));
            ok["count"] = rekordy.Count;
            return (200, ok.ToJsonString());
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }
    }
}
