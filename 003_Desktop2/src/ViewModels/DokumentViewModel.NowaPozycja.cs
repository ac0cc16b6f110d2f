/*
 * Runs the dialog for adding or editing a document position and writes its result back onto the
 * document, and also handles several document-header events. NowaPozycja creates a fresh
 * NowaPozycjaViewModel and fills it from the document. In edit mode it also copies in the selected
 * position, and it copies in any product passed to it. It then shows the dialog with three buttons
 * and, on confirmation, either updates SelectedPozycja or creates a new position. The dialog's
 * product is reused only when its identifying fields are unchanged; otherwise a new Towar is
 * created and filled from the dialog. NormalizujTag, SyncTowarCechyRelacja and
 * PersistOstatniMagazynPozycji are helpers for that save step. The remaining methods react to
 * changes of buyer, payment form and currency, fill the paid amount, and open a new cash document.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Views.Common;
using FakturaData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Desktop2.ViewModels
{
    public partial class DokumentViewModel : SingleObjectViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Synchronizuje kolekcję <see cref="Towar.CechyTowarowRelacja"/> z wartościami cech
        /// wybranymi w dialogu pozycji (<c>NowaPozycjaViewModel.CechyPozycji</c>).
        /// </summary>
        private void SyncTowarCechyRelacja(FakturaData.Towar towar)
        {
            // Does nothing when there is no product or no dialog view model, so it must run while
            // NowaPozycjaViewModel still holds the dialog that was just confirmed.
            if (towar == null || NowaPozycjaViewModel == null) return;
            // The relation is rebuilt from scratch, so a feature that is cleared in the dialog
            // disappears from the product. Only the feature records are linked; the selected text
            // values themselves are not stored by this method.
            towar.CechyTowarowRelacja.Clear();
            foreach (var cechaItem in NowaPozycjaViewModel.CechyPozycji
                .Where(x => !string.IsNullOrWhiteSpace(x.SelectedValue)))
            {
                // Each item with a non-blank SelectedValue triggers one lookup by CechaTowaruID.
                // An ID with no matching record in the unit of work is skipped without any error.
                var cecha = UnitOfWork.CechyTowarow
                    .FirstOrDefault(x => x.CechaTowaruID == cechaItem.CechaTowaruID);
                if (cecha != null) towar.CechyTowarowRelacja.Add(cecha);
            }
        }

        private static void PersistOstatniMagazynPozycji(int? magazynID)
        {
            // A null warehouse is stored as 0, because the setting holds a plain int. For example,
            // null gives 0 and 5 gives 5.
            Properties.Settings.Default.MagazynPozycja = magazynID ?? 0;
            // Saves the settings immediately, so the last warehouse chosen for a position is kept
            // even if the application later closes without any other settings save.
            Properties.Settings.Default.Save();
        }

        // A blank tag and the "<brak>" placeholder shown in the dialog both mean no tag.
        private static string NormalizujTag(string tag)
        {
            // Examples: null, "" and "   " all give null, "<brak>" gives null, and "X" stays "X".
            // Both sides of each tag comparison go through this method, so a product with no tag
            // compares equal to the dialog showing "<brak>".
            return string.IsNullOrWhiteSpace(tag) || tag == "<brak>" ? null : tag;
        }

        private static object BuildDialogButtonCaption(string caption, int mnemonicIndex, string iconPackUri = null, bool pogrubiony = false)
        {
            // Delegates entirely to AkceleratorHelper. mnemonicIndex selects the character of
            // caption used as the keyboard accelerator, for example 0 for the first letter and 1
            // for the second.
            return AkceleratorHelper.ZbudujCaption(caption, mnemonicIndex, iconPackUri, pogrubiony);
        }

        public string MaskaCenyKolumny
        {
            // Computed on every read from the current document type, so it follows a type change
            // only when a property-changed notification makes the binding read it again.
            get { return FormatLiczb.MaskaCenyGridu(CzyDokumentZakupowy()); }
        }

        /// <summary>
        /// Czy bieżący dokument jest dokumentem zakupu.
        /// Steruje maską kolumn cen w gridzie pozycji i dialogu pozycji.
        /// </summary>
        private bool CzyDokumentZakupowy()
        {
            try
            {
                // Null-conditional access makes a missing Entity or TypDokumentu produce a null
                // type, which is answered as false, not purchase.
                var typ = Entity?.TypDokumentu?.TypyDokumentowEnum;
                return typ.HasValue && DokumentTypy.CzyDokumentZakupu(typ.Value);
            }
            catch
            {
                // Any exception raised while reading the type or classifying it is also answered
                // as false, so the price mask and the dialog then fall back to the sales
                // behaviour.
                return false;
            }
        }

        private void NowaPozycja(bool isEdit, Towar towar, bool prefillCurrentSelection = true)
        {
            // Every call builds a new dialog view model and replaces the previous one in
            // NowaPozycjaViewModel, so no state from an earlier dialog carries over except what
            // the code below copies in.
            NowaPozycjaViewModel = NowaPozycjaViewModel.Create(UnitOfWorkFactory);

            NowaPozycjaViewModel.PriceLevel = ResolveTowarPriceLevel();
            NowaPozycjaViewModel.IsEditMode = isEdit;
            NowaPozycjaViewModel.CzyPodatnikZwolniony = CzyPodatnikZwolniony;
            NowaPozycjaViewModel.CzyZakup = CzyDokumentZakupowy();
            // A document with no type is treated as not exempt from VAT.
            NowaPozycjaViewModel.CzyDokumentBezVat = Entity != null
                && Entity.TypDokumentu != null
                && CzyDokumentBezVat(Entity.TypDokumentu.TypyDokumentowEnum);
            // The dialog gets the culture of the document's currency for formatting amounts, or
            // null when the document has no currency.
            NowaPozycjaViewModel.KulturaWalutyDokumentu = Entity != null && Entity.Waluta != null
                ? Entity.Waluta.CultureInfo
                : null;

            // A new position starts with the default exemption VAT rate;
            // the edit branch below overrides StawkaVATID with the row's own value.
            if (!isEdit)
                NowaPozycjaViewModel.ApplyDomyslnaStawkaZwolnienia();

            // The sales mode of a recurring-invoice template takes precedence over the document's
            // own mode. This mode decides both the price caption and which price, net or gross,
            // goes into Cena.
            var sposobSprzedazy = Entity.SposobSprzedazy;
            if (Entity.FakturaCykliczna != null)
                sposobSprzedazy = Entity.FakturaCykliczna.SposobSprzedazy;
            NowaPozycjaViewModel.SposobSprzedazy = sposobSprzedazy;
            NowaPozycjaViewModel.SposobRozliczeniaID = Entity.SposobRozliczeniaID;

            if (sposobSprzedazy == SposobSprzedazy.netto)
                NowaPozycjaViewModel.CenaTekst = Properties.Resources.DokumentExt_CenaNetto;
            else
                NowaPozycjaViewModel.CenaTekst = Properties.Resources.DokumentExt_CenaBrutto;
            // The edit prefill reads SelectedPozycja.Towar's fields only when the position still
            // has a product.
            if (prefillCurrentSelection && isEdit && SelectedPozycja != null)
            {
                // Edit prefill copies prices, quantity, unit, VAT, discount, values and warehouse
                // from the selected row. These are the row's own stored values, not the product's
                // current values.
                NowaPozycjaViewModel.CenaNetto = SelectedPozycja.CenaNetto;
                NowaPozycjaViewModel.CenaBrutto = SelectedPozycja.CenaBrutto;
                NowaPozycjaViewModel.Cena = sposobSprzedazy == SposobSprzedazy.netto ? SelectedPozycja.CenaNetto : SelectedPozycja.CenaBrutto;
                NowaPozycjaViewModel.Ilosc = SelectedPozycja.Ilosc;
                NowaPozycjaViewModel.JednostkaMiaryID = SelectedPozycja.JednostkaMiaryID;
                NowaPozycjaViewModel.KwotaVAT = SelectedPozycja.KwotaVAT;
                // The dialog shows the row's saved NazwaPozycji, which can differ from the linked
                // product's Name because product names are stored without markers on save.
                NowaPozycjaViewModel.NazwaTowaru = SelectedPozycja.NazwaPozycji;
                if (SelectedPozycja.Towar != null)
                {
                    NowaPozycjaViewModel.PKWiUTowaru = SelectedPozycja.Towar.PKWiU;
                    NowaPozycjaViewModel.GrupaTowarowID = SelectedPozycja.Towar.GrupaTowarowID;
                    // A product with a blank tag shows "<brak>" in the dialog; NormalizujTag maps
                    // that text back to no tag when it is compared to or written into WszystkieTag.
                    NowaPozycjaViewModel.GrupaGtu = string.IsNullOrWhiteSpace(SelectedPozycja.Towar.WszystkieTag) ? "<brak>" : SelectedPozycja.Towar.WszystkieTag;
                }
                // Auto-sugestia procedury na podstawie nazwy pozycji.
                NowaPozycjaViewModel.ProceduraPozycji = NowaPozycjaViewModel.ResolveProcedura(SelectedPozycja.NazwaPozycji);
                if (SelectedPozycja.Towar != null)
                {
                    NowaPozycjaViewModel.CechyTowaru = SelectedPozycja.Towar.CechyTowaru;
                    NowaPozycjaViewModel.CN = SelectedPozycja.Towar.CN;
                    NowaPozycjaViewModel.CenaZakupu = SelectedPozycja.Towar.CenaZakupu;
                    NowaPozycjaViewModel.OdliczVATProcent = SelectedPozycja.Towar.OdliczVATProcent;
                    NowaPozycjaViewModel.SprawdzajPisownie = SelectedPozycja.Towar.SprawdzajPisownie;
                    NowaPozycjaViewModel.KsiegowacJakoSrodekTrwaly = SelectedPozycja.Towar.KsiegowacJakoSrodekTrwaly;
                    NowaPozycjaViewModel.TypTowaruEnum = SelectedPozycja.Towar.TypTowaruEnum;
                }
                NowaPozycjaViewModel.Rabat = SelectedPozycja.Rabat;
                NowaPozycjaViewModel.StawkaVATID = SelectedPozycja.StawkaVATID;
                if (SelectedPozycja.Towar != null)
                    NowaPozycjaViewModel.SymbolTowaru = SelectedPozycja.Towar.Symbol;
                NowaPozycjaViewModel.WartoscNetto = SelectedPozycja.WartoscNetto;
                NowaPozycjaViewModel.WartoscBrutto = SelectedPozycja.WartoscBrutto;
                // WybranyTowar keeps the originally linked product, and the save step compares the
                // edited fields against it to decide whether a new product is needed.
                NowaPozycjaViewModel.WybranyTowar = SelectedPozycja.Towar;
                NowaPozycjaViewModel.MagazynID = SelectedPozycja.MagazynID;

                // Odtwórz zaznaczoną wartość każdej cechy zdefiniowanej na przypisanym towarze.
                NowaPozycjaViewModel.OdswiezCechyPozycji();
            }

            if (towar != null)
            {
                // Applies the document's price level to the dialog before any other field is
                // filled. Cena below reads CenaNetto or CenaBrutto only after this step has run.
                ApplyTowarPriceLevel(towar);
                // A product picked for the dialog always starts with quantity 1, even when edit
                // prefill above copied a different quantity.
                NowaPozycjaViewModel.Ilosc = Decimal.One;
                NowaPozycjaViewModel.NazwaTowaru = towar.Name;
                NowaPozycjaViewModel.PKWiUTowaru = towar.PKWiU;
                NowaPozycjaViewModel.GrupaTowarowID = towar.GrupaTowarowID;
                NowaPozycjaViewModel.GrupaGtu = string.IsNullOrWhiteSpace(towar.WszystkieTag) ? "<brak>" : towar.WszystkieTag;
                // Auto-sugestia procedury na podstawie nazwy towaru.
                NowaPozycjaViewModel.ProceduraPozycji = NowaPozycjaViewModel.ResolveProcedura(towar.Name);
                NowaPozycjaViewModel.CechyTowaru = towar.CechyTowaru;
                NowaPozycjaViewModel.CN = towar.CN;
                NowaPozycjaViewModel.CenaZakupu = towar.CenaZakupu;
                NowaPozycjaViewModel.OdliczVATProcent = towar.OdliczVATProcent;
                NowaPozycjaViewModel.SprawdzajPisownie = towar.SprawdzajPisownie;
                NowaPozycjaViewModel.KsiegowacJakoSrodekTrwaly = towar.KsiegowacJakoSrodekTrwaly;
                NowaPozycjaViewModel.TypTowaruEnum = towar.TypTowaruEnum;
                // A product without a VAT rate puts rate ID 0 into the dialog.
                NowaPozycjaViewModel.StawkaVATID = towar.StawkaVATID ?? 0;
                NowaPozycjaViewModel.SymbolTowaru = towar.Symbol;
                NowaPozycjaViewModel.WybranyTowar = towar;
                NowaPozycjaViewModel.OdswiezCechyPozycji();

                NowaPozycjaViewModel.Cena = sposobSprzedazy == SposobSprzedazy.netto ? NowaPozycjaViewModel.CenaNetto : NowaPozycjaViewModel.CenaBrutto;
                // Recalculates the values from the price and quantity set just above, so the
                // dialog opens with consistent net and gross totals.
                NowaPozycjaViewModel.PrzeliczWartosciCommand.Execute(null);
            }

            var caption = isEdit ? Properties.Resources.DokumentView_Zapisz : Properties.Resources.DokumentView_Dodaj;
            var title = isEdit ? Properties.Resources.DokumentView_EdycjaPozycjiFaktury : Properties.Resources.DokumentView_DodawanieNowejPozycjiDoFaktury;
            var vmPozycji = NowaPozycjaViewModel;
            // The Add/Save button is the default button and bolded. It cancels the dialog's
            // closing whenever CzyMoznaDodac is false, and the same check also disables the
            // button.
            var addButton = new UICommand()
            {
                Caption = BuildDialogButtonCaption(caption, 0, "pack://application:,,,/images/DodajPozycja.ico", true),
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x =>
                {
                    if (!vmPozycji.CzyMoznaDodac() && x != null)
                        x.Cancel = true;
                }, x => vmPozycji.CzyMoznaDodac())
            };

            // Cancel is the only button with an Id and IsCancel set, so the Escape key maps to it.
            var closeButton = new UICommand()
            {
                Id = MessageBoxResult.Cancel,
                Caption = BuildDialogButtonCaption(Properties.Resources.Anuluj, 0),
                IsCancel = true,
                IsDefault = false
            };

            var clearButton = new UICommand()
            {
                Caption = BuildDialogButtonCaption(Properties.Resources.DokumentView_Wyczysc, 1),
                IsCancel = false,
                IsDefault = false
            };


            // Buttons are passed in display order: cancel, clear, add. The returned UICommand is
            // compared by reference to decide what happens next.
            var result = DialogServicePozycja.ShowDialog(new List<UICommand>() {closeButton, clearButton, addButton}, title, NowaPozycjaViewModel);

            // The dialog's NieZamykaj choice is saved whatever button closed the dialog, including
            // Cancel.
            Properties.Settings.Default.NowaPozycjaNieZamykaj = NowaPozycjaViewModel.NieZamykaj;
            Properties.Settings.Default.Save();

            if (result == clearButton)
            {
                NowaPozycjaViewModel.ResetForm();
                // Clear reopens the dialog in the same mode with no product and without edit
                // prefill. As a result, an edit that is cleared keeps SelectedPozycja as its
                // target but starts from empty fields.
                NowaPozycja(isEdit, null, false);
            }
            else if (result == addButton || NowaPozycjaViewModel.SubmittedByScanner)
            {
                // Called before any field is read, so every value written back comes from the
                // dialog's prepared state.
                NowaPozycjaViewModel.PrzygotujDoZapisu();
                // The settlement method chosen in the dialog is written to the document header,
                // not to the position.
                Entity.SposobRozliczeniaID = NowaPozycjaViewModel.SposobRozliczeniaID;
                if (isEdit && SelectedPozycja != null)
                {
                    // Nowy rekord Towar powstaje tylko wtedy, gdy zmieniło się któreś z pól
                    // identyfikujących towar; w przeciwnym razie pozycja wskazuje wybrany towar.
                    bool towarZmodyfikowany = NowaPozycjaViewModel.WybranyTowar == null
                        || NowaPozycjaViewModel.WybranyTowar.Name != NowaPozycjaViewModel.NazwaBezZnacznikow(NowaPozycjaViewModel.NazwaTowaru)
                        || NowaPozycjaViewModel.WybranyTowar.Symbol != (NowaPozycjaViewModel.SymbolTowaru)
                        || NowaPozycjaViewModel.WybranyTowar.PKWiU != (NowaPozycjaViewModel.PKWiUTowaru)
                        || NormalizujTag(NowaPozycjaViewModel.WybranyTowar.WszystkieTag) != NormalizujTag(NowaPozycjaViewModel.GrupaGtu)
                        || NowaPozycjaViewModel.WybranyTowar.CN != (NowaPozycjaViewModel.CN)
                        || NowaPozycjaViewModel.WybranyTowar.CenaZakupu != (NowaPozycjaViewModel.CenaZakupu)
                        || NowaPozycjaViewModel.WybranyTowar.OdliczVATProcent != (NowaPozycjaViewModel.OdliczVATProcent)
                        || NowaPozycjaViewModel.WybranyTowar.SprawdzajPisownie != (NowaPozycjaViewModel.SprawdzajPisownie)
                        || NowaPozycjaViewModel.WybranyTowar.KsiegowacJakoSrodekTrwaly != (NowaPozycjaViewModel.KsiegowacJakoSrodekTrwaly)
                        || NowaPozycjaViewModel.WybranyTowar.TypTowaruEnum != (NowaPozycjaViewModel.TypTowaruEnum)
                        || NowaPozycjaViewModel.WybranyTowar.StawkaVATID != (NowaPozycjaViewModel.StawkaVATID)
                        || NowaPozycjaViewModel.WybranyTowar.JednostkaMiaryID != (NowaPozycjaViewModel.JednostkaMiaryID);

                    if (towarZmodyfikowany)
                    {
                        // A changed product does not overwrite the product shared by other
                        // positions. A new Towar is created, including default prices from the
                        // dialog, and is linked to this position only.
                        var nowyTowar = UnitOfWork.Towary.Create(true);
                        nowyTowar.Name = NowaPozycjaViewModel.NazwaBezZnacznikow(NowaPozycjaViewModel.NazwaTowaru);
                        nowyTowar.Symbol = NowaPozycjaViewModel.SymbolTowaru;
                        nowyTowar.PKWiU = NowaPozycjaViewModel.PKWiUTowaru;
                        nowyTowar.GrupaTowarowID = NowaPozycjaViewModel.GrupaTowarowID;
                        nowyTowar.WszystkieTag = NormalizujTag(NowaPozycjaViewModel.GrupaGtu);
                        nowyTowar.StawkaVATID = NowaPozycjaViewModel.StawkaVATID;
                        nowyTowar.JednostkaMiaryID = NowaPozycjaViewModel.JednostkaMiaryID;
                        nowyTowar.CechyTowaru = NowaPozycjaViewModel.CechyTowaru;
                        nowyTowar.CN = NowaPozycjaViewModel.CN;
                        nowyTowar.CenaZakupu = NowaPozycjaViewModel.CenaZakupu;
                        nowyTowar.OdliczVATProcent = NowaPozycjaViewModel.OdliczVATProcent;
                        nowyTowar.SprawdzajPisownie = NowaPozycjaViewModel.SprawdzajPisownie;
                        nowyTowar.KsiegowacJakoSrodekTrwaly = NowaPozycjaViewModel.KsiegowacJakoSrodekTrwaly;
                        nowyTowar.CenaNettoA = NowaPozycjaViewModel.CenaNetto;
                        nowyTowar.CenaBruttoA = NowaPozycjaViewModel.CenaBrutto;
                        nowyTowar.TypTowaruEnum = NowaPozycjaViewModel.TypTowaruEnum;
                        SyncTowarCechyRelacja(nowyTowar);

                        SelectedPozycja.Towar = nowyTowar;
                    }
                    else
                    {
                        // Unchanged: only the foreign key is set, and the position keeps pointing
                        // to the selected product.
                        SelectedPozycja.TowarID = NowaPozycjaViewModel.WybranyTowar.TowarID;
                    }

                    // Copies the dialog's product fields onto whichever Towar the position now
                    // holds, either the new one or the existing navigation object. This also
                    // updates fields that the change check ignores, such as GrupaTowarowID.
                    if (SelectedPozycja.Towar != null)
                    {
                        SelectedPozycja.Towar.Name = NowaPozycjaViewModel.NazwaBezZnacznikow(NowaPozycjaViewModel.NazwaTowaru);
                        SelectedPozycja.Towar.Symbol = NowaPozycjaViewModel.SymbolTowaru;
                        SelectedPozycja.Towar.PKWiU = NowaPozycjaViewModel.PKWiUTowaru;
                        SelectedPozycja.Towar.GrupaTowarowID = NowaPozycjaViewModel.GrupaTowarowID;
                        SelectedPozycja.Towar.WszystkieTag = NormalizujTag(NowaPozycjaViewModel.GrupaGtu);
                        SelectedPozycja.Towar.CechyTowaru = NowaPozycjaViewModel.CechyTowaru;
                        SelectedPozycja.Towar.CN = NowaPozycjaViewModel.CN;
                        SelectedPozycja.Towar.CenaZakupu = NowaPozycjaViewModel.CenaZakupu;
                        SelectedPozycja.Towar.OdliczVATProcent = NowaPozycjaViewModel.OdliczVATProcent;
                        SelectedPozycja.Towar.SprawdzajPisownie = NowaPozycjaViewModel.SprawdzajPisownie;
                        SelectedPozycja.Towar.KsiegowacJakoSrodekTrwaly = NowaPozycjaViewModel.KsiegowacJakoSrodekTrwaly;
                        SelectedPozycja.Towar.TypTowaruEnum = NowaPozycjaViewModel.TypTowaruEnum;
                        SyncTowarCechyRelacja(SelectedPozycja.Towar);
                    }

                    SelectedPozycja.CenaBrutto = NowaPozycjaViewModel.CenaBrutto;
                    SelectedPozycja.CenaNetto = NowaPozycjaViewModel.CenaNetto;
                    SelectedPozycja.Ilosc = NowaPozycjaViewModel.Ilosc;
                    SelectedPozycja.JednostkaMiaryID = NowaPozycjaViewModel.JednostkaMiaryID;
                    SelectedPozycja.KwotaVAT = NowaPozycjaViewModel.KwotaVAT;
                    SelectedPozycja.Rabat = NowaPozycjaViewModel.Rabat;
                    SelectedPozycja.StawkaVATID = NowaPozycjaViewModel.StawkaVATID;
                    SelectedPozycja.WartoscBrutto = NowaPozycjaViewModel.WartoscBrutto;
                    SelectedPozycja.WartoscNetto = NowaPozycjaViewModel.WartoscNetto;
                    SelectedPozycja.MagazynID = NowaPozycjaViewModel.MagazynID;

                    // NazwaPozycji keeps the dialog text as entered, while product names above are
                    // stored after NazwaBezZnacznikow.
                    SelectedPozycja.NazwaPozycji = NowaPozycjaViewModel.NazwaTowaru;
                    PersistOstatniMagazynPozycji(NowaPozycjaViewModel.MagazynID);
                    // Notifications go out before the grid refresh callback, and
                    // EnsureNavigationProperties runs before the preview is rebuilt, so each step
                    // sees the updated position.
                    this.RaisePropertiesChanged();
                    ZadanieOdswiezeniaGriduPozycji?.Invoke();
                    EnsureNavigationProperties();
                    RefreshEmbeddedPreview(false);
                }
                else
                {
                    // These values are read once and used both for the reuse check and for filling
                    // a new product, so both steps see the same name, symbol, PKWiU, rate and
                    // unit.
                    var nazwaTowaru = NowaPozycjaViewModel.NazwaBezZnacznikow(NowaPozycjaViewModel.NazwaTowaru);
                    var symbolTowaru = NowaPozycjaViewModel.SymbolTowaru;
                    var pkwiuTowaru = NowaPozycjaViewModel.PKWiUTowaru;
                    var stawkaVatID = NowaPozycjaViewModel.StawkaVATID;
                    var jednostkaMiaryID = NowaPozycjaViewModel.JednostkaMiaryID;
                    
                    var nowaPozycja = UnitOfWork.PozycjeDokumentu.Create(true);
                    // The selected product is reused only when it exists and all twelve compared
                    // fields match the dialog. For example, changing only the symbol creates a new
                    // Towar for this position.
                    if (NowaPozycjaViewModel.WybranyTowar != null
                        && NowaPozycjaViewModel.WybranyTowar.Name == nazwaTowaru
                        && NowaPozycjaViewModel.WybranyTowar.Symbol == symbolTowaru
                        && NowaPozycjaViewModel.WybranyTowar.PKWiU == pkwiuTowaru
                        && NormalizujTag(NowaPozycjaViewModel.WybranyTowar.WszystkieTag) == NormalizujTag(NowaPozycjaViewModel.GrupaGtu)
                        && NowaPozycjaViewModel.WybranyTowar.CN == NowaPozycjaViewModel.CN
                        && NowaPozycjaViewModel.WybranyTowar.CenaZakupu == NowaPozycjaViewModel.CenaZakupu
                        && NowaPozycjaViewModel.WybranyTowar.OdliczVATProcent == NowaPozycjaViewModel.OdliczVATProcent
                        && NowaPozycjaViewModel.WybranyTowar.SprawdzajPisownie == NowaPozycjaViewModel.SprawdzajPisownie
                        && NowaPozycjaViewModel.WybranyTowar.KsiegowacJakoSrodekTrwaly == NowaPozycjaViewModel.KsiegowacJakoSrodekTrwaly
                        && NowaPozycjaViewModel.WybranyTowar.TypTowaruEnum == NowaPozycjaViewModel.TypTowaruEnum
                        && NowaPozycjaViewModel.WybranyTowar.StawkaVATID == stawkaVatID
                        && NowaPozycjaViewModel.WybranyTowar.JednostkaMiaryID == jednostkaMiaryID)
                    {
                        nowaPozycja.TowarID = NowaPozycjaViewModel.WybranyTowar.TowarID;
                        nowaPozycja.Towar = NowaPozycjaViewModel.WybranyTowar;
                    }
                    else
                    {
                        // A new product also takes CenaNettoA and CenaBruttoA from the dialog's
                        // current prices.
                        var nowyTowar = UnitOfWork.Towary.Create(true);
                        nowyTowar.Name = nazwaTowaru;
                        nowyTowar.Symbol = symbolTowaru;
                        nowyTowar.PKWiU = pkwiuTowaru;
                        nowyTowar.GrupaTowarowID = NowaPozycjaViewModel.GrupaTowarowID;
                        nowyTowar.WszystkieTag = NormalizujTag(NowaPozycjaViewModel.GrupaGtu);
                        nowyTowar.StawkaVATID = stawkaVatID;
                        nowyTowar.JednostkaMiaryID = jednostkaMiaryID;
                        nowyTowar.CechyTowaru = NowaPozycjaViewModel.CechyTowaru;
                        nowyTowar.CN = NowaPozycjaViewModel.CN;
                        nowyTowar.CenaZakupu = NowaPozycjaViewModel.CenaZakupu;
                        nowyTowar.OdliczVATProcent = NowaPozycjaViewModel.OdliczVATProcent;
                        nowyTowar.SprawdzajPisownie = NowaPozycjaViewModel.SprawdzajPisownie;
                        nowyTowar.KsiegowacJakoSrodekTrwaly = NowaPozycjaViewModel.KsiegowacJakoSrodekTrwaly;
                        nowyTowar.CenaNettoA = NowaPozycjaViewModel.CenaNetto;
                        nowyTowar.CenaBruttoA = NowaPozycjaViewModel.CenaBrutto;
                        nowyTowar.TypTowaruEnum = NowaPozycjaViewModel.TypTowaruEnum;
                        // Snapshot wartości cech z dialogu jako źródło przy zapisie nowego towaru.
                        SyncTowarCechyRelacja(nowyTowar);
                        nowaPozycja.Towar = nowyTowar;
                    }
                    
                    nowaPozycja.CenaBrutto = NowaPozycjaViewModel.CenaBrutto;
                    nowaPozycja.CenaNetto = NowaPozycjaViewModel.CenaNetto;
                    nowaPozycja.Ilosc = NowaPozycjaViewModel.Ilosc;
                    nowaPozycja.JednostkaMiaryID = NowaPozycjaViewModel.JednostkaMiaryID;
                    nowaPozycja.KwotaVAT = NowaPozycjaViewModel.KwotaVAT;
                    nowaPozycja.Rabat = NowaPozycjaViewModel.Rabat;
                    nowaPozycja.StawkaVATID = NowaPozycjaViewModel.StawkaVATID;
                    nowaPozycja.WartoscBrutto = NowaPozycjaViewModel.WartoscBrutto;
                    nowaPozycja.WartoscNetto = NowaPozycjaViewModel.WartoscNetto;
                    nowaPozycja.MagazynID = NowaPozycjaViewModel.MagazynID;
                    //ta nazwa przetrwa usuniecie towaru
                    nowaPozycja.NazwaPozycji = NowaPozycjaViewModel.NazwaTowaru;
                    PersistOstatniMagazynPozycji(NowaPozycjaViewModel.MagazynID);

                    // The position is added both to the entity's collection and to Pozycje, so
                    // both collections hold the same object.
                    Entity.PozycjeDokumentu.Add(nowaPozycja);
                    Pozycje.Add(nowaPozycja);
                    var jednostkaZastepcza = UnitOfWork.JednostkiMiary.Create(true);
                    jednostkaZastepcza.Name = "";
                    UnitOfWork.JednostkiMiary.Add(jednostkaZastepcza);
                    UnitOfWork.JednostkiMiary.Remove(jednostkaZastepcza);
                    // Entity is raised separately before the general notification, so bindings on
                    // the whole document re-read it, and then the preview is rebuilt.
                    this.RaisePropertyChanged(x => x.Entity);
                    this.RaisePropertiesChanged();
                    EnsureNavigationProperties();
                    RefreshEmbeddedPreview(false);
                }
                // When the dialog's NieZamykaj flag is set, NowaPozycja() is called again after
                // each save, both after an edit and after an addition.
                if(NowaPozycjaViewModel.NieZamykaj)
                    NowaPozycja();
            }
        }

        public virtual void ChangeKotrahent()
        {
            // Skipped while the document is being loaded: the buyer field reports its first value
            // then, and the buyer data stored on the document stays as saved.
            if (Entity == null || _inicjalizacjaDokumentu)
                return;

            // A loaded navigation property is used only while it matches KotrahentID (the buyer field
            // sets only the ID). Otherwise a database lookup happens when the ID is positive.
            var znaleziony = Entity.Kotrahent?.KotrahentID == Entity.KotrahentID ? Entity.Kotrahent : null;
            if (znaleziony == null && Entity.KotrahentID > 0)
            {
                znaleziony = UnitOfWork.Kotrahenci.FirstOrDefault(x => x.KotrahentID == Entity.KotrahentID);
            }

            if (znaleziony != null)
            {
                Entity.Kotrahent = znaleziony;
                
                // Payment form and payment term are filled from the buyer only when the document
                // has none yet, so values already chosen are kept.
                if (Entity.FormaPlatnosciID == null)
                    Entity.FormaPlatnosciID = znaleziony.FormaPlatnosciID;

                // The discount is always replaced by the buyer's discount, and the print-discount
                // visibility is refreshed right after because it depends on that value.
                Entity.Rabat = znaleziony.Rabat;
                OdswiezWidocznoscDrukujRabat();
                
                if (Entity.TerminZaplatyID == null)
                    Entity.TerminZaplatyID = znaleziony.TerminZaplatyID;
                
                // Split payment is only switched on here. Choosing a buyer without MPP leaves an
                // existing true value unchanged.
                if (znaleziony.MPP)
                    Entity.SplitPayment = true;
                
                // The buyer's bank account is copied only for documents in the sales category.
                if (Entity.TypDokumentu != null && Entity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe)
                {
                    Entity.KontoBankowe = znaleziony.AccountNumber;
                }

                // Copies the buyer's contact data onto the document after the buyer is linked, so
                // the document keeps its own copy of the buyer's details.
                KopiujDaneNabywcyNaDokument(znaleziony);
                
                // Field sync and bank-account state are refreshed before notifications are raised,
                // so the bindings read the final values.
                SyncKotrahentFields();
                RefreshBankAccountState();
                this.RaisePropertiesChanged();
                this.RaisePropertyChanged(x => x.Entity);
                EnsureNavigationProperties();
                RefreshEmbeddedPreview(false);
            }
        }

        private void KopiujDaneNabywcyNaDokument(Kotrahent kotrahent)
        {
            if (Entity == null || kotrahent == null)
                return;

            // Overwrites every buyer field, including with null or empty values from the buyer
            // record. Nothing is merged with the previous buyer's data.
            Entity.NazwaNabywcy = kotrahent.Name;
            Entity.AdresNabywcy = kotrahent.Adress;
            Entity.NIPNabywcy = kotrahent.NIP;
            Entity.KodNabywcy = kotrahent.Code;
            Entity.MiejscowoscNabywcy = kotrahent.City;
            Entity.RegonNabywcy = kotrahent.Regon;
            Entity.TelefonNabywcy = kotrahent.Phone;
            Entity.FaksNabywcy = kotrahent.Faks;
            Entity.EmailNabywcy = kotrahent.Email;
            Entity.WWWNabywcy = kotrahent.WWW;
            Entity.SymbolNabywcy = kotrahent.Symbol;
        }

        /// <summary>
        /// Reaguje na zmianę formy płatności — odświeża stan konta bankowego
        /// przez <see cref="RefreshBankAccountState"/>.
        /// </summary>
        public virtual void ChangeFormaPlatnosci()
        {
            RefreshBankAccountState();
        }

        /// <summary>
        /// Reaguje na zmianę waluty — odświeża stan konta bankowego.
        /// </summary>
        public virtual void ChangeWaluta()
        {
            RefreshBankAccountState();
        }

        /// <summary>
        /// Ustawia kwotę wpłaty (Zaplacono) na sumę wartości brutto pozycji dokumentu.
        /// </summary>
        public virtual void CaloscZaplaty()
        {
            // Runs only when more than 0.1 is still outstanding, so a remainder of 0.05 leaves the
            // payment as it is.
            if (Entity.Pozostalo > 0.1M)
            {
                // The paid amount is the sum of the positions' gross values, while the remainder
                // below uses the document's WartoscBrutto. For example, a total of 123.45 with
                // positions summing to 123.45 gives Pozostalo 0.00.
                Entity.Zaplacono = Entity.PozycjeDokumentu.ToList().Sum(x => x.WartoscBrutto);
                // As the settle dialog does: the remainder and the payment date follow.
                Entity.Pozostalo = Math.Round(Entity.WartoscBrutto - Entity.Zaplacono, 2);
                // The payment date becomes the current local date and time.
                Entity.DataZaplaty = DateTime.Now;
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Wykonuje wpłatę do kasy bądź banku dla dokumentu sprzedaży
        /// </summary>
        public virtual void WykonajWplate()
        {
            // When lists open in windows, the named windowed service is tried first. If that
            // setting is off or no such service is registered, the default document manager is
            // used.
            var managerService = Properties.Settings.Default.OtwierajListyWOknie
                ? this.GetService<IDocumentManagerService>("windowedService")
                : null;
            if (managerService == null)
                managerService = this.GetService<IDocumentManagerService>();

            var dokumentViewModel = DokumentViewModel.NewDokumentKasowyCollectionViewModel.Create(managerService, null);
            // The new cash document is created with InitNewDokumentKasowy as its initializer and
            // an empty document title.
            managerService.ShowNewEntityDocument<DokumentKasowy>(dokumentViewModel, (x) => InitNewDokumentKasowy(x), "");
        }
    }
}
