/*
 * Keeps a document editor's UI state in step with its document entity. It fills a new cash
 * document from the current one, runs a currency-rate dialog and writes the result into the notes
 * and conversion fields, recomputes the balance left to pay, and sets the visibility and headers
 * of item-grid columns by document type, language and sales mode. Most visibility and header
 * values are plain properties, so bound views update only when the helper methods here raise
 * PropertyChanged. Settlement methods come from an asynchronously loaded lookup: the first read of
 * the filtered list subscribes to the lookup's change events, and the refreshes they trigger are
 * merged into one on the dispatcher. JPK procedure flags move both ways between the entity and a
 * multi-select value, and a guard flag stops a load from writing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    public partial class DokumentViewModel : Desktop2.Common.ViewModel.SingleObjectViewModel<FakturaData.Dokument, int, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
    {
		/// <summary>
		/// Prepares a new cash document from the document being edited. If no document type with
		/// enum KP exists, the new document is left untouched. Entity.Kotrahent must already be
		/// loaded, because its ID is read directly.
		/// </summary>
		private void InitNewDokumentKasowy(FakturaData.DokumentKasowy dokument)
        {
            FakturaData.TypDokumentu typDokumentu = UnitOfWork.TypyDokumentow.Where<FakturaData.TypDokumentu>(x => x.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.KP).FirstOrDefault();
            if (typDokumentu != null)
            {
                dokument.TypDokumentuID = typDokumentu.TypDokumentuID;
                dokument.KotrahentID = Entity.Kotrahent.KotrahentID;
                dokument.PodatnikID = 1;
                dokument.Miejscowosc = Entity.MiejsceWystawienia;
                // The cash amount is the amount already paid on the document, not its gross total.
                dokument.Kasa = Entity.Zaplacono;
                // The title is the resource text with the document number appended, with no
                // separator added here.
                dokument.Tytulem = Desktop2.Properties.Resources.DokumentExt_ZaplataZaFaktureNr + Entity.NumerDokumentu;
            }
        }

        #region Kursy

        /// <summary>
        /// Przeliczenie waluty
        /// </summary>
        public System.Windows.Input.ICommand KursyWalutCommand { get; private set; }
        /// <summary>
        /// Holds the currency-rate dialog's state between openings; the dialog method overwrites
        /// its inputs before each show.
        /// </summary>
        protected KursyWalutViewModel KursyWalutViewModel { get; private set; }
        protected DevExpress.Mvvm.IDialogService DialogService
        {
            // Resolved again on every access. GetRequiredService fails when no dialog service is
            // registered for this view model.
            get { return this.GetRequiredService<DevExpress.Mvvm.IDialogService>(); }
        }

        /// <summary>
        /// Presets the rate dialog with fixed bank and rate-type strings, the document's gross
        /// value and currency, and today's date. After the dialog, it applies the two user choices
        /// (add a note, convert values) to the entity.
        /// </summary>
        private void OnShowDialogCommandExecute()
        {
            KursyWalutViewModel.SelectedBank = "NBP";
            KursyWalutViewModel.SelectedTypKursu = "kurs średni";
            KursyWalutViewModel.Kwota = Entity.WartoscBrutto;
            KursyWalutViewModel.KwotaW = Entity.Waluta.Name;
            DateTime data = DateTime.Now;
            KursyWalutViewModel.KursZDnia = data;
            KursyWalutViewModel.DokumentVisible = Visibility.Visible;

            // The same view model is both the dialog content and the source of the dialog's
            // buttons, so the results are read back from it after the dialog closes.
            DevExpress.Mvvm.UICommand result = DialogService.ShowDialog(KursyWalutViewModel.DialogCommands, Desktop2.Properties.Resources.DokumentExt_TabelaKursowWalut, KursyWalutViewModel);
            // A closed or cancelled dialog leaves the entity exactly as it was, including existing
            // notes.
            if (result == null || result.IsCancel) return;
            // Both branches replace Uwagi completely, so any text the user typed there earlier is
            // lost once the dialog is confirmed.
            if (KursyWalutViewModel.CzyDodacInformacje == true)
            {
                // {0:N2} prints a plain number in the current culture's format, and the target
                // currency code follows it.
                string txt = Desktop2.Properties.Resources.DokumentExt_DoZaplaty + string.Format("{0:N2}", KursyWalutViewModel.Wartosc) + " " + KursyWalutViewModel.WynikW;
                txt = txt + Environment.NewLine;
                txt = txt + KursyWalutViewModel.TytulTabeli;
                txt = txt + Environment.NewLine;
                // The "#.##" format rounds to at most two decimals and drops trailing zeros, e.g.
                // 4.3215 gives "4.32" and 4.5 gives "4.5".
                txt = txt + "1 " + KursyWalutViewModel.KwotaW + " = " + KursyWalutViewModel.Przelicznik.ToString("#.##");
                Entity.Uwagi = txt;

                // The whole Entity is re-announced rather than a single field, so every binding on
                // the document re-reads its values.
                RaisePropertyChanged(x => x.Entity);

            }
            else
            {
                Entity.Uwagi = "";
                RaisePropertyChanged(x => x.Entity);
            }
            // Conversion settings are written separately from the note, so the user can have the
            // note without converting amounts, or the other way round.
            if (KursyWalutViewModel.CzyPrzeliczycWartosci == true)
            {
                Entity.CzyPrzeliczycWalute = true;
                Entity.PrzelicznikWaluty = KursyWalutViewModel.Przelicznik;
                Entity.SymbolWaluty = KursyWalutViewModel.WynikW;
                RaisePropertyChanged(x => x.Entity);
            }
            else
            {
                // Only the flag is cleared; the last PrzelicznikWaluty and SymbolWaluty stay on
                // the entity but no longer apply while the flag is false.
                Entity.CzyPrzeliczycWalute = false;
                RaisePropertyChanged(x => x.Entity);
            }

        }
        #endregion


        /// <summary>
        /// kalkuluje sobie kwote pozostalo do zaplaty
        /// </summary>
		public virtual void CalculatePozostalo()
        {
            // Sums gross values of the positions currently attached to the entity; ToList takes a
            // snapshot before summing. With no positions the sum is 0.
            var query = (from Pozycja in Entity.PozycjeDokumentu.ToList() select Pozycja.WartoscBrutto).Sum();
            // Example: positions 100.00 and 23.00 with 50.00 paid give Pozostalo = 73.00. An
            // overpayment gives a negative value.
            Entity.Pozostalo = (query - Entity.Zaplacono);
            // The payment date is stamped only when the balance is exactly zero; a negative
            // balance leaves DataZaplaty unchanged.
            if (Entity.Pozostalo == 0.0M)
            {
                Entity.DataZaplaty = DateTime.Now;;
            }
            RaisePropertyChanged(x => x.Entity);
        }

        #region Intrastat (lookup)

        /// <summary>
        /// Holds a visibility string for binding; assigning it directly does not notify the view,
        /// so it is set through SetIntrastatVisible.
        /// </summary>
        public string IntrastatVisible { get; set; }
        /// <summary>
        /// zmiana widoczności Służby celnej
        /// </summary>
        private void SetIntrastatVisible(string value)
        {
            this.IntrastatVisible = value;
            RaisePropertyChanged(p => p.IntrastatVisible);
        }

        #endregion

        #region DokumentKorygowany (lookup)

        public string DokumentKorygowanyVisible { get; set; }

        /// <summary>
        /// zmiana widoczności dokumentu korygowanego
        /// </summary>
        private void SetDokumentKorygowanyVisible(string value)
        {
            // Assigns the value first and raises the change, so the view shows the field before
            // the lookup starts loading.
            this.DokumentKorygowanyVisible = value;
            RaisePropertyChanged(p => p.DokumentKorygowanyVisible);

            // Doładuj recznie przy pierwszym wejsciu w stan Korekta.
            if (value == "Visible" && !LookUpDokumentyWlaczony)
            {
                LookUpDokumentyWlaczony = true;
                // Raising LookUpDokumenty makes the binding read the lookup again now that it is
                // enabled.
                RaisePropertyChanged(x => x.LookUpDokumenty);
            }
        }

        #endregion

        #region DataZakonczenia (lookup)

        /// <summary>
        /// Like the other string visibility properties here, it is changed through its Set method
        /// so that PropertyChanged is raised.
        /// </summary>
        public string DataZakonczeniaVisible { get; set; }

        /// <summary>
        /// zmiana widoczności daty zakończenia
        /// </summary>
        private void SetDataZakonczeniaVisible(string value)
        {
            this.DataZakonczeniaVisible = value;
            RaisePropertyChanged(p => p.DataZakonczeniaVisible);
        }
        #endregion

        #region CalyMiesiac (lookup)

        public string CalyMiesiacVisible { get; set; }

        /// <summary>
        /// zmiana widoczności checkaca do dat
        /// </summary>
        private void SetCalyMiesiacVisible(string value)
        {
            this.CalyMiesiacVisible = value;
            RaisePropertyChanged(p => p.CalyMiesiacVisible);
        }
        #endregion

        #region DataZamowienia (lookup)

        public string DataZamowieniaVisible { get; set; }

        /// <summary>
        /// zmiana widoczności daty zamówienia
        /// </summary>
        private void SetDataZamowieniaVisible(string value)
        {
            this.DataZamowieniaVisible = value;
            RaisePropertyChanged(p => p.DataZamowieniaVisible);
        }
        #endregion

        #region TerminRealizacji (lookup)

        public string TerminRealizacjiVisible { get; set; }

        /// <summary>
        /// zmiana widoczności terminu realizacji
        /// </summary>
        private void SetTerminRealizacjiVisible(string value)
        {
            this.TerminRealizacjiVisible = value;
            RaisePropertyChanged(p => p.TerminRealizacjiVisible);
        }
        #endregion

        #region Kolumna ceny brutto w sposobie sprzedaży

        /// <summary>
        /// Always the inverse of CenaNettoColumnVisible after ApplySposobSprzedazyColumnsState
        /// runs.
        /// </summary>
        public bool CenaBruttoColumnVisible { get; set; }

        /// <summary>
        /// Ustawia widoczność kolumn ceny netto / ceny brutto wg sposobu sprzedaży dokumentu.
        /// </summary>
        private void ApplySposobSprzedazyColumnsState()
        {
            // True for net-price sales and also when there is no entity yet, so the net-price
            // column is the default.
            bool isSprzModel = Entity == null || Entity.SposobSprzedazy == FakturaData.SposobSprzedazy.netto;

            this.CenaNettoColumnVisible = isSprzModel;
            this.CenaBruttoColumnVisible = !isSprzModel;

            RaisePropertyChanged(p => p.CenaNettoColumnVisible);
            RaisePropertyChanged(p => p.CenaBruttoColumnVisible);
        }

        /// <summary>
        /// Runs when the sales mode changes: it first swaps the price columns and then refreshes
        /// the embedded preview.
        /// </summary>
        private void ZmienSposobSprzedazy()
        {
            ApplySposobSprzedazyColumnsState();
            RefreshEmbeddedPreview(false);
        }

        public System.Windows.Input.ICommand ChangeSposobSprzedazyCommand
        {
            get
            {
                // Created on first access and then reused, so every binding gets the same command
                // instance.
                if (_ChangeSposobSprzedazyCommand == null)
                {
                    _ChangeSposobSprzedazyCommand = new DevExpress.Mvvm.DelegateCommand(new Action(ZmienSposobSprzedazy));
                }
                return _ChangeSposobSprzedazyCommand;
            }
        }

        #endregion

        #region DrukujKwoteRabatu (widoczność)

        /// <summary>
        /// Checkbox "Drukuj wartość rabatu" pokazuje się tylko gdy dokument ma jakikolwiek
        /// rabat (na pozycji lub na całym dokumencie). Bez rabatu używanie opcji nie ma sensu.
        /// </summary>
        public bool PokazDrukujRabat
        {
            get
            {
                if (Entity == null) return false;
                if (Entity.Rabat > 0) return true;
                // Prefers the view model's Pozycje collection when it exists, since it can hold
                // positions not yet on the entity; otherwise falls back to the entity's positions.
                var pozycje = Pozycje ?? Entity.PozycjeDokumentu;
                // A document rebate above zero, or at least one position with a rebate above zero,
                // makes the checkbox visible. Zero or negative rebates keep it hidden.
                return pozycje != null && pozycje.Any(p => p.Rabat > 0);
            }
        }

        /// <summary>
        /// Call after positions or rebates change. It clears a stale print flag and then notifies
        /// the view that PokazDrukujRabat may have changed.
        /// </summary>
        public void OdswiezWidocznoscDrukujRabat()
        {
            // Gdy nie ma rabatu, ukryte-ale-zapisane ustawienie wracaloby do wydruku po dodaniu pozycji.
            // Czyszczenie flagi tutaj (a nie w getterze) zapewnia ze kolejny dodany rabat nie wlaczy jej sam.
            if (Entity != null && !PokazDrukujRabat && Entity.DrukujKwoteRabatu)
            {
                Entity.DrukujKwoteRabatu = false;
            }
            RaisePropertyChanged(p => p.PokazDrukujRabat);
        }

        public System.Windows.Input.ICommand OdswiezWidocznoscDrukujRabatCommand
        {
            get
            {
                if (_OdswiezWidocznoscDrukujRabatCommand == null)
                {
                    _OdswiezWidocznoscDrukujRabatCommand = new DevExpress.Mvvm.DelegateCommand(new Action(OdswiezWidocznoscDrukujRabat));
                }
                return _OdswiezWidocznoscDrukujRabatCommand;
            }
        }

        #endregion

        #region Kolumna "Wartość przed rabatem"

        public bool KolumnaWartoscPrzedRabatemVisible { get; set; }

        /// <summary>
        /// Widoczność kolumn pozycji wg typu dokumentu; dla dokumentu bez VAT kolumny VAT są ukryte.
        /// Delegat do DokumentTypy.GetKolumnyPozycjiConfig / CzyDokumentBezVat.
        /// </summary>
        private void ApplyCommercialInvoiceColumnsState(FakturaData.TypyDokumentowEnum typEnum)
        {
            // Column flags come from the per-type configuration, and the no-VAT check then
            // overrides the VAT-related ones. Jm visibility depends only on the type.
            var cfg = FakturaData.DokumentTypy.GetKolumnyPozycjiConfig(typEnum);
            bool wlaczonaBezVat = CzyDokumentBezVat(typEnum);

            KolumnaPkwiuVisible = cfg.ShowPkwiu && !wlaczonaBezVat;
            KolumnaJmVisible = cfg.ShowJm;
            KolumnaKwotaVatVisible = cfg.ShowKwotaVat && !wlaczonaBezVat;

            // Net value has no per-type setting; it is hidden only for documents without VAT.
            KolumnaWartoscNettoVisible = !wlaczonaBezVat;

            KolumnaWartoscPrzedRabatemVisible = cfg.ShowWartoscPrzedRabatem && !wlaczonaBezVat;

            RaisePropertyChanged(p => p.KolumnaPkwiuVisible);
            RaisePropertyChanged(p => p.KolumnaJmVisible);
            RaisePropertyChanged(p => p.KolumnaKwotaVatVisible);
            RaisePropertyChanged(p => p.KolumnaWartoscNettoVisible);
            RaisePropertyChanged(p => p.KolumnaWartoscPrzedRabatemVisible);
        }

        /// <summary>
        /// Brak VAT wynika z typu dokumentu lub podatnika zwolnionego.
        /// Typ przekazywany jawnie; uwzgledniany jest tez typ dokumentu oryginalnego (korekta).
        /// </summary>
        internal bool CzyDokumentBezVat(FakturaData.TypyDokumentowEnum typEnum)
        {
            FakturaData.TypyDokumentowEnum? typOryginalu = null;
            if (Entity != null && Entity.OryginalnyDokument != null && Entity.OryginalnyDokument.TypDokumentu != null)
                typOryginalu = Entity.OryginalnyDokument.TypDokumentu.TypyDokumentowEnum;
            return FakturaData.DokumentTypy.CzyDokumentBezVat(typEnum, CzyPodatnikZwolniony, typOryginalu);
        }

        #endregion

        #region Naglowki kolumn wg wersji jezykowej dokumentu

        /// <summary>
        /// Ustawia naglowki kolumn pozycji wg wersji jezykowej dokumentu.
        /// Dla braku wersji jezykowej lub wersji polskiej -> z resx.
        /// Dla pozostalych -> tlumaczenie przez LokalizowaneTeksty.
        /// </summary>
        /// <param name="targetEntity">Dokument, dla ktorego ustalana jest wersja jezykowa; null = Entity.</param>
        private void ApplyKolumnyPozycjiHeaders(FakturaData.Dokument targetEntity)
        {
            // A null argument means the document being edited.
            var doc = targetEntity ?? Entity;
            string lang = null;
            if (doc != null)
            {
                // The language name is taken from the loaded navigation property first. Only if
                // that is missing is it queried by ID, and IDs of zero or below are treated as no
                // language.
                if (doc.WersjaJezykowa != null)
                {
                    lang = doc.WersjaJezykowa.Name;
                }
                else if (doc.WersjaJezykowaID != null)
                {
                    if (doc.WersjaJezykowaID.Value > 0)
                    {
                        var wj = UnitOfWork.WersjeJezykowe.FirstOrDefault(x => x.WersjaJezykowaID == doc.WersjaJezykowaID.Value);
                        if (wj != null)
                        {
                            lang = wj.Name;
                        }
                    }
                }
            }
            // An empty or missing language, or the exact name "wersja polska", selects the Polish
            // resource texts; any other name is passed to Przetlumacz as the target language.
            bool polski = string.IsNullOrEmpty(lang) || lang == "wersja polska";

            KolumnaNazwaHeader = polski ? Desktop2.Properties.Resources.NazwaTowaruLubUslugi : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Nazwa towaru lub usługi", lang);
            KolumnaJmHeader = polski ? Desktop2.Properties.Resources.Jm : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Jm", lang);
            KolumnaIloscHeader = polski ? Desktop2.Properties.Resources.Ilosc : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Ilość", lang);
            KolumnaRabatHeader = polski ? Desktop2.Properties.Resources.Rabat : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Rabat", lang);
            KolumnaCenaNettoHeader = polski ? Desktop2.Properties.Resources.CenaNetto : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Cena netto", lang);
            KolumnaCenaBruttoHeader = polski ? Desktop2.Properties.Resources.TowarCollection_CenaBrutto : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Cena brutto", lang);
            KolumnaWartoscNettoHeader = polski ? Desktop2.Properties.Resources.WartoscNetto : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Wartość netto", lang);
            KolumnaVatHeader = polski ? Desktop2.Properties.Resources.VAT : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("VAT%", lang);
            KolumnaKwotaVatHeader = polski ? Desktop2.Properties.Resources.KwotaVAT : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Kwota VAT", lang);
            KolumnaWartoscBruttoHeader = polski ? Desktop2.Properties.Resources.WartzVAT : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Wartość brutto", lang);
            // This Polish header is a literal string rather than a resource entry; other languages
            // translate the same literal.
            KolumnaWartoscPrzedRabatemHeader = polski ? "Wartość przed rabatem" : Desktop2.Helpers.LokalizowaneTeksty.Przetlumacz("Wartość przed rabatem", lang);

            // Every header is raised, because a language change can alter all of them at once.
            RaisePropertyChanged(p => p.KolumnaNazwaHeader);
            RaisePropertyChanged(p => p.KolumnaJmHeader);
            RaisePropertyChanged(p => p.KolumnaIloscHeader);
            RaisePropertyChanged(p => p.KolumnaRabatHeader);
            RaisePropertyChanged(p => p.KolumnaCenaNettoHeader);
            RaisePropertyChanged(p => p.KolumnaCenaBruttoHeader);
            RaisePropertyChanged(p => p.KolumnaWartoscNettoHeader);
            RaisePropertyChanged(p => p.KolumnaVatHeader);
            RaisePropertyChanged(p => p.KolumnaKwotaVatHeader);
            RaisePropertyChanged(p => p.KolumnaWartoscBruttoHeader);
            RaisePropertyChanged(p => p.KolumnaWartoscPrzedRabatemHeader);
        }

        public System.Windows.Input.ICommand ChangeWersjaJezykowaCommand
        {
            get
            {
                if (_ChangeWersjaJezykowaCommand == null)
                {
                    // Passes null so the headers follow the edited document's current language.
                    _ChangeWersjaJezykowaCommand = new DevExpress.Mvvm.DelegateCommand(
                        () => ApplyKolumnyPozycjiHeaders(null));
                }
                return _ChangeWersjaJezykowaCommand;
            }
        }

        #endregion

        #region Sposoby rozliczenia dla typu: filtr + auto-select + procedury JPK (wielokrotny wybor)

        /// <summary>
        /// Sposoby rozliczenia widoczne dla aktualnego typu dokumentu
        /// (bez procedur JPK i sposobow wybieranych osobno).
        /// </summary>
        public System.Collections.Generic.IEnumerable<FakturaData.SposobRozliczenia> SposobyRozliczeniaDlaTypu
        {
            get
            {
                // Returns null while the lookup or its collection does not exist yet. Hooks are
                // attached only after the collection is available.
                var all = LookUpSposobyRozliczenia == null ? null : LookUpSposobyRozliczenia.Entities;
                if (all == null) return null;
                // Hooking on each read is harmless: the PropertyChanged handler is added once, and
                // the collection handler is moved only when the collection instance changes.
                HookSposobyRozliczeniaLoaded();
                return FiltrujSposoby(all);
            }
        }

        /// <summary>
        /// Applies the per-type filter to the lookup entries and returns a new list, so the result
        /// does not change when the source collection grows later.
        /// </summary>
        private System.Collections.Generic.IEnumerable<FakturaData.SposobRozliczenia> FiltrujSposoby(System.Collections.Generic.IEnumerable<FakturaData.SposobRozliczenia> all)
        {
            IEnumerable<FakturaData.SposobRozliczenia> wynik;

            // REF02: "Procedura marży..." widoczne TYLKO dla REF-02
            if (_typDlaSposobowRozliczenia == FakturaData.TypyDokumentowEnum.Fmarza)
            {
                wynik = all
                    .Where(s => s.Name != null && s.Name.StartsWith("Procedura marży"));
            }
            else
            {
                // The hidden set holds every JPK procedure text plus three names chosen elsewhere,
                // compared without regard to case.
                var ukryte = new System.Collections.Generic.HashSet<string>(
                    Desktop2.Exporting.ProceduryJpkHelper.Definicje.Select(d => d.FullText),
                    StringComparer.OrdinalIgnoreCase);
                ukryte.Add("Metoda kasowa");
                ukryte.Add("Odwrotne obciążenie");
                ukryte.Add("Samofakturowanie");

                // Sposob rozliczenia powiązany z dokumentem pozostaje widoczny nawet jeśli wypada z filtru
                // (np. usunięcie procedury JPK po załadowaniu dokumentu - inaczej combo nie pokaże wartości).
                var aktualny = Entity?.SposobRozliczeniaID;

                // Entries with no name are never hidden, and the entry currently chosen on the
                // entity stays even if its name is in the hidden set.
                var filtered = all.Where(s =>
                    s.SposobRozliczeniaID == aktualny
                    || s.Name == null || !ukryte.Contains(s.Name)
                ).ToList();

                // If the filter would leave the list empty, the unfiltered list is shown instead,
                // so the combo never goes blank.
                wynik = filtered.Count > 0 ? (IEnumerable<FakturaData.SposobRozliczenia>)filtered : all;
            }

            return wynik.ToList();
        }

        /// <summary>
        /// Lista procedur JPK dla combo w widoku.
        /// </summary>
        public Desktop2.Exporting.ProceduraJpkDef[] ProceduryJpkItems
        {
            get { return Desktop2.Exporting.ProceduryJpkHelper.Definicje; }
        }

        /// <summary>
        /// Wartosc combo ProceduryJpk (wielokrotny wybor): lista kodow procedur.
        /// Set: zapisuje wybor na Entity przez definicje procedur.
        /// </summary>
        public System.Collections.Generic.List<object> ProceduryJpkEditValue
        {
            // Holds codes as objects because the multi-select combo binds to a list of object.
            get { return _proceduryJpkEditValue; }
            set
            {
                _proceduryJpkEditValue = value;
                // During SyncProceduryJpkFromEntity the guard skips this block, so loading the
                // selection does not write the same flags back onto the entity.
                if (!_syncProceduryJpk && Entity != null)
                {
                    // Only string items count as codes. A null value clears every procedure,
                    // because each definition is then set to false.
                    var wybrane = new System.Collections.Generic.HashSet<string>(
                        (value ?? new System.Collections.Generic.List<object>()).OfType<string>(),
                        StringComparer.Ordinal);

                    // Every known definition is written, selected ones true and the rest false, so
                    // a deselected code is switched off on the entity.
                    foreach (var d in Desktop2.Exporting.ProceduryJpkHelper.Definicje)
                    {
                        d.Set(Entity, wybrane.Contains(d.Code));
                    }
                }
                // The change is raised even during sync, so the combo shows the value loaded from
                // the entity.
                RaisePropertyChanged(x => x.ProceduryJpkEditValue);
            }
        }

        private void SyncProceduryJpkFromEntity()
        {
            if (Entity == null) return;
            // The guard is set before the assignment and cleared in finally, so a failure while
            // reading definitions cannot leave the setter permanently disabled.
            _syncProceduryJpk = true;
            try
            {
                // Builds the selection from the entity's current flags, in definition order, e.g.
                // two flags set give a list of those two codes.
                ProceduryJpkEditValue = Desktop2.Exporting.ProceduryJpkHelper.Definicje
                    .Where(d => d.Get(Entity))
                    .Select(d => (object)d.Code)
                    .ToList();
            }
            finally
            {
                _syncProceduryJpk = false;
            }
        }

        /// <summary>
        /// Lookup ladowany asynchronicznie - odswiezamy liste gdy zmieni sie Entities albo IsLoading.
        /// Dodatkowo podpinamy sie pod CollectionChanged kolekcji Entities,
        /// bo dopisywanie elementow do niej nie zglasza PropertyChanged.
        /// </summary>
        private void HookSposobyRozliczeniaLoaded()
        {
            // Lookups that do not implement INotifyPropertyChanged are not hooked at all,
            // including their collection.
            var npc = LookUpSposobyRozliczenia as System.ComponentModel.INotifyPropertyChanged;
            if (npc == null) return;
            // This handler is added only once per view model, because the getter calls this method
            // on every read.
            if (!_sposobyLookupHooked)
            {
                _sposobyLookupHooked = true;
                npc.PropertyChanged += (s, e) =>
                {
                    // Both the collection being replaced and loading finishing or starting cause a
                    // refresh of the filtered list.
                    if (e.PropertyName == nameof(Desktop2.Common.ViewModel.IEntitiesViewModel<FakturaData.SposobRozliczenia>.Entities)
                        || e.PropertyName == nameof(Desktop2.Common.ViewModel.IEntitiesViewModel<FakturaData.SposobRozliczenia>.IsLoading))
                    {
                        OdswiezSposobyRozliczenia();
                    }
                };
            }

            var kolekcja = LookUpSposobyRozliczenia.Entities;
            // When the lookup swaps its Entities collection, the old collection is unhooked first,
            // so a stale collection cannot keep triggering refreshes.
            if (kolekcja != null && !ReferenceEquals(kolekcja, _sposobyPodpietaKolekcja))
            {
                if (_sposobyPodpietaKolekcja != null)
                    _sposobyPodpietaKolekcja.CollectionChanged -= SposobyKolekcjaZmieniona;
                _sposobyPodpietaKolekcja = kolekcja;
                kolekcja.CollectionChanged += SposobyKolekcjaZmieniona;
            }
        }

        private void SposobyKolekcjaZmieniona(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OdswiezSposobyRozliczenia();
        }

        /// <summary>
        /// Debounce: wiele zdarzen pod rzad daje jedno odswiezenie na dispatcherze.
        /// </summary>
        private void OdswiezSposobyRozliczenia()
        {
            // Without a WPF application dispatcher the change is raised right away on the calling
            // thread.
            var d = System.Windows.Application.Current?.Dispatcher;
            if (d == null)
            {
                RaisePropertyChanged(x => x.SposobyRozliczeniaDlaTypu);
                return;
            }
            // While a refresh is already queued, further requests are dropped; the queued one will
            // read the latest data anyway.
            if (_sposobyOdswiezenieZaplanowane) return;
            _sposobyOdswiezenieZaplanowane = true;
            d.BeginInvoke(new Action(() =>
            {
                // The flag is cleared before raising, so changes that arrive during the raise
                // queue a new refresh instead of being lost.
                _sposobyOdswiezenieZaplanowane = false;
                // Background priority places the refresh after input and rendering work, so a
                // burst of collection changes while loading leads to one re-read of the filtered
                // list.
                RaisePropertyChanged(x => x.SposobyRozliczeniaDlaTypu);
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        #endregion
    }
}
