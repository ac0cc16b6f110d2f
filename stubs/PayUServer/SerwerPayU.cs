// Stand-in for the PayU REST API (OAuth and orders), which the program calls at the address in
// its setting PayUAdres. It is not PayU's server: an HttpListener on 127.0.0.1 that knows one
// point of sale a test gives it (POS id, client id and secret). POST pl/standard/user/oauth/authorize
// with grant_type=client_credentials and the right client id and secret gives a bearer token;
// POST api/v2_1/orders with that token and an order for this POS (totalAmount in the currency's
// minor units) records the order and answers 302 with {"status":{"statusCode":"SUCCESS"},
// "redirectUri", "orderId", "extOrderId"}, as PayU does. Wrong credentials, a wrong token or an
// invalid order get PayU's error answers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace PayUServer
{
    public sealed class SerwerPayU : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _posId;
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly ConcurrentDictionary<string, bool> _tokeny = new ConcurrentDictionary<string, bool>();
        private readonly ConcurrentQueue<Zamowienie> _zamowienia = new ConcurrentQueue<Zamowienie>();
        private readonly Task _petla;

        /// <summary>Zamówienie przyjęte przez serwer.</summary>
        public sealed class Zamowienie
        {
            public string OrderId { get; set; }
            public string ExtOrderId { get; set; }
            public string Opis { get; set; }
            public string Waluta { get; set; }
            /// <summary>Kwota w jednostkach drobnych (groszach).</summary>
            public long Kwota { get; set; }
            public string RedirectUri { get; set; }
        }

        /// <summary>Adres bazowy, do ustawienia PayUAdres.</summary>
        public string Adres { get; }

        public IReadOnlyList<Zamowienie> Zamowienia => _zamowienia.ToList();

        public SerwerPayU(string posId, string clientId, string clientSecret)
        {
            _posId = posId;
            _clientId = clientId;
            _clientSecret = clientSecret;
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Adres = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Adres);
            _listener.Start();
            _petla = Task.Run(Petla);
        }

        private async Task Petla()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch { return; }
                try { Obsluz(ctx); }
                catch { Odpowiedz(ctx, 500, "{\"status\":{\"statusCode\":\"ERROR_INTERNAL\"}}"); }
                finally { ctx.Response.Close(); }
            }
        }

        private void Obsluz(HttpListenerContext ctx)
        {
            string sciezka = ctx.Request.Url.AbsolutePath.Trim('/');
            string tresc;
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                tresc = r.ReadToEnd();
            // Any method but POST gets 405 on every path, including the np/summary page that
            // redirectUri names, so PayU's order retrieval by GET and cancellation by DELETE have
            // no counterpart here.
            if (ctx.Request.HttpMethod != "POST")
            {
                Odpowiedz(ctx, 405, "{}");
                return;
            }
            if (sciezka == "pl/standard/user/oauth/authorize")
                Token(ctx, tresc);
            else if (sciezka == "api/v2_1/orders")
                NoweZamowienie(ctx, tresc);
            else
                Odpowiedz(ctx, 404, "{\"status\":{\"statusCode\":\"DATA_NOT_FOUND\"}}");
        }

        private void Token(HttpListenerContext ctx, string tresc)
        {
            var pola = tresc.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            pola.TryGetValue("grant_type", out string grant);
            pola.TryGetValue("client_id", out string id);
            pola.TryGetValue("client_secret", out string sekret);
            if (grant != "client_credentials" || id != _clientId || sekret != _clientSecret)
            {
                Odpowiedz(ctx, 401, "{\"error\":\"invalid_client\",\"error_description\":\"Bad client credentials\"}");
                return;
            }
            string token = Guid.NewGuid().ToString();
            // Tokens stay valid for the server's whole lifetime, although the answer gives
            // expires_in as PayU does, whose tokens lapse after that many seconds.
            _tokeny[token] = true;
            Odpowiedz(ctx, 200, JsonSerializer.Serialize(new { access_token = token, token_type = "bearer", expires_in = 43199, grant_type = "client_credentials" }));
        }

        private void NoweZamowienie(HttpListenerContext ctx, string tresc)
        {
            string naglowek = ctx.Request.Headers["Authorization"] ?? "";
            if (!naglowek.StartsWith("Bearer ") || !_tokeny.ContainsKey(naglowek.Substring(7)))
            {
                Odpowiedz(ctx, 401, "{\"status\":{\"statusCode\":\"UNAUTHORIZED\",\"statusDesc\":\"Invalid token\"}}");
                return;
            }
            using (JsonDocument json = JsonDocument.Parse(tresc))
            {
                JsonElement z = json.RootElement;
                string pos = Tekst(z, "merchantPosId");
                string waluta = Tekst(z, "currencyCode");
                string opis = Tekst(z, "description");
                bool kwotaOk = long.TryParse(Tekst(z, "totalAmount"), out long kwota) && kwota > 0;
                bool produkty = z.TryGetProperty("products", out JsonElement p) && p.ValueKind == JsonValueKind.Array && p.GetArrayLength() > 0;
                // Only these fields are checked, and products only for being a non-empty array;
                // PayU also requires customerIp and checks each product's name, unitPrice and
                // quantity, which this stub does not.
                if (pos != _posId || string.IsNullOrEmpty(waluta) || string.IsNullOrEmpty(opis) || !kwotaOk || !produkty)
                {
                    Odpowiedz(ctx, 400, "{\"status\":{\"statusCode\":\"ERROR_VALUE_INVALID\"}}");
                    return;
                }
                string orderId = Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
                var zam = new Zamowienie
                {
                    OrderId = orderId,
                    ExtOrderId = Tekst(z, "extOrderId"),
                    Opis = opis,
                    Waluta = waluta,
                    Kwota = kwota,
                    RedirectUri = Adres + "np/summary?orderId=" + orderId
                };
                // The order is only recorded: no notification is ever sent to a notifyUrl, as PayU
                // does when an order's status changes.
                _zamowienia.Enqueue(zam);
                ctx.Response.RedirectLocation = zam.RedirectUri;
                Odpowiedz(ctx, 302, JsonSerializer.Serialize(new { status = new { statusCode = "SUCCESS" }, redirectUri = zam.RedirectUri, orderId, extOrderId = zam.ExtOrderId }));
            }
        }

        private static string Tekst(JsonElement e, string nazwa)
        {
            return e.TryGetProperty(nazwa, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        private static void Odpowiedz(HttpListenerContext ctx, int kod, string json)
        {
            byte[] dane = Encoding.UTF8.GetBytes(json);
            ctx.Response.StatusCode = kod;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = dane.Length;
            ctx.Response.OutputStream.Write(dane, 0, dane.Length);
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
            try { _petla.Wait(2000); } catch { }
        }
    }
}
