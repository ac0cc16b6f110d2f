// Stand-in for the BaseLinker connector (POST connector.php under Adres, form fields token,
// method, parameters as JSON): getInventories, getInventoryProductsList,
// getInventoryProductsData, addInventoryProduct, getOrders (date_confirmed_from,
// get_unconfirmed_orders) and getInvoices (invoice_date_confirmed_from). A wrong token gets
// status ERROR.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace SklepyApi
{
    public sealed class BaseLinkerSerwis : SerwerHttp
    {
        public BaseLinkerSerwis(string token)
        {
            Token = token;
        }

        public string Token { get; }

        /// <summary>Magazyny: id → nazwa.</summary>
        public Dictionary<long, string> Magazyny { get; } = new Dictionary<long, string>();

        /// <summary>Produkty magazynu: id magazynu → (id produktu → dane produktu).</summary>
        public Dictionary<long, Dictionary<long, JsonObject>> Produkty { get; } = new Dictionary<long, Dictionary<long, JsonObject>>();

        /// <summary>Zamówienia; pole "confirmed" (bool) i "date_confirmed" (unix) decydują o filtrze.</summary>
        public List<JsonObject> Zamowienia { get; } = new List<JsonObject>();

        public List<JsonObject> Faktury { get; } = new List<JsonObject>();

        protected override void Obsluz(HttpListenerContext ctx)
        {
            var pola = System.Web.HttpUtility.ParseQueryString(Tresc(ctx.Request));
            if (ctx.Request.HttpMethod != "POST" || !ctx.Request.Url.AbsolutePath.EndsWith("/connector.php"))
            {
                Odpowiedz(ctx, 404, "text/plain", "");
                return;
            }
            // Only the form field token is checked. BaseLinker also takes the token in the
            // X-BLToken header, but a request that sends it only there gets ERROR_BAD_TOKEN here.
            if (pola["token"] != Token)
            {
                Blad(ctx, "ERROR_BAD_TOKEN", "Invalid user token");
                return;
            }
            var p = JsonNode.Parse(string.IsNullOrEmpty(pola["parameters"]) ? "{}" : pola["parameters"]) as JsonObject ?? new JsonObject();
            var odp = new JsonObject { ["status"] = "SUCCESS" };

            switch (pola["method"])
            {
                case "getInventories":
                    odp["inventories"] = new JsonObject(Magazyny.Select(m => new KeyValuePair<string, JsonNode>(
                        m.Key.ToString(), new JsonObject { ["inventory_id"] = m.Key, ["name"] = m.Value })));
                    break;
                case "getInventoryProductsList":
                {
                    // The page parameter is ignored and every product comes in one answer, whereas
                    // BaseLinker returns at most 1000 per page.
                    var lista = ProduktyMagazynu(p);
                    if (lista == null) { Blad(ctx, "ERROR_INVENTORY_NOT_FOUND", "Inventory not found"); return; }
                    odp["products"] = new JsonObject(lista.Select(x => new KeyValuePair<string, JsonNode>(
                        x.Key.ToString(), new JsonObject { ["id"] = x.Key, ["name"] = (string)x.Value["name"], ["sku"] = x.Value["sku"]?.DeepClone() })));
                    break;
                }
                case "getInventoryProductsData":
                {
                    var lista = ProduktyMagazynu(p);
                    if (lista == null) { Blad(ctx, "ERROR_INVENTORY_NOT_FOUND", "Inventory not found"); return; }
                    var ids = (p["products"] as JsonArray ?? new JsonArray()).Select(x => (long)x).ToList();
                    odp["products"] = new JsonObject(lista.Where(x => ids.Contains(x.Key)).Select(x =>
                        new KeyValuePair<string, JsonNode>(x.Key.ToString(), x.Value.DeepClone())));
                    break;
                }
                case "addInventoryProduct":
                {
                    var lista = ProduktyMagazynu(p);
                    if (lista == null) { Blad(ctx, "ERROR_INVENTORY_NOT_FOUND", "Inventory not found"); return; }
                    // The product must arrive as a "product" object and is always added as a new
                    // one. BaseLinker takes its fields directly in the parameters and updates an
                    // existing product when product_id is given.
                    var produkt = (p["product"] as JsonObject)?.DeepClone() as JsonObject;
                    if (produkt == null) { Blad(ctx, "ERROR_PRODUCT", "Missing product"); return; }
                    long id = lista.Keys.DefaultIfEmpty(0).Max() + 1;
                    lista[id] = produkt;
                    odp["product_id"] = id;
                    break;
                }
                case "getOrders":
                {
                    long od = (long?)p["date_confirmed_from"] ?? 0;
                    bool zNiepotwierdzonymi = (bool?)p["get_unconfirmed_orders"] ?? false;
                    odp["orders"] = new JsonArray(Zamowienia
                        .Where(o => ((bool?)o["confirmed"] ?? true) ? ((long?)o["date_confirmed"] ?? 0) >= od : zNiepotwierdzonymi)
                        .Select(o => o.DeepClone()).ToArray());
                    break;
                }
                case "getInvoices":
                {
                    long od = (long?)p["invoice_date_confirmed_from"] ?? 0;
                    odp["invoices"] = new JsonArray(Faktury.Where(f => ((long?)f["date_add"] ?? 0) >= od).Select(f => f.DeepClone()).ToArray());
                    break;
                }
                default:
                    Blad(ctx, "ERROR_UNKNOWN_METHOD", "Unknown method");
                    return;
            }
            Odpowiedz(ctx, 200, "application/json", odp.ToJsonString());
        }

        private Dictionary<long, JsonObject> ProduktyMagazynu(JsonObject p)
        {
            long id = (long?)p["inventory_id"] ?? 0;
            if (!Magazyny.ContainsKey(id)) return null;
            if (!Produkty.TryGetValue(id, out var lista))
                Produkty[id] = lista = new Dictionary<long, JsonObject>();
            return lista;
        }

        private static void Blad(HttpListenerContext ctx, string kod, string opis)
            => Odpowiedz(ctx, 200, "application/json", new JsonObject { ["status"] = "ERROR", ["error_code"] = kod, ["error_message"] = opis }.ToJsonString());
    }
}
