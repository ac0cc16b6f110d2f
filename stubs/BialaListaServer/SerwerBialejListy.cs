// Stand-in for the VAT taxpayer white list service of the Ministry of Finance (REST/JSON; the
// program's setting SerwerBialejListyUrl, by default the ministry's address). It is not the
// ministry's server: it answers from the taxpayers a test gives it. HttpListener on 127.0.0.1,
// speaking the protocol of Desktop2's BialaListaService:
//   GET api/search/nip/{nip}?date=yyyy-MM-dd -> {"result":{"subject":{...}|null,...}}
//   GET api/check/nip/{nip}/bank-account/{account}?date=yyyy-MM-dd -> {"result":{"accountAssigned":"TAK"|"NIE",...}}
// A malformed NIP, account or date, or a date after today, gets 400 with {"message"}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace BialaListaServer
{
    /// <summary>Podmiot w wykazie podatników VAT.</summary>
    public sealed class PodmiotWykazu
    {
        public string Nip { get; set; }
        public string Nazwa { get; set; }
        /// <summary>Czynny, Zwolniony albo Niezarejestrowany.</summary>
        public string StatusVat { get; set; }
        public string Regon { get; set; }
        /// <summary>Rachunki (26 cyfr) zgłoszone w wykazie.</summary>
        public List<string> Rachunki { get; set; } = new List<string>();
    }

    public sealed class SerwerBialejListy : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, PodmiotWykazu> _podmioty;
        private readonly Func<DateTime> _dzis;
        private readonly Task _petla;

        /// <summary>Adres bazowy, np. http://127.0.0.1:51234/.</summary>
        public string Adres { get; }

        /// <param name="dzis">Bieżąca data serwera; domyślnie DateTime.Today.</param>
        public SerwerBialejListy(IEnumerable<PodmiotWykazu> podmioty, Func<DateTime> dzis = null)
        {
            _podmioty = (podmioty ?? Enumerable.Empty<PodmiotWykazu>()).ToDictionary(p => p.Nip);
            _dzis = dzis ?? (() => DateTime.Today);
            int port = WolnyPort();
            Adres = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Adres);
            _listener.Start();
            _petla = Task.Run(Petla);
        }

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
                    Odpowiedz(ctx, 500, new { message = ex.Message });
                }
            }
        }

        private void Obsluz(HttpListenerContext ctx)
        {
            string[] czesci = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
            bool szukaj = czesci.Length == 4 && czesci[0] == "api" && czesci[1] == "search" && czesci[2] == "nip";
            bool sprawdz = czesci.Length == 6 && czesci[0] == "api" && czesci[1] == "check" && czesci[2] == "nip" && czesci[4] == "bank-account";
            if (ctx.Request.HttpMethod != "GET" || (!szukaj && !sprawdz))
            {
                Odpowiedz(ctx, 404, new { message = "Nieznane zapytanie: " + ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath });
                return;
            }

            string blad = SprawdzDate(ctx.Request.QueryString["date"]) ?? SprawdzNip(czesci[3]);
            if (blad == null && sprawdz && !(czesci[5].Length == 26 && czesci[5].All(char.IsAsciiDigit)))
                blad = "Nieprawidłowy numer rachunku (wymagane 26 cyfr): " + czesci[5];
            if (blad != null)
            {
                Odpowiedz(ctx, 400, new { message = blad });
                return;
            }

            string requestDateTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            string requestId = Guid.NewGuid().ToString("N").Substring(0, 10);
            PodmiotWykazu podmiot;
            _podmioty.TryGetValue(czesci[3], out podmiot);
            if (szukaj)
            {
                // In this stub the subject carries only these six fields, and hasVirtualAccounts
                // is always false. The ministry's service also returns further fields such as
                // addresses, KRS and registration dates, and reports virtual accounts for each
                // taxpayer.
                object subject = podmiot == null ? null : new
                {
                    name = podmiot.Nazwa,
                    nip = podmiot.Nip,
                    statusVat = podmiot.StatusVat,
                    regon = podmiot.Regon,
                    accountNumbers = podmiot.Rachunki,
                    hasVirtualAccounts = false
                };
                Odpowiedz(ctx, 200, new { result = new { subject, requestDateTime, requestId } });
            }
            else
            {
                bool przypisany = podmiot != null && podmiot.StatusVat != "Niezarejestrowany" && podmiot.Rachunki.Contains(czesci[5]);
                Odpowiedz(ctx, 200, new { result = new { accountAssigned = przypisany ? "TAK" : "NIE", requestDateTime, requestId } });
            }
        }

        private string SprawdzDate(string data)
        {
            DateTime d;
            if (string.IsNullOrEmpty(data))
                return "Pole 'date' nie może być puste.";
            if (!DateTime.TryParseExact(data, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return "Pole 'date' ma nieprawidłowy format (wymagany RRRR-MM-DD): " + data;
            if (d > _dzis())
                return "Data sprawdzenia nie może być datą przyszłą: " + data;
            return null;
        }

        private static string SprawdzNip(string nip)
        {
            if (nip.Length != 10 || !nip.All(char.IsAsciiDigit))
                return "Pole 'NIP' ma nieprawidłową długość lub znaki. Wymagane 10 cyfr: " + nip;
            int[] wagi = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
            int suma = 0;
            for (int i = 0; i < 9; i++)
                suma += (nip[i] - '0') * wagi[i];
            if (suma % 11 != nip[9] - '0')
                return "Nieprawidłowy NIP: " + nip;
            return null;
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
