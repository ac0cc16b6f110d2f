/*
 * Adds and edits the line items of one document, and fills its payer and buyer from picker
 * dialogs. Rows reach the document from a multi-select towar picker, from other documents' stored
 * positions, or from a new grid row typed by the user. Every new row goes into both the entity's
 * PozycjeDokumentu and the observable Pozycje list the grid binds to. Prices come from price level
 * A, B or C, chosen by ResolveTowarPriceLevel. PrzeliczPozycjeInline recomputes a row's amounts,
 * and OdswiezSumyPoEdycjiPozycji or the Pozycje change handler refresh the totals. Lookup lists
 * are read from the unit of work once and then cached.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2;
using Desktop2.Common;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// ViewModel for a single <c>Dokument</c> (invoice/order/quote) entity.
    /// </summary>
    public partial class DokumentViewModel : SingleObjectViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        #region PozycjeDokumentu collection / grid support

        /// <summary>
        /// Opens the towar list in dialog mode and appends a <see cref="PozycjaDokumentu"/>
        /// for every towar the user picks.
        /// </summary>
        public virtual void DodajPozycjeZListy()
        {
            // A new picker is created on each call, so no filter or selection carries over from an
            // earlier dialog. It stays in the property after the dialog closes, so
            // ResolveTowarPriceLevel can still read the price level picked in it.
            TowarCollectionViewModel = TowarCollectionViewModel.Create();
            TowarCollectionViewModel.IsDialogMode = true;
            // The selection list is cleared before the dialog opens, so only the towary picked in
            // this dialog are added.
            TowarCollectionViewModel.DialogSelectionResults = new List<Towar>();
            try
            {
                DialogServiceLista.ShowDialog(new List<UICommand>(), Desktop2.Properties.Resources.DokumentView_TowaryUslugi, TowarCollectionViewModel);
            }
            finally
            {
                // The flag is cleared in finally, so the picker leaves dialog mode even if
                // ShowDialog throws.
                TowarCollectionViewModel.IsDialogMode = false;
            }
            List<Towar> selections = TowarCollectionViewModel.DialogSelectionResults;
            // A cancelled or empty pick leaves the document as it was, and no notifications are
            // raised.
            if (selections == null || selections.Count == 0)
                return;
            foreach (Towar t in selections)
            {
                AddPositionFromTowar(t);
            }
            // Notifications and the preview refresh run once, after all rows are in, rather than
            // once per added towar.
            this.RaisePropertyChanged(x => x.Entity);
            this.RaisePropertiesChanged();
            EnsureNavigationProperties();
            RefreshEmbeddedPreview();
        }

        #endregion

        #region Wstaw z innego dokumentu (FaGenerujPozycje)

        /// <summary>
        /// Resolved by key on each access, so the view must register an IDialogService under this
        /// exact name.
        /// </summary>
        protected IDialogService DialogServiceDokumenty => this.GetRequiredService<IDialogService>("DialogServiceDokumenty");

        /// <summary>Picker ViewModel used to select the source document to copy data from.</summary>
        protected DokumentCollectionViewModel DokumentPickerViewModel { get; private set; }

        /// <summary>
        /// Lets the user pick source documents and copies all of their positions into the edited document.
        /// </summary>
        public virtual void WstawPozycjeZInnychDokumentow()
        {
            DokumentPickerViewModel = DokumentCollectionViewModel.Create();
            // The selection list and dialog flag used here belong to the type, not to the picker
            // instance, so they are reset around the dialog.
            DokumentCollectionViewModel.DialogSelectionResults = new List<Dokument>();
            DokumentCollectionViewModel.IsDialogMode = true;
            try
            {
                DialogServiceDokumenty.ShowDialog(new List<UICommand>(), "Wybierz dokument źródłowy", DokumentPickerViewModel);
            }
            finally
            {
                DokumentCollectionViewModel.IsDialogMode = false;
            }

            List<Dokument> selections = DokumentCollectionViewModel.DialogSelectionResults;
            // The shared result list is replaced right after it is read, so a later picker cannot
            // see this dialog's picks.
            DokumentCollectionViewModel.DialogSelectionResults = new List<Dokument>();
            if (selections == null || selections.Count == 0)
            {
                Komunikaty.Informacja("Nie wybrano żadnego dokumentu.", "Wstaw pozycję z innych dokumentów");
                return;
            }

            int added = 0;
            foreach (Dokument dok in selections)
            {
                // Source positions are read from this unit of work by DokumentID, so each chosen
                // document adds all of its stored rows.
                List<PozycjaDokumentu> sourcePositions = UnitOfWork.PozycjeDokumentu
                    .Where(p => p.DokumentID == dok.DokumentID)
                    .ToList();
                foreach (PozycjaDokumentu src in sourcePositions)
                {
                    // Each copy is a new entity, not the source row, so saving does not move rows
                    // out of the source document.
                    PozycjaDokumentu copy = UnitOfWork.PozycjeDokumentu.Create();
                    copy.TowarID = src.TowarID;
                    copy.NazwaPozycji = src.NazwaPozycji;
                    // The towar, unit and VAT rate are looked up again in this unit of work, so
                    // the copy points to entities it tracks and not to objects from the picker.
                    copy.Towar = UnitOfWork.Towary.FirstOrDefault(t => t.TowarID == src.TowarID);
                    copy.JednostkaMiaryID = src.JednostkaMiaryID;
                    copy.JednostkaMiary = UnitOfWork.JednostkiMiary.FirstOrDefault(j => j.JednostkaMiaryID == src.JednostkaMiaryID);
                    copy.StawkaVATID = src.StawkaVATID;
                    copy.StawkaVAT = UnitOfWork.StawkiVAT.FirstOrDefault(s => s.StawkaVATID == src.StawkaVATID);
                    // Prices, discount and amounts are copied as stored and not recomputed, so the
                    // copy keeps the source's figures even if the towar's prices have changed
                    // since.
                    copy.NazwaNaFakturze = src.NazwaNaFakturze;
                    copy.Ilosc = src.Ilosc;
                    copy.Rabat = src.Rabat;
                    copy.CenaNetto = src.CenaNetto;
                    copy.CenaBrutto = src.CenaBrutto;
                    copy.WartoscNetto = src.WartoscNetto;
                    copy.WartoscBrutto = src.WartoscBrutto;
                    copy.KwotaVAT = src.KwotaVAT;

                    // The row is added to the entity for saving and to Pozycje for the grid. Each
                    // Pozycje.Add raises CollectionChanged, which reruns the totals.
                    Entity.PozycjeDokumentu.Add(copy);
                    Pozycje.Add(copy);
                    added++;
                }
            }
            this.RaisePropertyChanged(x => x.Entity);
            this.RaisePropertiesChanged();
            EnsureNavigationProperties();
            RefreshEmbeddedPreview();
        }

        #endregion

        /// <summary>
        /// Appends one position for <paramref name="towar"/> with quantity 1 and the price from the resolved price level.
        /// </summary>
        private void AddPositionFromTowar(Towar towar)
        {
            // A null entry in the selection is skipped and adds no row.
            if (towar == null)
                return;

            // Level 2 maps to the B prices and level 3 to the C prices. Every other value,
            // including out-of-range ones, falls to the A prices.
            int poziom = ResolveTowarPriceLevel();
            decimal cenaNetto, cenaBrutto;
            if (poziom == 2)
            {
                cenaNetto = towar.CenaNettoB;
                cenaBrutto = towar.CenaBruttoB;
            }
            else if (poziom == 3)
            {
                cenaNetto = towar.CenaNettoC;
                cenaBrutto = towar.CenaBruttoC;
            }
            else
            {
                cenaNetto = towar.CenaNettoA;
                cenaBrutto = towar.CenaBruttoA;
            }

            decimal ilosc = 1m;
            PozycjaDokumentu poz = UnitOfWork.PozycjeDokumentu.Create();
            poz.TowarID = towar.TowarID;
            // The id is copied to a local, so the query captures a plain int rather than the towar
            // object.
            int towarID = towar.TowarID;
            poz.Towar = UnitOfWork.Towary.Where(x => x.TowarID == towarID).FirstOrDefault();
            poz.NazwaPozycji = towar.Name;
            poz.Ilosc = ilosc;
            poz.Rabat = 0;
            poz.CenaNetto = cenaNetto;
            poz.CenaBrutto = cenaBrutto;
            // With quantity 1, a towar priced 100 net and 123 gross gives KwotaVAT 23,
            // WartoscNetto 100 and WartoscBrutto 123. PrzeliczPozycjeInline below replaces these
            // first figures.
            poz.KwotaVAT = (cenaBrutto - cenaNetto) * ilosc;
            poz.WartoscNetto = cenaNetto * ilosc;
            poz.WartoscBrutto = cenaBrutto * ilosc;

            // A towar with no unit falls back to unit id 1. A towar with no VAT rate gets the
            // default rate for new positions.
            int jmID = towar.JednostkaMiaryID ?? 1;
            int stID = towar.StawkaVATID ?? DomyslnaStawkaVATIdNowejPozycji();
            poz.JednostkaMiaryID = jmID;
            poz.StawkaVATID = stID;
            poz.JednostkaMiary = UnitOfWork.JednostkiMiary.Where(x => x.JednostkaMiaryID == jmID).FirstOrDefault();
            poz.StawkaVAT = UnitOfWork.StawkiVAT.Where(x => x.StawkaVATID == stID).FirstOrDefault();

            Entity.PozycjeDokumentu.Add(poz);
            // Pozycje can still be null if the list was never set. The grid then gets a new
            // collection before the first add.
            if (Pozycje == null)
                Pozycje = new ObservableCollection<PozycjaDokumentu>();
            Pozycje.Add(poz);
            // Computed as a typed line is, so the stored prices give consistent values.
            PrzeliczPozycjeInline(poz, "CenaNetto");
        }

        #region Płatnik / Nabywca

        /// <summary>
        /// The payer and buyer pickers are separate services and view models, so each dialog keeps
        /// its own selection.
        /// </summary>
        protected IDialogService DialogServicePlatnik => this.GetRequiredService<IDialogService>("DialogServicePlatnik");

        protected KotrahentCollectionViewModel KotrahentCollectionViewModelPlatnik { get; private set; }

        /// <summary>
        /// Opens the kontrahent list in dialog mode and copies the chosen one into the payer fields.
        /// </summary>
        public virtual void WybierzPlatnik()
        {
            KotrahentCollectionViewModelPlatnik = KotrahentCollectionViewModel.Create();
            // The result field belongs to the type and is shared by both pickers, so it is nulled
            // before the dialog opens and again after it is read.
            KotrahentCollectionViewModel.DialogSelectionResult = null;
            KotrahentCollectionViewModel.IsDialogMode = true;
            try
            {
                DialogServicePlatnik.ShowDialog(new List<UICommand>(), Desktop2.Properties.Resources.DokumentView_WyborPlatnika, KotrahentCollectionViewModelPlatnik);
            }
            finally
            {
                KotrahentCollectionViewModel.IsDialogMode = false;
            }
            // The entity check comes after the dialog closes, so a missing document still lets the
            // dialog open but copies nothing.
            if (Entity == null)
                return;

            // The row selected in the picker wins. The result the dialog stored is only the
            // fallback.
            Kotrahent platnik = KotrahentCollectionViewModelPlatnik.SelectedEntity ?? KotrahentCollectionViewModel.DialogSelectionResult;
            KotrahentCollectionViewModel.DialogSelectionResult = null;
            if (platnik == null)
                return;
            UstawPlatnikaZKartoteki(platnik);
        }

        /// <summary>
        /// Copies the kontrahent's name, address, tax ids and contact fields into the document's
        /// own payer fields. Later changes to the kontrahent record do not reach the document. Null
        /// entity or payer is a no-op.
        /// </summary>
        public void UstawPlatnikaZKartoteki(Kotrahent platnik)
        {
            if (Entity == null || platnik == null)
                return;

            Entity.NazwaPlatnika = platnik.Name;
            Entity.AdresPlatnika = platnik.Adress;
            Entity.NIPPlatnika = platnik.NIP;
            Entity.KodPlatnika = platnik.Code;
            Entity.MiejscowoscPlatnika = platnik.City;
            Entity.RegonPlatnika = platnik.Regon;
            Entity.TelefonPlatnika = platnik.Phone;
            Entity.FaksPlatnika = platnik.Faks;
            this.RaisePropertyChanged(x => x.Entity);
            this.RaisePropertiesChanged();
            RefreshEmbeddedPreview();
        }

        protected IDialogService DialogServiceNabywca => this.GetRequiredService<IDialogService>("DialogServiceNabywca");

        protected KotrahentCollectionViewModel KotrahentCollectionViewModelNabywca { get; private set; }

        /// <summary>
        /// Opens the kontrahent list in dialog mode and sets the chosen one as the document's buyer.
        /// </summary>
        public virtual void WybierzNabywca()
        {
            KotrahentCollectionViewModelNabywca = KotrahentCollectionViewModel.Create();
            KotrahentCollectionViewModel.DialogSelectionResult = null;
            KotrahentCollectionViewModel.IsDialogMode = true;
            try
            {
                DialogServiceNabywca.ShowDialog(new List<UICommand>(), Desktop2.Properties.Resources.DokView_WybierzKotrahentaLubWyszukaj, KotrahentCollectionViewModelNabywca);
            }
            finally
            {
                KotrahentCollectionViewModel.IsDialogMode = false;
            }
            if (Entity == null)
                return;

            // As with the payer, the picker's selected row is preferred over the stored dialog
            // result.
            Kotrahent nabywca = KotrahentCollectionViewModelNabywca.SelectedEntity ?? KotrahentCollectionViewModel.DialogSelectionResult;
            KotrahentCollectionViewModel.DialogSelectionResult = null;
            if (nabywca == null)
                return;

            // Only the key is set, and the navigation is nulled so it cannot keep the old
            // kontrahent. ChangeKotrahent is called after the Entity change notice.
            Entity.KotrahentID = nabywca.KotrahentID;
            Entity.Kotrahent = null;
            this.RaisePropertyChanged(x => x.Entity);
            ChangeKotrahent();
        }

        #endregion

        /// <summary>
        /// The same settings gate as CanNowaPozycja is checked again here, so a direct call is
        /// blocked even when the command's state is stale.
        /// </summary>
        public virtual void NowaPozycja()
        {
            if (!NowaPozycjaDozwolona)
                return;

            NowaPozycja(false, null, true);
        }

        /// <summary>
        /// Explicit predicate for the NowaPozycja command; the policy is <see cref="NowaPozycjaDozwolona"/>.
        /// </summary>
        public bool CanNowaPozycja()
        {
            return NowaPozycjaDozwolona;
        }

        /// <summary>
        /// Insert gate read from the live settings value, so a runtime change takes effect immediately.
        /// </summary>
        public bool NowaPozycjaDozwolona => !Properties.Settings.Default.BlokadaEdycjiPozycji;

        /// <summary>
        /// Price level (1..3): the level picked in the towar list, else the kontrahent's
        /// <c>PoziomCenowyID</c>, else the configured default for purchase or sale documents.
        /// </summary>
        private int ResolveTowarPriceLevel()
        {
            // SelectedPoziom is 0-based: "1" parses to 1 and returns level 2, the B prices.
            // Non-numeric or blank text falls through to the kontrahent.
            int picked;
            if (TowarCollectionViewModel != null
                && !string.IsNullOrWhiteSpace(TowarCollectionViewModel.SelectedPoziom)
                && int.TryParse(TowarCollectionViewModel.SelectedPoziom, out picked))
            {
                return picked + 1;
            }

            Kotrahent kontrahent = Entity?.Kotrahent;
            // The pattern check is false when Entity is null or KotrahentID is zero or less. The
            // kontrahent is loaded from the unit of work only when the navigation is not set yet.
            if (kontrahent == null && Entity?.KotrahentID is > 0)
            {
                kontrahent = UnitOfWork.Kotrahenci.FirstOrDefault(x => x.KotrahentID == Entity.KotrahentID);
            }

            if (kontrahent != null && kontrahent.PoziomCenowyID > 0)
            {
                // The kontrahent's level is returned as it is, with no +1, because it is already
                // on the same 1-based scale.
                return kontrahent.PoziomCenowyID;
            }

            TypDokumentu dok = Entity?.TypDokumentu;
            if (dok == null && Entity != null && Entity.TypDokumentuID > 0)
            {
                dok = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.TypDokumentuID);
            }

            // Both settings are 0-based like SelectedPoziom. A setting of 0 gives level 1, the A
            // prices. With no document type, the sale setting is used.
            return (dok != null && FakturaData.DokumentTypy.CzyDokumentZakupu(dok.TypyDokumentowEnum)
                ? Properties.Settings.Default.CenyPoziomZakup
                : Properties.Settings.Default.CenyPoziomSprzedaz) + 1;
        }

        /// <summary>
        /// Same level-to-price mapping as AddPositionFromTowar, but the prices go into the
        /// NowaPozycjaViewModel editor, which must already exist, as must towar.
        /// </summary>
        private void ApplyTowarPriceLevel(Towar towar)
        {
            int poziom = ResolveTowarPriceLevel();

            if (poziom == 2)
            {
                NowaPozycjaViewModel.CenaNetto = towar.CenaNettoB;
                NowaPozycjaViewModel.CenaBrutto = towar.CenaBruttoB;
            }
            else if (poziom == 3)
            {
                NowaPozycjaViewModel.CenaNetto = towar.CenaNettoC;
                NowaPozycjaViewModel.CenaBrutto = towar.CenaBruttoC;
            }
            else
            {
                NowaPozycjaViewModel.CenaNetto = towar.CenaNettoA;
                NowaPozycjaViewModel.CenaBrutto = towar.CenaBruttoA;
            }
        }

        #region Position-list surface

        public virtual ObservableCollection<PozycjaDokumentu> Pozycje { get; set; }

        /// <summary>
        /// The row the user currently has selected in the position grid.
        /// </summary>
        public virtual PozycjaDokumentu SelectedPozycja { get; set; }

        /// <summary>
        /// By the DevExpress POCO convention, this runs after Pozycje is assigned and receives the
        /// previous collection. The handler moves from the old list to the new one, so a replaced
        /// list stops driving the totals. Totals are then recomputed for the new list.
        /// </summary>
        protected void OnPozycjeChanged(ObservableCollection<PozycjaDokumentu> oldValue)
        {
            if (oldValue != null)
                oldValue.CollectionChanged -= new NotifyCollectionChangedEventHandler(Pozycje_CollectionChanged);
            if (Pozycje != null)
                Pozycje.CollectionChanged += new NotifyCollectionChangedEventHandler(Pozycje_CollectionChanged);
            OnStawkiLoaded();
        }
        /// <summary>
        /// Re-runs the VAT rollup whenever the <c>Pozycje</c> list is mutated and refreshes
        /// <see cref="KwotaSlownie"/> alongside the totals.
        /// </summary>
        private void Pozycje_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnStawkiLoaded();
            this.RaisePropertyChanged(x => x.KwotaSlownie);
            OdswiezWidocznoscDrukujRabat();
        }

        #endregion

        #region Line-item editor data

        /// <summary>
        /// Lazy-cached VAT rate list.
        /// </summary>
        public ObservableCollection<StawkaVAT> StawkiVATLista
        {
            get
            {
                // Loaded on first read and kept for the view model's lifetime. VAT rates added to
                // the database later do not appear until a new view model is created.
                if (_stawkiVATLista == null)
                {
                    _stawkiVATLista = new ObservableCollection<StawkaVAT>(UnitOfWork.StawkiVAT.ToList());
                }
                return _stawkiVATLista;
            }
        }

        /// <summary>
        /// The first Podatnik's <c>PodatnikZwolniony</c> flag, cached on first read.
        /// </summary>
        public bool CzyPodatnikZwolniony
        {
            get
            {
                // The nullable field marks "not read yet". When no Podatnik exists the result is
                // false, and that false is cached too.
                if (_czyPodatnikZwolniony == null)
                {
                    _czyPodatnikZwolniony = UnitOfWork.Podatnicy.FirstOrDefault()?.PodatnikZwolniony ?? false;
                }
                return _czyPodatnikZwolniony.Value;
            }
        }

        /// <summary>
        /// Picks the StawkaVAT id for a freshly inserted line-item: the exempt rate if the
        /// podatnik is exempt, else a rate whose name contains "23", else the first rate in the list.
        /// </summary>
        private int DomyslnaStawkaVATIdNowejPozycji()
        {
            if (CzyPodatnikZwolniony)
            {
                // A zero id means no exempt rate was found, and the usual choice below is used
                // even for an exempt taxpayer.
                int zwolnionaId = Calculations.ZnajdzStawkeZwolnionaId(StawkiVATLista);
                if (zwolnionaId != 0) return zwolnionaId;
            }
            // The first rate whose name contains "23" wins. With no such rate the first rate's id
            // is used, and an empty list gives 0.
            return StawkiVATLista.FirstOrDefault(s => (s.Name ?? "").Contains("23"))?.StawkaVATID
                ?? StawkiVATLista.Select(s => s.StawkaVATID).FirstOrDefault();
        }

        /// <summary>
        /// Lazy-cached unit list.
        /// </summary>
        public ObservableCollection<JednostkaMiary> JednostkiMiaryLista
        {
            get
            {
                if (_jednostkiMiaryLista == null)
                {
                    _jednostkiMiaryLista = new ObservableCollection<JednostkaMiary>(UnitOfWork.JednostkiMiary.ToList());
                }
                return _jednostkiMiaryLista;
            }
        }
        /// <summary>
        /// Sorted, non-empty towar names for the line-editor's name field, cached on first read.
        /// </summary>
        public ObservableCollection<string> NazwyTowarowLista

        {
            get
            {
                if (_nazwyTowarowLista == null)
                {
                    // The load is timed and written to the startup log, because only the Name
                    // column is projected from the towar table.
                    Stopwatch sw = Stopwatch.StartNew();
                    // Only names come from the query. Blank names are dropped and sorting happens
                    // in memory after ToList. Duplicate names are kept.
                    _nazwyTowarowLista = new ObservableCollection<string>(
                        UnitOfWork.Towary
                            .Select(x => x.Name)
                            .ToList()
                            .Where(x => !string.IsNullOrWhiteSpace(x))
                            .OrderBy(x => x));
                    App.LogStartup($"PERF: NazwyTowarowLista (projekcja Select(Name)) - {_nazwyTowarowLista.Count} nazw w {sw.ElapsedMilliseconds} ms.");
                }
                return _nazwyTowarowLista;
            }
        }
        #endregion

        #region Line-item add/edit commands

        /// <summary>
        /// Commits a freshly entered grid row: matches the typed name to an existing towar or creates a new one.
        /// </summary>
        public void DodajPozycjeZNowegoWiersza(PozycjaDokumentu poz)
        {
            if (poz == null || Entity == null)
                return;

            // A row already saved or already in the document is not added twice, so committing the
            // same grid row again is a no-op.
            if (poz.PozycjaDokumentuID != 0 || Entity.PozycjeDokumentu.Contains(poz))
                return;

            string nazwa = (poz.NazwaPozycji ?? "").Trim();
            // A row with neither a name nor a towar is a placeholder and is only removed from the
            // grid list.
            if (string.IsNullOrEmpty(nazwa) && poz.TowarID == 0)
            {
                // empty placeholder row committed — drop it silently.
                Pozycje.Remove(poz);
                return;
            }
            // A quantity of zero or less is set to 1 before any amounts are computed.
            if (poz.Ilosc <= 0m) poz.Ilosc = 1m;

            // A towar id already on the row is trusted first. Otherwise the towar is matched by
            // exact name equality with the trimmed text.
            Towar? match = poz.TowarID != 0
                ? UnitOfWork.Towary.FirstOrDefault(x => x.TowarID == poz.TowarID)
                : UnitOfWork.Towary.FirstOrDefault(x => x.Name == nazwa);

            if (match != null)
            {
                poz.Towar = match;
                poz.TowarID = match.TowarID;
                // Unit and rate are taken from the towar only when the row has none. A towar
                // lacking them leaves 0.
                if (poz.JednostkaMiaryID == 0) poz.JednostkaMiaryID = match.JednostkaMiaryID ?? 0;
                if (poz.StawkaVATID == 0) poz.StawkaVATID = match.StawkaVATID ?? 0;
                // Towar prices are used only when the user typed neither price, and always at
                // level A, not the resolved level.
                if (poz.CenaNetto == 0m && poz.CenaBrutto == 0m)
                {
                    poz.CenaNetto = match.CenaNettoA;
                    poz.CenaBrutto = match.CenaBruttoA;
                }
                // The invoice name is cleared when it matches the towar's own name or is empty, so
                // the towar name is printed.
                if (string.IsNullOrEmpty(nazwa) || nazwa == match.Name)
                    poz.NazwaNaFakturze = null;
            }
            else
            {
                if (poz.StawkaVATID == 0) poz.StawkaVATID = DomyslnaStawkaVATIdNowejPozycji();
                // With no unit chosen, the row gets the first unit id in the table, or 0 if the
                // table is empty.
                if (poz.JednostkaMiaryID == 0) poz.JednostkaMiaryID = UnitOfWork.JednostkiMiary.ToList().Select(x => x.JednostkaMiaryID).FirstOrDefault();
                // An unknown name creates a new towar with the row's name, rate and unit. Its
                // prices are filled in after recalculation.
                Towar noweTowar = UnitOfWork.Towary.Create();
                noweTowar.Name = nazwa;
                noweTowar.StawkaVATID = poz.StawkaVATID;
                noweTowar.JednostkaMiaryID = poz.JednostkaMiaryID;
                poz.Towar = noweTowar;
                poz.NazwaNaFakturze = null;
            }

            Entity.PozycjeDokumentu.Add(poz);
            // Recalculation runs before the prices are copied to a new towar, so the towar gets
            // net and gross prices that match each other.
            PrzeliczPozycjeInline(poz, "CenaNetto");
            if (match == null)
            {
                // The new towar takes the row's prices once both are computed.
                Towar noweTowar = poz.Towar;
                noweTowar.CenaNettoA = poz.CenaNetto;
                noweTowar.CenaBruttoA = poz.CenaBrutto;
            }
            // Navigation links are restored after the add and the Entity change is raised.
            EnsureNavigationProperties();
            this.RaisePropertyChanged(x => x.Entity);
        }

        #endregion

        #region Kwota słownie


        /// <summary>Gross amount of the document in words, in the document's currency.</summary>
        public string KwotaSlownie
        {
            get
            {
                // A null entity yields an empty string. A document without a currency is spelled
                // in PLN.
                if (Entity == null) return string.Empty;
                string waluta = Entity.Waluta?.Name ?? "PLN";
                return Calculations.KwotaSlownie(Entity.WartoscBrutto, waluta);
            }
        }
        #endregion

        #region Inline grid: PrzeliczPozycje + edit handlers

        /// <summary>
        /// Recomputes a position's prices and values from its quantity, discount and VAT rate.
        /// Works from the net price when the document is sold by net and the edited field is
        /// not <c>CenaBrutto</c>; otherwise from the gross price.
        /// </summary>
        public void PrzeliczPozycjeInline(PozycjaDokumentu poz, string edytowanePole)
        {
            // Rows are recomputed only while a document is loaded.
            if (poz == null || Entity == null)
                return;

            StawkaVAT stawka = UnitOfWork.StawkiVAT.FirstOrDefault(x => x.StawkaVATID == poz.StawkaVATID);
            // An unknown rate id counts as a 0 rate and is passed to the calculation with the name
            // null.
            double wartoscStawki = stawka != null ? stawka.Wartosc : 0d;
            bool zwolniona = Calculations.CzyStawkaZwolniona(stawka?.Name, wartoscStawki);
            // Editing CenaBrutto always works from gross. On a netto document, any other edited
            // field works from net. A brutto document always works from gross.
            bool odNetto = edytowanePole != "CenaBrutto" && Entity.SposobSprzedazy == SposobSprzedazy.netto;
            decimal cena = odNetto ? poz.CenaNetto : poz.CenaBrutto;

            Calculations.CalculatePositionValuesLikeVb6(poz.Ilosc, cena, poz.Rabat, wartoscStawki, odNetto, zwolniona,
                out decimal cenaNetto, out decimal cenaBrutto, out decimal wartoscNetto, out decimal kwotaVAT, out decimal wartoscBrutto);

            // All five amounts are overwritten from the calculation, so the price on the side not
            // used as input is derived, not kept.
            poz.CenaNetto = cenaNetto;
            poz.CenaBrutto = cenaBrutto;
            poz.WartoscNetto = wartoscNetto;
            poz.KwotaVAT = kwotaVAT;
            poz.WartoscBrutto = wartoscBrutto;
            // The rate navigation is updated only when the rate was found, so a missing rate keeps
            // the previous link.
            if (stawka != null)
                poz.StawkaVAT = stawka;

            // The totals and preview are refreshed after each row recalculation, because changing
            // a row's fields does not raise Pozycje's CollectionChanged.
            OdswiezSumyPoEdycjiPozycji();
        }

        /// <summary>
        /// When the user types a name in the nazwa column, looks up the matching Towar and
        /// back-fills the position.
        /// </summary>
        public void ZmienTowarZNazwyInline(PozycjaDokumentu poz)
        {
            if (poz == null)
                return;

            string nazwa = (poz.NazwaPozycji ?? "").Trim();
            // An empty name skips the lookup and is treated as a free-form name.
            Towar match = string.IsNullOrEmpty(nazwa)
                ? null
                : UnitOfWork.Towary.FirstOrDefault(x => x.Name == nazwa);

            if (match == null)
            {
                // Free-form name not in the towar table — only refresh the totals.
                OdswiezSumyPoEdycjiPozycji();
                return;
            }

            poz.Towar = match;
            poz.TowarID = match.TowarID;
            // Unit and rate come from the towar, but the row keeps its own when the towar has
            // none.
            poz.JednostkaMiaryID = match.JednostkaMiaryID ?? poz.JednostkaMiaryID;
            poz.JednostkaMiary = UnitOfWork.JednostkiMiary.FirstOrDefault(x => x.JednostkaMiaryID == poz.JednostkaMiaryID);
            poz.StawkaVATID = match.StawkaVATID ?? poz.StawkaVATID;
            // Prices are always replaced with the towar's A prices, even if the user had typed a
            // price on this row.
            poz.CenaNetto = match.CenaNettoA;
            poz.CenaBrutto = match.CenaBruttoA;
            if (poz.Ilosc <= 0m) poz.Ilosc = 1m;
            poz.NazwaNaFakturze = null;

            PrzeliczPozycjeInline(poz, "CenaNetto");
        }

        /// <summary>
        /// Selecting a different unit writes back into the position's
        /// <see cref="PozycjaDokumentu.JednostkaMiary"/> navigation.
        /// </summary>
        public void ZmienJednostkeInline(PozycjaDokumentu poz)
        {
            if (poz == null)
                return;
            // Only the navigation is refreshed. The unit does not enter the price calculation, so
            // the amounts are left as they are.
            poz.JednostkaMiary = UnitOfWork.JednostkiMiary.FirstOrDefault(x => x.JednostkaMiaryID == poz.JednostkaMiaryID);
            OdswiezSumyPoEdycjiPozycji();
        }

        /// <summary>
        /// Recomputes the VAT rollup and repaints the dependent read-throughs
        /// (<see cref="KwotaSlownie"/>, <see cref="OdswiezWidocznoscDrukujRabat"/>) and the embedded preview.
        /// </summary>
        public void OdswiezSumyPoEdycjiPozycji()
        {
            // Same refresh as the Pozycje change handler, plus the embedded preview. Edits inside
            // existing rows must call this directly.
            OnStawkiLoaded();
            this.RaisePropertyChanged(x => x.KwotaSlownie);
            OdswiezWidocznoscDrukujRabat();
            RefreshEmbeddedPreview();
        }

        #endregion

        /// <summary>
        /// Resolved by key from the view like the other dialog services here.
        /// </summary>
        protected IDialogService DialogServicePozycja => this.GetRequiredService<IDialogService>("DialogServicePozycja");

        /// <summary>
        /// Editor for a single new position. ApplyTowarPriceLevel writes its prices and needs it
        /// set first.
        /// </summary>
        protected NowaPozycjaViewModel NowaPozycjaViewModel { get; private set; }
    }
}
