// Stand-in for the PrestaShop webservice (base address Adres + "api"): resources held as XML
// elements; GET list (display=full, filter[pole]=[wartość]), GET one, POST (new id; a product
// also gets its stock_available), PUT, and POST images/products/{id} (multipart "image").
// Requests without the webservice key as the Basic user get 401.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace SklepyApi
{
    public sealed class PrestaShopSerwis : SerwerHttp
    {
        private static readonly Dictionary<string, string> Encje = new Dictionary<string, string>
        {
            ["orders"] = "order", ["customers"] = "customer", ["addresses"] = "address",
            ["order_states"] = "order_state", ["products"] = "product", ["taxes"] = "tax",
            ["tax_rules"] = "tax_rule", ["stock_availables"] = "stock_available"
        };

        private readonly Dictionary<string, List<XElement>> _zasoby = new Dictionary<string, List<XElement>>();

        public PrestaShopSerwis(string klucz)
        {
            Klucz = klucz;
        }

        public string Klucz { get; }

        /// <summary>Adres webservice'u do wpisania w połączeniu sklepu.</summary>
        public string AdresApi => Adres + "api";

        /// <summary>Zdjęcia wysłane do produktów: id produktu → bajty pliku.</summary>
        public Dictionary<long, byte[]> Zdjecia { get; } = new Dictionary<long, byte[]>();

        /// <summary>Dodaje rekord zasobu (jak POST) i zwraca jego id.</summary>
        public long Dodaj(string zasob, XElement encja)
        {
            lock (this)
                return Zapisz(zasob, new XElement(encja)).Item1;
        }

        public IReadOnlyList<XElement> Wszystkie(string zasob)
        {
            lock (this)
                return Lista(zasob).Select(e => new XElement(e)).ToList();
        }

        private List<XElement> Lista(string zasob)
        {
            if (!_zasoby.TryGetValue(zasob, out var l))
                _zasoby[zasob] = l = new List<XElement>();
            return l;
        }

        private (long, XElement) Zapisz(string zasob, XElement encja)
        {
            var lista = Lista(zasob);
            long id = lista.Select(e => (long?)e.Element("id") ?? 0).DefaultIfEmpty(0).Max() + 1;
            encja.Element("id")?.Remove();
            encja.AddFirst(new XElement("id", id));
            lista.Add(encja);
            if (zasob == "products")
            {
                long idStanu = Zapisz("stock_availables", new XElement("stock_available",
                    new XElement("id_product", id), new XElement("id_product_attribute", 0), new XElement("quantity", 0))).Item1;
                encja.Element("associations")?.Remove();
                encja.Add(new XElement("associations", new XElement("stock_availables",
                    new XElement("stock_available", new XElement("id", idStanu), new XElement("id_product_attribute", 0)))));
            }
            return (id, encja);
        }

        protected override void Obsluz(HttpListenerContext ctx)
        {
            var z = ctx.Request;
            string auth = z.Headers["Authorization"] ?? "";
            string uzytkownik = auth.StartsWith("Basic ")
                ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(':')[0]
                : null;
            // Only the Basic user name is checked. PrestaShop also accepts the key as the ws_key
            // query parameter, but such a request gets 401 here.
            if (uzytkownik != Klucz)
            {
                Odpowiedz(ctx, 401, "text/xml", "<prestashop><errors><error><message>Unauthorized</message></error></errors></prestashop>");
                return;
            }

            string[] czesci = z.Url.AbsolutePath.Trim('/').Split('/');
            if (czesci.Length < 2 || czesci[0] != "api")
            {
                Odpowiedz(ctx, 404, "text/xml", "<prestashop/>");
                return;
            }

            // Each upload replaces the product's one stored picture, and the product id is
            // returned as the image id. PrestaShop keeps every uploaded image under its own id.
            if (czesci[1] == "images" && czesci.Length == 4 && czesci[2] == "products" && z.HttpMethod == "POST")
            {
                long idProduktu = long.Parse(czesci[3]);
                if (!Lista("products").Any(p => (long)p.Element("id") == idProduktu))
                {
                    Odpowiedz(ctx, 404, "text/xml", "<prestashop/>");
                    return;
                }
                Zdjecia[idProduktu] = Plik(z);
                Odpowiedz(ctx, 200, "text/xml", "<prestashop><image><id>" + idProduktu + "</id></image></prestashop>");
                return;
            }

            string zasob = czesci[1];
            if (!Encje.TryGetValue(zasob, out string nazwaEncji))
            {
                Odpowiedz(ctx, 404, "text/xml", "<prestashop/>");
                return;
            }
            var lista = Lista(zasob);

            if (z.HttpMethod == "GET" && czesci.Length == 2)
            {
                IEnumerable<XElement> wynik = lista;
                // Filters match only exact values or a pipe-separated list. PrestaShop's ranges
                // such as [1,10] and its % patterns are compared here as plain text. The display
                // parameter is never read, so the list always holds full records, where PrestaShop
                // without display=full gives bare ids.
                foreach (string klucz in z.QueryString.AllKeys.Where(k => k != null && k.StartsWith("filter[")))
                {
                    string pole = klucz.Substring(7).TrimEnd(']');
                    var wartosci = (z.QueryString[klucz] ?? "").Trim('[', ']').Split('|');
                    wynik = wynik.Where(e => wartosci.Contains((string)e.Element(pole) ?? ""));
                }
                // Only a bare count is read. PrestaShop's offset,count form, such as 0,50, fails
                // to parse here, and then no limit is applied.
                if (int.TryParse(z.QueryString["limit"], out int limit))
                    wynik = wynik.Take(limit);
                Odpowiedz(ctx, 200, "text/xml", new XElement("prestashop", new XElement(zasob, wynik)).ToString());
                return;
            }

            if (z.HttpMethod == "GET" && czesci.Length == 3)
            {
                var e = lista.FirstOrDefault(x => (string)x.Element("id") == czesci[2]);
                if (e == null)
                    Odpowiedz(ctx, 404, "text/xml", "<prestashop/>");
                else
                    Odpowiedz(ctx, 200, "text/xml", new XElement("prestashop", e).ToString());
                return;
            }

            XElement przyslany = XDocument.Parse(Tresc(z)).Root?.Element(nazwaEncji);
            if (przyslany == null)
            {
                Odpowiedz(ctx, 400, "text/xml", "<prestashop><errors><error><message>Brak elementu " + nazwaEncji + "</message></error></errors></prestashop>");
                return;
            }

            if (z.HttpMethod == "POST" && czesci.Length == 2)
            {
                var zapisany = Zapisz(zasob, przyslany).Item2;
                Odpowiedz(ctx, 201, "text/xml", new XElement("prestashop", zapisany).ToString());
                return;
            }

            if (z.HttpMethod == "PUT" && czesci.Length == 3)
            {
                int i = lista.FindIndex(x => (string)x.Element("id") == czesci[2]);
                if (i < 0)
                {
                    Odpowiedz(ctx, 404, "text/xml", "<prestashop/>");
                    return;
                }
                przyslany.Element("id")?.Remove();
                przyslany.AddFirst(new XElement("id", czesci[2]));
                lista[i] = przyslany;
                Odpowiedz(ctx, 200, "text/xml", new XElement("prestashop", przyslany).ToString());
                return;
            }

            // DELETE gets 405 here, although PrestaShop's webservice supports it.
            Odpowiedz(ctx, 405, "text/xml", "<prestashop/>");
        }

        /// <summary>Zawartość pola "image" z ciała multipart/form-data.</summary>
        private static byte[] Plik(HttpListenerRequest z)
        {
            string granica = "--" + z.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            using var ms = new System.IO.MemoryStream();
            z.InputStream.CopyTo(ms);
            byte[] cialo = ms.ToArray();
            // Latin1 zachowuje bajty 1:1, więc pozycje w tekście są pozycjami w tablicy.
            string tekst = Encoding.Latin1.GetString(cialo);
            foreach (string czesc in tekst.Split(new[] { granica }, StringSplitOptions.None))
            {
                int koniecNaglowkow = czesc.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (koniecNaglowkow < 0 || czesc.IndexOf("name=image", StringComparison.Ordinal) < 0 && czesc.IndexOf("name=\"image\"", StringComparison.Ordinal) < 0)
                    continue;
                string dane = czesc.Substring(koniecNaglowkow + 4);
                if (dane.EndsWith("\r\n")) dane = dane.Substring(0, dane.Length - 2);
                return Encoding.Latin1.GetBytes(dane);
            }
            return new byte[0];
        }
    }
}
