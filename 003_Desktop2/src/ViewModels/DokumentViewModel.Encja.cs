/*
 * Drives the document editor through creating, loading, validating and saving one document.
 * Settings.Default links the two ends: SaveCore writes back the warehouse, currency, language,
 * payment method, document type and print flags last used, and CreateEntity reads them as defaults
 * for the next new document. OnParameterChanged loads an existing document's type, header, buyer
 * fields, positions and preview while the _inicjalizacjaDokumentu flag is set. SaveCore runs a
 * fixed chain: KSeF locks, a taxpayer check, WeryfikacjaDanych (which ends in WeryfikacjaNIP), the
 * settings write-back, buyer resolution, and numbering plus log, then the base save. After a
 * successful base save it runs the follow-up steps, and each stage's timing goes to
 * App.LogStartup.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Windows;
using Desktop2.Common.ViewModel;
using Desktop2.Common.Utils;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Views;
using Desktop2.ViewModels;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Desktop2.Helpers;
using Desktop2.Importing;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Klasa do wyświetlania i edycji faktury
    /// </summary>
    public partial class DokumentViewModel : SingleObjectViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Runs the base handler first, then rebuilds the preview styles only when an entity is
        /// present. Interlocked.Increment gives each call its own number, so the ENTER and EXIT log
        /// lines of repeated calls can be matched up.
        /// </summary>
        protected override void OnEntityChanged()
        {
            var swEC = Stopwatch.StartNew();
            int n = Interlocked.Increment(ref _perfLicznikEntityChanged);
            App.LogStartup($"PERF: OnEntityChanged #{n} ENTER.");
            base.OnEntityChanged();
            App.LogStartup($"PERF: OnEntityChanged #{n} - po base (RefreshLookUpCollections): {swEC.ElapsedMilliseconds} ms.");
            if (this.Entity != null)
            {
                RefreshPreviewStylesForEntity();
            }
            App.LogStartup($"PERF: OnEntityChanged #{n} EXIT - {swEC.ElapsedMilliseconds} ms.");
        }

        /// <summary>
        /// Does nothing unless the type is CommercialInvoice. It then sets the language of the
        /// given document, or of Entity when none is given, to the record named "wersja angielska".
        /// If that record does not exist, the language is left as it was. The ID and the navigation
        /// property are both set so they agree.
        /// </summary>
        private void ApplyCommercialInvoiceLanguage(TypyDokumentowEnum typEnum, Dokument targetEntity = null)
        {
            if (typEnum != TypyDokumentowEnum.CommercialInvoice)
            {
                return;
            }
            Dokument d = targetEntity ?? this.Entity;
            if (d == null)
            {
                return;
            }

            WersjaJezykowa angielska = UnitOfWork.WersjeJezykowe.FirstOrDefault(x => x.Name == "wersja angielska");
            if (angielska != null)
            {
                d.WersjaJezykowaID = angielska.WersjaJezykowaID;
                d.WersjaJezykowa = angielska;
            }
        }

        /// <summary>
        /// Tworzy widok dodawania nowego kuntrahenta będącego nabywcą towaru.
        /// </summary>
        private void AddKotrahent()
        {
            // Opens the new-buyer editor and starts a new record with a null parameter. The other
            // Add* methods follow the same pattern for their own lookup tables.
            NewKotrahentCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }

        /// <summary>
        /// Tworzy widok dodawania nowego terminu zapłaty.
        /// </summary>
        private void AddNewTerminZaplaty()
        {
            NewTerminZaplatyCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }

        /// <summary>
        /// Tworzy widok dodawania nowego magazynu.
        /// </summary>
        private void AddNewMagazyn()
        {
            NewMagazynCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }

        /// <summary>
        /// Tworzy widok dodawania nowej formy płatności.
        /// </summary>
        private void AddNewSposobPlatnosci()
        {
            NewFormaPlatnosciCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }

        /// <summary>
        /// Tworzy widok dodawania nowej waluty.
        /// </summary>
        private void AddNewWaluta()
        {
            NewWalutaCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }

        /// <summary>
        /// Wywoływana w przypadku kiedy widzimy nowy rekord w bazei przed wyswietleniem go w zakładce
        /// Służy do poprawnego zapisania nowego rekordu w bazie danych, poprzez wszytanie odpowiednich danych do obiektu z bazy
        /// </summary>
        /// <returns></returns>
        protected override Dokument CreateEntity()
        {
            Stopwatch swCE = Stopwatch.StartNew();
            App.LogStartup("PERF: CreateEntity ENTER.");
            // Passes the document held until now to NumeracjaRezerwacje.Zwolnij before it is
            // replaced. SaveCore passes the saved document to the same call after a successful
            // save.
            NumeracjaRezerwacje.Zwolnij(this.Entity);

            Dokument d = base.CreateEntity();
            App.LogStartup($"PERF: CreateEntity - po base.CreateEntity: {swCE.ElapsedMilliseconds} ms.");

            // The quick-mode flag is one-shot. It is read and then cleared, so only the next new
            // document is created in quick mode.
            bool trybSzybki = GlobalVar.CzyNowyDokumentTrybSzybki;
            GlobalVar.CzyNowyDokumentTrybSzybki = false;
            SetQuickMode(trybSzybki);

            d.DataWystawienia = DateTime.Now;
            d.DataZakonczenia = DateTime.Now; //data sprzedaży

            // A stored setting of 0 means nothing was saved yet, and the ID falls back to 1. For
            // example, WalutaDokument 3 gives WalutaID 3, while 0 gives 1. SaveCore stores these
            // IDs with GetValueOrDefault, so a null ID is saved as 0 and the next document falls
            // back to 1.
            if (Settings.Default.MagazynDokument != 0)
            {
                d.MagazynID = Settings.Default.MagazynDokument;
            }
            else
            {
                d.MagazynID = 1;
            }
            if (Settings.Default.WalutaDokument != 0)
            {
                d.WalutaID = Settings.Default.WalutaDokument;
            }
            else
            {
                d.WalutaID = 1;
            }
            if (Settings.Default.WersjaJezykowaDokument != 0)
            {
                d.WersjaJezykowaID = Settings.Default.WersjaJezykowaDokument;
            }
            else
            {
                d.WersjaJezykowaID = 1;
            }
            if (Settings.Default.SposobPlatnosciDokument != 0)
            {
                d.FormaPlatnosciID = Settings.Default.SposobPlatnosciDokument;
            }
            else
            {
                d.FormaPlatnosciID = 1;
            }

            // The document type depends on GlobalVar.KategoriaDok. The stored type for that
            // category is used if there is one; otherwise the first type in that category from the
            // database is used. That branch reads TypDokumentuID from the FirstOrDefault result,
            // so the category needs at least one type. A category outside these three leaves the
            // type as base.CreateEntity set it.
            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentySprzedazowe)
            {
                if (Settings.Default.TypDokumentuSprzedaz != 0)
                {
                    d.TypDokumentuID = Settings.Default.TypDokumentuSprzedaz;
                }
                else
                {
                    d.TypDokumentuID = UnitOfWork.TypyDokumentow.Where(x => x.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe).FirstOrDefault().TypDokumentuID;
                }
            }
            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZakupowe)
            {
                if (Settings.Default.TypDokumentuZakup != 0)
                {
                    d.TypDokumentuID = Settings.Default.TypDokumentuZakup;
                }
                else
                {
                    d.TypDokumentuID = UnitOfWork.TypyDokumentow.Where(x => x.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe).FirstOrDefault().TypDokumentuID;
                }
            }
            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZamowienia)
            {
                if (Settings.Default.TypDokumentuZamowienie != 0)
                {
                    d.TypDokumentuID = Settings.Default.TypDokumentuZamowienie;
                }
                else
                {
                    d.TypDokumentuID = UnitOfWork.TypyDokumentow.Where(x => x.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZamowienia).FirstOrDefault().TypDokumentuID;
                }
            }

            App.LogStartup($"PERF: CreateEntity - po zapytaniach TypyDokumentow (kategoria): {swCE.ElapsedMilliseconds} ms.");
            // Loads the type record for the chosen ID. When no record matches, the language step
            // is skipped and the header falls back to the generic "document no." text.
            TypDokumentu typDok = UnitOfWork.TypyDokumentow.Where(x => x.TypDokumentuID == d.TypDokumentuID).FirstOrDefault();

            if (typDok != null)
            {
                // d is passed explicitly because the new document is not yet Entity, and Entity
                // may still point to the previous document.
                ApplyCommercialInvoiceLanguage(typDok.TypyDokumentowEnum, d);
            }

            // The seller ID is always set to 1. The place of issue is copied from the first
            // taxpayer row, if one exists.
            d.PodatnikID = 1;
            Podatnik podatnik = UnitOfWork.Podatnicy.FirstOrDefault();
            if (podatnik != null)
            {
                d.MiejsceWystawienia = podatnik.MiejscowoscWystawiania;
            }

            App.LogStartup($"PERF: CreateEntity - przed ApplyDokumentTypeViewState (zawiera numeracje): {swCE.ElapsedMilliseconds} ms.");
            // Like the language step, this receives the new document explicitly, together with
            // true, rather than working on Entity.
            ApplyDokumentTypeViewState(typDok, true, d);
            App.LogStartup($"PERF: CreateEntity - po ApplyDokumentTypeViewState: {swCE.ElapsedMilliseconds} ms.");
            // The header is the type name plus a number suffix. The change is raised at once so
            // the view shows the new caption.
            DokumentNaglowek = typDok != null ? DokumentTypy.NazwaTypu(typDok.TypyDokumentowEnum) + Resources.DokumentExt_Nr : Resources.DokumentExt_DokumentNr;
            this.RaisePropertyChanged(x => x.DokumentNaglowek);

            {
                // These three flags restore the checkbox values that SaveCore stored on the last
                // save.
                d.TowarOtrzymano = Settings.Default.TowarOtrzymano;
                d.FakturaUproszczona = Settings.Default.FakturaUproszczona;
                d.DrukujKwoteRabatu = Settings.Default.DrukujRabat;
            }

            // Replaced with an empty collection so positions from a previously shown document are
            // not carried into the new one.
            Pozycje = new ObservableCollection<PozycjaDokumentu>();
            RefreshBankAccountState();
            App.LogStartup($"PERF: CreateEntity EXIT - RAZEM {swCE.ElapsedMilliseconds} ms.");
            return d;
        }

        protected override void OnParameterChanged(object parameter)
        {
            Stopwatch swPC = Stopwatch.StartNew();
            App.LogStartup("PERF: OnParameterChanged ENTER.");
            // The flag stays true for the whole load. The finally block clears it even on an
            // exception or on the early return when Entity is null.
            _inicjalizacjaDokumentu = true;
            try
            {
                base.OnParameterChanged(parameter);
                App.LogStartup($"PERF: OnParameterChanged - po base (zawiera CreateEntity): {swPC.ElapsedMilliseconds} ms.");

                if (Entity == null)
                {
                    return;
                }
                // Quick mode is switched off only for existing documents; a new document keeps the
                // mode chosen in CreateEntity.
                if (!IsNew())
                {
                    SetQuickMode(false);
                }
                // The navigation property can be null while the ID is set. Loading it here lets
                // the later steps, and WeryfikacjaDanych, read TypyDokumentowEnum.
                if (Entity.TypDokumentu == null && Entity.TypDokumentuID > 0)
                {
                    Entity.TypDokumentu = UnitOfWork.TypyDokumentow.Where(x => x.TypDokumentuID == Entity.TypDokumentuID).FirstOrDefault();
                }
                // Applied only to existing documents, because CreateEntity already calls it for a
                // new one.
                if (!IsNew())
                {
                    ApplyDokumentTypeViewState(Entity.TypDokumentu);
                }
                App.LogStartup($"PERF: OnParameterChanged - po ApplyDokumentTypeViewState(false): {swPC.ElapsedMilliseconds} ms.");
                RefreshDokumentNaglowek();
                SyncKotrahentFields();
                RefreshBankAccountState();
                SyncProceduryJpkFromEntity();
                HookSposobyRozliczeniaLoaded();
                this.RaisePropertyChanged(x => x.SposobyRozliczeniaDlaTypu);

                // The ID is copied into a local so the query captures a plain int rather than
                // Entity.
                int dokID = Entity.DokumentID;
                // Positions are queried from UnitOfWork.PozycjeDokumentu by document ID only when
                // the entity's own collection is non-empty. Otherwise an empty collection is used.
                Pozycje = Entity.PozycjeDokumentu.Count > 0
                    ? new ObservableCollection<PozycjaDokumentu>(UnitOfWork.PozycjeDokumentu.Where(x => x.DokumentID == dokID).ToList())
                    : new ObservableCollection<PozycjaDokumentu>();
                App.LogStartup($"PERF: OnParameterChanged - po pozycjach (DokumentID={dokID}, szt={Pozycje.Count}): {swPC.ElapsedMilliseconds} ms.");

                this.RaisePropertiesChanged();
                App.LogStartup($"PERF: OnParameterChanged - po RaisePropertiesChanged: {swPC.ElapsedMilliseconds} ms.");
                EnsureNavigationProperties();
                App.LogStartup($"PERF: OnParameterChanged - po EnsureNavigationProperties: {swPC.ElapsedMilliseconds} ms.");
                RefreshPreviewStylesForEntity();
                App.LogStartup($"PERF: OnParameterChanged - po RefreshPreviewStylesForEntity: {swPC.ElapsedMilliseconds} ms (dalej RefreshEmbeddedPreview - ma wlasne logi).");
                RefreshEmbeddedPreview();
            }
            finally
            {
                _inicjalizacjaDokumentu = false;
            }
            App.LogStartup($"PERF: OnParameterChanged EXIT - RAZEM {swPC.ElapsedMilliseconds} ms.");
            App.PerfSqlRaport("koniec OnParameterChanged");
        }

        /// <summary>
        /// Loads the type if it is missing, rebuilds the list of styles, and keeps the selected
        /// style if the new list still offers it.
        /// </summary>
        private void RefreshPreviewStylesForEntity()
        {
            Stopwatch sw = Stopwatch.StartNew();
            int n = Interlocked.Increment(ref _perfLicznikRefreshStyles);
            // Gdy TypDokumentu nie zostal zalaczony jako nawigacja (np. OnEntityChanged odpalone
            // przed OnParameterChanged), ladujemy go z UnitOfWork.
            if (this.Entity != null && this.Entity.TypDokumentu == null && this.Entity.TypDokumentuID > 0)
            {
                this.Entity.TypDokumentu = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == this.Entity.TypDokumentuID);
            }

            // The selected style is captured before the rebuild so it can be checked against the
            // new list.
            int currentStyle = PreviewStyleId;
            ObservableCollection<StylWydrukuMenuItem> kolekcja = BuildPreviewStyles();
            // An existing collection is cleared and refilled in place, so bindings keep the same
            // instance; a new collection is created only the first time.
            if (PreviewStyles == null)
            {
                PreviewStyles = kolekcja;
            }
            else
            {
                PreviewStyles.Clear();
                foreach (StylWydrukuMenuItem item in kolekcja)
                {
                    PreviewStyles.Add(item);
                }
            }
            this.RaisePropertyChanged(x => x.PreviewStyles);

            // When the old selection is missing, the style falls back to 1. For example, with
            // style 4 selected and a new list of 1 to 3, it becomes 1. It also falls back to 1
            // when the list is empty. The suppress flag keeps the change callback from reacting to
            // this reset.
            if (!PreviewStyles.Any(x => x.StyleId == currentStyle))
            {
                _suppressPreviewStyleChangedCallback = true;
                try
                {
                    PreviewStyleId = 1;
                    this.RaisePropertyChanged(x => x.PreviewStyleId);
                }
                finally
                {
                    _suppressPreviewStyleChangedCallback = false;
                }
            }
            App.LogStartup($"PERF: RefreshPreviewStylesForEntity #{n} EXIT - {sw.ElapsedMilliseconds} ms.");
        }


        /// <summary>
        /// GetRequiredService treats the message box service as mandatory. DocumentManagerService
        /// uses GetService and may return null.
        /// </summary>
        protected IMessageBoxService MessageBoxServiceDokument { get { return this.GetRequiredService<IMessageBoxService>(); } }

        protected IDocumentManagerService DocumentManagerService { get { return this.GetService<IDocumentManagerService>(); } }
        #region Weryfikacja danych

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, returning what
        /// WeryfikacjaBlad returns with the field to point at. So the user sees only one missing
        /// field at a time. typ is null when the type navigation is not loaded.
        /// </summary>
        protected override bool WeryfikacjaDanych()
        {
            TypyDokumentowEnum? typ = Entity.TypDokumentu?.TypyDokumentowEnum;

            if (Entity.TypDokumentuID <= 0)
            {
                return WeryfikacjaBlad("Proszę podać rodzaj wystawianego dokumentu", DokumentViewModel.PoleTypDokumentu);
            }
            if (string.IsNullOrWhiteSpace(Entity.NumerDokumentu))
            {
                return WeryfikacjaBlad("Brak wypełnionego pola: Numer dokumentu", DokumentViewModel.PoleNumerDokumentu);
            }
            if (!Entity.FormaPlatnosciID.HasValue || Entity.FormaPlatnosciID.Value == 0)
            {
                return WeryfikacjaBlad("Brak wypełnionego pola: Sposób zapłaty", DokumentViewModel.PoleSposobZaplaty);
            }
            // Seller checks are skipped for Fmarza. They use the entity's taxpayer or else the
            // first one in the database, and are skipped entirely when neither exists. These
            // failures pass null as the field.
            if (typ != TypyDokumentowEnum.Fmarza &&
                (Entity.Podatnik ?? UnitOfWork.Podatnicy.FirstOrDefault()) is { } p)
            {
                if (string.IsNullOrWhiteSpace(p.Name))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Nazwa sprzedawcy", null);
                }
                if (string.IsNullOrWhiteSpace(p.Adress))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Adres sprzedawcy", null);
                }
                if (string.IsNullOrWhiteSpace(p.Code))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Kod sprzedawcy", null);
                }
                if (string.IsNullOrWhiteSpace(p.City))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Miejscowość sprzedawcy", null);
                }
            }
            // Buyer checks are skipped for Paragon and for simplified invoices. Each value prefers
            // the form text field and falls back to the linked contractor. For example, a blank
            // NazwaFirmy with Kotrahent.Name set still passes.
            if (typ != TypyDokumentowEnum.Paragon &&
                !Entity.FakturaUproszczona)
            {
                string nazwa = !string.IsNullOrWhiteSpace(NazwaFirmy) ? NazwaFirmy : Entity.Kotrahent?.Name;
                string adres = !string.IsNullOrWhiteSpace(Adresfirmy) ? Adresfirmy : Entity.Kotrahent?.Adress;
                string kod = !string.IsNullOrWhiteSpace(KodFirmy) ? KodFirmy : Entity.Kotrahent?.Code;
                string miasto = !string.IsNullOrWhiteSpace(MiejscowoscFirmy) ? MiejscowoscFirmy : Entity.Kotrahent?.City;
                if (string.IsNullOrWhiteSpace(nazwa))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Nazwa nabywcy", DokumentViewModel.PoleNabywca);
                }
                if (string.IsNullOrWhiteSpace(adres))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Adres nabywcy", DokumentViewModel.PoleNabywca);
                }
                if (string.IsNullOrWhiteSpace(kod))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Kod nabywcy", DokumentViewModel.PoleNabywca);
                }
                if (string.IsNullOrWhiteSpace(miasto))
                {
                    return WeryfikacjaBlad("Brak wypełnionego pola: Miejscowość nabywcy", DokumentViewModel.PoleNabywca);
                }
            }

            if (!WeryfikacjaNIP(typ))
            {
                return false;
            }

            // Uses Pozycje when it is not null, and the entity's own collection otherwise. An
            // empty or missing list fails with the positions field.
            var lista = Pozycje?.Cast<PozycjaDokumentu>().ToList() ?? Entity?.PozycjeDokumentu?.ToList();
            return (lista != null && lista.Count > 0)
                ? true
                : WeryfikacjaBlad("Brak wprowadzonej jakiejkolwiek pozycji.", PolePozycje);
        }

        /// <summary>
        /// Sanity-check NIP-ow na dokumencie (sprzedawca i - gdy nie osoba fizyczna - nabywca).
        /// </summary>
        /// <param name="typ">TypyDokumentowEnum - null gdy TypDokumentu nie ma przypisanego enum</param>
        private bool WeryfikacjaNIP(TypyDokumentowEnum? typ)
        {
            // Turned off entirely by the WeryfikacjaNIP setting, and CommercialInvoice is always
            // exempt. The seller's NIP is checked only when a taxpayer exists.
            if (!Settings.Default.WeryfikacjaNIP)
            {
                return true;
            }

            if (typ == TypyDokumentowEnum.CommercialInvoice)
            {
                return true;
            }

            Podatnik p = Entity.Podatnik ?? UnitOfWork.Podatnicy.FirstOrDefault();
            if (p != null && !FunkcjeWeryfikujace.SprawdzNIP(p.NIP))
            {
                return WeryfikacjaBlad("Niepoprawny numer NIP sprzedawcy.\r\nSprawdź i popraw ten numer.\r\nWeryfikację numeru NIP możesz wyłączyć w konfiguracji: Ustawienia / Konfiguracja programu / Liczby i daty.", null);
            }
            // The buyer's NIP is checked unless the contractor is marked as a natural person. With
            // no contractor the flag counts as false, so the NIPFirmy typed on the form is
            // checked.
            if (!(Entity.Kotrahent?.OsobaFizyczna ?? false))
            {
                string nipNabywcy = !string.IsNullOrWhiteSpace(NIPFirmy) ? NIPFirmy : Entity.Kotrahent?.NIP;
                if (!FunkcjeWeryfikujace.SprawdzNIP(nipNabywcy))
                {
                    return WeryfikacjaBlad("Niepoprawny numer NIP nabywcy.\r\nSprawdź i popraw ten numer.\r\nWeryfikację numeru NIP możesz wyłączyć w konfiguracji: Ustawienia / Konfiguracja programu / Liczby i daty.", DokumentViewModel.PoleNIPNabywcy);
                }
            }
            return true;
        }
        #endregion

        protected override bool SaveCore()
        {
            // Any early return false here stops before base.SaveCore, so nothing of the document
            // itself is saved.
            if (Entity != null)
            {
                // While the KSeF service is enabled, a document that already has a KSeF number, or
                // whose status is still processing, cannot be saved again.
                if (Integrations.KSeF.KSeFService.Instance.IsEnabled)
                {
                    if (!string.IsNullOrWhiteSpace(Entity.NumerKSeF))
                    {
                        MessageBoxServiceDokument.ShowMessage(Resources.DokumentExt_KSeFTylkoDoOdczytu, "KSeF",
                        MessageButton.OK, MessageIcon.Information);
                        return false;
                    }
                    if (Integrations.KSeF.KSeFStatusy.CzyPrzetwarzana(Entity.StatusKSeF))
                    {
                        MessageBoxServiceDokument.ShowMessage(Resources.DokumentExt_KSeFPrzetwarzany, "KSeF",
                        MessageButton.OK, MessageIcon.Information);
                        return false;
                    }
                }
                // Without any taxpayer the save is refused. The user may open the taxpayer editor,
                // but the method returns false whichever answer is given.
                if (UnitOfWork.Podatnicy.Count() == 0)//czy podano podatnika
                {
                    if (MessageBoxServiceDokument.ShowMessage(Resources.DokumentView_BrakDanychPlatnikaCzyChceszJeTerazWprowadzic, Resources.DokumentView_BrakPlatnika, MessageButton.YesNo) == MessageResult.Yes)
                    {
                        NewPodatnikCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
                    }
                    return false;
                }
                if (!WeryfikacjaDanych())
                {
                    return false;
                }
                //Ustawienia Default
                {
                    // These settings are written before the main save and are not undone if that
                    // save fails. The document type is stored only under the current category.
                    Settings.Default.DrukujRabat = Entity.DrukujKwoteRabatu;
                    Settings.Default.TowarOtrzymano = Entity.TowarOtrzymano;
                    Settings.Default.FakturaUproszczona = Entity.FakturaUproszczona;
                    Settings.Default.MagazynDokument = Entity.MagazynID.GetValueOrDefault();
                    if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentySprzedazowe)
                    {
                        Settings.Default.TypDokumentuSprzedaz = Entity.TypDokumentuID;
                    }
                    if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZakupowe)
                    {
                        Settings.Default.TypDokumentuZakup = Entity.TypDokumentuID;
                    }
                    if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZamowienia)
                    {
                        Settings.Default.TypDokumentuZamowienie = Entity.TypDokumentuID;
                    }
                    Settings.Default.WalutaDokument = Entity.WalutaID.GetValueOrDefault();
                    Settings.Default.WersjaJezykowaDokument = Entity.WersjaJezykowaID.GetValueOrDefault();
                    Settings.Default.SposobPlatnosciDokument = Entity.FormaPlatnosciID.GetValueOrDefault();
                }
                // The seller ID is set to 1 again on every save, matching CreateEntity.
                Entity.PodatnikID = 1;
                // A buyer is resolved only when none is linked and a name was typed. A matching
                // contractor is reused; otherwise a new one is built from the form fields with
                // price level 1.
                if (Entity.KotrahentID == 0 || Entity.Kotrahent == null)
                {
                    if (!string.IsNullOrWhiteSpace(NazwaFirmy))
                    {
                        Kotrahent k = ZnajdzKotrahentaDlaNabywcy();
                        if (k != null)
                        {
                            Entity.Kotrahent = k;
                        }
                        else
                        {
                            Kotrahent kotrahent = UnitOfWork.Kotrahenci.Create();
                            kotrahent.Name = NazwaFirmy;
                            kotrahent.Adress = Adresfirmy;
                            kotrahent.Code = KodFirmy;
                            kotrahent.City = MiejscowoscFirmy;
                            kotrahent.NIP = NIPFirmy;
                            kotrahent.Regon = RegonFirmy;
                            kotrahent.Phone = TelefonFirmy;
                            kotrahent.Faks = FaksFirmy;
                            kotrahent.PoziomCenowyID = 1;
                            // SpozaListyFirm is the inverse of the setting: with
                            // AutoDodajFirmyDoBazy true the new buyer is stored as a listed
                            // company, and with it false as one outside the list.
                            kotrahent.SpozaListyFirm = !Settings.Default.AutoDodajFirmyDoBazy;
                            Entity.Kotrahent = kotrahent;
                        }
                    }
                }
                // This separate context commits the numbering counter and the log entry on its
                // own, before base.SaveCore runs. Both stay written even if the main save later
                // fails. Only a new document takes a number and is logged as created.
                if (IsNew())
                using (var context = new FakturaData.FakturaDBContext())
                {
                    // All numbering rows are loaded and then filtered in memory to the first row
                    // for this document type. The counter becomes CurrentNumber + 1, so 41 gives
                    // 42. If no row matches, only the log entry is written.
                    Numeracja numeracja = context.Numeracje.ToList().Where(x => x.TypDokumentuID == Entity.TypDokumentuID).FirstOrDefault();
                    if (numeracja != null)
                    {
                        numeracja.NumeracjaOD = CurrentNumber + 1;
                        context.SaveChanges();
                    }
                    FakturaData.Log log = new FakturaData.Log();
                    // Reads Entity.TypDokumentu.Name, so a new document must have its type
                    // navigation loaded by this point.
                    log.Name = Resources.DokumentExt_StworzenieNowegoDokumentu + Entity.TypDokumentu.Name + " " + Entity.NumerDokumentu;
                    log.TypZdarzeniaEnum = FakturaData.TypZdarzeniaEnum.NowyDokument;
                    log.DataOperacji = DateTime.Now;
                    context.Logi.Add(log);
                    context.SaveChanges();
                }
            }

            // The document is captured before the base save so the release call gets the same
            // document that was saved.
            Dokument dokumentDoZwolnienia = Entity;
            bool result = base.SaveCore();
            if (result)
            {
                NumeracjaRezerwacje.Zwolnij(dokumentDoZwolnienia);
            }

            if (result)
            {
                // The extra UnitOfWork.SaveChanges runs only if the .fkt sync changed the stored
                // file path. If that extra save throws, the result stays true.
                string fktPrzedSync = Entity.SciezkaPlikuFkt;
                FktSyncService.ZapiszFktJesliTrybFkt(Entity);
                if (Entity.SciezkaPlikuFkt != fktPrzedSync)
                {
                    try { UnitOfWork.SaveChanges(); }
                    catch { }
                }
            }

            // The follow-up steps run in this order and only after a successful save: settlement,
            // fiscalization, then the window title.
            if (result)
            {
                AutoRozliczPoZapisie();
            }

            if (result)
            {
                FiskalizujPoZapisie();
            }

            if (result)
            {
                UpdateTitle();
            }
            return result;
        }
    }
}
