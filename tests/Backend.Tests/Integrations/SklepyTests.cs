/*
 * Exercises the WooCommerce, BaseLinker, Allegro and PrestaShop adapters, and the store screen
 * view models, against fake store servers started inside each test. Orders, invoices and products
 * are loaded from those servers, and products are pushed back to them. Where the view model is
 * involved, documents and products are then read from the program's database. The helpers at the
 * top save a taxpayer and a store connection, build a SklepyViewModel with a test message service,
 * and prepare a PrestaShop screen that has already pushed a mug. Each test owns its own database
 * and settings objects, which Dispose releases when the test ends.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Backend.Tests.Start;
using Desktop2.Helpers;
using Desktop2.Integrations.Stores;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using SklepyApi;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Integracje sklepów przez adaptery programu, na zastępczych serwerach API (127.0.0.1):
    /// zamówienia, towary ze sklepu do kartoteki i towary z programu do sklepu.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class SklepyTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own
        /// BazaProgramu, released in Dispose.
        /// </summary>
        private readonly BazaProgramu baza = new BazaProgramu();
        /// <summary>
        /// The Allegro tests write settings through this object with Ustaw and
        /// ZapisywanePrzezProgram; like the database, it is created per test and disposed
        /// afterwards.
        /// </summary>
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();

        /// <summary>
        /// Disposes the two fields in the reverse of their construction order: settings first, then
        /// the database.
        /// </summary>
        public void Dispose()
        {
            ustawienia.Dispose();
            baza.Dispose();
        }

        /// <summary>Ekran sklepów z wybranym połączeniem zapisanym w bazie obok podatnika-sprzedawcy.</summary>
        private static SklepyViewModel ModelSklepu(PolaczenieSklepu pol)
        {
            // The taxpayer and the connection are saved in one SaveChanges, which gives pol its
            // generated key. That key is read further down, so the view model can only be pointed
            // at the connection after this block.
            using (var ctx = new FakturaDBContext())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" });
                ctx.PolaczeniaSklepow.Add(pol);
                ctx.SaveChanges();
            }
            // ViewModelSource.Create returns the DevExpress POCO proxy. That proxy implements
            // ISupportServices, which is why the cast on the next line succeeds and the test
            // message service can be registered.
            var vm = ViewModelSource.Create(() => new SklepyViewModel());
            ((ISupportServices)vm).ServiceContainer.RegisterService(new KomunikatyTestowe());
            vm.PolaczenieID = pol.PolaczenieSklepuID;
            return vm;
        }

        /// <summary>
        /// Single throws unless exactly one VAT rate in the database has this name, so callers
        /// depend on the seeded rates "5%", "8%" and "23%".
        /// </summary>
        private static int IdStawki(string nazwa)
        {
            using var ctx = new FakturaDBContext();
            return ctx.StawkiVAT.Single(s => s.Name == nazwa).StawkaVATID;
        }

        /// <summary>Ekran PrestaShop z kubkiem (KUB-1, 20 netto, 23%) wysłanym do sklepu.</summary>
        private static SklepyViewModel PrestaShopZKubkiem(PrestaShopSerwis serwer)
        {
            // Gives the fake PrestaShop a 23% tax and a rule placing it in rules group 1 for
            // country 14. The product test later expects group 1 on the pushed product.
            serwer.Dodaj("taxes", new XElement("tax", new XElement("rate", "23")));
            serwer.Dodaj("tax_rules", new XElement("tax_rule", new XElement("id_tax_rules_group", 1), new XElement("id_country", 14), new XElement("id_tax", 1)));
            var vm = ModelSklepu(new PolaczenieSklepu { Name = "Presta", HostName = serwer.AdresApi, KluczAPI = "KLUCZ", ZrodloDanych = new ZrodloDanych { Name = "PrestaShop", ZrodloDanychEnum = ZrodloDanychEnum.PrestaShop } });
            // The mug exists only in the selection and is never saved to the program's database.
            // The order tests below rely on it being absent from the product list.
            vm.SelectedTowary.Add(new Towar { Name = "Kubek biały", Symbol = "KUB-1", CenaNettoA = 20m, StawkaVAT = new StawkaVAT { Name = "23%", Wartosc = 23 } });
            vm.WstawTowary();
            return vm;
        }

        /// <summary>Zamówienie XKBKNABWU na dwa kubki po 20 netto.</summary>
        private static void ZamowienieKubka(SklepyViewModel vm)
            => vm.SelectedZamowienia.Add(new Zamowienie { NumerZam = "XKBKNABWU", KlientName = "Jan Nowak", KlientAdress = "Prosta 1",
                OrderRows = new() { new Bukimedia.PrestaSharp.Entities.order_row { product_id = 1, product_quantity = 2, product_price = 20m } } });

        /// <summary>
        /// Every product built here carries an 8% rate. The BaseLinker push test reads this rate
        /// back as tax_rate 8.
        /// </summary>
        private static Towar TowarDoSklepu(string nazwa, string symbol, decimal netto)
            => new Towar { Name = nazwa, Symbol = symbol, CenaNettoA = netto, StawkaVAT = new StawkaVAT { Name = "8%", Wartosc = 8 } };

        [Fact]
        public void WooCommerce_zamowienia_towary_ze_sklepu_i_do_sklepu()
        {
            // The fake server accepts only this consumer key and secret. The connection below uses
            // the same pair, and the failing-key test uses a wrong secret.
            using var serwer = new WooCommerceSerwis("ck_1", "cs_1");
            // The only order expected back: it falls inside May, and its totals are 200.00 net
            // plus 46.00 tax, giving 246.00.
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""id"":11,""number"":""1011"",""status"":""processing"",""total"":""246.00"",
                ""payment_method_title"":""Przelew"",""date_created"":""2026-05-10T10:00:00"",
                ""billing"":{""first_name"":""Jan"",""last_name"":""Nowak"",""postcode"":""00-001"",""city"":""Warszawa"",""address_1"":""Prosta 1""},
                ""line_items"":[{""product_id"":5,""name"":""Kubek"",""sku"":""KUB-1"",""quantity"":2,""price"":100,""total"":""200.00"",""total_tax"":""46.00""}]}"));
            // Dated inside the range but pending and without items, so the single-order assertion
            // expects it to be left out.
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""id"":12,""number"":""1012"",""status"":""pending"",""date_created"":""2026-05-11T10:00:00"",""line_items"":[]}"));
            // Completed, but dated 1 April, before the requested 1–31 May range, so it is not
            // returned.
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""id"":13,""number"":""1013"",""status"":""completed"",""date_created"":""2026-04-01T10:00:00"",""line_items"":[]}"));
            serwer.Produkty.Add((JsonObject)JsonNode.Parse(@"{""id"":5,""name"":""Kubek"",""sku"":""KUB-1"",""regular_price"":""100.00""}"));
            // regular_price is empty here, so the expected 35.50 must come from the plain price
            // field.
            serwer.Produkty.Add((JsonObject)JsonNode.Parse(@"{""id"":6,""name"":""Talerz"",""sku"":""TAL-1"",""regular_price"":"""",""price"":""35.50""}"));
            var pol = new PolaczenieSklepu { Name = "Woo", HostName = serwer.Adres, KluczAPI = "ck_1", Haslo = "cs_1" };
            var adapter = new WooCommerceStoreIntegrationAdapter();

            // Both ends of the date range are given. The BaseLinker tests pass null for the upper
            // end.
            var zamowienia = adapter.LoadOrders(pol, new DateTime(2026, 5, 1), new DateTime(2026, 5, 31));

            var zam = Assert.Single(zamowienia);
            Assert.Equal("1011", zam.NumerZam);
            Assert.Equal("Jan Nowak", zam.KlientName);
            Assert.Equal("Warszawa", zam.KlientCity);
            // The order value comes from the order's total string "246.00".
            Assert.Equal(246m, zam.Wartosc);
            var poz = Assert.Single(zam.ImportedItems);
            // The expected 23% rate matches the line's total_tax 46.00 over its net total 200.00.
            // The unit price 100 is the line's price field.
            Assert.Equal(("Kubek", "KUB-1", 2m, 100m, 23m), (poz.Name, poz.Symbol, poz.Quantity, poz.UnitNetPrice, poz.VatRate));
            Assert.Equal(5, zam.OrderRows.Single().product_id);

            // Products are loaded with null as the second argument, and both fake products are
            // expected back in server order.
            var towary = adapter.LoadProducts(pol, null);
            Assert.Equal(new[] { ("Kubek", "KUB-1", 100m), ("Talerz", "TAL-1", 35.50m) },
                towary.Select(t => (t.Name, t.Symbol, t.CenaNettoA)));

            // The fake server appends pushed products to Produkty, so Last() is the product just
            // sent. Its net price 49.99 must arrive as the string regular_price.
            adapter.PushProducts(pol, new[] { TowarDoSklepu("Dzbanek", "DZB-1", 49.99m) });
            var wyslany = serwer.Produkty.Last();
            Assert.Equal("Dzbanek", (string)wyslany["name"]);
            Assert.Equal("DZB-1", (string)wyslany["sku"]);
            Assert.Equal("49.99", (string)wyslany["regular_price"]);
        }

        [Fact]
        public void WooCommerce_towary_do_programu_dwa_razy_bez_duplikatow_z_jednostka_i_brutto()
        {
            // A single product is served, and the import runs twice below. The final Single()
            // proves the second import neither adds a duplicate nor fails.
            using var serwer = new WooCommerceSerwis("ck_1", "cs_1");
            serwer.Produkty.Add((JsonObject)JsonNode.Parse(@"{""id"":5,""name"":""Kubek"",""sku"":""KUB-1"",""regular_price"":""100.00""}"));
            var pol = new PolaczenieSklepu { Name = "Woo", HostName = serwer.Adres, KluczAPI = "ck_1", Haslo = "cs_1", ZrodloDanych = new ZrodloDanych { Name = "WooCommerce", ZrodloDanychEnum = ZrodloDanychEnum.WooCommerce } };
            using (var ctx = new FakturaDBContext())
            {
                ctx.PolaczeniaSklepow.Add(pol);
                ctx.SaveChanges();
            }
            var vm = ViewModelSource.Create(() => new SklepyViewModel());
            // No message service is registered on this view model, unlike in ModelSklepu.
            vm.PolaczenieID = pol.PolaczenieSklepuID;

            for (int i = 0; i < 2; i++)
            {
                vm.PobierzTowary();
                // The selection is cleared before each pass, so the second pass re-selects the
                // freshly loaded list instead of adding to the items left from the first pass.
                vm.SelectedTowarySklep.Clear();
                foreach (var t in vm.TowarySklep) vm.SelectedTowarySklep.Add(t);
                vm.DoProgramu();
            }

            using var c = new FakturaDBContext();
            var towar = c.Towary.Include(t => t.StawkaVAT).Single();
            // An imported product must end up with a unit of measure, even though WooCommerce
            // supplies none.
            Assert.NotNull(towar.JednostkaMiaryID);
            // regular_price 100 is treated as a net price: gross is computed from it with the
            // product's rate. The next assertion rules out storing 100 as gross.
            Assert.Equal(Calculations.WyliczBrutto(100m, towar.StawkaVAT.Wartosc), towar.CenaBruttoA);
            Assert.NotEqual(100m, towar.CenaBruttoA);
        }

        [Fact]
        public void WooCommerce_zly_klucz_daje_blad_polaczenia()
        {
            // The server is built with secret cs_1 while the connection sends "zle".
            // TestConnection is expected to turn the rejection into an InvalidOperationException
            // mentioning HTTP 401.
            using var serwer = new WooCommerceSerwis("ck_1", "cs_1");
            var pol = new PolaczenieSklepu { HostName = serwer.Adres, KluczAPI = "ck_1", Haslo = "zle" };

            var ex = Assert.Throws<InvalidOperationException>(() => new WooCommerceStoreIntegrationAdapter().TestConnection(pol));
            Assert.Contains("HTTP 401", ex.Message);
        }

        [Fact]
        public void BaseLinker_zamowienia_faktury_towary_ze_sklepu_i_do_sklepu()
        {
            using var serwer = new BaseLinkerSerwis("tok");
            // Products are keyed first by warehouse ID 7 and then by product ID. The push further
            // down is expected to land in warehouse 7 as product 102.
            serwer.Magazyny[7] = "Główny";
            // Price group "1" is 0 and group "2" is 59.9. The product import is expected to yield
            // 59.9.
            serwer.Produkty[7] = new System.Collections.Generic.Dictionary<long, JsonObject>
            {
                [101] = (JsonObject)JsonNode.Parse(@"{""sku"":""LAMP-1"",""text_fields"":{""name"":""Lampka""},""prices"":{""1"":0,""2"":59.9}}")
            };
            // The DateTime has no time-zone kind, so DateTimeOffset uses the local offset. od is
            // therefore local midnight on 1 June, in Unix seconds, matching the DateTime passed to
            // LoadOrders.
            long od = new DateTimeOffset(new DateTime(2026, 6, 1)).ToUnixTimeSeconds();
            // Confirmed one hour after od, so it falls in range. Its two address lines are
            // expected to join with a space as "Długa 5 m. 2". Its gross 24.6 at 23% gives the
            // 20.00 net unit price asserted below, since 24.6 / 1.23 = 20.
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""order_id"":501,""shop_order_id"":""S-501"",""confirmed"":true,""date_confirmed"":" + (od + 3600) + @",""date_add"":" + (od + 3600) + @",
                ""delivery_fullname"":""Anna Kowal"",""delivery_address"":""Długa 5"",""delivery_address2"":""m. 2"",""delivery_city"":""Kraków"",""delivery_postcode"":""30-001"",""payment_done"":24.6,
                ""products"":[{""product_id"":""101"",""name"":""Lampka"",""sku"":""LAMP-1"",""quantity"":1,""price_brutto"":24.6,""tax_rate"":23},
                    {""product_id"":""103"",""name"":""Bidon"",""sku"":""BID-1"",""quantity"":2,""price_brutto"":24.99,""tax_rate"":23}]}"));
            // Confirmed one day before od, so a load starting on 1 June must skip it.
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""order_id"":400,""confirmed"":true,""date_confirmed"":" + (od - 86400) + @",""products"":[]}"));
            // Dated 60 seconds after od. Its totals of 100 net and 123 gross agree with the 23%
            // rate asserted on its single imported item.
            serwer.Faktury.Add((JsonObject)JsonNode.Parse(@"{""invoice_id"":9,""number"":""FV 9/BL"",""date_add"":" + (od + 60) + @",""total_price_brutto"":123,""total_price_netto"":100,""invoice_company"":""Firma X"",""invoice_nip"":""5250000000""}"));
            var pol = new PolaczenieSklepu { Name = "BL", HostName = serwer.Adres, KluczAPI = "tok", ZrodloDanych = new ZrodloDanych { Name = "BaseLinker", ZrodloDanychEnum = ZrodloDanychEnum.BaseLinker } };
            var adapter = new BaseLinkerStoreIntegrationAdapter();

            // The upper date bound is null, so only the 1 June lower bound filters orders.
            var zam = Assert.Single(adapter.LoadOrders(pol, new DateTime(2026, 6, 1), null));
            Assert.Equal(("S-501", "Anna Kowal", "Długa 5 m. 2"), (zam.NumerZam, zam.KlientName, zam.KlientAdress));
            var poz = zam.ImportedItems.First();
            Assert.Equal(20.00m, poz.UnitNetPrice);
            Assert.Equal(23m, poz.VatRate);

            // Invoices come back as Zamowienie objects, with the invoice number in NumerZam and
            // the buyer's tax number in KlientNIP.
            var fv = Assert.Single(adapter.LoadInvoices(pol, new DateTime(2026, 6, 1), null));
            Assert.Equal(("FV 9/BL", "Firma X", "5250000000"), (fv.NumerZam, fv.KlientName, fv.KlientNIP));
            Assert.Equal(23m, fv.ImportedItems.Single().VatRate);

            var towar = Assert.Single(adapter.LoadProducts(pol, null));
            Assert.Equal(("Lampka", "LAMP-1", 59.9m), (towar.Name, towar.Symbol, towar.CenaNettoA));

            // The product is pushed with 30 net at 8%, taken from TowarDoSklepu.
            adapter.PushProducts(pol, new[] { TowarDoSklepu("Abażur", "590123", 30m) });
            var dodany = serwer.Produkty[7][102];
            Assert.Equal("Abażur", (string)dodany["product_sku"]);
            // tax_rate and prices.default are read as decimals from what the fake server stored
            // for product 102.
            Assert.Equal(8m, (decimal)dodany["tax_rate"]);
            Assert.Equal(30m, (decimal)dodany["prices"]["default"]);

            // Pozycje dokumentu liczone od ceny brutto sklepu: 2 × 24.99 to 49.98, tyle, ile zapłacił kupujący.
            Assert.Equal(49.98m, ModelSklepu(pol).GenerujPozycje(zam)[1].WartoscBrutto);
        }

        [Fact]
        public void BaseLinker_zamowienie_nieoplacone_ma_wartosc_pozycji_i_dostawy()
        {
            using var serwer = new BaseLinkerSerwis("tok");
            // Nothing has been paid (payment_done 0), and delivery costs 10.
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""order_id"":502,""confirmed"":true,""date_confirmed"":1,""payment_done"":0,""delivery_price"":10,
                ""products"":[{""name"":""Bidon"",""sku"":""BID-1"",""quantity"":2,""price_brutto"":24.99,""tax_rate"":23}]}"));

            // Both date bounds are null, so even an order confirmed at Unix second 1 is returned.
            var zam = Assert.Single(new BaseLinkerStoreIntegrationAdapter().LoadOrders(new PolaczenieSklepu { HostName = serwer.Adres, KluczAPI = "tok" }, null, null));
            // 2 × 24.99 = 49.98 for the items, plus 10 for delivery, gives 59.98.
            Assert.Equal(59.98m, zam.Wartosc);
        }

        [Fact]
        public void BaseLinker_pobrane_faktury_wystawione_od_ceny_brutto()
        {
            using var serwer = new BaseLinkerSerwis("tok");
            // Dated at the current time. The two items are 2 × 24.99 gross at 23% and 10.00 gross
            // at 8%.
            serwer.Faktury.Add((JsonObject)JsonNode.Parse(@"{""invoice_id"":11,""number"":""FV 11/BL"",""date_add"":" + DateTimeOffset.Now.ToUnixTimeSeconds() + @",""invoice_fullname"":""Anna Kowal"",""invoice_address"":""Długa 5"",
                ""items"":[{""product_id"":""103"",""name"":""Bidon"",""sku"":""BID-1"",""quantity"":2,""price_brutto"":24.99,""tax_rate"":23},
                    {""product_id"":""104"",""name"":""Mapa"",""sku"":""MAP-1"",""quantity"":1,""price_brutto"":10.00,""tax_rate"":8}]}"));
            var vm = ModelSklepu(new PolaczenieSklepu { Name = "BL", HostName = serwer.Adres, KluczAPI = "tok", ZrodloDanych = new ZrodloDanych { Name = "BaseLinker", ZrodloDanychEnum = ZrodloDanychEnum.BaseLinker } });

            // Invoices loaded through the screen land in vm.Zamowienia, the same list orders use.
            // The single entry is then selected so WystawFakture can issue a document from it.
            vm.PobierzFaktury();
            vm.SelectedZamowienia.Add(Assert.Single(vm.Zamowienia));
            vm.WystawFakture();

            // 2 × 24.99 to 49.98, razem 59.98, tyle, ile zapłacił kupujący (od ceny netto wychodziło 59.99).
            using var c = new FakturaDBContext();
            Assert.Equal((49.98m, 59.98m), (c.PozycjeDokumentu.Single(p => p.NazwaPozycji == "Bidon").WartoscBrutto, c.Dokumenty.Single().WartoscBrutto));
        }

        [Fact]
        public void BaseLinker_towary_z_kartoteki_ekranu_wyslane_ze_swoimi_stawkami()
        {
            using var serwer = new BaseLinkerSerwis("tok");
            // Pushed products land in warehouse 7, which is the dictionary read in the final
            // assertion.
            serwer.Magazyny[7] = "Główny";
            var vm = ModelSklepu(new PolaczenieSklepu { Name = "BL", HostName = serwer.Adres, KluczAPI = "tok", ZrodloDanych = new ZrodloDanych { Name = "BaseLinker", ZrodloDanychEnum = ZrodloDanychEnum.BaseLinker } });
            using (var ctx = new FakturaDBContext())
            {
                // Uses whichever unit of measure the database lists first, since both saved
                // products only need a valid one.
                int jm = ctx.JednostkiMiary.First().JednostkaMiaryID;
                ctx.Towary.Add(new Towar { Name = "Chleb", Symbol = "CHL-1", CenaNettoA = 5m, StawkaVATID = IdStawki("5%"), JednostkaMiaryID = jm });
                ctx.Towary.Add(new Towar { Name = "Kubek", Symbol = "KUB-1", CenaNettoA = 20m, StawkaVATID = IdStawki("23%"), JednostkaMiaryID = jm });
                ctx.SaveChanges();
            }

            // Selects every product the screen lists, which must include the two saved just above.
            foreach (var t in vm.Towary) vm.SelectedTowary.Add(t);
            vm.WstawTowary();

            // Sorting by the stored product_sku makes the check independent of dictionary order.
            // Each product is expected to keep its own rate, 5% and 23%, rather than a shared one.
            Assert.Equal(new[] { ("Chleb", 5m), ("Kubek", 23m) }, serwer.Produkty[7].Values.Select(p => ((string)p["product_sku"], (decimal)p["tax_rate"])).OrderBy(p => p.Item1));
        }

        [Fact]
        public void BaseLinker_zly_token_zwraca_komunikat_serwisu()
        {
            using var serwer = new BaseLinkerSerwis("tok");
            // The server expects token "tok" but receives "inny". The service's own error text
            // must become the exception message unchanged.
            var ex = Assert.Throws<InvalidOperationException>(() =>
                new BaseLinkerStoreIntegrationAdapter().TestConnection(new PolaczenieSklepu { HostName = serwer.Adres, KluczAPI = "inny" }));
            Assert.Equal("Invalid user token", ex.Message);
        }

        [Fact]
        public void Allegro_zamowienia_ze_stawka_oferty_i_oferty_jako_towary()
        {
            // The last two arguments are the access and refresh tokens the fake server accepts.
            // The connection below sends "token-1", so no refresh is needed.
            using var serwer = new AllegroSerwis("cid", "sec", "token-1", "r-1");
            // Offer 777 carries its own 8% rate. The order's second line refers to offer 778,
            // which this list does not contain.
            serwer.Oferty.Add((JsonObject)JsonNode.Parse(@"{""id"":""777"",""name"":""Plecak"",""external"":{""id"":""PLC-1""},""sellingMode"":{""price"":{""amount"":""199.00""}},
                ""taxSettings"":{""rates"":[{""rate"":""8.00""}]}}"));
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""id"":""abc-1"",""status"":""READY_FOR_PROCESSING"",""updatedAt"":""2026-07-02T12:00:00Z"",
                ""buyer"":{""login"":""kupujacy1""},""payment"":{""type"":""ONLINE""},""summary"":{""totalToPay"":{""amount"":""248.98""}},
                ""delivery"":{""address"":{""street"":""Leśna"",""houseNumber"":""3"",""city"":""Gdańsk"",""zipCode"":""80-001""}},
                ""lineItems"":[{""offer"":{""id"":""777"",""name"":""Plecak"",""external"":{""id"":""PLC-1""}},""quantity"":1,""price"":{""amount"":""199.00""}},
                    {""offer"":{""id"":""778"",""name"":""Bidon"",""external"":{""id"":""BID-1""}},""quantity"":2,""price"":{""amount"":""24.99""}}]}"));
            // Updated in May, outside the July range set on the view model, so it is not expected
            // among the loaded orders.
            serwer.Zamowienia.Add((JsonObject)JsonNode.Parse(@"{""id"":""old"",""updatedAt"":""2026-05-01T12:00:00Z"",""lineItems"":[]}"));
            // KluczAPI holds the access token, while Uzytkownik and Haslo hold the client ID and
            // secret, matching the server's constructor arguments.
            var pol = new PolaczenieSklepu { Name = "Allegro", HostName = serwer.Adres, KluczAPI = "token-1", Uzytkownik = "cid", Haslo = "sec", ZrodloDanych = new ZrodloDanych { Name = "Allegro", ZrodloDanychEnum = ZrodloDanychEnum.Allegro } };
            var vm = ModelSklepu(pol);
            (vm.DateFrom, vm.DateTo) = (new DateTime(2026, 7, 1), new DateTime(2026, 7, 31));

            // Oferta do kartoteki: cena oferty jest ceną brutto, ze stawką oferty i domyślną jednostką.
            vm.PobierzTowary();
            vm.SelectedTowarySklep.Add(Assert.Single(vm.TowarySklep));
            vm.DoProgramu();
            using (var ctx = new FakturaDBContext())
            {
                var towar = ctx.Towary.Single();
                // The offer price 199 is gross at 8%, so net is 199 / 1.08 = 184.259…, which
                // rounds to the asserted 184.26.
                Assert.Equal(("Plecak", "PLC-1", 199m, 184.26m, IdStawki("8%")), (towar.Name, towar.Symbol, towar.CenaBruttoA, Math.Round(towar.CenaNettoA, 2), towar.StawkaVATID));
                Assert.NotNull(towar.JednostkaMiaryID);
            }

            vm.PobierzZamowienia();
            var zam = Assert.Single(vm.Zamowienia);
            // Street and house number are joined as "Leśna 3", and the buyer's login becomes the
            // client name.
            Assert.Equal(("abc-1", "kupujacy1", "Leśna 3", "Gdańsk"), (zam.NumerZam, zam.KlientName, zam.KlientAdress, zam.KlientCity));
            // Plecak takes the 8% rate from its offer. Bidon, whose offer 778 is not on the
            // server, is expected at 23%.
            Assert.Equal(new[] { ("Plecak", "PLC-1", 8m), ("Bidon", "BID-1", 23m) }, zam.ImportedItems.Select(p => (p.Name, p.Symbol, p.VatRate)));
            vm.SelectedZamowienia.Add(zam);
            // The order total is 199 + 2 × 24.99 = 248.98, the same as its totalToPay.
            vm.WystawFakture();
            using (var ctx = new FakturaDBContext())
                Assert.Equal(248.98m, ctx.Dokumenty.Single().WartoscBrutto);   // tyle, ile zapłacił kupujący (2 × 24.99 to 49.98)

            // Pushing products to Allegro is expected to throw NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new AllegroStoreIntegrationAdapter().PushProducts(pol, new[] { TowarDoSklepu("X", "X", 1m) }));
        }

        [Fact]
        public void Allegro_wygasly_token_odswiezany_tokenem_odswiezania_z_ustawien()
        {
            // The server accepts only refresh token r-1 and answers with the new access token
            // "token-nowy".
            using var serwer = new AllegroSerwis("cid", "sec", "token-nowy", "r-1");
            // Settings point the OAuth calls at the fake server and hold the refresh token r-1
            // that it accepts.
            ustawienia.Ustaw("AllegroOAuthUrl", serwer.AdresOAuth).Ustaw("AllegroRefreshToken", "r-1");
            ustawienia.ZapisywanePrzezProgram = true;
            // "token-stary" is not the token the server was built with, so the connection test
            // must refresh it first.
            var pol = new PolaczenieSklepu { HostName = serwer.Adres, KluczAPI = "token-stary", Uzytkownik = "cid", Haslo = "sec" };

            new AllegroStoreIntegrationAdapter().TestConnection(pol);

            // After the refresh, the connection object itself carries the new access token, and
            // the new refresh token is in the application settings.
            Assert.Equal(serwer.AccessToken, pol.KluczAPI);
            Assert.Equal(serwer.RefreshToken, Desktop2.Properties.Settings.Default.AllegroRefreshToken);
        }

        [Fact]
        public void Allegro_autoryzacja_urzadzenia_zapisuje_tokeny()
        {
            // The server tokens are "brak", and the stored refresh token below is empty, so there
            // is no token to refresh from.
            using var serwer = new AllegroSerwis("cid", "sec", "brak", "brak");
            ustawienia.Ustaw("AllegroOAuthUrl", serwer.AdresOAuth).Ustaw("AllegroRefreshToken", "");
            ustawienia.ZapisywanePrzezProgram = true;
            var pol = new PolaczenieSklepu { Name = "Allegro", HostName = serwer.Adres, Uzytkownik = "cid", Haslo = "sec", ZrodloDanych = new ZrodloDanych { Name = "Allegro", ZrodloDanychEnum = ZrodloDanychEnum.Allegro } };
            using (var ctx = new FakturaDBContext())
            {
                ctx.PolaczeniaSklepow.Add(pol);
                ctx.SaveChanges();
            }
            // The connection view model finds its entity through the ID passed as its parameter.
            // vm.Entity is read at the end of the test.
            var vm = PolaczenieSklepuViewModel.Create();
            var okno = new KomunikatyTestowe();
            ((ISupportServices)vm).ServiceContainer.RegisterService(okno);
            ((ISupportParameter)vm).Parameter = pol.PolaczenieSklepuID;
            var komunikaty = new System.Collections.Generic.List<string>();
            // Captured messages go into the list. The finally block ends the capture even if the
            // command throws, so later tests are not redirected.
            Komunikaty.PrzechwycDoTestu(komunikaty);
            try { vm.AutoryzujAllegroCommand.Execute(null); }
            finally { Komunikaty.KoniecPrzechwytywania(); }

            // The window service must show exactly one message: the resource text for a successful
            // Allegro authorization.
            Assert.Equal(Desktop2.Properties.Resources.PolaczenieSklepu_AutoryzacjaAllegroOk, okno.Tresci.Single());
            // Exactly one message is captured, and it must contain CID-1.
            Assert.Contains("CID-1", komunikaty.Single());
            // Both tokens issued by the server must be stored: the access token on the connection
            // entity and the refresh token in settings.
            Assert.Equal((serwer.AccessToken, serwer.RefreshToken), (vm.Entity.KluczAPI, Desktop2.Properties.Settings.Default.AllegroRefreshToken));
        }

        [Fact]
        public void PrestaShop_towar_z_programu_do_sklepu_i_ze_sklepu_do_kartoteki()
        {
            using var serwer = new PrestaShopSerwis("KLUCZ");
            serwer.Dodaj("taxes", new XElement("tax", new XElement("rate", "23")));
            serwer.Dodaj("tax_rules", new XElement("tax_rule", new XElement("id_tax_rules_group", 1), new XElement("id_country", 14), new XElement("id_tax", 1)));
            var pol = new PolaczenieSklepu { Name = "Presta", HostName = serwer.AdresApi, KluczAPI = "KLUCZ", ZrodloDanych = new ZrodloDanych { Name = "PrestaShop", ZrodloDanychEnum = ZrodloDanychEnum.PrestaShop } };
            using (var ctx = new FakturaDBContext())
            {
                ctx.PolaczeniaSklepow.Add(pol);
                ctx.SaveChanges();
            }
            var vm = ViewModelSource.Create(() => new SklepyViewModel());
            var okno = new KomunikatyTestowe();
            ((ISupportServices)vm).ServiceContainer.RegisterService(okno);
            vm.PolaczenieID = pol.PolaczenieSklepuID;

            vm.SelectedTowary.Add(new Towar { Name = "Kubek biały", Symbol = "KUB-1", CenaNettoA = 20m, StawkaVAT = new StawkaVAT { Name = "23%", Wartosc = 23 } });
            vm.WstawTowary();

            // Exporting one product must show exactly one message, the export-finished resource
            // text.
            Assert.Equal(Desktop2.Properties.Resources.Sklepy_EksportTowarowZakonczony, okno.Tresci.Single());
            var produkt = serwer.Wszystkie("products").Single();
            Assert.Equal("KUB-1", (string)produkt.Element("reference"));
            // The product's 23% rate is pushed as tax rules group 1, the group of the rule
            // registered above.
            Assert.Equal("1", (string)produkt.Element("id_tax_rules_group"));

            vm.PobierzTowary();
            var towar = Assert.Single(vm.TowarySklep);
            // Reading the product back gives net 20, and the rate resolves to the program's own
            // "23%" record ID.
            Assert.Equal(("Kubek biały", "KUB-1", 20m, IdStawki("23%")), (towar.Name, towar.Symbol, towar.CenaNettoA, towar.StawkaVATID));
            vm.SelectedTowarySklep.Add(towar);
            vm.DoProgramu();

            using (var ctx = new FakturaDBContext())
                Assert.Equal(24.60m, ctx.Towary.Single(t => t.Symbol == "KUB-1").CenaBruttoA);
        }

        [Fact]
        public void Zamowienia_wystawione_jako_faktury_z_kolejnymi_numerami_kwotami_w_groszach_i_nazwa_sklepu()
        {
            var pol = new PolaczenieSklepu { Name = "Woo", HostName = "http://127.0.0.1:9/", ZrodloDanych = new ZrodloDanych { Name = "WooCommerce", ZrodloDanychEnum = ZrodloDanychEnum.WooCommerce } };
            var vm = ModelSklepu(pol);
            vm.SelectedZamowienia.Add(new Zamowienie { NumerZam = "1011", KlientName = "Jan Nowak", KlientAdress = "Prosta 1", ImportedItems = new() {
                new ImportedStoreOrderItem { Name = "Kubek", Symbol = "KUB-1", Quantity = 2, UnitNetPrice = 100m, VatRate = 23m },
                new ImportedStoreOrderItem { Name = "Talerz", Symbol = "TAL-1", Quantity = 1, UnitNetPrice = 10m, VatRate = 8m } } });
            vm.SelectedZamowienia.Add(new Zamowienie { NumerZam = "1012", KlientName = "Jan Nowak", KlientAdress = "Prosta 1", ImportedItems = new() {
                new ImportedStoreOrderItem { Name = "Długopis", Symbol = "DL-1", Quantity = 1, UnitNetPrice = 2.50m, VatRate = 23m } } });

            vm.WystawFakture();

            using var c = new FakturaDBContext();
            // Documents are sorted by their numeric number, so the first invoice belongs to order
            // 1011.
            var faktury = c.Dokumenty.OrderBy(d => d.NumerAsInt).ToList();
            int rok = DateTime.Now.Year;
            // The first invoice is 2 × 100 net at 23% (246) plus 10 net at 8% (10.80), giving
            // 256.80. The second is 2.50 × 1.23 = 3.075, expected as 3.08. The numbers run 1 and 2
            // within the current year.
            Assert.Equal(new[] { ($"1/{rok}", 256.80m), ($"2/{rok}", 3.08m) }, faktury.Select(d => (d.NumerDokumentu, d.WartoscBrutto)));
            Assert.All(faktury, d => Assert.StartsWith("[Sklep: WooCommerce | Faktura |", d.Uwagi));
            var poz = c.PozycjeDokumentu.Where(p => p.DokumentID == faktury[0].DokumentID).OrderBy(p => p.NazwaPozycji).ToList();
            Assert.Equal(new[] { ("Kubek", "szt.", "23%", 200m, 46m, 246m), ("Talerz", "szt.", "8%", 10m, 0.8m, 10.8m) },
                poz.Select(p => (p.NazwaPozycji, p.JM, p.StawkaVATNazwa, p.WartoscNetto, p.KwotaVAT, p.WartoscBrutto)));
            // The mug was not in the product list before invoicing, and it is expected there
            // afterwards with gross 100 × 1.23 = 123.
            Assert.Equal(123m, c.Towary.Single(t => t.Symbol == "KUB-1").CenaBruttoA);
        }

        [Fact]
        public void PrestaShop_niezapisane_zamowienie_nazwane_w_podsumowaniu_importu_i_wystawiania()
        {
            using var serwer = new PrestaShopSerwis("KLUCZ");
            var vm = PrestaShopZKubkiem(serwer);
            var okno = new KomunikatyTestowe();
            ((ISupportServices)vm).ServiceContainer.RegisterService(okno);
            using (var ctx = new FakturaDBContext())
                ctx.Database.ExecuteSqlRaw("CREATE TRIGGER BladZapisu BEFORE INSERT ON Dokuments BEGIN SELECT RAISE(ABORT, 'blad zapisu'); END");
            ZamowienieKubka(vm);

            vm.GenerujZamowienia();
            vm.WystawFakture();

            // The first two messages on this service, from GenerujZamowienia and then
            // WystawFakture, must both name the unsaved order XKBKNABWU.
            Assert.All(new[] { okno.Tresci[0], okno.Tresci[1] }, t => Assert.Contains("Zamówienie: XKBKNABWU]", t));
        }

        [Fact]
        public void PrestaShop_zamowienie_z_towarem_spoza_programu_zapisuje_dokument_i_towar()
        {
            using var serwer = new PrestaShopSerwis("KLUCZ");
            var vm = PrestaShopZKubkiem(serwer);
            ZamowienieKubka(vm);

            // The mug was only pushed to the shop and never saved to the program. Generating the
            // document is expected to create the product too, and the document line must point to
            // that new product's ID.
            vm.GenerujZamowienia();

            using var c = new FakturaDBContext();
            Assert.Equal(c.Towary.Single(t => t.Symbol == "KUB-1").TowarID, c.PozycjeDokumentu.Single().TowarID);
        }

        [Fact]
        public void PrestaShop_zamowienie_cena_brutto_pozycji_z_ceny_zamowienia()
        {
            using var serwer = new PrestaShopSerwis("KLUCZ");
            var vm = PrestaShopZKubkiem(serwer);
            using (var ctx = new FakturaDBContext())
            {
                // The saved mug costs 30 net, while the order lines price it at 20.
                ctx.Towary.Add(new Towar { Name = "Kubek biały", Symbol = "KUB-1", CenaNettoA = 30m, StawkaVATID = IdStawki("23%"), JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID });
                ctx.SaveChanges();
            }
            ZamowienieKubka(vm);

            vm.GenerujZamowienia();

            using var c = new FakturaDBContext();
            var poz = c.PozycjeDokumentu.Single();
            // The line takes the order price, not the stored 30: 20 net and 24.60 gross per unit,
            // and 40 and 49.20 for two mugs.
            Assert.Equal((20m, 24.60m, 40m, 49.20m), (poz.CenaNetto, poz.CenaBrutto, poz.WartoscNetto, poz.WartoscBrutto));
        }
    }
}
