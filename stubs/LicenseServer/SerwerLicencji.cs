// Stand-in for the licence server (the program's setting SerwerLicencjiUrl, by default the
// vendor's host). It is not the vendor's server and grants no licence: it ALWAYS refuses.
// HttpListener on 127.0.0.1, speaking the protocol of Desktop2's LicenseService: POST of JSON
// {"nip","email","produkt"} to licencja/rejestracja or licencja/sprawdz, answer JSON with the
// licence state: always "Deactive" (no licence, no demo period); an unknown NIP on licencja/sprawdz
// gets 404.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace LicenseServer
{
    public sealed class SerwerLicencji : IDisposable
    {

        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, DateTime> _rejestracje;
        private readonly Func<DateTime> _dzis;
        private readonly Task _petla;

        /// <summary>Adres bazowy, np. http://127.0.0.1:51234/.</summary>
        public string Adres { get; }

        /// <param name="rejestracje">NIP → data pierwszej rejestracji (stan początkowy serwera).</param>
        /// <param name="dzis">Bieżąca data serwera; domyślnie DateTime.Today.</param>
        public SerwerLicencji(IDictionary<string, DateTime> rejestracje = null, Func<DateTime> dzis = null)
        {
            _rejestracje = new ConcurrentDictionary<string, DateTime>(rejestracje ?? new Dictionary<string, DateTime>());
            _dzis = dzis ?? (() => DateTime.Today);
            int port = WolnyPort();
            Adres = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Adres);
            _listener.Start();
            _petla = Task.Run(Petla);
        }

        /// <summary>Data pierwszej rejestracji NIP (null, gdy nieznany).</summary>
        public DateTime? DataRejestracji(string nip) => _rejestracje.TryGetValue(nip, out DateTime d) ? d : (DateTime?)null;

        private static int WolnyPort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private async Task Petla()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Obsluz(ctx);
                }
                catch (Exception ex)
                {
                    Odpowiedz(ctx, 500, new { blad = ex.Message });
                }
            }
        }

        private void Obsluz(HttpListenerContext ctx)
        {
            string sciezka = ctx.Request.Url.AbsolutePath.Trim('/');
            if (ctx.Request.HttpMethod != "POST" || (sciezka != "licencja/rejestracja" && sciezka != "licencja/sprawdz"))
            {
                Odpowiedz(ctx, 404, new { blad = "Nieznane zapytanie: " + ctx.Request.HttpMethod + " /" + sciezka });
                return;
            }

            string json;
            using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                json = r.ReadToEnd();
            string nip = null, email = null, produkt = null;
            using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(json) ? "{}" : json))
            {
                if (doc.RootElement.TryGetProperty("nip", out JsonElement n)) nip = n.GetString();
                if (doc.RootElement.TryGetProperty("email", out JsonElement e)) email = e.GetString();
                if (doc.RootElement.TryGetProperty("produkt", out JsonElement p)) produkt = p.GetString();
            }
            nip = (nip ?? string.Empty).Trim();
            if (nip.Length == 0)
            {
                Odpowiedz(ctx, 400, new { blad = "Brak NIP." });
                return;
            }

            DateTime pierwsza;
            if (sciezka == "licencja/rejestracja")
            {
                pierwsza = _rejestracje.GetOrAdd(nip, _dzis());
            }
            else if (!_rejestracje.TryGetValue(nip, out pierwsza))
            {
                Odpowiedz(ctx, 404, new { blad = "NIP " + nip + " nie jest zarejestrowany." });
                return;
            }

            // Odmowa: zawsze „Deactive”, bez okresu próbnego.
            Odpowiedz(ctx, 200, new
            {
                status = "Deactive",
                nip,
                email,
                produktKategoria = produkt,
                dniDoKoncaDemo = 0
            });
        }

        private static void Odpowiedz(HttpListenerContext ctx, int kod, object tresc)
        {
            byte[] dane = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(tresc));
            ctx.Response.StatusCode = kod;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = dane.Length;
            ctx.Response.OutputStream.Write(dane, 0, dane.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            try { _listener.Stop(); } catch (ObjectDisposedException) { }
            _listener.Close();
            try { _petla.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
        }
    }
}
