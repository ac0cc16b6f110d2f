/*
 * Drives a shop-integration screen. The user picks a saved shop connection, then loads products,
 * orders or invoices through the adapter built for that connection. Selected orders become local
 * documents (WZ documents, invoices or receipts), together with their customers, products and
 * VAT-rated lines. PolaczenieID is the shared state: every shop call reloads that connection from
 * the database and asks StoreIntegrationAdapterFactory for an adapter, and GetAdapterOrShowMessage
 * stops the action with a message when none is usable. Each database step opens its own
 * short-lived FakturaDBContext, so entities pass between steps detached. Every issued document
 * carries a shop-and-order tag in Uwagi, and an existing document containing that tag makes the
 * order be skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Factories;
using Desktop2.Common.ViewModel;
using Desktop2.Integrations.Stores;
using Desktop2.Properties;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using MySqlConnector;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// The [POCOViewModel] attribute has DevExpress generate a subclass. In it, virtual properties
    /// raise PropertyChanged and call On…Changed methods by name. Non-virtual properties such as
    /// SelectedProviderName and ProviderInfoText have to be raised by hand, as RefreshProviderInfo
    /// does.
    /// </summary>
    [POCOViewModel]
    public class SklepyViewModel : ViewModelBase
    {
        /// <summary>
        /// The selection collections start empty, so bindings never see null. The default date
        /// range covers the last 30 days up to today. The preferred connection is chosen before
        /// RefreshProviderInfo runs, so the provider text reflects it when one matched, and "Brak"
        /// otherwise.
        /// </summary>
        public SklepyViewModel()
        {
            SelectedTowary = new ObservableCollection<Towar>();
            SelectedTowarySklep = new ObservableCollection<Towar>();
            SelectedZamowienia = new ObservableCollection<Zamowienie>();
            SelectedProviderName = "Brak";
            ProviderInfoText = "Wybierz połączenie sklepu.";
            DateFrom = DateTime.Today.AddDays(-30);
            DateTo = DateTime.Today;

            ApplyPreferredProviderSelection();
            RefreshProviderInfo();
        }

        /// <summary>
        /// Virtual so the DevExpress POCO subclass can supply the message box service; every
        /// message shown below goes through it.
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService => null;

        /// <summary>
        /// Zero means no connection is selected; GetSelectedConnection, CreateTowarFromShop,
        /// UsunPolaczenie and EditPolaczenie all test for it. Setting it leads to
        /// OnPolaczenieIDChanged.
        /// </summary>
        public virtual int PolaczenieID { get; set; }

        public string SelectedProviderName { get; set; }

        public string ProviderInfoText { get; set; }

        /// <summary>
        /// DateFrom and DateTo are passed unchanged to the adapter's LoadOrders and LoadInvoices.
        /// </summary>
        public virtual DateTime DateFrom { get; set; }

        public virtual DateTime DateTo { get; set; }

        /// <summary>
        /// When true, invoices and receipts take the shop's order number instead of the program's
        /// own numbering; see WystawDokumentSprzedazy.
        /// </summary>
        public virtual bool NumeracjaZeSklepu { get; set; }

        /// <summary>
        /// Replaced as a whole by PobierzZamowienia or PobierzFaktury and raised by name, because
        /// the property is not virtual.
        /// </summary>
        public ObservableCollection<Zamowienie> Zamowienia { get; set; }

        public ObservableCollection<Zamowienie> SelectedZamowienia { get; set; }

        public Towar SelectedTowar { get; set; }

        /// <summary>
        /// Every get reads all stored connections into a new collection. Raising PropertyChanged
        /// for it is therefore enough to make a bound list reload, and each access costs a query.
        /// </summary>
        public ObservableCollection<PolaczenieSklepu> Polaczenia
        {
            get
            {
                using (FakturaDBContext context = new FakturaDBContext())
                {
                    ObservableCollection<PolaczenieSklepu> collection = new ObservableCollection<PolaczenieSklepu>();
                    foreach (PolaczenieSklepu value in context.PolaczeniaSklepow)
                    {
                        collection.Add(value);
                    }

                    return collection;
                }
            }
        }

        /// <summary>
        /// Returns the local VAT rate whose Wartosc equals the given percentage exactly, so 23.0
        /// finds a rate stored as 23. With no match it falls back to the first rate in the table,
        /// and First throws when the table is empty.
        /// </summary>
        public StawkaVAT GetStawka(double wartosc)
        {
            using (FakturaDBContext context = new FakturaDBContext())
            {
                return context.StawkiVAT.Where(x => x.Wartosc == wartosc).FirstOrDefault() ?? context.StawkiVAT.First();
            }
        }

        /// <summary>
        /// The adapter receives the selected connection and CreateTowarFromShop as the callback for
        /// building Towar objects. Returns null when no usable adapter exists, after the helper has
        /// already shown its message.
        /// </summary>
        public ObservableCollection<Towar> GetTowarySklep()
        {
            IStoreIntegrationAdapter adapter = GetAdapterOrShowMessage();
            if (adapter == null)
            {
                return null;
            }

            return adapter.LoadProducts(GetSelectedConnection(), CreateTowarFromShop);
        }

        /// <summary>
        /// All selected shop products without an ID are stored in one SaveChanges call.
        /// </summary>
        public void DoProgramu()
        {
            using (FakturaDBContext context = new FakturaDBContext())
            {
                // Products already in the program (read back by the adapter) have an ID: only new
                // ones are added.
                foreach(Towar towar in SelectedTowarySklep.Where(x => x.TowarID == 0))
                {
                    context.Towary.Add(towar);
                }

                context.SaveChanges();
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<Towar> TowarySklep { get; set; }

        /// <summary>
        /// StawkaVAT is included so the rate is already filled on the entities, which are read
        /// after the context is disposed.
        /// </summary>
        public ObservableCollection<Towar> Towary
        {
            get
            {
                ObservableCollection<Towar> towary = new ObservableCollection<Towar>();

                using (FakturaDBContext context = new FakturaDBContext())
                {
                    foreach (Towar towar in context.Towary.Include(x => x.StawkaVAT))
                    {
                        towary.Add(towar);
                    }
                }

                return towary;
            }
        }

        public ObservableCollection<Towar> SelectedTowary { get; set; }

        public ObservableCollection<Towar> SelectedTowarySklep { get; set; }

        /// <summary>
        /// When GetTowarySklep returns null because no adapter was usable, TowarySklep becomes null
        /// and the grid is emptied. Exceptions from the adapter are shown as an error message.
        /// </summary>
        public void PobierzTowary()
        {
            try
            {
                TowarySklep = GetTowarySklep();
                RaisePropertyChanged("TowarySklep");
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message, Resources.Sklepy, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Looks for a customer by NIP, but only when the order has one, then by exact Name and
        /// Adress. Failing both, it creates a customer from the order's fields and saves it at
        /// once, so KotrahentID is set before the caller stores it on a document. Example: an order
        /// with a blank NIP, name "A" and address "B" reuses any existing customer named "A" at
        /// "B".
        /// </summary>
        public Kotrahent GetKotrahentOrCreate(Zamowienie zam)
        {
            Kotrahent contrahent = null;

            using (FakturaDBContext context = new FakturaDBContext())
            {
                if (!string.IsNullOrWhiteSpace(zam.KlientNIP))
                {
                    contrahent = context.Kotrahenci.Where(x => x.NIP == zam.KlientNIP).FirstOrDefault();
                }

                if (contrahent == null)
                {
                    contrahent = context.Kotrahenci.Where(x => x.Name == zam.KlientName && x.Adress == zam.KlientAdress).FirstOrDefault();
                }

                if (contrahent == null)
                {
                    contrahent = new Kotrahent();
                    contrahent.Name = zam.KlientName;
                    contrahent.Adress = zam.KlientAdress;
                    contrahent.City = zam.KlientCity;
                    contrahent.Code = zam.KlientCode;
                    contrahent.NIP = zam.KlientNIP;
                    context.Kotrahenci.Add(contrahent);
                    context.SaveChanges();
                }
            }

            return contrahent;
        }

        /// <summary>
        /// Resolves a PrestaShop product ID into a Towar, using PrestaSharp factories built on the
        /// selected connection's HostName and KluczAPI. Returns null when no connection is selected
        /// or the stored one is gone.
        /// </summary>
        public Towar CreateTowarFromShop(long towarId)
        {
            Towar towar = null;
            PolaczenieSklepu polaczenie = null;

            using (FakturaDBContext context = new FakturaDBContext())
            {
                if (PolaczenieID != 0)
                {
                    polaczenie = context.PolaczeniaSklepow.Where(x => x.PolaczenieSklepuID == PolaczenieID).FirstOrDefault();
                }
            }

            if (polaczenie == null)
            {
                return null;
            }

            string host = polaczenie.HostName;
            string api = polaczenie.KluczAPI;
            string orgin = "";

            ProductFactory factory = new ProductFactory(host, api, orgin);
            TaxRuleFactory taxRuleFactory = new TaxRuleFactory(host, api, orgin);
            TaxFactory taxFactory = new TaxFactory(host, api, orgin);

            var prod = factory.Get(towarId);
            // The name is the value of the first language entry. An existing product with that
            // name and with the product's reference as Symbol is returned unchanged, with its
            // TowarID set.
            var prodName = prod.name.FirstOrDefault().Value;

            using (FakturaDBContext context = new FakturaDBContext())
            {
                towar = context.Towary.Where(x => x.Name == prodName && x.Symbol == prod.reference).FirstOrDefault();
            }

            if (towar != null)
                return towar;

            // A new Towar is not saved here; DoProgramu and GenerujPozycje save those whose
            // TowarID is still 0.
            towar = new Towar();
            towar.Name = prodName;
            towar.Symbol = prod.reference;
            towar.CenaNettoA = prod.price;
            // Domyślna jednostka miary, jak przy towarach z pozycji zamówienia.
            using (FakturaDBContext context = new FakturaDBContext())
                towar.JednostkaMiaryID = (context.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? context.JednostkiMiary.FirstOrDefault())?.JednostkaMiaryID;

            // The tax rule is looked up by the product's tax rules group and a fixed id_country.
            // The first matching rule gives the tax whose rate is used below.
            Dictionary<string, string> parametry = new Dictionary<string, string>();
            parametry.Add("id_tax_rules_group", prod.id_tax_rules_group.ToString());
            parametry.Add("id_country", "14");
            var taxRule = taxRuleFactory.GetByFilter(parametry, null, null).FirstOrDefault();
            var tax = taxFactory.Get(taxRule.id_tax.GetValueOrDefault());
            // GetStawka maps the shop's rate to a local VAT rate, falling back to the first rate
            // when none equals it.
            var stawka = GetStawka(Convert.ToDouble(tax.rate));

            if (stawka != null)
            {
                towar.StawkaVATID = stawka.StawkaVATID;
            }

            // The gross price is computed from the shop's rate, not the local rate chosen above,
            // so the two can disagree when GetStawka fell back.
            towar.CenaBruttoA = Calculations.WyliczBrutto(towar.CenaNettoA, Convert.ToDouble(tax.rate));

            return towar;
        }

        /// <summary>
        /// Finds or creates the product for a line from a generic adapter. It tries Symbol, then
        /// ExternalId compared against Symbol, then Name, and the first hit wins. Example: an item
        /// with a blank Symbol and ExternalId "X1" matches a product whose Symbol is "X1", and if
        /// none exists the new product gets Symbol "X1".
        /// </summary>
        private Towar EnsureTowarForImportedItem(ImportedStoreOrderItem item)
        {
            if (item == null)
            {
                return null;
            }

            using (FakturaDBContext context = new FakturaDBContext())
            {
                Towar towar = null;

                if (!string.IsNullOrWhiteSpace(item.Symbol))
                {
                    towar = context.Towary.FirstOrDefault(x => x.Symbol == item.Symbol);
                }

                if (towar == null && !string.IsNullOrWhiteSpace(item.ExternalId))
                {
                    towar = context.Towary.FirstOrDefault(x => x.Symbol == item.ExternalId);
                }

                if (towar == null && !string.IsNullOrWhiteSpace(item.Name))
                {
                    towar = context.Towary.FirstOrDefault(x => x.Name == item.Name);
                }

                if (towar != null)
                {
                    return towar;
                }

                // A new product takes the rate equal to the item's VatRate, else the first rate.
                // Its gross price uses that rate's value, or 23 when there are no rates at all.
                // The unit is the default one, else the first, else ID 1. The product is saved so
                // its TowarID exists for the document line.
                StawkaVAT stawka = context.StawkiVAT.FirstOrDefault(x => x.Wartosc == Convert.ToDouble(item.VatRate))
                                   ?? context.StawkiVAT.FirstOrDefault();
                JednostkaMiary jednostka = context.JednostkiMiary.FirstOrDefault(x => x.Domyslna)
                                           ?? context.JednostkiMiary.FirstOrDefault();

                decimal nettoA = item.UnitNetPrice;
                Towar newTowar = new Towar
                {
                    Name = item.Name,
                    Symbol = string.IsNullOrWhiteSpace(item.Symbol) ? item.ExternalId : item.Symbol,
                    CenaNettoA = nettoA,
                    CenaBruttoA = Calculations.WyliczBrutto(nettoA, Convert.ToDouble(stawka?.Wartosc ?? 23)),
                    JednostkaMiaryID = jednostka?.JednostkaMiaryID ?? 1,
                    StawkaVATID = stawka?.StawkaVATID
                };

                context.Towary.Add(newTowar);
                context.SaveChanges();
                return newTowar;
            }
        }

        /// <summary>
        /// Builds the document lines for one order from two possible sources. Non-empty
        /// ImportedItems come from the generic adapters. Otherwise PrestaShop order rows are read,
        /// which needs the selected connection. In both sources the net line value is rounded
        /// first, VAT is taken from that rounded value, and gross is their sum.
        /// </summary>
        public List<PozycjaDokumentu> GenerujPozycje(Zamowienie zam)
        {
            List<PozycjaDokumentu> list = new List<PozycjaDokumentu>();

            if (zam?.ImportedItems != null && zam.ImportedItems.Count > 0)
            {
                foreach (ImportedStoreOrderItem itemSource in zam.ImportedItems)
                {
                    Towar towar = null;
                    JednostkaMiary jednostka = null;
                    StawkaVAT stawka = null;
                    double vatRate = 0;

                    using (FakturaDBContext context = new FakturaDBContext())
                    {
                        // EnsureTowarForImportedItem uses its own context; this one only reads the
                        // default unit and the product's rate. A product without a rate is looked
                        // up as rate ID 1, and a missing rate gives 23.
                        towar = EnsureTowarForImportedItem(itemSource);
                        jednostka = context.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? context.JednostkiMiary.FirstOrDefault();
                        stawka = context.StawkiVAT.Where(x => x.StawkaVATID == (towar.StawkaVATID ?? 1)).FirstOrDefault();
                        vatRate = stawka?.Wartosc ?? 23;
                    }

                    // A zero or negative quantity is booked as 1. Example: net 10.00, quantity 3,
                    // rate 23 gives WartoscNetto 30.00, KwotaVAT 6.90 and WartoscBrutto 36.90; the
                    // line values are rounded to grosze as in the document editor.
                    decimal quantity = itemSource.Quantity <= 0 ? 1 : itemSource.Quantity;
                    PozycjaDokumentu itemDocument = new PozycjaDokumentu
                    {
                        TowarID = towar.TowarID,
                        StawkaVATID = towar.StawkaVATID ?? 1,
                        CenaNetto = itemSource.UnitNetPrice,
                        CenaBrutto = Calculations.WyliczBrutto(itemSource.UnitNetPrice, vatRate),
                        Ilosc = quantity,
                        WartoscNetto = Calculations.RoundCurrency(itemSource.UnitNetPrice * quantity),
                        JednostkaMiaryID = jednostka?.JednostkaMiaryID ?? 1,
                        JM = jednostka?.Name,
                        NazwaPozycji = towar.Name,
                        StawkaVATNazwa = stawka?.Name,
                        StawkaVATWartosc = vatRate
                    };
                    // VAT is taken from the already rounded net value, so net plus VAT equals
                    // gross with no further rounding difference.
                    itemDocument.KwotaVAT = Calculations.RoundVatPozycji(itemDocument.WartoscNetto * Convert.ToDecimal(vatRate / 100));
                    itemDocument.WartoscBrutto = itemDocument.WartoscNetto + itemDocument.KwotaVAT;
                    // A gross unit price paid (Allegro) is the input, as for gross-priced lines in
                    // the document editor, so the line totals what the buyer paid: 2 × 24.99 at 23
                    // gives WartoscBrutto 49.98, KwotaVAT 9.35 and WartoscNetto 40.63.
                    if (itemSource.UnitGrossPrice.HasValue)
                    {
                        // With a gross unit price, CalculatePositionValuesLikeVb6 recomputes all
                        // five values from quantity, gross price and rate. They replace the
                        // net-based values set above. The exempt flag passed in is
                        // CzyStawkaZwolniona's result for the rate's name and value.
                        Calculations.CalculatePositionValuesLikeVb6(quantity, itemSource.UnitGrossPrice.Value, 0, vatRate, false, Calculations.CzyStawkaZwolniona(stawka?.Name, vatRate),
                            out decimal cenaNetto, out decimal cenaBrutto, out decimal wartoscNetto, out decimal kwotaVAT, out decimal wartoscBrutto);
                        itemDocument.CenaNetto = cenaNetto;
                        itemDocument.CenaBrutto = cenaBrutto;
                        itemDocument.WartoscNetto = wartoscNetto;
                        itemDocument.KwotaVAT = kwotaVAT;
                        itemDocument.WartoscBrutto = wartoscBrutto;
                    }
                    list.Add(itemDocument);
                }

                return list;
            }

            foreach (order_row item in zam.OrderRows)
            {
                Towar towar = null;
                JednostkaMiary jednostka = null;
                StawkaVAT stawka = null;
                double vatRate = 0;

                using (FakturaDBContext context = new FakturaDBContext())
                {
                    // CreateTowarFromShop returns either an existing product (ID set) or an
                    // unsaved new one, which the next step stores.
                    towar = CreateTowarFromShop(item.product_id.GetValueOrDefault());
                    // A product not yet in the program is saved at once, as for the other shops'
                    // orders (EnsureTowarForImportedItem), so the line can refer to it.
                    if (towar.TowarID == 0)
                    {
                        context.Towary.Add(towar);
                        context.SaveChanges();
                    }
                    jednostka = context.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? context.JednostkiMiary.FirstOrDefault();
                    // Here the rate is looked up by the product's own StawkaVATID, with no default
                    // of 1.
                    stawka = context.StawkiVAT.Where(x => x.StawkaVATID == towar.StawkaVATID).FirstOrDefault();
                    vatRate = stawka.Wartosc;
                }

                PozycjaDokumentu itemDocument = new PozycjaDokumentu();
                itemDocument.TowarID = towar.TowarID;
                itemDocument.StawkaVATID = towar.StawkaVATID ?? 1;
                // The net unit price is the row's product_price, and the quantity is cast to
                // decimal. Values follow the same net-first rounding as the other source, with no
                // gross-price override.
                itemDocument.CenaNetto = item.product_price;
                itemDocument.CenaBrutto = Calculations.WyliczBrutto(itemDocument.CenaNetto, vatRate);
                itemDocument.Ilosc = (decimal)item.product_quantity;
                itemDocument.WartoscNetto = Calculations.RoundCurrency(itemDocument.CenaNetto * itemDocument.Ilosc);
                itemDocument.KwotaVAT = Calculations.RoundVatPozycji(itemDocument.WartoscNetto * Convert.ToDecimal(vatRate / 100));
                itemDocument.WartoscBrutto = itemDocument.WartoscNetto + itemDocument.KwotaVAT;
                itemDocument.JednostkaMiaryID = jednostka?.JednostkaMiaryID ?? 1;
                itemDocument.JM = jednostka?.Name;
                itemDocument.NazwaPozycji = towar.Name;
                itemDocument.StawkaVATNazwa = stawka.Name;
                itemDocument.StawkaVATWartosc = vatRate;
                list.Add(itemDocument);
            }

            return list;
        }

        /// <summary>
        /// Creates one WZ document for each selected order, showing a progress splash while it
        /// runs. It counts the created documents and the skipped duplicates, and collects failed
        /// saves for one summary message at the end.
        /// </summary>
        public void GenerujZamowienia()
        {
            DevExpress.Xpf.Core.DXSplashScreen.Show<ProgressSplash>();
            DevExpress.Xpf.Core.DXSplashScreen.SetState("Trwa generowanie zamówień...");

            int skippedDuplicates = 0;
            int createdCount = 0;
            string failedOrders = "";
            int itemIndex = 0;
            int totalItems = SelectedZamowienia.Count;
            string providerName = SelectedProviderName ?? "Sklep";

            foreach (Zamowienie zam in SelectedZamowienia)
            {
                DevExpress.Xpf.Core.DXSplashScreen.Progress(itemIndex, totalItems);
                DevExpress.Xpf.Core.DXSplashScreen.SetState("Generowanie zamówienia: " + (itemIndex + 1) + "/" + totalItems);

                // Any document whose Uwagi contains this tag causes the order to be skipped as
                // already imported.
                string orderIdTag = "[Sklep: " + providerName + " | Zamówienie: " + zam.NumerZam + "]";

                using (FakturaDBContext checkContext = new FakturaDBContext())
                {
                    bool exists = checkContext.Dokumenty.Any(d => d.Uwagi != null && d.Uwagi.Contains(orderIdTag));
                    if (exists)
                    {
                        skippedDuplicates++;
                        itemIndex++;
                        continue;
                    }
                }

                Dokument dok = new Dokument();
                Kotrahent kotrahent = GetKotrahentOrCreate(zam);
                if (kotrahent != null)
                {
                    dok.KotrahentID = kotrahent.KotrahentID;

                    // Lines are attached through the document's navigation collection, so they are
                    // inserted by the same SaveChanges call as the document.
                    List<PozycjaDokumentu> pozycje = GenerujPozycje(zam);
                    foreach (PozycjaDokumentu pozycja in pozycje)
                    {
                        dok.PozycjeDokumentu.Add(pozycja);
                    }

                    // The document number is the shop order number. The gross total is the order's
                    // own Wartosc, not the sum of the generated lines.
                    dok.NumerDokumentu = zam.NumerZam;
                    dok.DataDokumentu = DateTime.Now;
                    dok.DataWystawienia = zam.DataZamowienia;
                    dok.DataZamowienia = zam.DataZamowienia;
                    dok.WartoscBrutto = zam.Wartosc;
                    dok.Uwagi = "[Sklep: " + providerName + " | Zamówienie: " + zam.NumerZam + " | Import: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]";

                    try
                    {
                        using (FakturaDBContext context = new FakturaDBContext())
                        {
                            // The WZ type is loaded by the same context that adds the document, so
                            // it is tracked as an existing row and not inserted again.
                            TypDokumentu wz = context.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.WZ).FirstOrDefault();
                            dok.TypDokumentu = wz;

                            context.Dokumenty.Add(dok);
                            context.SaveChanges();
                            createdCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed save is named in the summary by its order tag and the error.
                        failedOrders += "\n" + orderIdTag + " " + ex.GetBaseException().Message;
                    }

                    itemIndex++;
                }
            }

            DevExpress.Xpf.Core.DXSplashScreen.Close();

            // The summary is the created count, the duplicate count when non-zero, and then one
            // line for each failed order.
            string msg = string.Format(Desktop2.Properties.Resources.Sklepy_ZakonczonoImportZamowien, createdCount);
            if (skippedDuplicates > 0) msg += string.Format(Desktop2.Properties.Resources.Sklepy_PominietoDuplikaty, skippedDuplicates);
            msg += failedOrders;
            MessageBoxService.ShowMessage(msg, Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Information);
        }

        public void WystawFakture()
        {
            WystawDokumentSprzedazy(TypyDokumentowEnum.FVSprzedaz, "Faktura");
        }

        public void WystawParagon()
        {
            WystawDokumentSprzedazy(TypyDokumentowEnum.Paragon, "Paragon");
        }

        /// <summary>
        /// Shared by WystawFakture and WystawParagon; label appears in messages and in the order
        /// tag. Nothing is issued without a selection, without a matching document type, or without
        /// a taxpayer record. The first Podatnik, Magazyn and WersjaJezykowa apply to every
        /// document, and a missing warehouse or language version leaves that field unset.
        /// </summary>
        private void WystawDokumentSprzedazy(TypyDokumentowEnum typ, string label)
        {
            if (SelectedZamowienia == null || SelectedZamowienia.Count == 0)
            {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.Sklepy_ZaznaczZamowienie, Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Information);
                return;
            }

            int typDocId;
            Podatnik podatnik;
            Magazyn magazyn;
            WersjaJezykowa wersja;

            using (FakturaDBContext context = new FakturaDBContext())
            {
                TypDokumentu typDoc = context.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == typ);
                if (typDoc == null)
                {
                    MessageBoxService.ShowMessage(string.Format(Desktop2.Properties.Resources.Sklepy_BrakTypuDokumentu, label), Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                typDocId = typDoc.TypDokumentuID;
                podatnik = context.Podatnicy.FirstOrDefault();
                magazyn = context.Magazyny.FirstOrDefault();
                wersja = context.WersjeJezykowe.FirstOrDefault();
            }

            if (podatnik == null)
            {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.Sklepy_BrakDanychPodatnika, Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Warning);
                return;
            }

            DevExpress.Xpf.Core.DXSplashScreen.Show<ProgressSplash>();
            DevExpress.Xpf.Core.DXSplashScreen.SetState("Trwa wystawianie dokumentów...");

            int index = 0;
            int successCount = 0;
            int skippedCount = 0;
            string failedOrders = "";
            int totalItems = SelectedZamowienia.Count;
            string providerName = SelectedProviderName ?? "Sklep";

            // CalculateDokumentNumber returns the number's year, month and sequence through ref.
            // They are stored on each document, so the next number counts on from it.
            int numerRok = 0;
            int numerMiesiac = 0;
            int numerKolejny = 0;

            foreach (Zamowienie zam in SelectedZamowienia)
            {
                DevExpress.Xpf.Core.DXSplashScreen.Progress(index, totalItems);
                DevExpress.Xpf.Core.DXSplashScreen.SetState("Wystawianie: " + (index + 1) + "/" + totalItems);

                // The label is part of the tag, so an invoice and a receipt for the same order are
                // tracked separately. The closing bracket keeps one order number from matching a
                // longer one: "Zamówienie: 1]" is not contained in "Zamówienie: 12]".
                string orderTag = "[Sklep: " + providerName + " | " + label + " | Zamówienie: " + zam.NumerZam + "]";

                using (FakturaDBContext checkContext = new FakturaDBContext())
                {
                    bool exists = checkContext.Dokumenty.Any(d => d.Uwagi != null && d.Uwagi.Contains(orderTag));
                    if (exists)
                    {
                        skippedCount++;
                        index++;
                        continue;
                    }
                }

                Kotrahent kotrahent = GetKotrahentOrCreate(zam);
                // An order whose customer is null is passed over without being counted as skipped.
                if (kotrahent == null)
                {
                    index++;
                    continue;
                }

                List<PozycjaDokumentu> pozycje = GenerujPozycje(zam);
                // An order that yields no lines is counted as skipped and gets no document.
                if (pozycje.Count == 0)
                {
                    skippedCount++;
                    index++;
                    continue;
                }

                DateTime now = DateTime.Now;
                Dokument dok = new Dokument();
                dok.TypDokumentuID = typDocId;
                dok.KotrahentID = kotrahent.KotrahentID;

                dok.PodatnikID = podatnik.PodatnikID;
                if (magazyn != null) dok.MagazynID = magazyn.MagazynID;
                if (wersja != null) dok.WersjaJezykowaID = wersja.WersjaJezykowaID;

                // Document and issue dates are the time of issuing, while DataZakonczenia and
                // DataZamowienia take the order date.
                dok.DataDokumentu = now;
                dok.DataWystawienia = now;
                dok.DataZakonczenia = zam.DataZamowienia;
                dok.DataZamowienia = zam.DataZamowienia;

                decimal sumaBrutto = 0;
                foreach (PozycjaDokumentu poz in pozycje)
                {
                    dok.PozycjeDokumentu.Add(poz);
                    sumaBrutto += poz.WartoscBrutto;
                }

                // The gross total is the sum of line gross values, and Pozostalo starts at that
                // full amount. Example: lines of 36.90 and 49.98 give 86.88 for both.
                dok.WartoscBrutto = sumaBrutto;
                dok.Pozostalo = sumaBrutto;

                // The shop's number is used only when the option is on and the number is not
                // blank. Otherwise the program's numbering applies. If CalculateDokumentNumber
                // throws, the shop number is used instead, and the year, month and sequence fields
                // stay unset.
                if (NumeracjaZeSklepu && !string.IsNullOrWhiteSpace(zam.NumerZam))
                {
                    dok.NumerDokumentu = zam.NumerZam;
                }
                else
                {
                    try
                    {
                        dok.NumerDokumentu = Calculations.CalculateDokumentNumber(now, typDocId, typ,
                            ref numerRok, ref numerMiesiac, ref numerKolejny);
                        dok.NumerAsInt = numerKolejny;
                        dok.NumerMiesiaca = numerMiesiac;
                        dok.NumerRoku = numerRok;
                    }
                    catch
                    {
                        dok.NumerDokumentu = zam.NumerZam;
                    }
                }

                // Uwagi starts with the order tag, so the check before saving finds this document
                // on later runs.
                dok.Uwagi = orderTag + " [Import: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]";

                try
                {
                    using (FakturaDBContext context = new FakturaDBContext())
                    {
                        context.Dokumenty.Add(dok);
                        context.SaveChanges();
                        successCount++;
                    }
                }
                catch (Exception ex)
                {
                    // A save failure is counted with the duplicates, so the summary's skipped
                    // figure covers both, and is named below it by its order tag and the error. An
                    // order whose customer is null is not counted at all.
                    failedOrders += "\n" + orderTag + " " + ex.GetBaseException().Message;
                    skippedCount++;
                }

                index++;
            }

            DevExpress.Xpf.Core.DXSplashScreen.Close();

            string resultMsg = string.Format(Desktop2.Properties.Resources.Sklepy_ZakonczonoWystawianie, label, successCount);
            if (skippedCount > 0) resultMsg += string.Format(Desktop2.Properties.Resources.Sklepy_PominietoDuplikatyBledy, skippedCount);
            resultMsg += failedOrders;
            MessageBoxService.ShowMessage(resultMsg, Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Information);

            RaisePropertyChanged();
        }

        /// <summary>
        /// Invoices can be imported only through adapters with SupportsInvoiceImport; for any other
        /// adapter a message is shown instead. Loaded invoices fill Zamowienia, the same list
        /// orders use, so the issuing commands work on them too.
        /// </summary>
        public void PobierzFaktury()
        {
            IStoreIntegrationAdapter adapter = GetAdapterOrShowMessage();
            if (adapter == null)
            {
                return;
            }

            if (!adapter.SupportsInvoiceImport)
            {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.Sklepy_ImportFakturTylkoBaseLinker, Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Information);
                return;
            }

            try
            {
                Zamowienia = adapter.LoadInvoices(GetSelectedConnection(), DateFrom, DateTo);
                RaisePropertyChanged("Zamowienia");
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message, Resources.Sklepy, MessageButton.OK, MessageIcon.Error);
            }
        }

        public void PobierzZamowienia()
        {
            IStoreIntegrationAdapter adapter = GetAdapterOrShowMessage();
            if (adapter == null)
            {
                return;
            }

            try
            {
                // LoadOrders gets the freshly loaded connection and the DateFrom–DateTo range. Any
                // exception's message is shown as an error, and the previous list stays.
                Zamowienia = adapter.LoadOrders(GetSelectedConnection(), DateFrom, DateTo);
                RaisePropertyChanged("Zamowienia");
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message, Resources.Sklepy, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Sends SelectedTowary to the shop. The success message follows once the adapter returns,
        /// and any exception's message is shown instead.
        /// </summary>
        public void WstawTowary()
        {
            IStoreIntegrationAdapter adapter = GetAdapterOrShowMessage();
            if (adapter == null)
            {
                return;
            }

            try
            {
                adapter.PushProducts(GetSelectedConnection(), SelectedTowary);
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.Sklepy_EksportTowarowZakonczony, Resources.Sklepy, MessageButton.OK, MessageIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(ex.Message, Resources.Sklepy, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Opens a MySQL connection from the stored server, database, user and password. "convert
        /// zero datetime=True" makes MySqlConnector return DateTime.MinValue for zero dates instead
        /// of throwing. The open connection belongs to the caller, who must dispose it. Any failure
        /// to open gives null.
        /// </summary>
        private MySqlConnection TestPolaczenia(PolaczenieSklepu polaczenie)
        {
            string conn = "Server=" + polaczenie.Server + ";Database=" + polaczenie.BazaDanychName + ";Uid=" + polaczenie.Uzytkownik + ";PASSWORD=" + polaczenie.Haslo;
            conn += ";convert zero datetime=True";

            try
            {
                MySqlConnection mySqlConnection = new MySqlConnection(conn);
                mySqlConnection.Open();
                return mySqlConnection;
            }
            catch (MySqlException)
            {
                return null;
            }
            catch (Exception ex2)
            {
                ex2.ToString();
                return null;
            }
        }

        public void AddPolaczenie()
        {
            // Opens the editor for a new connection, hosted through
            // DocumentServices.DlaEdytora(this).
            NewPolaczenieSklepuViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }

        /// <summary>
        /// Deletes the selected connection; it does nothing when the ID is 0 or the row is already
        /// gone. PolaczenieID is not cleared. Raising Polaczenia makes the bound list re-read the
        /// table.
        /// </summary>
        public void UsunPolaczenie()
        {
            if (PolaczenieID != 0)
            {
                using (FakturaDBContext context = new FakturaDBContext())
                {
                    PolaczenieSklepu polaczenie = context.PolaczeniaSklepow.Where(x => x.PolaczenieSklepuID == PolaczenieID).FirstOrDefault();
                    if (polaczenie != null)
                    {
                        context.PolaczeniaSklepow.Remove(polaczenie);
                        context.SaveChanges();
                    }
                }

                RaisePropertyChanged(nameof(Polaczenia));
            }
        }

        /// <summary>
        /// Opens the selected connection in the "windowedService" document manager. Polaczenia is
        /// raised whether or not a connection was selected.
        /// </summary>
        public void EditPolaczenie()
        {
            if (PolaczenieID != 0)
            {
                this.GetService<IDocumentManagerService>("windowedService").ShowExistingEntityDocument<PolaczenieSklepu, int>(this, PolaczenieID);
            }

            RaisePropertyChanged(nameof(Polaczenia));
        }

        /// <summary>
        /// Called by the POCO subclass whenever PolaczenieID changes, by the On…Changed naming
        /// convention.
        /// </summary>
        protected void OnPolaczenieIDChanged()
        {
            RefreshProviderInfo();
        }

        /// <summary>
        /// Takes the provider name and availability text from the adapter, or "Brak" and a prompt
        /// when no connection is selected. Both properties are raised by name because they are not
        /// virtual.
        /// </summary>
        private void RefreshProviderInfo()
        {
            IStoreIntegrationAdapter adapter = GetAdapter();
            SelectedProviderName = adapter?.ProviderName ?? "Brak";
            ProviderInfoText = adapter == null
                ? "Wybierz połączenie sklepu."
                : adapter.AvailabilityMessage;

            RaisePropertyChanged("SelectedProviderName");
            RaisePropertyChanged("ProviderInfoText");
        }

        /// <summary>
        /// Selects the first connection whose provider name equals
        /// GlobalVar.PreferredStoreProvider, ignoring case. It does nothing when the preference is
        /// blank or nothing matches. Each candidate gets its ZrodloDanych loaded before
        /// StoreIntegrationAdapterFactory.GetProviderName receives it.
        /// </summary>
        private void ApplyPreferredProviderSelection()
        {
            string preferredProvider = GlobalVar.PreferredStoreProvider;
            if (string.IsNullOrWhiteSpace(preferredProvider))
            {
                return;
            }

            PolaczenieSklepu preferredConnection = Polaczenia.FirstOrDefault(x =>
            {
                using (FakturaDBContext context = new FakturaDBContext())
                {
                    x.ZrodloDanych = context.ZrodlaDanych.FirstOrDefault(y => y.ZrodloDanychID == x.ZrodloDanychID);
                }

                return string.Equals(
                    StoreIntegrationAdapterFactory.GetProviderName(x),
                    preferredProvider,
                    StringComparison.OrdinalIgnoreCase);
            });

            if (preferredConnection != null)
            {
                PolaczenieID = preferredConnection.PolaczenieSklepuID;
                // Raised explicitly so the connection selector shows the chosen entry.
                RaisePropertyChanged("PolaczenieID");
            }
        }

        /// <summary>
        /// Returns a fresh copy of the selected connection with ZrodloDanych filled in, detached
        /// once the context closes. Returns null when the ID is 0 or no such row exists.
        /// </summary>
        private PolaczenieSklepu GetSelectedConnection()
        {
            if (PolaczenieID == 0)
            {
                return null;
            }

            using (FakturaDBContext context = new FakturaDBContext())
            {
                PolaczenieSklepu polaczenie = context.PolaczeniaSklepow.FirstOrDefault(x => x.PolaczenieSklepuID == PolaczenieID);
                if (polaczenie != null)
                {
                    polaczenie.ZrodloDanych = context.ZrodlaDanych.FirstOrDefault(x => x.ZrodloDanychID == polaczenie.ZrodloDanychID);
                }

                return polaczenie;
            }
        }

        private IStoreIntegrationAdapter GetAdapter()
        {
            PolaczenieSklepu polaczenie = GetSelectedConnection();
            return polaczenie != null ? StoreIntegrationAdapterFactory.Create(polaczenie) : null;
        }

        /// <summary>
        /// Returns a usable adapter, or null after a message in two cases. With no connection
        /// selected, the user is told to choose one. When the adapter is not implemented, its
        /// AvailabilityMessage is shown.
        /// </summary>
        private IStoreIntegrationAdapter GetAdapterOrShowMessage()
        {
            IStoreIntegrationAdapter adapter = GetAdapter();
            if (adapter == null)
            {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.Sklepy_WybierzPolaczenieSklepu, Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Information);
                return null;
            }

            if (!adapter.IsImplemented)
            {
                MessageBoxService.ShowMessage(adapter.AvailabilityMessage, Desktop2.Properties.Resources.Sklepy, MessageButton.OK, MessageIcon.Information);
                return null;
            }

            return adapter;
        }

        /// <summary>
        /// An IFormatProvider that answers only requests for DateTimeFormatInfo, taken from a new
        /// CultureInfo for the stored culture name on each call. Every other format type gets null,
        /// so formatting falls back to its defaults. An unknown culture name throws
        /// CultureNotFoundException in GetFormat, not in the constructor.
        /// </summary>
        public class CustomProvider : IFormatProvider
        {
            private string cultureName;

            public CustomProvider(string cultureName)
            {
                this.cultureName = cultureName;
            }

            public object GetFormat(Type formatType)
            {
                if (formatType == typeof(DateTimeFormatInfo))
                {
                    return new System.Globalization.CultureInfo(cultureName).GetFormat(formatType);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
