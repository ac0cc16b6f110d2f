/*
 * Connects the desktop app to a PrestaShop shop through PrestaSharp factories, which each method
 * builds from the connection's host name and API key, so no state is shared between calls.
 * LoadOrders fetches all orders and then, for each one, requests its customer, address and state
 * to fill a Zamowienie while a DevExpress splash screen shows progress. It applies the optional
 * date range only after the full list is built. PushProducts creates one shop product per Towar,
 * finding the tax rules group from the VAT rate, and then calls helpers that upload an image and
 * set stock while swallowing their own errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using Desktop2.Properties;
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Factories;
using DevExpress.Xpf.Core;
using Desktop2.ViewModels;
using FakturaData;

namespace Desktop2.Integrations.Stores;

internal sealed class PrestaShopStoreIntegrationAdapter : IStoreIntegrationAdapter
{
    public string ProviderName => "PrestaShop";
    public bool IsImplemented => true;
    public string AvailabilityMessage => "Aktywna integracja PrestaShop.";

    /// <summary>
    /// Fetches all orders and discards the result, so a failure shows up only as an exception
    /// thrown by the factory call.
    /// </summary>
    public void TestConnection(PolaczenieSklepu connection)
    {
        var orderFactory = new OrderFactory(connection.HostName, connection.KluczAPI, string.Empty);
        _ = orderFactory.GetAll();
    }

    public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection)
        => LoadOrders(connection, null, null);

    /// <summary>
    /// Makes one customer request, one state request and at most one address request per order, so
    /// the time taken grows with the number of orders in the shop.
    /// </summary>
    public ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo)
    {
        var orderFactory = new OrderFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var customerFactory = new CustomerFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var orderStateFactory = new OrderStateFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var addressFactory = new AddressFactory(connection.HostName, connection.KluczAPI, string.Empty);

        var prestaOrders = orderFactory.GetAll();
        var provider = new SklepyViewModel.CustomProvider("pl-PL");
        var lista = new ObservableCollection<Zamowienie>();

        // The finally block closes the splash even when a request or the date_add conversion
        // throws partway through the loop.
        DXSplashScreen.Show<ProgressSplash>(WindowStartupLocation.CenterScreen, null, SplashScreenClosingMode.Default);
        try
        {
        DXSplashScreen.SetState(Resources.Splash_TrwaImportowanieZamowien);

        for (var i = 0; i < prestaOrders.Count; i++)
        {
            var presta = prestaOrders[i];
            DXSplashScreen.Progress(i, prestaOrders.Count);
            DXSplashScreen.SetState(string.Format(Resources.Splash_LadowanieZamowienia, i + 1, prestaOrders.Count));

            // A null id becomes 0, date_add is read with the pl-PL provider, and OrderRows is an
            // empty collection when the order has no associations.
            var zam = new Zamowienie
            {
                Id = presta.id ?? 0,
                DataZamowienia = System.Convert.ToDateTime(presta.date_add, provider),
                SposobPlatnosci = presta.payment,
                Wartosc = presta.total_products,
                NumerZam = presta.reference,
                OrderRows = presta.associations?.order_rows ?? []
            };

            // The delivery date is optional, so a blank or unparseable value leaves
            // DataDostarczenia unset instead of throwing, unlike date_add above.
            if (!string.IsNullOrWhiteSpace(presta.delivery_date) &&
                DateTime.TryParse(presta.delivery_date, provider, DateTimeStyles.None, out var deliveryDate))
            {
                zam.DataDostarczenia = deliveryDate;
            }

            // A missing id_customer is sent as 0, and Trim drops the joining space when the first
            // name or the last name is empty.
            var customer = customerFactory.Get(presta.id_customer ?? 0);
            zam.KlientName = $"{customer.firstname} {customer.lastname}".Trim();

            // The invoice address is preferred and the delivery address is the fallback; when both
            // are null no request is made and the client address fields stay unset.
            var addressId = presta.id_address_invoice ?? presta.id_address_delivery ?? 0;
            if (addressId > 0)
            {
                var address = addressFactory.Get(addressId);
                zam.KlientCode = address.postcode;
                zam.KlientCity = address.city;
                zam.KlientAdress = address.address1;
            }

            var orderState = orderStateFactory.Get(presta.current_state ?? 0);
            // Takes the value of the first language entry of the state name, and gives null if the
            // state or its name is missing.
            zam.Status = orderState?.name?.FirstOrDefault()?.Value;

            lista.Add(zam);
        }
        }
        finally
        {
            DXSplashScreen.Close();
        }

        // Filtering happens after every order has been loaded, so a date range does not reduce the
        // number of API calls.
        if (dateFrom.HasValue || dateTo.HasValue)
        {
            // The always-true Where turns the list into an IEnumerable, so that each optional
            // bound can be chained onto it.
            var filtered = lista.Where(z => true);
            if (dateFrom.HasValue)
            {
                // The lower bound is midnight at the start of dateFrom, whatever time of day it
                // carries.
                filtered = filtered.Where(z => z.DataZamowienia >= dateFrom.Value.Date);
            }

            if (dateTo.HasValue)
            {
                // The upper bound is midnight after dateTo, and the comparison includes it: a
                // dateTo of 15:30 becomes 00:00 of the next day, so all of the dateTo day is kept.
                filtered = filtered.Where(z => z.DataZamowienia <= dateTo.Value.Date.AddDays(1));
            }

            return new ObservableCollection<Zamowienie>(filtered);
        }

        return lista;
    }

    /// <summary>
    /// The caller's productFactory maps each shop product id to a local Towar, with 0 passed when
    /// the id is null; products for which it returns null are left out.
    /// </summary>
    public ObservableCollection<Towar> LoadProducts(PolaczenieSklepu connection, Func<long, Towar> productFactory)
    {
        var productFactoryApi = new ProductFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var products = productFactoryApi.GetAll();
        var result = new ObservableCollection<Towar>();
        foreach (var product in products)
        {
            var towar = productFactory(product.id ?? 0);
            if (towar != null)
            {
                result.Add(towar);
            }
        }

        return result;
    }

    public void PushProducts(PolaczenieSklepu connection, IEnumerable<Towar> products)
    {
        var productFactory = new ProductFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var imageFactory = new ImageFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var stockFactory = new StockAvailableFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var taxRuleFactory = new TaxRuleFactory(connection.HostName, connection.KluczAPI, string.Empty);
        var taxFactory = new TaxFactory(connection.HostName, connection.KluczAPI, string.Empty);

        // A null product sequence is treated as empty.
        foreach (var towar in products ?? Enumerable.Empty<Towar>())
        {
            var product = new product();
            var nameLanguage = new language { Value = towar.Name };
            product.AddName(nameLanguage);
            product.reference = towar.Symbol;
            product.active = 1;

            var linkRewrite = GenerateLinkRewrite(towar.Name);
            if (!string.IsNullOrEmpty(linkRewrite))
            {
                var linkRewriteLanguage = new language { Value = linkRewrite };
                product.link_rewrite = [linkRewriteLanguage];
            }

            // The VAT rate must equal a shop tax rate exactly, and both tax lists are fetched
            // again for every product.
            var rate = Convert.ToDecimal(towar.StawkaVAT?.Wartosc ?? 0);
            var tax = taxFactory.GetAll().FirstOrDefault(x => x.rate == rate);
            // A product with no matching tax, or no tax rule for that tax, is skipped without
            // notice and nothing is created for it.
            if (tax == null)
            {
                continue;
            }

            var taxRule = taxRuleFactory.GetAll().FirstOrDefault(x => x.id_tax == tax.id);
            if (taxRule == null)
            {
                continue;
            }

            product.id_tax_rules_group = taxRule.id_tax_rules_group;
            product.price = towar.CenaNettoA;

            // The image and the stock are set only after Add, because both need the id that the
            // shop assigns to the new product.
            var addedProduct = productFactory.Add(product);
            UploadProductImage(imageFactory, addedProduct, towar);
            UpdateStockAvailable(stockFactory, addedProduct, towar);
        }
    }

    /// <summary>
    /// Does nothing unless the shop returned a positive id and LinkZdjecia points to an existing
    /// local file; a failed upload is ignored.
    /// </summary>
    private static void UploadProductImage(ImageFactory imageFactory, product? addedProduct, Towar towar)
    {
        if (addedProduct?.id is null or <= 0)
        {
            return;
        }

        var imagePath = towar.LinkZdjecia;
        if (string.IsNullOrWhiteSpace(imagePath) || !System.IO.File.Exists(imagePath))
        {
            return;
        }

        try
        {
            imageFactory.AddProductImage(addedProduct.id.Value, imagePath);
        }
        catch
        {
            // Kontynuujemy dalsze aktualizacje (np. stock), jeśli upload obrazu się nie uda.
        }
    }

    /// <summary>
    /// Takes the stock record id from the first stock_availables association of the product
    /// returned by Add, and does nothing if there is none.
    /// </summary>
    private static void UpdateStockAvailable(StockAvailableFactory stockFactory, product? addedProduct, Towar towar)
    {
        if (addedProduct?.id is null or <= 0)
        {
            return;
        }

        long? stockId = null;
        if (addedProduct.associations?.stock_availables != null)
        {
            stockId = addedProduct.associations.stock_availables.FirstOrDefault()?.id;
        }

        if (stockId is null or <= 0)
        {
            return;
        }

        try
        {
            var stockAvailable = stockFactory.Get(stockId.Value);
            if (stockAvailable is null)
            {
                return;
            }

            var quantity = ParseTowarQuantity(towar.IloscTowaru);
            // Negative quantities become 0 and the cast drops any fraction, so "12.7" is stored as
            // 12.
            stockAvailable.quantity = (int)(quantity < 0 ? 0m : quantity);
            stockFactory.Update(stockAvailable);
        }
        catch
        {
            // Jeśli stan nie da się dociągnąć, nie przerywamy całego wysyłania produktu.
        }
    }

    /// <summary>
    /// A blank value or "---" gives 0, and so does any text that fails to parse; the invariant
    /// culture makes the dot the decimal separator, so "2.5" gives 2.5.
    /// </summary>
    private static decimal ParseTowarQuantity(string? value)
    {
        if (string.IsNullOrWhiteSpace(value) || value == "---")
        {
            return 0m;
        }

        return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var quantity)
            ? quantity
            : 0m;
    }

    /// <summary>
    /// Lowercases the name, maps Polish letters to ASCII, keeps a-z and 0-9, turns every other
    /// character into '-', collapses runs of dashes and trims them from the ends. "Żółty Kubek
    /// 250ml!" becomes "zolty-kubek-250ml". A name made only of symbols gives an empty string, and
    /// PushProducts then leaves link_rewrite unset.
    /// </summary>
    internal static string GenerateLinkRewrite(string? name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return string.Empty;
        }

        var polishChars = new Dictionary<char, char>
        {
            ['ę'] = 'e', ['ó'] = 'o', ['ą'] = 'a', ['ś'] = 's', ['ł'] = 'l', ['ż'] = 'z', ['ź'] = 'z', ['ć'] = 'c', ['ń'] = 'n',
            ['Ę'] = 'e', ['Ó'] = 'o', ['Ą'] = 'a', ['Ś'] = 's', ['Ł'] = 'l', ['Ż'] = 'z', ['Ź'] = 'z', ['Ć'] = 'c', ['Ń'] = 'n'
        };

        var chars = new char[name.Length];
        for (var i = 0; i < name.Length; i++)
        {
            var tempChar = char.ToLowerInvariant(name[i]);
            chars[i] = polishChars.TryGetValue(tempChar, out var replacement)
                ? replacement
                : (tempChar >= 'a' && tempChar <= 'z') || (tempChar >= '0' && tempChar <= '9')
                    ? tempChar
                    : '-';
        }

        return Regex.Replace(new string(chars), "-{2,}", "-").Trim('-');
    }
}
