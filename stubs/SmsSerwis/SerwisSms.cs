// Stand-in for the SMS service's HTTP API (POST sms.do under Adres, form fields username,
// password as MD5 hex, format=json): sending ("to", "message", "from") checks the account, the
// number (9 digits, or 11 with 48) and the text, charges the message's points and queues it;
// "status" (ids joined by |) returns the messages' current statuses. Errors come as
// {"error": code, "message": text}: 101 login, 103 no points, 13 bad number, 11 empty text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace SmsSerwis
{
    public sealed class SerwisSms : IDisposable
    {
        public sealed class Wiadomosc
        {
            public string Id { get; set; }
            public string Numer { get; set; }
            public string Tresc { get; set; }
            public string Nadawca { get; set; }
            /// <summary>
            /// Nothing in this stub moves a message past QUEUE unless the test sets Status; on the
            /// real service the status changes as the message is sent and delivered.
            /// </summary>
            public string Status { get; set; } = "QUEUE";
        }

        /// <summary>
        /// Every accepted message costs this fixed amount whatever the length of its text, while
        /// the real service charges per message part, so a long text costs more there.
        /// </summary>
        private const double PunktyZaSms = 0.16;
        private readonly HttpListener _listener = new HttpListener();
        private int _licznik;

        public SerwisSms(string login, string hasloMd5, double punkty)
        {
            Login = login;
            HasloMd5 = hasloMd5;
            Punkty = punkty;
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Adres = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Adres);
            _listener.Start();
            Task.Run(Petla);
        }

        public string Adres { get; }
        public string Login { get; }
        public string HasloMd5 { get; }
        public double Punkty { get; private set; }
        public List<Wiadomosc> Wyslane { get; } = new List<Wiadomosc>();

        private async Task Petla()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch { return; }
                string odp;
                try
                {
                    lock (this)
                        odp = Obsluz(ctx.Request);
                }
                catch (Exception ex)
                {
                    odp = Blad(999, ex.Message);
                }
                try
                {
                    byte[] bajty = Encoding.UTF8.GetBytes(odp);
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    ctx.Response.ContentLength64 = bajty.Length;
                    ctx.Response.OutputStream.Write(bajty, 0, bajty.Length);
                    ctx.Response.OutputStream.Close();
                }
                catch { }
            }
        }

        private string Obsluz(HttpListenerRequest z)
        {
            if (z.HttpMethod != "POST" || z.Url.AbsolutePath != "/sms.do")
                return Blad(999, "Nieznane polecenie");
            string cialo;
            using (var r = new StreamReader(z.InputStream, Encoding.UTF8))
                cialo = r.ReadToEnd();
            var pola = System.Web.HttpUtility.ParseQueryString(cialo);
            if (pola["username"] != Login || !string.Equals(pola["password"], HasloMd5, StringComparison.OrdinalIgnoreCase))
                return Blad(101, "Niepoprawne dane autoryzacyjne");

            if (pola["status"] != null)
            {
                var ids = pola["status"].Split('|', StringSplitOptions.RemoveEmptyEntries);
                var lista = Wyslane.Where(w => ids.Contains(w.Id)).Select(Opis).ToArray();
                return new JsonObject { ["count"] = lista.Length, ["list"] = new JsonArray(lista) }.ToJsonString();
            }

            string numer = new string((pola["to"] ?? "").Where(char.IsDigit).ToArray());
            if (numer.Length == 9) numer = "48" + numer;
            // Only Polish numbers get through; any other country prefix gives error 13 here, while
            // the real service also sends to numbers abroad.
            if (numer.Length != 11 || !numer.StartsWith("48"))
                return Blad(13, "Brak prawidlowego numeru odbiorcy");
            if (string.IsNullOrWhiteSpace(pola["message"]))
                return Blad(11, "Wiadomosc jest pusta");
            if (Punkty < PunktyZaSms)
                return Blad(103, "Brak wystarczajacej liczby punktow");

            Punkty -= PunktyZaSms;
            var w = new Wiadomosc { Id = (++_licznik).ToString("D10"), Numer = numer, Tresc = pola["message"], Nadawca = pola["from"] };
            Wyslane.Add(w);
            return new JsonObject { ["count"] = 1, ["list"] = new JsonArray(Opis(w)) }.ToJsonString();
        }

        private static JsonNode Opis(Wiadomosc w)
            => new JsonObject { ["id"] = w.Id, ["points"] = PunktyZaSms, ["number"] = w.Numer, ["status"] = w.Status };

        private static string Blad(int kod, string tekst)
            => new JsonObject { ["error"] = kod, ["message"] = tekst }.ToJsonString();

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }
    }
}
