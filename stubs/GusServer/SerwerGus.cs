// Stand-in for the GUS REGON search service (BIR1, SOAP 1.2; the program's setting SerwerGusUrl,
// by default the GUS address). It is not the GUS server: it answers from the companies a test
// gives it. HttpListener on 127.0.0.1, speaking the protocol of Desktop2's GusService:
// Zaloguj(pKluczUzytkownika) gives a 20-character session id (empty for a refused key);
// DaneSzukaj(pParametryWyszukiwania/Nip) with that id in the "sid" header gives the company's
// data as entity-escaped XML (<root><dane>...</dane></root>), or an empty result for an unknown
// NIP or session.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GusServer
{
    /// <summary>Dane podmiotu w rejestrze REGON.</summary>
    public sealed class FirmaGus
    {
        public string Regon { get; set; }
        public string Nazwa { get; set; }
        public string Wojewodztwo { get; set; }
        public string Powiat { get; set; }
        public string Gmina { get; set; }
        public string Miejscowosc { get; set; }
        public string KodPocztowy { get; set; }
        public string Ulica { get; set; }
        /// <summary>P — osoba prawna, F — osoba fizyczna.</summary>
        public string Typ { get; set; } = "P";
    }

    public sealed class SerwerGus : IDisposable
    {
        static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        static readonly XNamespace Wsa = "http://www.w3.org/2005/08/addressing";
        static readonly XNamespace Bir = "http://CIS/BIR/PUBL/2014/07";
        static readonly XNamespace Dat = "http://CIS/BIR/PUBL/2014/07/DataContract";

        private readonly HttpListener _listener = new HttpListener();
        private readonly IDictionary<string, FirmaGus> _firmy;
        private readonly string _klucz;
        private readonly ConcurrentDictionary<string, bool> _sesje = new ConcurrentDictionary<string, bool>();
        private readonly Task _petla;

        /// <summary>Adres usługi, np. http://127.0.0.1:51234/wsBIR/UslugaBIRzewnPubl.svc.</summary>
        public string Adres { get; }

        /// <param name="firmy">NIP (10 cyfr) → dane podmiotu.</param>
        /// <param name="kluczUzytkownika">Jedyny przyjmowany klucz; null — każdy niepusty.</param>
        public SerwerGus(IDictionary<string, FirmaGus> firmy, string kluczUzytkownika = null)
        {
            _firmy = firmy ?? new Dictionary<string, FirmaGus>();
            _klucz = kluczUzytkownika;
            int port = WolnyPort();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Adres = "http://127.0.0.1:" + port + "/wsBIR/UslugaBIRzewnPubl.svc";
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
                    Odpowiedz(ctx, 500, Koperta("Fault", new XElement(Soap + "Fault", new XElement(Soap + "Reason", new XElement(Soap + "Text", ex.Message)))));
                }
            }
        }

        private void Obsluz(HttpListenerContext ctx)
        {
            if (ctx.Request.HttpMethod != "POST")
            {
                ctx.Response.StatusCode = 405;
                ctx.Response.Close();
                return;
            }
            string tresc;
            using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                tresc = r.ReadToEnd();
            XElement body = XDocument.Parse(tresc).Root.Element(Soap + "Body");
            XElement operacja = body?.Elements().FirstOrDefault();
            if (operacja == null)
                throw new InvalidOperationException("Brak treści zapytania SOAP.");

            if (operacja.Name == Bir + "Zaloguj")
            {
                string klucz = (string)operacja.Element(Bir + "pKluczUzytkownika") ?? "";
                string sid = "";
                // With no key given to the constructor, any non-empty key opens a session here,
                // unlike the GUS service, which accepts only keys it has issued; sessions are kept
                // until the server is disposed.
                if (klucz.Length > 0 && (_klucz == null || _klucz == klucz))
                {
                    sid = Guid.NewGuid().ToString("N").Substring(0, 20);
                    _sesje[sid] = true;
                }
                Odpowiedz(ctx, 200, Koperta("ZalogujResponse", new XElement(Bir + "ZalogujResponse", new XElement(Bir + "ZalogujResult", sid))));
            }
            else if (operacja.Name == Bir + "DaneSzukaj")
            {
                string sid = ctx.Request.Headers["sid"];
                string nip = (string)operacja.Element(Bir + "pParametryWyszukiwania")?.Element(Dat + "Nip") ?? "";
                string wynik = "";
                FirmaGus firma;
                // Only the Nip search parameter is read. A search by REGON or KRS, which the GUS
                // service also accepts, leaves nip as an empty string here, so it normally gives
                // an empty result.
                if (sid != null && _sesje.ContainsKey(sid) && _firmy.TryGetValue(nip, out firma))
                    wynik = Dane(firma).ToString(SaveOptions.DisableFormatting);
                // Dane podmiotu idą jako tekst elementu, więc ich znaczniki przychodzą jako &lt; i &gt;.
                Odpowiedz(ctx, 200, Koperta("DaneSzukajResponse", new XElement(Bir + "DaneSzukajResponse", new XElement(Bir + "DaneSzukajResult", wynik))));
            }
            else
            {
                // Any other operation, including Wyloguj and the full-report calls that the GUS
                // service offers, ends here in a 500 SOAP fault sent by Petla.
                throw new InvalidOperationException("Nieobsługiwana operacja: " + operacja.Name.LocalName);
            }
        }

        private static XElement Dane(FirmaGus f)
        {
            string regon9 = (f.Regon ?? "").Length >= 9 ? f.Regon.Substring(0, 9) : f.Regon ?? "";
            return new XElement("root",
                new XElement("dane",
                    new XElement("Regon", f.Regon ?? ""),
                    new XElement("RegonLink", "<a href='javascript:danePobierzPelnyRaport(\"" + f.Regon + "\",\"DaneRaport\", 0);'>" + regon9 + "</a>"),
                    new XElement("Nazwa", f.Nazwa ?? ""),
                    new XElement("Wojewodztwo", f.Wojewodztwo ?? ""),
                    new XElement("Powiat", f.Powiat ?? ""),
                    new XElement("Gmina", f.Gmina ?? ""),
                    new XElement("Miejscowosc", f.Miejscowosc ?? ""),
                    new XElement("KodPocztowy", f.KodPocztowy ?? ""),
                    new XElement("Ulica", f.Ulica ?? ""),
                    new XElement("Typ", f.Typ ?? ""),
                    new XElement("SilosID", f.Typ == "F" ? "1" : "6")));
        }

        private static XDocument Koperta(string akcja, XElement tresc)
        {
            return new XDocument(new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "s", Soap),
                new XAttribute(XNamespace.Xmlns + "a", Wsa),
                new XElement(Soap + "Header", new XElement(Wsa + "Action", "http://CIS/BIR/PUBL/2014/07/IUslugaBIRzewnPubl/" + akcja)),
                new XElement(Soap + "Body", tresc)));
        }

        private static void Odpowiedz(HttpListenerContext ctx, int kod, XDocument tresc)
        {
            byte[] dane = Encoding.UTF8.GetBytes(tresc.Root.ToString(SaveOptions.DisableFormatting));
            ctx.Response.StatusCode = kod;
            ctx.Response.ContentType = "application/soap+xml; charset=utf-8";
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
