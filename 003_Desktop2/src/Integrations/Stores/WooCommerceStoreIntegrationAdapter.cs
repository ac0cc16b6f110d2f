/*
 * Implements a store adapter over the WooCommerce REST API v3 using RestSharp. Each public call
 * builds a new client from the connection's host name, and every request carries the API key and
 * secret as query parameters. Orders and products are fetched 50 per page, stopping at the first
 * short page or after 20 pages, so one call returns at most 1000 records. Orders become Zamowienie
 * objects whose line items are mapped twice: once into imported items and once into order rows.
 * Products are matched against the local database by name and SKU; otherwise they are built as new
 * Towar objects that are not added to the context. Any unsuccessful response is raised as an
 * InvalidOperationException.
 */
using Bukimedia.PrestaSharp.Entities;
using Desktop2.ViewModels;
using FakturaData;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Desktop2.Integrations.Stores
{
    internal sealed class WooCommerceStoreIntegrationAdapter : IStoreIntegrationAdapter
    {
        /// <summary>
        /// Used both as the per_page value and as the end-of-data threshold: a page with fewer rows
        /// than this ends the loop.
        /// </summary>
        private const int PageSize = 50;
        /// <summary>
        /// Caps paging at 20 requests, so stores with more than 1000 matching records are cut off.
        /// </summary>
        private const int MaxPages = 20;

        public string ProviderName => "WooCommerce";

        public bool IsImplemented => true;

        public string AvailabilityMessage => "Aktywna integracja WooCommerce.";

        /// <summary>
        /// Requests a single order. The test passes only when the response is successful and its
        /// body parses as JSON; otherwise ExecuteRequest or JsonDocument.Parse throws.
        /// </summary>
        public void TestConnection(PolaczenieSklepu connection)
        {
            using var client = CreateClient(connection);
            var request = CreateRequest(connection, "orders", Method.Get, 1);
            var response = ExecuteRequest(client, request);
            // The parsed document is discarded; parsing it only proves the body is JSON.
            using var _ = JsonDocument.Parse(response.Content);
        }

        public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection)
        {
            return LoadOrders(connection, null, null);
        }

        public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo)
        {
            using var client = CreateClient(connection);
            var result = new ObservableCollection<Zamowienie>();

            for (var page = 1; page <= MaxPages; page++)
            {
                var request = CreateRequest(connection, "orders", Method.Get, PageSize);
                request.AddQueryParameter("page", page.ToString(CultureInfo.InvariantCulture));
                // The status filter is sent on every page, so all pages use the same filter.
                request.AddQueryParameter("status", ResolveOrderStatus(connection));
                if (dateFrom.HasValue)
                    request.AddQueryParameter("after", dateFrom.Value.ToString("o", CultureInfo.InvariantCulture));
                if (dateTo.HasValue)
                    request.AddQueryParameter("before", dateTo.Value.Date.AddDays(1).ToString("o", CultureInfo.InvariantCulture));

                var response = ExecuteRequest(client, request);
                using var document = JsonDocument.Parse(response.Content);
                var rows = 0;

                // EnumerateArray throws if the body is not a JSON array, for example an error
                // object.
                foreach (var order in document.RootElement.EnumerateArray())
                {
                    rows++;
                    // When billing is absent, the default element has kind Undefined. GetString
                    // then returns null for every customer field, and the joined name becomes an
                    // empty string.
                    var billing = order.TryGetProperty("billing", out var billingElement) ? billingElement : default;
                    // Materialized once with ToList because the list is used twice below; the lazy
                    // iterator would otherwise rerun.
                    var importedItems = MapImportedItems(order.TryGetProperty("line_items", out var lineItemsElement) ? lineItemsElement : default).ToList();
                    var status = GetString(order, "status");

                    // A missing or unparseable date_created falls back to the current local time,
                    // and an absent id or total parses to 0.
                    result.Add(new Zamowienie
                    {
                        Id = GetInt64(order, "id"),
                        NumerZam = GetString(order, "number"),
                        SposobPlatnosci = GetString(order, "payment_method_title"),
                        Status = status,
                        Wartosc = GetDecimal(order, "total"),
                        DataZamowienia = GetDateTime(order, "date_created") ?? DateTime.Now,
                        DataDostarczenia = GetDateTime(order, "date_completed"),
                        KlientName = GetJoinedName(billing),
                        KlientCode = GetString(billing, "postcode"),
                        KlientCity = GetString(billing, "city"),
                        KlientAdress = GetString(billing, "address_1"),
                        ImportedItems = importedItems,
                        OrderRows = importedItems.Select(CreateOrderRow).ToList()
                    });
                }

                // A short page ends the loop. For example, 120 orders arrive as pages of 50, 50
                // and 20, so paging stops after three requests. An exact multiple of 50 costs one
                // extra request that returns an empty array.
                if (rows < PageSize)
                    break;
            }

            return result;
        }

        /// <summary>
        /// One database context serves the whole call, both for the default VAT rate and unit
        /// lookups and for matching each product against existing Towary.
        /// </summary>
        public ObservableCollection<Towar> LoadProducts(PolaczenieSklepu connection, Func<long, Towar> productFactory)
        {
            using var client = CreateClient(connection);
            var result = new ObservableCollection<Towar>();
            using var context = new FakturaDBContext();
            // Takes the first VAT rate the query returns, with no ordering applied. When there are
            // no rates, the gross price is computed with a rate of 0 and StawkaVATID stays null.
            var defaultVat = context.StawkiVAT.FirstOrDefault();
            // Domyślna jednostka miary, jak w CreateTowarFromShop (PrestaShop).
            var jednostka = context.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? context.JednostkiMiary.FirstOrDefault();

            for (var page = 1; page <= MaxPages; page++)
            {
                var request = CreateRequest(connection, "products", Method.Get, PageSize);
                request.AddQueryParameter("page", page.ToString(CultureInfo.InvariantCulture));

                var response = ExecuteRequest(client, request);
                using var document = JsonDocument.Parse(response.Content);
                var rows = 0;

                foreach (var element in document.RootElement.EnumerateArray())
                {
                    rows++;
                    var name = GetString(element, "name");
                    var sku = GetString(element, "sku");
                    // Products with a blank name are skipped but still counted in rows, so a page
                    // full of them does not end paging early.
                    if (string.IsNullOrWhiteSpace(name))
                        continue;

                    // Runs one query per product and requires both name and SKU to match exactly.
                    // A match is returned as the existing entity instead of a new object.
                    var existing = context.Towary.FirstOrDefault(x => x.Name == name && x.Symbol == sku);
                    if (existing != null)
                    {
                        result.Add(existing);
                    }
                    else
                    {
                        // The price falls back to the price field when regular_price is missing,
                        // unparseable or zero.
                        var price = GetDecimal(element, "regular_price");
                        if (price == 0)
                            price = GetDecimal(element, "price");

                        // The store price is taken as the net price, and the gross price is
                        // derived from it with the chosen VAT value.
                        result.Add(new Towar
                        {
                            Name = name,
                            Symbol = sku,
                            CenaNettoA = price,
                            CenaBruttoA = Calculations.WyliczBrutto(price, defaultVat?.Wartosc ?? 0),
                            JednostkaMiaryID = jednostka?.JednostkaMiaryID,
                            StawkaVATID = defaultVat?.StawkaVATID
                        });
                    }
                }

                if (rows < PageSize)
                    break;
            }

            return result;
        }

        public void PushProducts(PolaczenieSklepu connection, IEnumerable<Towar> products)
        {
            using var client = CreateClient(connection);

            // A null collection is treated as empty. Products are posted one request each, so a
            // failure throws at that product and the ones already sent stay created.
            foreach (var product in products ?? Enumerable.Empty<Towar>())
            {
                var request = CreateRequest(connection, "products", Method.Post);
                // The price is sent as invariant-culture text, so 12.5 becomes "12.5" regardless
                // of the machine's locale.
                request.AddJsonBody(new
                {
                    name = product.Name,
                    sku = product.Symbol,
                    type = "simple",
                    status = "publish",
                    regular_price = product.CenaNettoA.ToString(CultureInfo.InvariantCulture)
                });

                ExecuteRequest(client, request);
            }
        }

        private static RestClient CreateClient(PolaczenieSklepu connection)
        {
            // The host name is normalized to end with one slash, so the relative resource path
            // appends onto it directly.
            return new RestClient(NormalizeBaseUrl(connection.HostName));
        }

        private static RestRequest CreateRequest(PolaczenieSklepu connection, string resource, Method method, int? perPage = null)
        {
            // Every resource lives under the wp-json/wc/v3/ prefix, so callers pass only names
            // such as orders or products.
            var request = new RestRequest("wp-json/wc/v3/" + resource, method);
            request.AddQueryParameter("consumer_key", GetConsumerKey(connection));
            // The secret comes from Haslo and is sent alongside the key as query parameters.
            request.AddQueryParameter("consumer_secret", connection?.Haslo ?? string.Empty);

            if (perPage.HasValue)
                request.AddQueryParameter("per_page", perPage.Value.ToString(CultureInfo.InvariantCulture));

            return request;
        }

        private static RestResponse ExecuteRequest(RestClient client, RestRequest request)
        {
            var response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                // Prefers the transport error message and falls back to the response body when
                // that is blank.
                var message = string.IsNullOrWhiteSpace(response.ErrorMessage) ? response.Content : response.ErrorMessage;
                // A StatusCode of 0 means no HTTP response arrived at all, for example a DNS or
                // connection failure.
                var status = response.StatusCode == 0 ? "brak odpowiedzi serwera" : $"HTTP {(int)response.StatusCode}";
                throw new InvalidOperationException($"Błąd połączenia WooCommerce ({status}): {message}");
            }

            return response;
        }

        private static string ResolveOrderStatus(PolaczenieSklepu connection)
        {
            // A blank setting gives processing,completed, and "wszystkie" in any letter case gives
            // any. Anything else is only lowercased, so " Pending,On-Hold " is sent as
            // pending,on-hold.
            var status = (connection?.StatusZamowien ?? string.Empty).Trim();
            if (status.Length == 0)
                return "processing,completed";

            return string.Equals(status, "wszystkie", StringComparison.OrdinalIgnoreCase)
                ? "any"
                : status.ToLowerInvariant();
        }

        private static string NormalizeBaseUrl(string hostName)
        {
            // Null becomes an empty string. Surrounding spaces are trimmed and all trailing
            // slashes are collapsed into exactly one.
            return (hostName ?? string.Empty).Trim().TrimEnd('/') + "/";
        }

        private static string GetConsumerKey(PolaczenieSklepu connection)
        {
            // KluczAPI is used as the consumer key when it is set; otherwise the key falls back to
            // Uzytkownik, then to an empty string.
            if (!string.IsNullOrWhiteSpace(connection?.KluczAPI))
                return connection.KluczAPI;

            return connection?.Uzytkownik ?? string.Empty;
        }

        private static string GetJoinedName(JsonElement billing)
        {
            var first = GetString(billing, "first_name");
            var last = GetString(billing, "last_name");
            // Blank parts are dropped, so a first name alone comes back without a trailing space,
            // and two missing names give an empty string.
            return string.Join(" ", new[] { first, last }.Where(x => !string.IsNullOrWhiteSpace(x))).Trim();
        }

        private static IEnumerable<ImportedStoreOrderItem> MapImportedItems(JsonElement lineItems)
        {
            // Any non-array value, including the default element for missing line_items, yields no
            // items.
            if (lineItems.ValueKind != JsonValueKind.Array)
                yield break;

            foreach (var item in lineItems.EnumerateArray())
            {
                var total = GetDecimal(item, "total");
                var totalTax = GetDecimal(item, "total_tax");
                // The rate is derived from the tax-to-net ratio. For example, a total of 100 with
                // 23 tax gives 23, and 81.30 with 6.50 tax gives 7.995, which rounds to 8. A zero
                // or missing total or tax gives 23.
                var vatRate = total > 0 && totalTax > 0
                    ? Math.Round((totalTax / total) * 100M)
                    : 23M;

                // UnitNetPrice comes from the item's price field, while the VAT rate uses the line
                // totals.
                yield return new ImportedStoreOrderItem
                {
                    ExternalId = GetString(item, "product_id"),
                    Name = GetString(item, "name"),
                    Symbol = GetString(item, "sku"),
                    Quantity = GetDecimal(item, "quantity"),
                    UnitNetPrice = GetDecimal(item, "price"),
                    VatRate = vatRate
                };
            }
        }

        private static order_row CreateOrderRow(ImportedStoreOrderItem item)
        {
            // A non-numeric product id becomes 0, and a quantity of 0 or less becomes 1.
            // Convert.ToInt32 rounds fractional quantities to the nearest even integer, so 2.5
            // becomes 2.
            return new order_row
            {
                product_id = long.TryParse(item.ExternalId, NumberStyles.Any, CultureInfo.InvariantCulture, out var parsedId) ? parsedId : 0L,
                product_quantity = Convert.ToInt32(item.Quantity <= 0 ? 1 : item.Quantity),
                product_price = item.UnitNetPrice
            };
        }

        private static string GetString(JsonElement element, string propertyName)
        {
            // Returns null for a non-object element, a missing property or a JSON null. Otherwise
            // ToString gives the raw value, so a number such as 12 becomes "12" and a string comes
            // back without quotes.
            return element.ValueKind == JsonValueKind.Object
                && element.TryGetProperty(propertyName, out var property)
                && property.ValueKind != JsonValueKind.Null
                ? property.ToString()
                : null;
        }

        private static long GetInt64(JsonElement element, string propertyName)
        {
            // A null or unparseable value gives 0.
            return long.TryParse(GetString(element, propertyName), NumberStyles.Any, CultureInfo.InvariantCulture, out var value)
                ? value
                : 0L;
        }

        private static decimal GetDecimal(JsonElement element, string propertyName)
        {
            // Parsing uses the invariant culture, so "12.50" reads as 12.50 on any locale. A null
            // or unparseable value gives 0.
            return decimal.TryParse(GetString(element, propertyName), NumberStyles.Any, CultureInfo.InvariantCulture, out var value)
                ? value
                : 0M;
        }

        private static DateTime? GetDateTime(JsonElement element, string propertyName)
        {
            // RoundtripKind keeps the offset information from the text. A timestamp with no offset
            // parses with an unspecified kind, and a null or unparseable value gives null.
            return DateTime.TryParse(GetString(element, propertyName), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var value)
                ? value
                : null;
        }
    }
}
