/*
 * Builds default options for a new document from application settings and the database, and
 * applies such options to a document's type, currency, language and number. It also creates one
 * combined payment reminder for several selected invoices of one counterparty.
 * CreateSelectionFromDefaults and ApplySelectionToDokument are static helpers, and each opens its
 * own FakturaDBContext. GenerateWezwanieZbiorcze reads SelectedEntities and passes a single
 * selected document to GenerateWezwanie. For several documents it checks that they share a
 * counterparty, fills the reminder from the first one, saves it through a new unit of work and
 * then opens it. The three short methods at the end only choose the reminder kind.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Linq;
using DevExpress.Mvvm;
using Desktop2.Common.DataModel;
using Desktop2.Common.Utils;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

#endregion

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// The category's type ID from settings is tried first, and 0 means none is set. If that
        /// finds nothing, a built-in type for the category is used. Example: DokumentyZakupowe with
        /// TypDokumentuZakup = 0 skips the first lookup and falls back to FVZakup.
        /// </summary>
        private static NewDokumentSelectionOptions CreateSelectionFromDefaults(KategorieDokumentowEnum kategoria)
        {
            using (var db = new FakturaDBContext())
            {
                TypDokumentu? dt = null;
                // A nonzero setting whose ID is not in the table also leaves dt null, so the
                // built-in defaults below are used.
                if (kategoria == KategorieDokumentowEnum.DokumentyZakupowe && Properties.Settings.Default.TypDokumentuZakup != 0)
                    dt = db.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Properties.Settings.Default.TypDokumentuZakup);
                else if (kategoria == KategorieDokumentowEnum.DokumentyZamowienia && Properties.Settings.Default.TypDokumentuZamowienie != 0)
                    dt = db.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Properties.Settings.Default.TypDokumentuZamowienie);
                else if (kategoria == KategorieDokumentowEnum.DokumentySprzedazowe && Properties.Settings.Default.TypDokumentuSprzedaz != 0)
                    dt = db.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Properties.Settings.Default.TypDokumentuSprzedaz);

                if (dt == null)
                {
                    // Any category other than purchase or order falls back to the sales invoice
                    // type.
                    if (kategoria == KategorieDokumentowEnum.DokumentyZakupowe)
                        dt = db.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup);
                    else if (kategoria == KategorieDokumentowEnum.DokumentyZamowienia)
                        dt = db.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.Fwewnetrzna);
                    else
                        dt = db.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                }

                // If no type matches at all, callers get null instead of options.
                if (dt == null) return null;

                // A nonzero setting wins, otherwise the lowest ID in the table is used. If the
                // table is empty, FirstOrDefault gives 0.
                var walutaId = Properties.Settings.Default.WalutaDokument != 0 ? Properties.Settings.Default.WalutaDokument : db.Waluty.OrderBy(x => x.WalutaID).Select(x => x.WalutaID).FirstOrDefault();
                var wersjaId = Properties.Settings.Default.WersjaJezykowaDokument != 0 ? Properties.Settings.Default.WersjaJezykowaDokument : db.WersjeJezykowe.OrderBy(x => x.WersjaJezykowaID).Select(x => x.WersjaJezykowaID).FirstOrDefault();
                // Only the first taxpayer row is read, and if there is no row the taxpayer counts
                // as not exempt.
                var isPodatnikZwolniony = db.Podatnicy.FirstOrDefault()?.PodatnikZwolniony ?? false;

                // The stored sale-mode number is used only if it is defined in SposobSprzedazy,
                // otherwise brutto. The simplified-invoice flag is always off for orders. An
                // exempt taxpayer gets a VAT-exemption description.
                return new NewDokumentSelectionOptions
                {
                    KategoriaDokumentu = kategoria,
                    TypDokumentuID = dt.TypDokumentuID,
                    TypDokumentuEnum = dt.TypyDokumentowEnum,
                    SposobSprzedazy = Enum.IsDefined(typeof(SposobSprzedazy), Properties.Settings.Default.SposobSprzedazyDokument) ? (SposobSprzedazy)Properties.Settings.Default.SposobSprzedazyDokument : SposobSprzedazy.brutto,
                    WalutaID = walutaId,
                    WersjaJezykowaID = wersjaId,
                    SplitPayment = Properties.Settings.Default.SplitPaymentDokument,
                    IsSzybkieWystawianie = Properties.Settings.Default.SzybkieWystawianieDokument,
                    IsPodatnikZwolniony = isPodatnikZwolniony,
                    IsFakturaUproszczona = kategoria != KategorieDokumentowEnum.DokumentyZamowienia && Properties.Settings.Default.FakturaUproszczona,
                    IsSkipDialogEnabled = Properties.Settings.Default.SkipNewDokumentPicker,
                    NazwaDokumentu = dt.Name,
                    Opis = isPodatnikZwolniony ? "Faktura podatnika zwolnionego z VAT" : string.Empty
                };
            }
        }

        /// <summary>
        /// Copies the options onto the document, then corrects its language and number from the
        /// chosen type. If either argument is null, nothing changes.
        /// </summary>
        private static void ApplySelectionToDokument(Dokument dokument, NewDokumentSelectionOptions selection)
        {
            if (dokument == null || selection == null)
                return;

            var sw = Stopwatch.StartNew();
            App.LogStartup("PERF: ApplySelectionToDokument ENTER.");

            // The type before the change is kept so the code can decide below whether the current
            // number may stay.
            var typPrzed = dokument.TypDokumentuID;
            dokument.TypDokumentuID = selection.TypDokumentuID;
            dokument.SposobSprzedazy = selection.SposobSprzedazy;
            dokument.WalutaID = selection.WalutaID;
            dokument.WersjaJezykowaID = selection.WersjaJezykowaID;
            dokument.SplitPayment = selection.SplitPayment;
            dokument.FakturaUproszczona = selection.IsFakturaUproszczona;
            dokument.Opis = selection.Opis;

            try
            {
                using (var db = new FakturaData.FakturaDBContext())
                {
                    var selectedTyp = db.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == selection.TypDokumentuID);
                    // Supplier and customer orders switch to the language row named "wersja
                    // angielska" when it exists. This overrides the language copied from the
                    // options above.
                    if (selectedTyp != null &&
                        (selectedTyp.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieDlaDostawcy ||
                         selectedTyp.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta))
                    {
                        var angielskaWersja = db.WersjeJezykowe.FirstOrDefault(x => x.Name == "wersja angielska");
                        if (angielskaWersja != null)
                            dokument.WersjaJezykowaID = angielskaWersja.WersjaJezykowaID;
                    }

                    // The number is kept only if the document already has a positive number and
                    // number text and its type did not change. Example: a document numbered 7 with
                    // type 3 keeps 7 when 3 is chosen again, but gets a new number if type 4 is
                    // chosen.
                    var czyNumerIstniejacy =
                        dokument.NumerAsInt > 0 &&
                        !string.IsNullOrEmpty(dokument.NumerDokumentu) &&
                        typPrzed == selection.TypDokumentuID;

                    // Non-purchase types get a number from CalculateDokumentNumber, which returns
                    // year, month and sequence through its ref arguments. Purchase types, and a
                    // type ID not found in the table, release the document's number reservation
                    // instead.
                    if (selectedTyp != null && !FakturaData.DokumentTypy.CzyDokumentZakupu(selectedTyp.TypyDokumentowEnum))
                    {
                        if (!czyNumerIstniejacy)
                        {
                            int aktualnyRok = 0;
                            int aktualnyMiesiac = 0;
                            int numer = 0;
                            dokument.NumerDokumentu = Calculations.CalculateDokumentNumber(dokument.DataWystawienia, selectedTyp.TypDokumentuID, selectedTyp.TypyDokumentowEnum, ref aktualnyRok, ref aktualnyMiesiac, ref numer, dokument);
                            dokument.NumerAsInt = numer;
                            dokument.NumerMiesiaca = aktualnyMiesiac;
                            dokument.NumerRoku = aktualnyRok;
                        }
                    }
                    else
                    {
                        NumeracjaRezerwacje.Zwolnij(dokument);
                    }
                }
            }
            catch { }
            // This exit log also runs when the database step threw, because the empty catch above
            // absorbs the exception.
            App.LogStartup($"PERF: ApplySelectionToDokument EXIT - RAZEM {sw.ElapsedMilliseconds} ms.");
        }

        /// <summary>
        /// Zbiorcze wezwanie (przypomnienie / wezwanie / wezwanie ostateczne) dla
        /// zaznaczonych faktur jednego kontrahenta. Sumuje kwoty pozostale do zaplaty,
        /// a date, termin, kontrahenta i podpis bierze z pierwszej zaznaczonej faktury.
        /// </summary>
        public void GenerateWezwanieZbiorcze(TypWezwaniaEnum typ)
        {
            // Takes a list copy of the selection. A null or empty selection does nothing.
            var zaznaczone = SelectedEntities?.ToList();
            if (zaznaczone == null || zaznaczone.Count == 0)
                return;

            // A single selected document goes to the one-invoice reminder path.
            if (zaznaczone.Count == 1)
            {
                GenerateWezwanie(typ);
                return;
            }

            // Konsolidowany dluznik wymaga spojnego kontrahenta.
            if (zaznaczone.Select(d => d.KotrahentID ?? 0).Distinct().Count() > 1)
            {
                // Reached when the counterparty IDs differ. A missing ID counts as 0, so mixing
                // invoices with and without a counterparty also stops here.
                MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_WezwanieZbiorczeRozniKontrahenci,
                    Properties.Resources.DokumentCollection_WezwanieZbiorczeTytul, MessageButton.OK, MessageIcon.Warning);
                return;
            }

            // The first selected invoice supplies the dates, linked document, counterparty,
            // taxpayer and signature. The other invoices add only their amounts and numbers.
            var pierwsza = zaznaczone[0];
            var unitOfWork = CreateUnitOfWork();

            var wezwanie = unitOfWork.WezwaniaDoZaplaty.Create(true);
            wezwanie.DataDokumentu = pierwsza.DataWystawienia;
            wezwanie.DataWezwania = DateTime.Now;
            // The due date is the issue date plus the payment-term days when the term has more
            // than 0 days, otherwise now. Example: issued on the 10th with 14 days gives the 24th.
            wezwanie.DataPlatnosci = pierwsza.TerminZaplaty != null && pierwsza.TerminZaplaty.IloscDni > 0
                ? pierwsza.DataWystawienia.AddDays(pierwsza.TerminZaplaty.IloscDni)
                : DateTime.Now;
            wezwanie.DokumentID = pierwsza.DokumentID;
            wezwanie.KotrahentID = pierwsza.KotrahentID ?? 0;
            // Adds up the remaining amounts of all selected invoices, not only the first.
            wezwanie.Kwota = zaznaczone.Sum(d => d.Pozostalo);
            wezwanie.PodatnikID = pierwsza.PodatnikID ?? 0;
            wezwanie.Podpis = pierwsza.WystawcaDokumentu;
            // The reply deadline is set to a fixed 5.
            wezwanie.Termin = 5;

            // If the requested reminder kind has no row, an error is shown and the reminder is
            // never added or saved.
            var typWezwania = unitOfWork.TypyWezwania.Where(x => x.TypWezwaniaEnum == typ).FirstOrDefault();
            if (typWezwania == null)
            {
                MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_BrakTypuWezwaniaWBazie,
                    Properties.Resources.DokumentCollection_WezwanieZbiorczeTytul, MessageButton.OK, MessageIcon.Error);
                return;
            }
            wezwanie.TypWezwaniaID = typWezwania.TypWezwaniaID;

            // Wszystkie numery zaznaczonych faktur.
            wezwanie.NumeryFaktur = string.Join(", ", zaznaczone
                .Select(d => (d.NumerDokumentu ?? "").Trim())
                .Where(n => n.Length > 0));

            // Added only after every field is set. If saving fails, the error text is shown and no
            // reminder view is opened.
            unitOfWork.WezwaniaDoZaplaty.Add(wezwanie);
            try
            {
                unitOfWork.SaveChanges();
            }
            catch (Exception e)
            {
                MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_WezwanieBladUtworzenia, e.Message),
                    Properties.Resources.DokumentCollection_WezwanieZbiorczeTytul, MessageButton.OK, MessageIcon.Error);
                return;
            }
            // Opens the newly saved reminder by its ID.
            GetDocumentManagerService().ShowExistingEntityDocument<WezwanieDoZaplaty, int>(this, wezwanie.WezwanieDoZaplatyId);
        }

        /// <summary>Zbiorcze przypomnienie dla konsolidowanego dluznika.</summary>
        public void PrzypomnienieZbiorcze() => GenerateWezwanieZbiorcze(TypWezwaniaEnum.Przypomnienie);

        /// <summary>Zbiorcze wezwanie dla konsolidowanego dluznika.</summary>
        public void WezwanieZbiorcze() => GenerateWezwanieZbiorcze(TypWezwaniaEnum.Wezwanie);

        /// <summary>Zbiorcze wezwanie ostateczne dla konsolidowanego dluznika.</summary>
        public void WezwanieOstateczneZbiorcze() => GenerateWezwanieZbiorcze(TypWezwaniaEnum.WezwanieOstateczne);

    }
}
