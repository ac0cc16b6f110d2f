/*
 * Connects the desktop invoicing app to the Allegro REST API: it signs in, downloads checkout
 * forms as orders and offers as products, and cannot publish offers. AuthenticateWithDeviceFlow
 * and RefreshAccessToken get tokens from the OAuth endpoint. The access token is kept in the
 * connection's KluczAPI, and the refresh token in the global application settings. LoadOrders and
 * LoadProducts call EnsureValidToken first and then make their GET requests through Execute, which
 * retries once after a 401 by refreshing the token. Both loaders look up each offer's VAT rate
 * through a per-call cache, so an offer is fetched only once per load. Line items are turned into
 * net-priced rows, and identifiers are hashed into numeric ids.
 */
using Bukimedia.PrestaSharp.Entities;
using Desktop2.ViewModels;
using FakturaData;
using Desktop2.Helpers;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using Desktop2.Properties;

namespace Desktop2.Integrations.Stores
{
    /// <summary>
    /// Holds no instance state: every method reads or writes only the connection passed in and the
    /// shared Settings.Default, so separate connections share a single refresh token.
    /// </summary>
    internal sealed class AllegroStoreIntegrationAdapter : IStoreIntegrationAdapter
    {
        /// <summary>
        /// Used by NormalizeBaseUrl whenever the connection's HostName is blank.
        /// </summary>
        private const string DefaultBaseUrl = "https://api.allegro.pl/";
        // Adres OAuth z ustawienia AllegroOAuthUrl (domyślnie https://allegro.pl/auth/oauth/).
        private static string OAuthBaseUrl => Settings.Default.AllegroOAuthUrl;
        /// <summary>
        /// Sent as the Accept header on every REST GET made by Execute, together with UserAgent.
        /// </summary>
        private const string DefaultAccept = "application/vnd.allegro.public.v1+json";
        private const string UserAgent = "FVAT-NET/2027";

        public string ProviderName => "Allegro";
        public bool IsImplemented => true;
        public string AvailabilityMessage => "Aktywna integracja Allegro REST dla zamówień i ofert.";

        /// <summary>
        /// Succeeds when the "me" request returns a non-empty successful body and throws
        /// InvalidOperationException otherwise. It skips EnsureValidToken, so a blank KluczAPI
        /// makes GetAccessToken fall back to Uzytkownik. A 401 still gets one refresh attempt
        /// through Execute.
        /// </summary>
        public void TestConnection(PolaczenieSklepu connection)
        {
            Execute(connection, "me").Dispose();
        }

