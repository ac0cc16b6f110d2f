/*
 * Connects the desktop store integration to the BaseLinker API. Every call goes through Execute,
 * which posts a token, a method name and JSON-serialised parameters to connector.php, then returns
 * the parsed response or throws on a transport failure or an "ERROR" status. The order and invoice
 * loaders map response objects into Zamowienie records, turning each product or invoice line into
 * an ImportedStoreOrderItem and, for orders, also into order_row entries. LoadProducts and
 * PushProducts first resolve an inventory id through GetPrimaryInventoryId, then either read
 * product data into Towar objects or add products one call at a time. The Get* helpers read JSON
 * leniently, so absent, null or unparsable values become null or zero instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Bukimedia.PrestaSharp.Entities;
using Desktop2.ViewModels;
using FakturaData;
using RestSharp;

namespace Desktop2.Integrations.Stores
{
    /// <summary>
    /// Holds no instance state: every call builds its own RestClient from the connection passed in,
    /// so one instance can serve any number of connections.
    /// </summary>
    internal sealed class BaseLinkerStoreIntegrationAdapter : IStoreIntegrationAdapter
    {
        /// <summary>
        /// Used by NormalizeBaseUrl when the connection has no host name.
        /// </summary>
        private const string DefaultBaseUrl = "https://api.baselinker.com/";

        public string ProviderName => "BaseLinker";

        public bool IsImplemented => true;

        public string AvailabilityMessage => "Aktywna integracja BaseLinker.";

        /// <summary>
        /// Success means getInventories returned a non-error response; any failure surfaces as the
        /// InvalidOperationException thrown by Execute. The document is disposed at once because
        /// only the absence of an exception matters.
        /// </summary>
        public void TestConnection(PolaczenieSklepu connection)
        {
            using (Execute(connection, "getInventories", new { }))
            {
            }
        }

        /// <summary>
        /// With no bounds, date_confirmed_from is sent as 0 and get_unconfirmed_orders as true, so
        /// unconfirmed orders are requested too.
        /// </summary>
        public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection)
            => LoadOrders(connection, null, null);

        /// <summary>
        /// The bounds are applied differently: dateFrom is sent to the API as a Unix timestamp,
        /// while dateTo is applied locally after mapping. Only one getOrders call is made, so only
        /// the orders in that single response are considered.
        /// </summary>
        public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo)
        {
            // A DateTimeOffset built from a DateTime uses its Kind, so a Local or Unspecified
            // value is read as local time before conversion to Unix seconds.
            long dateFromUnix = dateFrom.HasValue ? new DateTimeOffset(dateFrom.Value).ToUnixTimeSeconds() : 0;
            using JsonDocument document = Execute(connection, "getOrders", new
            {
                date_confirmed_from = dateFrom == null ? 0 : dateFromUnix,
                get_unconfirmed_orders = dateFrom == null
            });

            var orders = new ObservableCollection<Zamowienie>();
            var root = document.RootElement;
            // A missing or non-array "orders" value yields an empty collection rather than an
            // error.
            if (!root.TryGetProperty("orders", out var ordersElement) || ordersElement.ValueKind != JsonValueKind.Array)
            {
                return orders;
            }

            foreach (var orderElement in ordersElement.EnumerateArray())
            {
                // Materialised once because both ImportedItems and OrderRows are built from it;
                // the lazy iterator would otherwise re-read the JSON for each use.
                var importedItems = MapImportedItems(orderElement).ToList();
                // Fallbacks: shop_order_id falls back to the BaseLinker order_id, the status name
                // to the status id, and a missing or non-positive date_add to the current time.
                // Wartosc is the gross total computed by GetOrderTotal.
                orders.Add(new Zamowienie
                {
                    Id = GetInt64(orderElement, "order_id"),
                    NumerZam = GetString(orderElement, "shop_order_id") ?? GetString(orderElement, "order_id"),
                    SposobPlatnosci = GetString(orderElement, "payment_method"),
                    Status = GetString(orderElement, "order_status_name") ?? GetString(orderElement, "order_status_id"),
                    Wartosc = GetOrderTotal(orderElement),
                    DataZamowienia = GetUnixDateTime(orderElement, "date_add") ?? DateTime.Now,
                    DataDostarczenia = GetUnixDateTime(orderElement, "delivery_date"),
                    KlientName = GetBuyerName(orderElement),
                    KlientCode = GetString(orderElement, "delivery_postcode"),
                    KlientCity = GetString(orderElement, "delivery_city"),
                    KlientAdress = GetJoinedAddress(orderElement),
                    ImportedItems = importedItems,
                    OrderRows = importedItems.Select(CreateOrderRow).ToList()
                });
            }

            if (dateTo.HasValue)
            {
                // The cutoff is midnight at the start of the day after dateTo, so every order on
                // the dateTo day passes whatever its time of day. An order stamped exactly at that
                // midnight also passes, because the comparison is <=.
                return new ObservableCollection<Zamowienie>(orders.Where(z => z.DataZamowienia <= dateTo.Value.Date.AddDays(1)));
            }

            return orders;
        }

        /// <summary>
        /// Makes two API calls after resolving the inventory: one lists product ids, the other
        /// fetches data for at most 100 of them. A product that already exists in the database with
        /// the same name and symbol is returned as the stored entity; any other product becomes a
        /// new Towar that is returned but not saved.
        /// </summary>
        public ObservableCollection<Towar> LoadProducts(
            PolaczenieSklepu connection,
            Func<long, Towar> productFactory)
        {
            long inventoryId = GetPrimaryInventoryId(connection);
            using JsonDocument listDocument = Execute(connection, "getInventoryProductsList", new
            {
                inventory_id = inventoryId
            });

            // Take(100) caps the data request at the first 100 ids, in the order the list response
            // yields them.
            var productIds = ExtractProductIds(listDocument.RootElement).Take(100).ToList();
            var result = new ObservableCollection<Towar>();
            if (productIds.Count == 0)
            {
                return result;
            }

            using JsonDocument dataDocument = Execute(connection, "getInventoryProductsData", new
            {
                inventory_id = inventoryId,
                products = productIds
            });

            // Product data must be a JSON object keyed by product id; any other shape returns an
            // empty result.
            if (!dataDocument.RootElement.TryGetProperty("products", out var productsElement) || productsElement.ValueKind != JsonValueKind.Object)
            {
                return result;
            }

            // The database context is opened only after both API calls succeed and stays open for
            // the duplicate lookups in the loop.
            using var db = new FakturaDBContext();
            // The first VAT rate the query returns becomes the default. If the table is empty,
            // CenaBruttoA is computed with rate 0 and StawkaVATID stays null.
            StawkaVAT defaultVat = db.StawkiVAT.FirstOrDefault();
            // Domyślna jednostka miary, jak w CreateTowarFromShop (PrestaShop).
            JednostkaMiary jednostka = db.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? db.JednostkiMiary.FirstOrDefault();

            // Each property name is a BaseLinker product id, and it also serves as the fallback
            // SKU.
            foreach (var property in productsElement.EnumerateObject())
            {
                var product = property.Value;
                string name = GetProductName(product);
                // A product without a readable name is skipped entirely and never reaches the
                // result.
                if (string.IsNullOrWhiteSpace(name))
                {
                    continue;
                }

                // Falling back to the id key guarantees that Symbol is never null.
                string sku = GetString(product, "sku") ?? property.Name;
                // The match must be exact on both name and symbol. A matched entity is returned
                // unchanged, so its prices are not refreshed from BaseLinker.
                Towar existing = db.Towary.FirstOrDefault(x => x.Name == name && x.Symbol == sku);
                if (existing != null)
                {
                    result.Add(existing);
                    continue;
                }

                // The first non-zero price is the net price; gross follows from the VAT rate.
                decimal price = GetPrimaryPrice(product);
                result.Add(new Towar
                {
                    Name = name,
                    Symbol = sku,
                    CenaNettoA = price,
                    CenaBruttoA = Calculations.WyliczBrutto(price, defaultVat?.Wartosc ?? 0),
                    JednostkaMiaryID = jednostka?.JednostkaMiaryID,
                    EwidencjaStanu = false,
                    StawkaVATID = defaultVat?.StawkaVATID
                });
            }

            return result;
        }

        public bool SupportsInvoiceImport => true;

        /// <summary>
        /// dateFrom is sent as invoice_date_confirmed_from (0 when absent); dateTo is applied
        /// locally to date_add. An invoice without a usable date_add is never excluded by dateTo.
        /// </summary>
        public ObservableCollection<Zamowienie> LoadInvoices(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo)
        {
            long dateFromUnix = dateFrom.HasValue ? new DateTimeOffset(dateFrom.Value).ToUnixTimeSeconds() : 0;
            using JsonDocument document = Execute(connection, "getInvoices", new
            {
                invoice_date_confirmed_from = dateFromUnix
            });

            var invoices = new ObservableCollection<Zamowienie>();
            var root = document.RootElement;
            if (!root.TryGetProperty("invoices", out var invoicesElement))
            {
                return invoices;
            }

            // Invoices are accepted either as an array or as an object keyed by id; any other JSON
            // kind yields no invoices.
            var invoiceElements = invoicesElement.ValueKind == JsonValueKind.Array
                ? invoicesElement.EnumerateArray().ToList()
                : invoicesElement.ValueKind == JsonValueKind.Object
                    ? invoicesElement.EnumerateObject().Select(p => p.Value).ToList()
                    : new List<JsonElement>();

            foreach (var inv in invoiceElements)
            {
                long dateAdd  = GetInt64(inv, "date_add");
                // A date_add that is zero or missing means the invoice date is unknown.
                DateTime? invoiceDate = dateAdd > 0
                    ? DateTimeOffset.FromUnixTimeSeconds(dateAdd).LocalDateTime
                    : (DateTime?)null;

                // Same inclusive cutoff as for orders: midnight at the start of the day after
                // dateTo.
                if (dateTo.HasValue && invoiceDate.HasValue &&
                    invoiceDate.Value > dateTo.Value.Date.AddDays(1))
                    continue;

                decimal totalGross = GetDecimal(inv, "total_price_brutto");
                decimal totalNet   = GetDecimal(inv, "total_price_netto");
                // The invoice number falls back to the invoice id. It also feeds the name and
                // symbol of the synthetic line below.
                string invoiceNumber = GetString(inv, "number") ?? GetString(inv, "invoice_id");

                var importedItems = ExtractInvoiceItems(inv);
                // An invoice without item lines is represented by one synthetic line carrying the
                // whole invoice at quantity 1. Its VAT rate is inferred from the totals: gross 123
                // and net 100 give (23 / 100) × 100 = 23. Math.Round on a decimal rounds halves to
                // even, so 22.5 becomes 22. A zero net total gives rate 0.
                if (importedItems.Count == 0)
                {
                    importedItems.Add(new ImportedStoreOrderItem
                    {
                        ExternalId = GetString(inv, "order_id") ?? GetString(inv, "invoice_id"),
                        Name = "Faktura " + invoiceNumber,
                        Symbol = invoiceNumber,
                        Quantity = 1,
                        UnitNetPrice = totalNet,
                        VatRate = totalNet > 0 ? Math.Round((totalGross - totalNet) / totalNet * 100, 0) : 0
                    });
                }

                string company = GetString(inv, "invoice_company");
                string person  = GetString(inv, "invoice_fullname");
                // A non-blank company name takes precedence over the person's full name.
                string klientName = string.IsNullOrWhiteSpace(company) ? person : company;

                // The date falls back from date_sell to date_add and then to the current time.
                // OrderRows is left empty, so invoice lines travel only as ImportedItems.
                invoices.Add(new Zamowienie
                {
                    Id = GetInt64(inv, "invoice_id"),
                    NumerZam = invoiceNumber,
                    Status = "Faktura BaseLinker",
                    Wartosc = totalGross,
                    DataZamowienia = GetUnixDateTime(inv, "date_sell") ?? invoiceDate ?? DateTime.Now,
                    KlientName = klientName,
                    KlientNIP = GetString(inv, "invoice_nip"),
                    KlientCode = GetString(inv, "invoice_postcode"),
                    KlientCity = GetString(inv, "invoice_city"),
                    KlientAdress = GetString(inv, "invoice_address"),
                    ImportedItems = importedItems,
                    OrderRows = new List<order_row>()
                });
            }

            return invoices;
        }

        /// <summary>
        /// Accepts the items either as an array or as an object keyed by id. A missing or
        /// differently shaped "items" value gives an empty list, which LoadInvoices then replaces
        /// with a synthetic line.
        /// </summary>
        private static List<ImportedStoreOrderItem> ExtractInvoiceItems(JsonElement invoice)
        {
            var result = new List<ImportedStoreOrderItem>();
            if (!invoice.TryGetProperty("items", out var itemsElement))
                return result;

            var itemElements = itemsElement.ValueKind == JsonValueKind.Array
                ? itemsElement.EnumerateArray().ToList()
                : itemsElement.ValueKind == JsonValueKind.Object
                    ? itemsElement.EnumerateObject().Select(p => p.Value).ToList()
                    : new List<JsonElement>();

            foreach (var item in itemElements)
            {
                // When the net price is missing or zero, it is derived from the gross price: gross
                // 12.30 at 23 gives 10.00, rounded half away from zero. With a zero rate the gross
                // price is used as net. The gross price is passed on, so the line is computed from
                // what the buyer paid.
                decimal priceNetto = GetDecimal(item, "price_netto");
                // Remains null whenever price_netto is non-zero, so only derived lines carry a
                // gross price.
                decimal? priceBruttoPaid = null;
                if (priceNetto == 0)
                {
                    decimal priceBrutto = GetDecimal(item, "price_brutto");
                    decimal taxRate = GetDecimal(item, "tax_rate");
                    priceNetto = taxRate > 0 ? decimal.Round(priceBrutto / (1m + taxRate / 100m), 2, MidpointRounding.AwayFromZero) : priceBrutto;
                    priceBruttoPaid = priceBrutto;
                }

                result.Add(new ImportedStoreOrderItem
                {
                    ExternalId = GetString(item, "product_id") ?? GetString(item, "order_product_id"),
                    Name = GetString(item, "name"),
                    Symbol = GetString(item, "sku"),
                    Quantity = GetDecimal(item, "quantity"),
                    UnitNetPrice = priceNetto,
                    UnitGrossPrice = priceBruttoPaid,
                    VatRate = GetDecimal(item, "tax_rate")
                });
            }

            return result;
        }

        /// <summary>
        /// One getInventories call resolves the target inventory, then each product is sent in its
        /// own addInventoryProduct call. A null sequence sends no products but still resolves the
        /// inventory. The first failing call throws and stops the loop, and products sent before it
        /// are not rolled back.
        /// </summary>
        public void PushProducts(PolaczenieSklepu connection, IEnumerable<Towar> products)
        {
            long inventoryId = GetPrimaryInventoryId(connection);
            foreach (var product in products ?? Enumerable.Empty<Towar>())
            {
                // The response is disposed at once; only the absence of an error matters here.
                using var _ = Execute(connection, "addInventoryProduct", new
                {
                    inventory_id = inventoryId,
                    product = new
                    {
                        product_sku = product.Name,
                        ean = product.Symbol,
                        tax_rate = Convert.ToDecimal(product.StawkaVAT?.Wartosc ?? 23d),
                        prices = new Dictionary<string, decimal>
                        {
                            ["default"] = product.CenaNettoA
                        },
                        stock = new Dictionary<string, decimal>
                        {
                            ["bl_1"] = ParseTowarQuantity(product.IloscTowaru)
                        }
                    }
                });
            }
        }

        /// <summary>
        /// A new RestClient is built on every call. The returned JsonDocument belongs to the
        /// caller, who must dispose it; every caller in this class does so with using. Malformed
        /// JSON lets the JsonException from JsonDocument.Parse propagate.
        /// </summary>
        private static JsonDocument Execute(PolaczenieSklepu connection, string method, object parameters)
        {
            var client = new RestClient(NormalizeBaseUrl(connection?.HostName));
            var request = new RestRequest("connector.php", Method.Post);
            // A null connection sends an empty token to the default host.
            request.AddParameter("token", connection?.KluczAPI ?? string.Empty);
            request.AddParameter("method", method);
            // Null parameters are serialised as an empty JSON object, so the API always receives a
            // parameters field.
            request.AddParameter("parameters", JsonSerializer.Serialize(parameters ?? new { }));

            RestResponse response = client.Execute(request);
            if (!response.IsSuccessful || string.IsNullOrWhiteSpace(response.Content))
            {
                // The transport error message is preferred; without one, the response body becomes
                // the exception message.
                var exMsg = string.IsNullOrWhiteSpace(response.ErrorMessage) ? response.Content : response.ErrorMessage;

                throw new InvalidOperationException(exMsg);
            }

            var doc = JsonDocument.Parse(response.Content);
            // A transport-level success can still carry an API error, reported through status
            // "ERROR" in any letter case.
            if (doc.RootElement.TryGetProperty("status", out var statusElement) &&
                string.Equals(statusElement.GetString(), "ERROR", StringComparison.OrdinalIgnoreCase))
            {
                var errorMessage = GetString(doc.RootElement, "error_message") ?? "BaseLinker zwrócił błąd integracji.";
                var ex = new InvalidOperationException(errorMessage);

                // The document is disposed before throwing because the caller never receives it.
                doc.Dispose();
                throw ex;
            }

            return doc;
        }

        /// <summary>
        /// Trims whitespace and forces exactly one trailing slash, so a host written with no slash
        /// or several slashes at the end both resolve "connector.php" under the same path.
        /// </summary>
        private static string NormalizeBaseUrl(string hostName)
        {
            if (string.IsNullOrWhiteSpace(hostName))
            {
                return DefaultBaseUrl;
            }

            return hostName.Trim().TrimEnd('/') + "/";
        }

        /// <summary>
        /// Returns the first key of "inventories" that parses as a number. It throws if the key is
        /// missing, if the value is not an object, or if no key is numeric.
        /// </summary>
        private static long GetPrimaryInventoryId(PolaczenieSklepu connection)
        {
            using JsonDocument document = Execute(connection, "getInventories", new { });
            if (!document.RootElement.TryGetProperty("inventories", out var inventoriesElement))
            {
                throw new InvalidOperationException("BaseLinker nie zwrócił listy magazynów.");
            }

            if (inventoriesElement.ValueKind == JsonValueKind.Object)
            {
                foreach (var property in inventoriesElement.EnumerateObject())
                {
                    if (long.TryParse(property.Name, NumberStyles.Any, CultureInfo.InvariantCulture, out long inventoryId))
                    {
                        return inventoryId;
                    }
                }
            }

            throw new InvalidOperationException("Nie znaleziono magazynu BaseLinker do synchronizacji.");
        }

        /// <summary>
        /// Lazy iterator over two response shapes. For an array, it reads each element's product_id
        /// and skips zero or unparsable values. For an object, each key that parses as a number is
        /// an id.
        /// </summary>
        private static IEnumerable<long> ExtractProductIds(JsonElement root)
        {
            if (!root.TryGetProperty("products", out var productsElement))
            {
                yield break;
            }

            if (productsElement.ValueKind == JsonValueKind.Array)
            {
                foreach (var element in productsElement.EnumerateArray())
                {
                    long id = GetInt64(element, "product_id");
                    if (id > 0)
                    {
                        yield return id;
                    }
                }

                yield break;
            }

            if (productsElement.ValueKind == JsonValueKind.Object)
            {
                foreach (var property in productsElement.EnumerateObject())
                {
                    if (long.TryParse(property.Name, NumberStyles.Any, CultureInfo.InvariantCulture, out long id))
                    {
                        yield return id;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator; every element becomes an item, even one without any recognised fields,
        /// and a missing "products" value gives no items.
        /// </summary>
        private static IEnumerable<ImportedStoreOrderItem> MapImportedItems(JsonElement orderElement)
        {
            if (!orderElement.TryGetProperty("products", out var productsElement))
            {
                yield break;
            }

            if (productsElement.ValueKind == JsonValueKind.Array)
            {
                foreach (var item in productsElement.EnumerateArray())
                {
                    yield return CreateImportedItem(item);
                }

                yield break;
            }

            if (productsElement.ValueKind == JsonValueKind.Object)
            {
                foreach (var property in productsElement.EnumerateObject())
                {
                    yield return CreateImportedItem(property.Value);
                }
            }
        }

        private static ImportedStoreOrderItem CreateImportedItem(JsonElement item)
        {
            // Same derivation as for invoice items: gross 12.30 at rate 23 gives net 10.00.
            // Without a rate, the gross price is used.
            // The gross price is passed on, so the line is computed from what the buyer paid.
            decimal unitNet = GetDecimal(item, "price_netto");
            decimal? unitGross = null;
            if (unitNet == 0)
            {
                decimal brutto = GetDecimal(item, "price_brutto");
                decimal rate = GetDecimal(item, "tax_rate");
                unitNet = rate > 0 ? decimal.Round(brutto / (1m + rate / 100m), 2, MidpointRounding.AwayFromZero) : brutto;
                unitGross = brutto;
            }

            // ExternalId prefers the catalogue product_id over the order-line order_product_id.
            return new ImportedStoreOrderItem
            {
                ExternalId = GetString(item, "product_id") ?? GetString(item, "order_product_id"),
                Name = GetString(item, "name"),
                Symbol = GetString(item, "sku"),
                Quantity = GetDecimal(item, "quantity"),
                UnitNetPrice = unitNet,
                UnitGrossPrice = unitGross,
                VatRate = GetDecimal(item, "tax_rate")
            };
        }

        /// <summary>
        /// A non-numeric ExternalId gives product_id 0, and a quantity of zero or less becomes 1.
        /// Convert.ToInt32 rounds a decimal to the nearest integer with halves to even, so 2.5
        /// becomes 2 and 3.5 becomes 4.
        /// </summary>
        private static order_row CreateOrderRow(ImportedStoreOrderItem item)
            => new()
            {
                product_id = ParseNullableInt64(item.ExternalId) ?? 0,
                product_quantity = Convert.ToInt32(item.Quantity <= 0 ? 1 : item.Quantity),
                product_price = item.UnitNetPrice
            };

        /// <summary>
        /// Computes a gross total as the delivery price plus the sum of price_brutto × quantity
        /// over all products: delivery 15 plus two items at 12.30 gives 15 + 24.60 = 39.60. Missing
        /// prices or quantities count as 0.
        /// </summary>
        private static decimal GetOrderTotal(JsonElement orderElement)
        {
            decimal total = GetDecimal(orderElement, "delivery_price");
            if (orderElement.TryGetProperty("products", out var productsElement))
            {
                var items = productsElement.ValueKind == JsonValueKind.Array
                    ? productsElement.EnumerateArray().ToList()
                    : productsElement.ValueKind == JsonValueKind.Object
                        ? productsElement.EnumerateObject().Select(p => p.Value).ToList()
                        : new List<JsonElement>();
                total += items.Sum(i => GetDecimal(i, "price_brutto") * GetDecimal(i, "quantity"));
            }

            return total;
        }

        private static string GetBuyerName(JsonElement orderElement)
        {
            // Falls back to the buyer's email when the delivery name is absent.
            return GetString(orderElement, "delivery_fullname") ??
                   GetString(orderElement, "email");
        }

        private static string GetJoinedAddress(JsonElement orderElement)
        {
            string road = GetString(orderElement, "delivery_address");
            string flat = GetString(orderElement, "delivery_address2");
            // Blank parts are dropped before joining with a space; when both parts are blank the
            // result is an empty string.
            return string.Join(" ", new[] { road, flat }.Where(x => !string.IsNullOrWhiteSpace(x))).Trim();
        }

        /// <summary>
        /// Uses the first text_fields entry whose key contains "name" in any letter case and whose
        /// value is a JSON string. Otherwise it falls back to the top-level "name".
        /// </summary>
        private static string GetProductName(JsonElement product)
        {
            if (product.TryGetProperty("text_fields", out var textFields) && textFields.ValueKind == JsonValueKind.Object)
            {
                foreach (var property in textFields.EnumerateObject())
                {
                    if (property.Name.IndexOf("name", StringComparison.OrdinalIgnoreCase) >= 0 &&
                        property.Value.ValueKind == JsonValueKind.String)
                    {
                        return property.Value.GetString();
                    }
                }
            }

            return GetString(product, "name");
        }

        /// <summary>
        /// Returns the first non-zero entry in the "prices" object, in document order; zero or
        /// unparsable entries are skipped, and 0 is returned when none is left.
        /// </summary>
        private static decimal GetPrimaryPrice(JsonElement product)
        {
            if (product.TryGetProperty("prices", out var pricesElement) && pricesElement.ValueKind == JsonValueKind.Object)
            {
                foreach (var property in pricesElement.EnumerateObject())
                {
                    decimal value = GetDecimal(property.Value);
                    if (value != 0)
                    {
                        return value;
                    }
                }
            }

            return 0m;
        }

        private static decimal GetPrimaryStock(JsonElement product)
        {
            if (product.TryGetProperty("stock", out var stockElement) && stockElement.ValueKind == JsonValueKind.Object)
            {
                foreach (var property in stockElement.EnumerateObject())
                {
                    decimal value = GetDecimal(property.Value);
                    if (value != 0)
                    {
                        return value;
                    }
                }
            }

            return 0m;
        }

        /// <summary>
        /// Parsed with the invariant culture and NumberStyles.Any, so a comma counts as a thousands
        /// separator: "1,5" gives 15, while "1.5" gives 1.5.
        /// </summary>
        private static decimal ParseTowarQuantity(string value)
            => decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal parsed)
                ? parsed
                : 0m;

        /// <summary>
        /// Returns null for a non-object element, a missing property or a JSON null. Any other
        /// value is returned as text: a string as its content, a number such as 42 as "42", and an
        /// object or array as its raw JSON.
        /// </summary>
        private static string GetString(JsonElement element, string propertyName)
        {
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(propertyName, out var value))
            {
                return null;
            }

            return value.ValueKind == JsonValueKind.Null ? null : value.ToString();
        }

        private static long GetInt64(JsonElement element, string propertyName)
            => ParseNullableInt64(GetString(element, propertyName)) ?? 0L;

        private static long? ParseNullableInt64(string value)
            => long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out long parsed)
                ? parsed
                : (long?)null;

        /// <summary>
        /// Reads seconds since the Unix epoch and converts them to local time. Zero, negative,
        /// missing or unparsable values give null. A value beyond the range DateTimeOffset supports
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static DateTime? GetUnixDateTime(JsonElement element, string propertyName)
        {
            string value = GetString(element, propertyName);
            if (!long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out long unix) || unix <= 0)
            {
                return null;
            }

            return DateTimeOffset.FromUnixTimeSeconds(unix).LocalDateTime;
        }

        private static decimal GetDecimal(JsonElement element, string propertyName)
        {
            // A non-object element or a missing property gives 0 rather than an error.
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(propertyName, out var value))
            {
                return 0m;
            }

            return GetDecimal(value);
        }

        private static decimal GetDecimal(JsonElement value)
            => decimal.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal parsed)
                ? parsed
                : 0m;
    }
}
