// Stand-in for the NBP exchange-rate files (static.nbp.pl/dane/kursy/xml/), which the program
// reads from the address in its setting NbpAdres. It is not NBP's server: an HttpListener on
// 127.0.0.1 that publishes the tables a test gives it, in the layout the program reads:
// dir.txt (tables of the current year) and dirRRRR.txt (other years) list one file name a line,
// e.g. "a001z260102" (table letter, number, 'z', publication date yyMMdd), and NAME.xml holds
// tabela_kursow with numer_tabeli, data_publikacji and one pozycja per currency (nazwa_waluty,
// przelicznik, kod_waluty and kurs_sredni, or kurs_kupna and kurs_sprzedazy in table C), with
// decimal commas as NBP writes them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace NbpServer
{
    public sealed class SerwerNbp : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, Tabela> _tabele = new ConcurrentDictionary<string, Tabela>();
        private readonly ConcurrentQueue<string> _zapytania = new ConcurrentQueue<string>();
        private readonly Task _petla;

        /// <summary>Adres bazowy (np. http://127.0.0.1:51234/), do ustawienia NbpAdres.</summary>
        public string Adres { get; }

        /// <summary>Ścieżki, o które pytano, w kolejności.</summary>
        public IReadOnlyList<string> Zapytania => _zapytania.ToList();

        public SerwerNbp()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Adres = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Adres);
            _listener.Start();
            _petla = Task.Run(Petla);
        }

        /// <summary>Tabela A (kursy średnie) z dnia publikacji.</summary>
        public void DodajTabeleA(DateTime data, int numer, params (string kod, string nazwa, int przelicznik, decimal kurs)[] pozycje)
        {
            Dodaj(new Tabela('a', data, numer, pozycje.Select(p => new Pozycja(p.kod, p.nazwa, p.przelicznik, p.kurs, 0m, 0m)).ToList()));
        }

        /// <summary>Tabela C (kursy kupna i sprzedaży) z dnia publikacji.</summary>
        public void DodajTabeleC(DateTime data, int numer, params (string kod, string nazwa, int przelicznik, decimal kupno, decimal sprzedaz)[] pozycje)
        {
            Dodaj(new Tabela('c', data, numer, pozycje.Select(p => new Pozycja(p.kod, p.nazwa, p.przelicznik, 0m, p.kupno, p.sprzedaz)).ToList()));
        }

        private void Dodaj(Tabela t)
        {
            _tabele[t.NazwaPliku] = t;
        }

        private async Task Petla()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch { return; }
                try { Obsluz(ctx); }
                catch { ctx.Response.StatusCode = 500; }
                finally { ctx.Response.Close(); }
            }
        }

        private void Obsluz(HttpListenerContext ctx)
        {
            string sciezka = ctx.Request.Url.AbsolutePath.TrimStart('/');
            _zapytania.Enqueue(sciezka);
            if (ctx.Request.HttpMethod != "GET")
            {
                ctx.Response.StatusCode = 405;
                return;
            }
            string tresc = null;
            string typ = "text/plain";
            // dir.txt answers for the year of the machine's local date, and both directory lists
            // name only the tables a test added, whereas NBP's lists name every table it published
            // that year, including other letters such as B and H.
            if (sciezka == "dir.txt")
                tresc = Katalog(DateTime.Today.Year);
            else if (sciezka.StartsWith("dir") && sciezka.EndsWith(".txt") && int.TryParse(sciezka.Substring(3, sciezka.Length - 7), out int rok))
                tresc = Katalog(rok);
            else if (sciezka.EndsWith(".xml") && _tabele.TryGetValue(sciezka.Substring(0, sciezka.Length - 4), out Tabela t))
            {
                tresc = Xml(t);
                typ = "text/xml";
            }
            if (tresc == null)
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            byte[] dane = Encoding.UTF8.GetBytes(tresc);
            ctx.Response.ContentType = typ + "; charset=utf-8";
            ctx.Response.ContentLength64 = dane.Length;
            ctx.Response.OutputStream.Write(dane, 0, dane.Length);
        }

        private string Katalog(int rok)
        {
            var linie = _tabele.Values.Where(t => t.Data.Year == rok).OrderBy(t => t.Data).ThenBy(t => t.Litera).Select(t => t.NazwaPliku);
            return string.Join("\r\n", linie) + "\r\n";
        }

        private static string Xml(Tabela t)
        {
            var pl = new CultureInfo("pl-PL");
            // Only the typ attribute and the elements written here are produced; NBP's table C
            // files also carry a data_notowania (quotation date) beside data_publikacji, which
            // this stub never writes.
            var tabela = new XElement("tabela_kursow", new XAttribute("typ", char.ToUpperInvariant(t.Litera)),
                new XElement("numer_tabeli", t.Numer.ToString("000") + "/" + char.ToUpperInvariant(t.Litera) + "/NBP/" + t.Data.Year),
                new XElement("data_publikacji", t.Data.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            foreach (Pozycja p in t.Pozycje)
            {
                var poz = new XElement("pozycja",
                    new XElement("nazwa_waluty", p.Nazwa),
                    new XElement("przelicznik", p.Przelicznik),
                    new XElement("kod_waluty", p.Kod));
                if (t.Litera == 'c')
                {
                    poz.Add(new XElement("kurs_kupna", p.Kupno.ToString("0.0000", pl)));
                    poz.Add(new XElement("kurs_sprzedazy", p.Sprzedaz.ToString("0.0000", pl)));
                }
                else
                    poz.Add(new XElement("kurs_sredni", p.Sredni.ToString("0.0000", pl)));
                tabela.Add(poz);
            }
            return new XDocument(new XDeclaration("1.0", "utf-8", null), tabela).ToString();
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
            try { _petla.Wait(2000); } catch { }
        }

        private sealed class Tabela
        {
            public Tabela(char litera, DateTime data, int numer, List<Pozycja> pozycje)
            {
                Litera = litera;
                Data = data.Date;
                Numer = numer;
                Pozycje = pozycje;
                NazwaPliku = litera + numer.ToString("000") + "z" + data.ToString("yyMMdd", CultureInfo.InvariantCulture);
            }
            public char Litera { get; }
            public DateTime Data { get; }
            public int Numer { get; }
            public List<Pozycja> Pozycje { get; }
            public string NazwaPliku { get; }
        }

        private sealed class Pozycja
        {
            public Pozycja(string kod, string nazwa, int przelicznik, decimal sredni, decimal kupno, decimal sprzedaz)
            {
                Kod = kod; Nazwa = nazwa; Przelicznik = przelicznik; Sredni = sredni; Kupno = kupno; Sprzedaz = sprzedaz;
            }
            public string Kod { get; }
            public string Nazwa { get; }
            public int Przelicznik { get; }
            public decimal Sredni { get; }
            public decimal Kupno { get; }
            public decimal Sprzedaz { get; }
        }
    }
}