        /// <summary>
        /// Prowadzi przez autoryzacje Allegro OAuth 2.0 Device Flow.
        /// Uzytkownik powineinien miec zarejestrowana aplikacje na https://developer.allegro.pl/
        /// Po uzyskaniu autoryzacji token dostepu jest zapisywany w KluczAPI.
        /// </summary>
        public static bool AuthenticateWithDeviceFlow(PolaczenieSklepu connection)
        {
            // Unlike RefreshAccessToken, which returns false, this method throws on missing input,
            // because it is started interactively and the message tells the user which field to
            // fill in.
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            string clientId = connection.Uzytkownik;
            string clientSecret = connection.Haslo;
            if (string.IsNullOrWhiteSpace(clientId))
            {
                throw new InvalidOperationException("Wpisz Client ID w polu Uzytkownik.");
            }
            if (string.IsNullOrWhiteSpace(clientSecret))
            {
                throw new InvalidOperationException("Wpisz Client Secret w polu Haslo.");
            }

            // The Basic credentials are the UTF-8 text "clientId:clientSecret" in Base64. The same
            // header is sent to both the device endpoint and the token endpoint.
            string basicAuth = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{clientId}:{clientSecret}"));
            RestClient client = new(new RestClientOptions(OAuthBaseUrl));

            // Krok 1: Otrzymaj kod urzadzenia
            RestRequest deviceCodeRequest = new("device", Method.Post);
            deviceCodeRequest.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            deviceCodeRequest.AddHeader("Accept", "application/json");
            deviceCodeRequest.AddHeader("Authorization", $"Basic {basicAuth}");
            deviceCodeRequest.AddParameter("client_id", clientId);

            // Any unsuccessful status or an empty body stops the flow before polling starts. The
            // exception text prefers the transport error message and falls back to the response
            // body.
            RestResponse deviceCodeResponse = client.Execute(deviceCodeRequest);
            if (!deviceCodeResponse.IsSuccessful || string.IsNullOrWhiteSpace(deviceCodeResponse.Content))
            {
                throw new InvalidOperationException("Nie udalo sie uzyskac kodu urzadzenia: " + (deviceCodeResponse.ErrorMessage ?? deviceCodeResponse.Content));
            }

            using JsonDocument deviceDoc = JsonDocument.Parse(deviceCodeResponse.Content);
            JsonElement root = deviceDoc.RootElement;
            string deviceCode = GetStringFromJson(root, "device_code");
            string userCode = GetStringFromJson(root, "user_code");
            string verificationUri = GetStringFromJson(root, "verification_uri_complete") ?? GetStringFromJson(root, "verification_uri");
            // GetStringFromJson returns the raw text of a JSON number, so an interval of 5 arrives
            // as "5" and parses. A missing or non-integer value falls back to 5 seconds.
            int interval = int.TryParse(GetStringFromJson(root, "interval"), out int i) ? i : 5;

            if (string.IsNullOrEmpty(deviceCode))
            {
                throw new InvalidOperationException("Odpowiedz API nie zawiera device_code.");
            }

            // Krok 2: Otworz URL weryfikacji w przegladarce
            Komunikaty.Informacja(
                "Otworzy sie przegladarka do autoryzacji Allegro.\n\n" +
                "Kod urzadzenia: " + (userCode ?? "(brak)") + "\n\n" +
                "Wpisz kod i zaakceptuj uprawnienia, a nastepnie kliknij OK w tym oknie.",
                "Autoryzacja Allegro");

            // Opening the browser is best effort. Any exception is swallowed and polling goes on,
            // so the user can still finish the authorization by some other means before the
            // attempts run out.
            if (!string.IsNullOrWhiteSpace(verificationUri))
            {
                try
                {
                    Process.Start(new ProcessStartInfo(verificationUri) { UseShellExecute = true });
                }
                catch
                {
                    // W przypadku problemu z otwarciem przegladarki, kontynuuj - API sprawdzi za kilka sekund
                }
            }

            // Krok 3: Odpytuj o token az do autoryzacji lub bledu
            string tokenPath = $"token?grant_type=urn%3Aietf%3Aparams%3Aoauth%3Agrant-type%3Adevice_code&device_code={deviceCode}";
            // At the default 5-second interval, 40 attempts wait at least 200 seconds before
            // giving up. Each slow_down answer stretches that time, up to 15 seconds per attempt.
            int maxAttempts = 40; // 40 x interval seconds = mozliwy czas bez autoryzacji
            for (int attempt = 0; attempt < maxAttempts; attempt++)
            {
                // The sleep comes before each request, so the first poll happens one interval
                // after the dialog closes. The calling thread is blocked for the whole loop.
                Thread.Sleep(interval * 1000);

                RestRequest tokenRequest = new(tokenPath, Method.Post);
                tokenRequest.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                tokenRequest.AddHeader("Accept", "application/json");
                tokenRequest.AddHeader("Authorization", $"Basic {basicAuth}");

                RestResponse tokenResponse = client.Execute(tokenRequest);

                // The response is classified by searching the body text, not by status code. An
                // empty body simply moves on to the next attempt.
                if (!string.IsNullOrWhiteSpace(tokenResponse.Content))
                {
                    if (tokenResponse.Content.Contains("access_token", StringComparison.Ordinal))
                    {
                        using JsonDocument tokenDoc = JsonDocument.Parse(tokenResponse.Content);
                        // The body is parsed only after the access_token substring is found. If
                        // the parsed value is empty, control falls through to the error-string
                        // checks below.
                        string? accessToken = GetStringFromJson(tokenDoc.RootElement, "access_token");
                        string? refreshToken = GetStringFromJson(tokenDoc.RootElement, "refresh_token");

                        if (!string.IsNullOrEmpty(accessToken))
                        {
                            // Zapisz token dostepu w KluczAPI
                            connection.KluczAPI = accessToken;

                            // Zapisz refresh_token w ustawieniach aplikacji (globalne)
                            if (!string.IsNullOrEmpty(refreshToken))
                            {
                                // The refresh token is stored once for the whole application and
                                // saved at once. KluczAPI, by contrast, is only set on the
                                // connection object here.
                                Settings settings = Settings.Default;
                                settings.AllegroRefreshToken = refreshToken;
                                settings.Save();
                            }

                            // The only path that returns true. It needs a non-empty access_token,
                            // and the refresh token is optional.
                            return true;
                        }
                    }

                    // Any body that matches none of these markers is treated like
                    // authorization_pending: the loop keeps going until maxAttempts is reached.
                    if (tokenResponse.Content.Contains("authorization_pending", StringComparison.OrdinalIgnoreCase))
                    {
                        // Kontynuj oczekiwanie na autoryzacje uzytkownika
                        continue;
                    }
                    else if (tokenResponse.Content.Contains("slow_down", StringComparison.OrdinalIgnoreCase))
                    {
                        // Zwieksz interwał
                        interval = Math.Min(interval + 1, 15);
                        // Each slow_down adds one second, capped at 15. For example, starting from
                        // 5, three slow_down answers give 6, 7 and then 8 seconds between polls.
                        continue;
                    }
                    else if (tokenResponse.Content.Contains("expired_token", StringComparison.OrdinalIgnoreCase) ||
                             tokenResponse.Content.Contains("access_denied", StringComparison.OrdinalIgnoreCase))
                    {
                        // Expired or denied authorizations end polling early, and the method
                        // returns false, the same result as a timeout.
                        break; // Blad lub wygasniecie - koncz petle
                    }
                }
            }

            // Reached after a break or after all attempts. Neither KluczAPI nor the saved refresh
            // token has been changed on this path.
            return false;
        }

