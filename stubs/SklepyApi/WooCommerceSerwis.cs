// Stand-in for the WooCommerce REST API v3 (wp-json/wc/v3/ under Adres): orders and products as
// JSON objects; GET pages them (page, per_page), filters orders by status (comma list, "any")
// and by date_created (after, before); POST products adds one with a new id. The consumer key
// and secret come as query parameters; wrong ones get 401.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace SklepyApi
{
    public sealed class WooCommerceSerwis : SerwerHttp
    {
        public WooCommerceSerwis(string consumerKey, string consumerSecret)
        {
            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
        }

        public string ConsumerKey { get; }
        public string ConsumerSecret { get; }

        public List<JsonObject> Zamowienia { get; } = new List<JsonObject>();
        public List<JsonObject> Produkty { get; } = new List<JsonObject>();

        protected override void Obsluz(HttpListenerContext ctx)
        {
            var z = ctx.Request;
            // Only the consumer_key and consumer_secret query parameters are checked; the real
            // WooCommerce API also accepts the key through HTTP Basic authentication over HTTPS,
            // which this stub answers with 401.
            if (z.QueryString["consumer_key"] != ConsumerKey || z.QueryString["consumer_secret"] != ConsumerSecret)
            {
                Odpowiedz(ctx, 401, "application/json", "{\"code\":\"woocommerce_rest_authentication_error\",\"message\":\"Nieprawidłowy klucz.\"}");
                return;
            }

            string sciezka = z.Url.AbsolutePath.Trim('/');
            const string prefiks = "wp-json/wc/v3/";
            if (!sciezka.StartsWith(prefiks))
            {
                Odpowiedz(ctx, 404, "application/json", "{\"code\":\"rest_no_route\"}");
                return;
            }
            string zasob = sciezka.Substring(prefiks.Length);

            if (z.HttpMethod == "GET" && (zasob == "orders" || zasob == "products"))
            {
                IEnumerable<JsonObject> wynik = zasob == "orders" ? Zamowienia : Produkty;
                if (zasob == "orders")
                {
                    string status = z.QueryString["status"];
                    if (!string.IsNullOrEmpty(status) && status != "any")
                    {
                        var statusy = status.Split(',');
                        wynik = wynik.Where(o => statusy.Contains((string)o["status"]));
                    }
                    if (DateTime.TryParse(z.QueryString["after"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var po))
                        wynik = wynik.Where(o => Data(o) > po);
                    if (DateTime.TryParse(z.QueryString["before"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var przed))
                        wynik = wynik.Where(o => Data(o) < przed);
                }
                // per_page and page are used as given, with no 1 to 100 range check, and no
                // X-WP-Total or X-WP-TotalPages headers are sent; the real API rejects
                // out-of-range values with 400 and sends both headers.
                int naStrone = int.TryParse(z.QueryString["per_page"], out int pp) ? pp : 10;
                int strona = int.TryParse(z.QueryString["page"], out int s) ? s : 1;
                var tablica = new JsonArray(wynik.Skip((strona - 1) * naStrone).Take(naStrone).Select(o => o.DeepClone()).ToArray());
                Odpowiedz(ctx, 200, "application/json", tablica.ToJsonString());
                return;
            }

            if (z.HttpMethod == "POST" && zasob == "products")
            {
                var produkt = JsonNode.Parse(Tresc(z)) as JsonObject;
                if (produkt == null || string.IsNullOrWhiteSpace((string)produkt["name"]))
                {
                    Odpowiedz(ctx, 400, "application/json", "{\"code\":\"rest_invalid_param\",\"message\":\"Brak nazwy.\"}");
                    return;
                }
                long id = Produkty.Select(p => (long?)p["id"] ?? 0).DefaultIfEmpty(0).Max() + 1;
                produkt["id"] = id;
                if (produkt["price"] == null)
                    produkt["price"] = produkt["regular_price"]?.DeepClone();
                Produkty.Add(produkt);
                Odpowiedz(ctx, 201, "application/json", produkt.ToJsonString());
                return;
            }

            Odpowiedz(ctx, 404, "application/json", "{\"code\":\"rest_no_route\"}");
        }

        private static DateTime Data(JsonObject o)
            => DateTime.Parse((string)o["date_created"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}
