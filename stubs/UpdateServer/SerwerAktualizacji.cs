// Stand-in for the vendor's update, news and support-ticket servers that Desktop2 asks (settings
// AktualizacjaUrl, AktualnosciUrl, ZgloszenieUrl; by default the vendor's hosts). It is not the
// vendor's server. HttpListener on 127.0.0.1, speaking what Desktop2's UpdateService, NewsService
// and ZgloszenieService speak:
//  - GET version.json: flat JSON object built from what the test publishes (version, data,
//    url_<edycja>, sha256_<edycja> computed from the published installer, changelog);
//    GET pliki/<edycja>/<wersja>/setup.exe serves the installer, GET changelog.txt the history;
//  - GET news.json: {"news":[{"title","date","description","url"}, ...]} from the items the test sets;
//  - POST changes.php: multipart/form-data ticket; fields and attached files are kept in
//    Zgloszenia; the answer is "oks" when the ticket has a sender address and a text, otherwise
//    the reason of refusal;
//  - the KSeF client's update folder (setting KSeFKlientUrl, AdresKlientaKSeF): GET
//    pliki/ksef2027/version.json {"version","size","sha256"} computed from the served client, and
//    GET pliki/ksef2027/KSeF_Client.exe, the client: the small script KSeF_Client.sh of this project.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace UpdateServer
{
    public sealed class Aktualnosc
    {
        public string Tytul { get; set; }
        public string Data { get; set; }
        public string Opis { get; set; }
        public string Url { get; set; }
    }

    public sealed class Zgloszenie
    {
        /// <summary>Pola tekstowe formularza (name, mail, info, typ, version, ...).</summary>
        public Dictionary<string, string> Pola { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Załączniki: nazwa pola → (nazwa pliku, zawartość).</summary>
        public Dictionary<string, (string Plik, byte[] Dane)> Zalaczniki { get; } = new Dictionary<string, (string, byte[])>(StringComparer.OrdinalIgnoreCase);
    }

    public sealed class SerwerAktualizacji : IDisposable
    {
        // Polskie znaki zapisywane wprost (UTF-8), bez sekwencji \uXXXX.
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private sealed class Publikacja
        {
            public byte[] Instalator;
            public string Sha256;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Task _petla;
        private readonly object _blokada = new object();
        private readonly Dictionary<string, Publikacja> _edycje = new Dictionary<string, Publikacja>(StringComparer.OrdinalIgnoreCase);
        private string _wersja;
        private string _data;
        private string _historiaZmian;
        private List<Aktualnosc> _aktualnosci = new List<Aktualnosc>();
        private string _wersjaKlientaKSeF;
        private readonly ConcurrentQueue<Zgloszenie> _zgloszenia = new ConcurrentQueue<Zgloszenie>();

        /// <summary>Adres bazowy, np. http://127.0.0.1:51234/.</summary>
        public string Adres { get; }
        public string AdresWersji => Adres + "version.json";
        public string AdresAktualnosci => Adres + "news.json";
        public string AdresZgloszen => Adres + "changes.php";
        public string AdresKlientaKSeF => Adres + "pliki/ksef2027/";

        /// <summary>Klient KSeF serwowany jako KSeF_Client.exe (plik KSeF_Client.sh tego projektu).</summary>
        public static byte[] KlientKSeF
        {
            get
            {
                using (Stream s = typeof(SerwerAktualizacji).Assembly.GetManifestResourceStream("KSeF_Client.sh"))
                using (var ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        public IReadOnlyList<Zgloszenie> Zgloszenia => _zgloszenia.ToList();

        public SerwerAktualizacji()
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

        /// <summary>Publikuje wersję z instalatorem dla edycji; suma SHA256 liczona z podanych bajtów.</summary>
        public void Publikuj(string wersja, string data, string edycja, byte[] instalator, string historiaZmian = null)
        {
            lock (_blokada)
            {
                if (_wersja != wersja) _edycje.Clear();
                _wersja = wersja;
                _data = data;
                _historiaZmian = historiaZmian;
                _edycje[edycja] = new Publikacja { Instalator = instalator, Sha256 = Sha256(instalator) };
            }
        }

        /// <summary>Podmienia serwowany plik instalatora bez zmiany opublikowanej sumy (plik zmieniony po publikacji).</summary>
        public void PodmienInstalator(string edycja, byte[] dane)
        {
            lock (_blokada)
                _edycje[edycja].Instalator = dane;
        }

        /// <summary>Publikuje wersję klienta KSeF (version.json w AdresKlientaKSeF).</summary>
        public void PublikujKlientaKSeF(string wersja)
        {
            lock (_blokada)
                _wersjaKlientaKSeF = wersja;
        }

        public void UstawAktualnosci(IEnumerable<Aktualnosc> aktualnosci)
        {
            lock (_blokada)
                _aktualnosci = (aktualnosci ?? Enumerable.Empty<Aktualnosc>()).ToList();
        }

        private static string Sha256(byte[] dane)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToHexString(sha.ComputeHash(dane)).ToLowerInvariant();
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
                    Odpowiedz(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
            }
        }

        private void Obsluz(HttpListenerContext ctx)
        {
            string sciezka = ctx.Request.Url.AbsolutePath.Trim('/');
            string metoda = ctx.Request.HttpMethod;
            lock (_blokada)
            {
                if (metoda == "GET" && sciezka == "version.json")
                {
                    if (_wersja == null)
                    {
                        Odpowiedz(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("Brak publikacji."));
                        return;
                    }
                    var json = new Dictionary<string, string> { ["version"] = _wersja, ["data"] = _data ?? string.Empty };
                    foreach (var e in _edycje)
                    {
                        string klucz = e.Key.ToLowerInvariant();
                        json["url_" + klucz] = Adres + "pliki/" + klucz + "/" + _wersja + "/setup.exe";
                        json["sha256_" + klucz] = e.Value.Sha256;
                    }
                    if (_historiaZmian != null)
                        json["changelog"] = Adres + "changelog.txt";
                    Odpowiedz(ctx, 200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(json, Json));
                    return;
                }
                if (metoda == "GET" && sciezka == "pliki/ksef2027/version.json" && _wersjaKlientaKSeF != null)
                {
                    byte[] klient = KlientKSeF;
                    Odpowiedz(ctx, 200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(
                        new { version = _wersjaKlientaKSeF, size = klient.Length, sha256 = Sha256(klient) }, Json));
                    return;
                }
                if (metoda == "GET" && sciezka == "pliki/ksef2027/KSeF_Client.exe" && _wersjaKlientaKSeF != null)
                {
                    Odpowiedz(ctx, 200, "application/octet-stream", KlientKSeF);
                    return;
                }
                if (metoda == "GET" && sciezka == "changelog.txt" && _historiaZmian != null)
                {
                    Odpowiedz(ctx, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(_historiaZmian));
                    return;
                }
                if (metoda == "GET" && sciezka.StartsWith("pliki/", StringComparison.Ordinal))
                {
                    string[] czesci = sciezka.Split('/');
                    if (czesci.Length == 4 && czesci[2] == _wersja && czesci[3] == "setup.exe" && _edycje.TryGetValue(czesci[1], out Publikacja p))
                    {
                        Odpowiedz(ctx, 200, "application/octet-stream", p.Instalator);
                        return;
                    }
                }
                if (metoda == "GET" && sciezka == "news.json")
                {
                    var news = _aktualnosci.Select(a => new { title = a.Tytul ?? "", date = a.Data ?? "", description = a.Opis ?? "", url = a.Url ?? "" });
                    Odpowiedz(ctx, 200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(new { news }, Json));
                    return;
                }
            }
            if (metoda == "POST" && sciezka == "changes.php")
            {
                Zgloszenie z = CzytajFormularz(ctx.Request);
                string mail = z.Pola.TryGetValue("mail", out string m) ? m : null;
                string info = z.Pola.TryGetValue("info", out string i) ? i : null;
                string odpowiedz;
                if (string.IsNullOrWhiteSpace(mail) || !mail.Contains('@'))
                    odpowiedz = "Brak adresu e-mail nadawcy.";
                else if (string.IsNullOrWhiteSpace(info))
                    odpowiedz = "Brak tresci zgloszenia.";
                else
                {
                    _zgloszenia.Enqueue(z);
                    odpowiedz = "oks";
                }
                Odpowiedz(ctx, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(odpowiedz));
                return;
            }
            Odpowiedz(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("Nieznane zapytanie: " + metoda + " /" + sciezka));
        }

        /// <summary>Rozbiór treści multipart/form-data na pola i pliki.</summary>
        private static Zgloszenie CzytajFormularz(HttpListenerRequest zadanie)
        {
            var z = new Zgloszenie();
            string typ = zadanie.ContentType ?? string.Empty;
            int b = typ.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0)
                return z;
            string granica = typ.Substring(b + "boundary=".Length).Split(';')[0].Trim().Trim('"');
            byte[] tresc;
            using (var ms = new MemoryStream())
            {
                zadanie.InputStream.CopyTo(ms);
                tresc = ms.ToArray();
            }
            byte[] znacznik = Encoding.ASCII.GetBytes("--" + granica);
            int poz = Znajdz(tresc, znacznik, 0);
            while (poz >= 0)
            {
                int start = poz + znacznik.Length;
                if (start + 1 < tresc.Length && tresc[start] == '-' && tresc[start + 1] == '-')
                    break; // koniec formularza
                // Assumes the CRLF comes right after the boundary; the multipart format allows
                // spaces or tabs before that CRLF, and this parser does not skip them, so such a
                // part's headers would start two bytes too early.
                start += 2; // CRLF po granicy
                int nastepna = Znajdz(tresc, znacznik, start);
                if (nastepna < 0)
                    break;
                int koniecNaglowkow = Znajdz(tresc, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (koniecNaglowkow < 0 || koniecNaglowkow > nastepna)
                    break;
                string naglowki = Encoding.UTF8.GetString(tresc, start, koniecNaglowkow - start);
                int poczatekDanych = koniecNaglowkow + 4;
                int dlugosc = Math.Max(0, nastepna - 2 - poczatekDanych); // bez CRLF przed granicą
                byte[] dane = new byte[dlugosc];
                Array.Copy(tresc, poczatekDanych, dane, 0, dlugosc);

                string nazwa = Parametr(naglowki, "name");
                string plik = Parametr(naglowki, "filename");
                if (nazwa != null)
                {
                    if (plik != null)
                        z.Zalaczniki[nazwa] = (plik, dane);
                    else
                        z.Pola[nazwa] = Encoding.UTF8.GetString(dane);
                }
                poz = nastepna;
            }
            return z;
        }

        /// <summary>
        /// Reads only the name and filename parameters of Content-Disposition: a part's own
        /// Content-Type is ignored, a filename* parameter alone leaves the part as a text field,
        /// and a quoted value containing a semicolon is cut at it, unlike a full
        /// multipart/form-data parser.
        /// </summary>
        private static string Parametr(string naglowki, string nazwa)
        {
            foreach (string linia in naglowki.Split("\r\n"))
            {
                if (!linia.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                    continue;
                foreach (string czesc in linia.Split(';').Skip(1))
                {
                    string[] kv = czesc.Trim().Split('=', 2);
                    if (kv.Length == 2 && kv[0].Trim().Equals(nazwa, StringComparison.OrdinalIgnoreCase))
                        return kv[1].Trim().Trim('"');
                }
            }
            return null;
        }

        private static int Znajdz(byte[] dane, byte[] wzor, int od)
        {
            for (int i = od; i <= dane.Length - wzor.Length; i++)
            {
                int j = 0;
                while (j < wzor.Length && dane[i + j] == wzor[j])
                    j++;
                if (j == wzor.Length)
                    return i;
            }
            return -1;
        }

        private static void Odpowiedz(HttpListenerContext ctx, int kod, string typ, byte[] dane)
        {
            ctx.Response.StatusCode = kod;
            ctx.Response.ContentType = typ;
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