        /// <summary>
        /// Odswieza token dostepu Allegro za pomoca zapisanego refresh_token.
        /// </summary>
        public static bool RefreshAccessToken(PolaczenieSklepu connection)
        {
            // Every missing input returns false instead of throwing, so Execute and
            // EnsureValidToken can treat a failed refresh as a plain no.
            if (connection == null)
            {
                return false;
            }

            string clientId = connection.Uzytkownik;
            string clientSecret = connection.Haslo;
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
            {
                return false;
            }

            // Refresh token przechowywany w ustawieniach aplikacji (globalne)
            string refreshToken = Settings.Default.AllegroRefreshToken;
            // Without a stored refresh token, nothing is sent and the caller must run
            // AuthenticateWithDeviceFlow again.
            if (string.IsNullOrWhiteSpace(refreshToken))
            {
                return false;
            }

            string basicAuth = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{clientId}:{clientSecret}"));
            RestClient client = new(new RestClientOptions(OAuthBaseUrl));

            // The grant type and the refresh token go in the query string of a POST, and the
            // client credentials go in the Basic header.
            RestRequest refreshRequest = new($"token?grant_type=refresh_token&refresh_token={refreshToken}", Method.Post);
            refreshRequest.AddHeader("Authorization", $"Basic {basicAuth}");
            refreshRequest.AddHeader("Accept", "application/json");

            RestResponse response = client.Execute(refreshRequest);

            // Success is judged by the access_token substring in the body, not by the HTTP status.
            if (string.IsNullOrWhiteSpace(response.Content) || !response.Content.Contains("access_token", StringComparison.Ordinal))
            {
                return false;
            }

            using JsonDocument tokenDoc = JsonDocument.Parse(response.Content);
            string? newAccessToken = GetStringFromJson(tokenDoc.RootElement, "access_token");
            string? newRefreshToken = GetStringFromJson(tokenDoc.RootElement, "refresh_token");

            if (string.IsNullOrEmpty(newAccessToken))
            {
                return false;
            }

            // From here on, Execute and GetAccessToken send the new token, which is how the single
            // 401 retry in Execute picks it up.
            connection.KluczAPI = newAccessToken;

            // Zapisz nowy refresh_token jesli przyszedl
            if (!string.IsNullOrEmpty(newRefreshToken))
            {
                // When the response carries no new refresh token, the previously stored one is
                // kept.
                Settings settings = Settings.Default;
                settings.AllegroRefreshToken = newRefreshToken;
                settings.Save();
            }

            return true;
        }

