// Stand-in for the Allegro REST API (under Adres) and its OAuth token endpoint (under
// Adres + "auth/oauth/"): me, order/checkout-forms (updatedAt.gte / updatedAt.lte), sale/offers,
// sale/product-offers/{id}; a request whose Bearer token is not the current access token gets
// 401; grant_type=refresh_token with the client's Basic credentials issues a new token pair;
// the device flow: auth/oauth/device (client_id) issues a device code, and the device_code grant
// with that code issues a new token pair (the user's confirmation is taken as given).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace SklepyApi
{
    public sealed class AllegroSerwis : SerwerHttp
    {
        private int _wydane, _kody;
        private readonly HashSet<string> _kodyUrzadzen = new HashSet<string>();

        public AllegroSerwis(string clientId, string clientSecret, string accessToken, string refreshToken)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }

        public string ClientId { get; }
        public string ClientSecret { get; }
        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public string Login { get; set; } = "sprzedawca";

        /// <summary>Adres OAuth (device/token) dla ustawienia programu.</summary>
        public string AdresOAuth => Adres + "auth/oauth/";

        public List<JsonObject> Zamowienia { get; } = new List<JsonObject>();
        public List<JsonObject> Oferty { get; } = new List<JsonObject>();

        protected override void Obsluz(HttpListenerContext ctx)
        {
            var z = ctx.Request;
            string sciezka = z.Url.AbsolutePath.Trim('/');

            if ((sciezka == "auth/oauth/token" || sciezka == "auth/oauth/device") && z.HttpMethod == "POST")
            {
                string oczekiwane = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(ClientId + ":" + ClientSecret));
                if (z.Headers["Authorization"] != oczekiwane)
                {
                    Odpowiedz(ctx, 401, "application/json", "{\"error\":\"unauthorized\"}");
                    return;
                }
                if (sciezka == "auth/oauth/device")
                {
                    string clientId = System.Web.HttpUtility.ParseQueryString(Tresc(z))["client_id"] ?? z.QueryString["client_id"];
                    if (clientId != ClientId)
                    {
                        Odpowiedz(ctx, 400, "application/json", "{\"error\":\"invalid_client\"}");
                        return;
                    }
                    string userCode = clientId.ToUpperInvariant() + "-" + ++_kody;
                    string deviceCode = "device-" + userCode;
                    _kodyUrzadzen.Add(deviceCode);
                    Odpowiedz(ctx, 200, "application/json", new JsonObject
                    {
                        ["device_code"] = deviceCode, ["user_code"] = userCode, ["expires_in"] = 3600, ["interval"] = 1,
                        ["verification_uri"] = Adres + "skojarz", ["verification_uri_complete"] = Adres + "skojarz?code=" + userCode
                    }.ToJsonString());
                    return;
                }
                bool kodUrzadzenia = z.QueryString["grant_type"] == "urn:ietf:params:oauth:grant-type:device_code"
                    && _kodyUrzadzen.Remove(z.QueryString["device_code"] ?? "");
                if (kodUrzadzenia || z.QueryString["grant_type"] == "refresh_token" && z.QueryString["refresh_token"] == RefreshToken)
                {
                    _wydane++;
                    AccessToken = "access-" + _wydane;
                    RefreshToken = "refresh-" + _wydane;
                    Odpowiedz(ctx, 200, "application/json", new JsonObject
                    {
                        ["access_token"] = AccessToken, ["refresh_token"] = RefreshToken, ["token_type"] = "bearer", ["expires_in"] = 43199
                    }.ToJsonString());
                    return;
                }
                Odpowiedz(ctx, 400, "application/json", "{\"error\":\"invalid_grant\"}");
                return;
            }

            // Only the most recently issued access token passes this check. Each refresh or device
            // grant therefore at once locks out the previous token, and expires_in is never
            // enforced. Allegro's access tokens stay valid until their own expiry.
            if (z.Headers["Authorization"] != "Bearer " + AccessToken)
            {
                Odpowiedz(ctx, 401, "application/json", "{\"error\":\"invalid_token\"}");
                return;
            }

            if (sciezka == "me")
            {
                Odpowiedz(ctx, 200, "application/vnd.allegro.public.v1+json", new JsonObject { ["id"] = "1", ["login"] = Login }.ToJsonString());
                return;
            }

            if (sciezka == "order/checkout-forms")
            {
                IEnumerable<JsonObject> wynik = Zamowienia;
                if (DateTime.TryParse(z.QueryString["updatedAt.gte"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var od))
                    wynik = wynik.Where(o => Data(o) >= od);
                if (DateTime.TryParse(z.QueryString["updatedAt.lte"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var doDaty))
                    wynik = wynik.Where(o => Data(o) <= doDaty);
                // Offset is ignored and the answer carries no totalCount, while Allegro pages
                // checkout forms with both limit and offset.
                int limit = int.TryParse(z.QueryString["limit"], out int l) ? l : 100;
                var lista = wynik.Take(limit).Select(o => o.DeepClone()).ToArray();
                Odpowiedz(ctx, 200, "application/vnd.allegro.public.v1+json",
                    new JsonObject { ["checkoutForms"] = new JsonArray(lista), ["count"] = lista.Length }.ToJsonString());
                return;
            }

            if (sciezka == "sale/offers")
            {
                // Filters and offset are ignored and neither count nor totalCount is returned,
                // unlike Allegro's offer listing.
                int limit = int.TryParse(z.QueryString["limit"], out int l) ? l : 100;
                Odpowiedz(ctx, 200, "application/vnd.allegro.public.v1+json",
                    new JsonObject { ["offers"] = new JsonArray(Oferty.Take(limit).Select(o => o.DeepClone()).ToArray()) }.ToJsonString());
                return;
            }

            if (sciezka.StartsWith("sale/product-offers/"))
            {
                string id = sciezka.Substring("sale/product-offers/".Length);
                var oferta = Oferty.FirstOrDefault(o => (string)o["id"] == id);
                if (oferta == null)
                    Odpowiedz(ctx, 404, "application/json", "{\"errors\":[{\"code\":\"NotFoundException\"}]}");
                else
                    Odpowiedz(ctx, 200, "application/vnd.allegro.public.v1+json", oferta.ToJsonString());
                return;
            }

            Odpowiedz(ctx, 404, "application/json", "{\"errors\":[{\"code\":\"NotFoundException\"}]}");
        }

        private static DateTime Data(JsonObject o)
            => DateTime.Parse((string)o["updatedAt"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}