        /// <summary>
        /// Returns null for a non-object element, a missing property or a JSON null. For any other
        /// value it returns the raw text, so numbers and nested objects come back as their JSON
        /// text.
        /// </summary>
        private static string? GetStringFromJson(JsonElement element, string propertyName)
        {
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(propertyName, out JsonElement property))
            {
                return null;
            }

            return property.ValueKind == JsonValueKind.Null ? null : property.ToString();
        }

        public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection)
        {
            return LoadOrders(connection, null, null);
        }

        /// <summary>
        /// The flow is: make sure a token exists, build a filtered checkout-forms query, send one
        /// GET, then map each form into a Zamowienie with its line items and order rows.
        /// </summary>
        public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo)
        {
            EnsureValidToken(connection);

            // Only one request is made, so the result holds at most the forms in that single
            // response page.
            string resource = "order/checkout-forms?limit=100";
            if (dateFrom.HasValue)
            {
                // The "o" round-trip format with invariant culture keeps the timestamp independent
                // of the user's locale settings.
                resource += "&updatedAt.gte=" + dateFrom.Value.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
            }
            if (dateTo.HasValue)
            {
                // The upper bound moves to midnight at the start of the next day, so the whole
                // dateTo day is included. For example, 14:30 on some day becomes 00:00 of the
                // following day, whatever the time part was.
                resource += "&updatedAt.lte=" + dateTo.Value.Date.AddDays(1).ToString("o", System.Globalization.CultureInfo.InvariantCulture);
            }
            using JsonDocument document = Execute(connection, resource);
            var result = new ObservableCollection<Zamowienie>();

            JsonElement root = document.RootElement;
            // A missing or non-array checkoutForms yields an empty collection, not an error.
            if (!root.TryGetProperty("checkoutForms", out JsonElement forms) || forms.ValueKind != JsonValueKind.Array)
            {
                return result;
            }

            // The cache is shared by every form in this call, so an offer that appears in several
            // orders triggers only one VAT lookup request.
            var offerVatCache = new Dictionary<string, decimal>();
            foreach (JsonElement form in forms.EnumerateArray())
            {
                // ToList forces the lazy iterator here, so all VAT requests for a form run before
                // the Zamowienie is built, and OrderRows reuses the same items without
                // re-querying.
                var importedItems = MapImportedItems(connection, form, offerVatCache).ToList();
                // When delivery or address is missing, the default JsonElement has kind Undefined.
                // GetString then returns null for it, and JoinAddress returns an empty string.
                JsonElement deliveryAddress = form.TryGetProperty("delivery", out JsonElement delivery) && delivery.TryGetProperty("address", out JsonElement address)
                    ? address
                    : default;

                // Id is a numeric hash of the form id, while NumerZam keeps the original text.
                // DataZamowienia uses updatedAt and falls back to the current local time. A
                // missing or unparseable total gives a Wartosc of 0.
                result.Add(new Zamowienie
                {
                    Id = HashIdentifier(GetString(form, "id")),
                    NumerZam = GetString(form, "id"),
                    SposobPlatnosci = GetNestedString(form, "payment", "type"),
                    Status = GetNestedString(form, "status"),
                    Wartosc = GetNestedDecimal(form, "summary", "totalToPay", "amount"),
                    DataZamowienia = GetDateTime(form, "updatedAt") ?? DateTime.Now,
                    DataDostarczenia = GetDateTime(form, "fulfillment", "shipmentSummary", "sentAt"),
                    KlientName = GetBuyerName(form),
                    KlientCode = GetString(deliveryAddress, "zipCode"),
                    KlientCity = GetString(deliveryAddress, "city"),
                    KlientAdress = JoinAddress(deliveryAddress),
                    ImportedItems = importedItems,
                    OrderRows = importedItems.Select(CreateOrderRow).ToList()
                });
            }

            return result;
        }

        public ObservableCollection<Towar> LoadProducts(PolaczenieSklepu connection, Func<long, Towar> productFactory)
        {
            // Token expiry is not checked here. A non-empty but expired token is handled only by
            // the 401 retry inside Execute.
            EnsureValidToken(connection);
            using JsonDocument document = ExecuteOffers(connection);
            var result = new ObservableCollection<Towar>();

            JsonElement offersElement = GetOffersArray(document.RootElement);
            if (offersElement.ValueKind != JsonValueKind.Array)
            {
                return result;
            }

            // The context is used only for lookups. New Towar objects are returned to the caller,
            // and nothing is added to the context or saved here.
            using var dbContext = new FakturaDBContext();
            // The default rate is whichever row the database returns first; it stands in when the
            // offer's rate is not in the table. If there are no rates, StawkaVATID stays null.
            var defaultVat = dbContext.StawkiVAT.FirstOrDefault();
            // Domyślna jednostka miary, jak w pozostałych adapterach.
            var jednostka = dbContext.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? dbContext.JednostkiMiary.FirstOrDefault();
            // Same per-call caching as in LoadOrders: each distinct offer id is looked up at most
            // once while this method runs.
            var offerVatCache = new Dictionary<string, decimal>();
            foreach (JsonElement offer in offersElement.EnumerateArray())
            {
                // When name is absent, the raw JSON text of productSet becomes the title. Offers
                // that still have no title are skipped entirely.
                string? title = GetString(offer, "name") ?? GetNestedString(offer, "productSet");
                if (string.IsNullOrWhiteSpace(title))
                {
                    continue;
                }

                // The symbol prefers the seller's external id and falls back to the offer id.
                string? symbol = GetNestedString(offer, "external", "id") ?? GetString(offer, "id");
                // A database product matches only when both name and symbol are equal. In that
                // case the stored product is returned instead of a new one, and its prices are not
                // updated from the offer.
                Towar? existing = dbContext.Towary.FirstOrDefault(x => x.Name == title && x.Symbol == symbol);
                if (existing != null)
                {
                    result.Add(existing);
                    continue;
                }

                // The offer's price is the gross price the buyer pays; the net comes from it and the
                // offer's rate.
                decimal brutto = GetNestedDecimal(offer, "sellingMode", "price", "amount");
                // The rate is converted to double both for WyliczNetto and for the exact-equality
                // lookup against StawkiVAT.Wartosc below. If no row has exactly that value, the
                // first row read earlier is used instead.
                double stawka = (double)GetOfferVatRate(connection, GetString(offer, "id"), offerVatCache);
                result.Add(new Towar
                {
                    Name = title,
                    Symbol = symbol,
                    CenaNettoA = Calculations.WyliczNetto(brutto, stawka),
                    CenaBruttoA = brutto,
                    EwidencjaStanu = false,
                    JednostkaMiaryID = jednostka?.JednostkaMiaryID,
                    StawkaVATID = (dbContext.StawkiVAT.FirstOrDefault(x => x.Wartosc == stawka) ?? defaultVat)?.StawkaVATID
                });
            }

            return result;
        }

        public void PushProducts(PolaczenieSklepu connection, IEnumerable<Towar> products)
        {
            // Always throws, so callers of this adapter cannot push products to the store.
            throw new NotSupportedException("Allegro REST wymaga rozszerzonej konfiguracji ofert. W etapie 7 wdrożono pobieranie zamówień i ofert, bez publikacji nowych ofert.");
        }

        /// <summary>
        /// Only a blank KluczAPI triggers a refresh here. A present but expired token is left for
        /// Execute to refresh after a 401.
        /// </summary>
        private static void EnsureValidToken(PolaczenieSklepu connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // Jeśli nie ma tokenu, spróbuj odświeżyć
            if (string.IsNullOrWhiteSpace(connection.KluczAPI))
            {
                if (string.IsNullOrWhiteSpace(Settings.Default.AllegroRefreshToken))
                {
                    throw new InvalidOperationException("Brak tokenu Allegro. Wykonaj autoryzacje Device Flow w ustawieniach sklepu.");
                }
                if (!RefreshAccessToken(connection))
                {
                    throw new InvalidOperationException("Nie udalo sie odswiezyc tokenu Allegro. Wykonaj ponowna autoryzacje Device Flow.");
                }
            }
        }

        /// <summary>
        /// The fallback is chosen by checking the exception text, which Execute starts with the
        /// numeric status. Any message containing "404" therefore switches to the product-offers
        /// resource, and every other failure propagates.
        /// </summary>
        private static JsonDocument ExecuteOffers(PolaczenieSklepu connection)
        {
            try
            {
                return Execute(connection, "sale/offers?limit=100");
            }
            catch (InvalidOperationException ex) when (ex.Message.Contains("404", StringComparison.OrdinalIgnoreCase))
            {
                return Execute(connection, "sale/product-offers?limit=100");
            }
        }

        private static JsonDocument Execute(PolaczenieSklepu connection, string resource)
        {
            return Execute(connection, resource, true);
        }

        /// <summary>
        /// A new RestClient is built for each call, using the connection's HostName or the default
        /// base URL. Passing false for allowRetryOn401 limits the refresh-and-retry to one level.
        /// </summary>
        private static JsonDocument Execute(PolaczenieSklepu connection, string resource, bool allowRetryOn401)
        {
            RestClient client = new(new RestClientOptions(NormalizeBaseUrl(connection?.HostName)));
            RestRequest request = new(resource, Method.Get);
            request.AddHeader("Authorization", $"Bearer {GetAccessToken(connection)}");
            request.AddHeader("Accept", DefaultAccept);
            request.AddHeader("User-Agent", UserAgent);

            RestResponse response = client.Execute(request);

            // Jesli token wygasi, sprobuj odswiezyc i ponownie
            if (response.StatusCode == HttpStatusCode.Unauthorized && allowRetryOn401 && RefreshAccessToken(connection))
            {
                // The retry builds a fresh request, so it reads the KluczAPI that
                // RefreshAccessToken just set. If the retry gets another 401, it falls through to
                // the exception below.
                return Execute(connection, resource, false); // Nie odswiezaj ponownie
            }

            if (!response.IsSuccessful || string.IsNullOrWhiteSpace(response.Content))
            {
                // The message is the numeric status followed by a space and then the error message
                // or the body, for example "404 " plus the body text. When no response arrived
                // (status 0), the number is left out.
                throw new InvalidOperationException((response.StatusCode == 0 ? string.Empty : ((int)response.StatusCode).ToString(System.Globalization.CultureInfo.InvariantCulture) + " ") +
                    (string.IsNullOrWhiteSpace(response.ErrorMessage) ? response.Content : response.ErrorMessage));
            }

            // The caller owns the returned JsonDocument and must dispose it, as every caller here
            // does with using or Dispose.
            return JsonDocument.Parse(response.Content);
        }

        /// <summary>
        /// Surrounding whitespace is trimmed and all trailing slashes are collapsed into one, so
        /// relative resources like "me" are appended correctly.
        /// </summary>
        private static string NormalizeBaseUrl(string? hostName)
        {
            if (string.IsNullOrWhiteSpace(hostName))
            {
                return DefaultBaseUrl;
            }

            return hostName.Trim().TrimEnd('/') + "/";
        }

        private static string GetAccessToken(PolaczenieSklepu? connection)
        {
            // When KluczAPI is blank, Uzytkownik is sent as the Bearer token instead. The
            // exception fires only when both are blank.
            string? token = string.IsNullOrWhiteSpace(connection?.KluczAPI) ? connection?.Uzytkownik : connection.KluczAPI;
            if (string.IsNullOrWhiteSpace(token))
            {
                throw new InvalidOperationException("Dla Allegro wpisz token Bearer w polu Klucz API.");
            }

            return token;
        }

        /// <summary>
        /// Returns the default element, of kind Undefined, when neither property exists, so callers
        /// must check for Array before enumerating.
        /// </summary>
        private static JsonElement GetOffersArray(JsonElement root)
        {
            if (root.TryGetProperty("offers", out JsonElement offers))
            {
                return offers;
            }
            if (root.TryGetProperty("productOffers", out JsonElement productOffers))
            {
                return productOffers;
            }

            return default;
        }

        /// <summary>
        /// A lazy iterator: the VAT requests run only as items are enumerated. It yields nothing
        /// when lineItems is missing or is not an array.
        /// </summary>
        private static IEnumerable<ImportedStoreOrderItem> MapImportedItems(PolaczenieSklepu connection, JsonElement formElement, Dictionary<string, decimal> vatRateCache)
        {
            if (!formElement.TryGetProperty("lineItems", out JsonElement items))
            {
                yield break;
            }
            if (items.ValueKind != JsonValueKind.Array)
            {
                yield break;
            }

            foreach (JsonElement item in items.EnumerateArray())
            {
                string? offerId = GetNestedString(item, "offer", "id");
                // The offer id comes from offer.id. If it is missing, GetOfferVatRate returns 23
                // without making any request.
                decimal vatRate = GetOfferVatRate(connection, offerId, vatRateCache);
                yield return new ImportedStoreOrderItem
                {
                    ExternalId = offerId,
                    Name = GetNestedString(item, "offer", "name") ?? GetString(item, "name"),
                    Symbol = GetNestedString(item, "offer", "external", "id"),
                    Quantity = GetNestedDecimal(item, "quantity"),
                    // price.amount is the gross unit price the buyer pays.
                    UnitNetPrice = Calculations.WyliczNetto(GetNestedDecimal(item, "price", "amount"), (double)vatRate),
                    UnitGrossPrice = GetNestedDecimal(item, "price", "amount"),
                    VatRate = vatRate
                };
            }
        }

        /// <summary>
        /// Returns the first parseable rate in taxSettings.rates of the offer, or 23 when the
        /// request fails or no rate parses. Either result is cached per offer id for the lifetime
        /// of the dictionary passed in.
        /// </summary>
        private static decimal GetOfferVatRate(PolaczenieSklepu connection, string? offerId, Dictionary<string, decimal> cache)
        {
            if (string.IsNullOrWhiteSpace(offerId))
            {
                // A blank id returns early and is never cached, because there is no key to store
                // it under.
                return 23m;
            }

            if (cache.TryGetValue(offerId, out decimal rate))
            {
                return rate;
            }

            decimal result = 23m;
            try
            {
                using JsonDocument document = Execute(connection, $"sale/product-offers/{offerId}");
                if (document.RootElement.TryGetProperty("taxSettings", out JsonElement taxSettings) &&
                    taxSettings.TryGetProperty("rates", out JsonElement rates) &&
                    rates.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement rateElement in rates.EnumerateArray())
                    {
                        // Invariant culture with NumberStyles.Any means a rate like "23.00" parses
                        // as 23.00. Entries that are non-numeric or missing are skipped, and the
                        // next one is tried.
                        if (decimal.TryParse(GetString(rateElement, "rate"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal parsedRate))
                        {
                            result = parsedRate;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Jeżeli szczegółowy taxSettings nie jest dostępny, używamy domyślnej stawki 23%.
            }

            // The default rate is cached too, so an offer whose lookup failed is not requested
            // again within the same load.
            cache[offerId] = result;
            return result;
        }

        /// <summary>
        /// Quantities of zero or below become 1. Convert.ToInt32 on a decimal rounds half to even,
        /// so 2.5 becomes 2 and 3.5 becomes 4. The price is the net unit price.
        /// </summary>
        private static order_row CreateOrderRow(ImportedStoreOrderItem item)
        {
            return new order_row
            {
                product_id = HashIdentifier(item.ExternalId),
                product_quantity = Convert.ToInt32(item.Quantity <= 0 ? 1m : item.Quantity),
                product_price = item.UnitNetPrice
            };
        }

        /// <summary>
        /// A blank value maps to 0, which is also what LoadOrders stores for a form without an id.
        /// Otherwise each character is folded in as hash*31 + c, starting from 23, with overflow
        /// allowed to wrap.
        /// </summary>
        private static long HashIdentifier(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }

            unchecked
            {
                long hash = 23;
                foreach (char c in value)
                {
                    // For "AB": 23*31+65 = 778, then 778*31+66 = 24184.
                    hash = (hash * 31) + c;
                }

                return Math.Abs(hash);
            }
        }

        /// <summary>
        /// The invoice company name wins, then the buyer login, then the buyer email. The result is
        /// null if all three are missing.
        /// </summary>
        private static string? GetBuyerName(JsonElement formElement)
        {
            return GetNestedString(formElement, "invoice", "company", "name") ??
                   GetNestedString(formElement, "buyer", "login") ??
                   GetNestedString(formElement, "buyer", "email");
        }

        /// <summary>
        /// Missing or blank parts are dropped before joining. A street "Main" with houseNumber "5"
        /// and no apartmentNumber gives "Main 5", and an undefined element gives "".
        /// </summary>
        private static string JoinAddress(JsonElement address)
        {
            string? street = GetString(address, "street");
            string? houseNumber = GetString(address, "houseNumber");
            string? apartmentNumber = GetString(address, "apartmentNumber");
            return string.Join(" ", new[] { street, houseNumber, apartmentNumber }.Where(x => !string.IsNullOrWhiteSpace(x))).Trim();
        }

        private static string? GetString(JsonElement element, string propertyName)
        {
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(propertyName, out JsonElement property))
            {
                return null;
            }

            return property.ValueKind == JsonValueKind.Null ? null : property.ToString();
        }

        /// <summary>
        /// Walks the path one property at a time and returns null as soon as a step is not an
        /// object or lacks the property. An empty path returns the element's own text.
        /// </summary>
        private static string? GetNestedString(JsonElement element, params string[] path)
        {
            JsonElement current = element;
            foreach (string segment in path)
            {
                if (current.ValueKind != JsonValueKind.Object || !current.TryGetProperty(segment, out current))
                {
                    return null;
                }
            }

            return current.ValueKind == JsonValueKind.Null ? null : current.ToString();
        }

        /// <summary>
        /// A missing, null or unparseable value becomes 0, so amounts never throw. Parsing uses
        /// invariant culture, so "123.45" keeps its decimal point.
        /// </summary>
        private static decimal GetNestedDecimal(JsonElement element, params string[] path)
        {
            return decimal.TryParse(GetNestedString(element, path), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal value)
                ? value
                : 0m;
        }

        /// <summary>
        /// RoundtripKind keeps the kind from the text: a trailing Z gives a Utc value, and a
        /// missing or unparseable value gives null.
        /// </summary>
        private static DateTime? GetDateTime(JsonElement element, params string[] path)
        {
            return DateTime.TryParse(GetNestedString(element, path), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime value)
                ? value
                : null;
        }
    }
}
