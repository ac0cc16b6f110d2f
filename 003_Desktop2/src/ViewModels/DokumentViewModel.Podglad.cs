/*
 * Backs the document editor's preview, totals and correction handling, all working on the shared
 * Entity, the Pozycje collection and the UnitOfWork. Choosing a bank account copies its data onto
 * the document, and the preview style list is built from fixed, optional and KSeF entries and then
 * checked against the chosen id. Missing lookups are loaded, and seller data is re-read from a
 * separate context without saving, after which the view is asked to redraw the preview.
 * OnStawkiLoaded groups positions by VAT rate name and recomputes the header totals. It ends by
 * calling OdswiezPasekStanuSum, which formats the status-bar sums and sends them through the
 * DevExpress messenger.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.XtraReports.UI;
using FakturaData;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Widok i logika dokumentu.
    /// </summary>
    public partial class DokumentViewModel : SingleObjectViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        #region Properties

        /// <summary>
        /// Wybrane konto z dropdownu. Po zmianie wypełnia snapshot pola na Dokumencie.
        /// </summary>
        public virtual int? WybraneKontoId
        {
            get;
            set;
        }

        /// <summary>
        /// Under DevExpress POCO conventions this runs after the virtual WybraneKontoId changes. A
        /// null selection or an id with no matching account returns early, so clearing the dropdown
        /// leaves the previous account snapshot on the document.
        /// </summary>
        protected void OnWybraneKontoIdChanged()
        {
            if (Entity == null || !WybraneKontoId.HasValue)
            {
                return;
            }

            var konto = UnitOfWork.KontaBankowe
                .FirstOrDefault(k => k.KontoBankoweId == WybraneKontoId.Value);

            if (konto == null)
            {
                return;
            }

            Entity.UstawKontoZeSlownika(konto);
            // The snapshot fields live on Entity, so Entity itself is reported as changed for
            // bindings to re-read them.
            this.RaisePropertyChanged(x => x.Entity);
        }

        /// <summary>
        /// OnStawkiLoaded replaces this collection as a whole rather than editing it, which is why
        /// it raises a change notification after each rebuild.
        /// </summary>
        public ObservableCollection<StawkaVATRozbicie> StawkiVAT { get; set; }

        /// <summary>
        /// MemoEdit mapuje HTML na RTF — kolumna <see cref="Dokument.Uwagi"/> ma typ czysto tekstowy.
        /// </summary>
        public string UwagiText { get; set; }

        /// <summary>
        /// Filled by BuildPreviewStyles, and ResolvePreviewStyle uses it to decide whether the
        /// chosen style id is actually offered.
        /// </summary>
        public ObservableCollection<StylWydrukuMenuItem> PreviewStyles { get; set; }

        /// <summary>
        /// May hold an id that is not in PreviewStyles; ResolvePreviewStyle turns it into an id the
        /// list contains, or into 1.
        /// </summary>
        public virtual int PreviewStyleId { get; set; }

        /// <summary>
        /// Raised by RefreshEmbeddedPreview, passing on its persistStyle flag.
        /// </summary>
        public event Action<bool> ZadanieOdswiezeniaPodgladu;
        public event Action ZadanieOdswiezeniaGriduPozycji;
        public event Action ZadanieSprzataniaPodgladu;
        #endregion

        #region Methods

        /// <summary>
        /// Styles 1 to 7 are always listed. Style 8 is added only when the factory reports it
        /// available, and the KSeF entry only when the current Entity is eligible, so the list
        /// reflects the document at the time it is built.
        /// </summary>
        private ObservableCollection<StylWydrukuMenuItem> BuildPreviewStyles()
        {
            var styles = new ObservableCollection<StylWydrukuMenuItem>
            {
                new() { StyleId = 1, DisplayName = Properties.Resources.DokumentExt_Styl1 },
                new() { StyleId = 2, DisplayName = Properties.Resources.DokumentExt_Styl2 },
                new() { StyleId = 3, DisplayName = Properties.Resources.DokumentExt_Styl3 },
                new() { StyleId = 4, DisplayName = Properties.Resources.DokumentExt_Styl4 },
                new() { StyleId = 5, DisplayName = Properties.Resources.DokumentExt_Styl5 },
                new() { StyleId = 6, DisplayName = Properties.Resources.DokumentExt_Styl6 },
                new() { StyleId = 7, DisplayName = Properties.Resources.DokumentExt_Styl7 }
            };

            if (StylWydrukuFactory.IsStyleAvailable(8))
            {
                styles.Add(new StylWydrukuMenuItem
                {
                    StyleId = 8,
                    DisplayName = Properties.Resources.DokumentExt_Styl8Wlasny
                });
            }

            if (Integrations.KSeF.KSeFEligibility.IsEligible(Entity))
            {
                styles.Add(new StylWydrukuMenuItem
                {
                    StyleId = KSeFPreviewStyleId,
                    DisplayName = "KSeF (wizualizacja)"
                });
            }

            return styles;
        }

        /// <summary>
        /// The KSeF id is checked first and returned as is, but only when it is listed. Any other
        /// id goes through NormalizeStyleId and is kept only if PreviewStyles contains the result.
        /// If PreviewStyles is null or lacks that id, style 1 is used; for example, the KSeF id on
        /// an ineligible document falls through to normalization.
        /// </summary>
        private int ResolvePreviewStyle()
        {
            if (PreviewStyleId == KSeFPreviewStyleId && PreviewStyles != null &&
                PreviewStyles.Any(x => x.StyleId == KSeFPreviewStyleId))
            {
                return KSeFPreviewStyleId;
            }

            var normalized = StylWydrukuFactory.NormalizeStyleId(PreviewStyleId);
            if (PreviewStyles != null && PreviewStyles.Any(x => x.StyleId == normalized))
            {
                return normalized;
            }

            return 1;
        }

        /// <summary>
        /// Gdy relacje do list słownikowych nie są załadowane, ustawia je z bazy po samym masterze dokumentu.
        /// </summary>
        private void EnsureNavigationProperties()
        {
            // Each navigation property is queried only when it is null and its foreign key is
            // above zero. For the nullable keys, the comparison with a null key is false, so
            // .Value is read only when the key is set.
            if (Entity == null)
                return;

            if (Entity.Waluta == null && Entity.WalutaID > 0)
            {
                Entity.Waluta = UnitOfWork.Waluty
                    .Where(x => x.WalutaID == Entity.WalutaID)
                    .FirstOrDefault();
            }

            if (Entity.TypDokumentu == null && Entity.TypDokumentuID > 0)
            {
                Entity.TypDokumentu = UnitOfWork.TypyDokumentow
                    .Where(x => x.TypDokumentuID == Entity.TypDokumentuID)
                    .FirstOrDefault();
            }

            if (Entity.Podatnik == null && Entity.PodatnikID > 0)
            {
                Entity.Podatnik = UnitOfWork.Podatnicy
                    .Where(x => x.PodatnikID == Entity.PodatnikID.Value)
                    .FirstOrDefault();
            }

            if (Entity.Kotrahent == null && Entity.KotrahentID > 0)
            {
                Entity.Kotrahent = UnitOfWork.Kotrahenci
                    .Where(x => x.KotrahentID == Entity.KotrahentID.Value)
                    .FirstOrDefault();
            }

            // When no taxpayer was found by id, or the document has none, the first taxpayer in
            // the unit of work is used instead.
            if (Entity.Podatnik == null)
            {
                Entity.Podatnik = UnitOfWork.Podatnicy
                    .FirstOrDefault();
            }

            // When no taxpayer exists at all, an empty Podatnik object is attached so that code
            // reading Entity.Podatnik does not get null; it is not added to the unit of work here.
            if (Entity.Podatnik == null)
            {
                Entity.Podatnik = new Podatnik();
            }
        }

        /// <summary>
        /// Only raises the event, so with no subscriber nothing happens.
        /// </summary>
        internal void RefreshEmbeddedPreview(bool persistStyle = false)
        {
            ZadanieOdswiezeniaPodgladu?.Invoke(persistStyle);
        }

        /// <summary>
        /// Odświeża dane sprzedawcy z DB BEZ ZAPISYWANIA i odświeża podgląd.
        /// </summary>
        private void OdswiezPodatnikaWPodgladzie()
        {
            // A separate FakturaDBContext is used so the values come from the database and not
            // from the unit of work's cached copy. They are copied field by field into the
            // Podatnik instance already attached to Entity, so only the in-memory object changes.
            try
            {
                if (Entity?.Podatnik == null)
                {
                    return;
                }

                var id = Entity.Podatnik.PodatnikID;
                using (var db = new FakturaDBContext())
                {
                    var src = db.Podatnicy.Find(id);
                    // When the taxpayer row no longer exists, the method returns before refreshing
                    // the preview.
                    if (src == null)
                    {
                        return;
                    }

                    var target = Entity.Podatnik;
                    target.LogoPhoto = src.LogoPhoto;
                    target.isLogo = src.isLogo;
                    target.LogoRozdzielczosc = src.LogoRozdzielczosc;
                    target.LogoOffsetX = src.LogoOffsetX;
                    target.LogoOffsetY = src.LogoOffsetY;
                    target.Name = src.Name;
                    target.Adress = src.Adress;
                    target.Code = src.Code;
                    target.City = src.City;
                    target.NIP = src.NIP;
                    target.Regon = src.Regon;
                    target.Phone = src.Phone;
                    target.Faks = src.Faks;
                    target.Email = src.Email;
                    target.WWW = src.WWW;
                }

                RefreshEmbeddedPreview(persistStyle: false);
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, and the preview is then not refreshed.
                App.LogStartup("OdswiezPodatnikaWPodgladzie: WYJATEK - " + ex.Message);
            }
        }

        /// <summary>
        /// The rate name stored on the position from the invoice wins. Otherwise the name is looked
        /// up by StawkaVATID in StawkiVATLista. An empty result excludes the position from the VAT
        /// breakdown.
        /// </summary>
        private string NazwaStawkiDoRozbicia(PozycjaDokumentu poz)
        {
            if (poz == null)
                return string.Empty;

            var z = poz.StawkaNazwaZFaktury();
            if (!string.IsNullOrEmpty(z))
                return z;

            // A StawkaVATID of 0 is treated as no rate at all.
            if (poz.StawkaVATID == 0)
                return string.Empty;

            return StawkiVATLista?.FirstOrDefault(x => x.StawkaVATID == poz.StawkaVATID)?.Name ?? string.Empty;
        }

        /// <summary>
        /// Positions come from the editor's Pozycje collection when it exists, otherwise from the
        /// entity's own collection.
        /// </summary>
        public virtual void OnStawkiLoaded()
        {
            var positions = Pozycje?.Cast<PozycjaDokumentu>().ToList()
                            ?? Entity?.PozycjeDokumentu?.ToList();

            if (positions == null || positions.Count == 0)
            {
                StawkiVAT = new ObservableCollection<StawkaVATRozbicie>();
                this.RaisePropertyChanged(x => x.StawkiVAT);
                if (Entity != null)
                {
                    Entity.WartoscBrutto = 0m;
                    Entity.SumaNetto = 0m;
                    // With no positions, the remaining amount becomes the negative of what was
                    // paid; for example, Zaplacono 50 gives Pozostalo -50.
                    Entity.Pozostalo = 0m - Entity.Zaplacono;
                    this.RaisePropertyChanged(x => x.Entity);
                }

                OdswiezPasekStanuSum();
                return;
            }

            // NazwaStawkiDoRozbicia runs twice per position, once to filter and once as the group
            // key. Only the VAT sum of each group is rounded, after summing, while net and gross
            // are summed without rounding. The query is lazy and is enumerated once by the loop
            // below.
            var groups = positions
                .Where(t => !string.IsNullOrEmpty(NazwaStawkiDoRozbicia(t)))
                .GroupBy(t => NazwaStawkiDoRozbicia(t))
                .Select(g => new
                {
                    StawkaName = g.Key,
                    WartoscNetto = g.Sum(a => a.WartoscNetto),
                    WartoscBrutto = g.Sum(a => a.WartoscBrutto),
                    KwotaVAT = Calculations.RoundCurrency(g.Sum(a => a.KwotaVAT))
                });

            var result = new ObservableCollection<StawkaVATRozbicie>();
            foreach (var row in groups)
            {
                result.Add(new StawkaVATRozbicie
                {
                    WartoscNetto = row.WartoscNetto,
                    WartoscBrutto = row.WartoscBrutto,
                    KwotaVAT = row.KwotaVAT,
                    StawkaVAT = row.StawkaName
                });
            }

            StawkiVAT = result;
            this.RaisePropertyChanged(x => x.StawkiVAT);

            if (Entity != null)
            {
                // The totals cover all positions, including those without a rate name. For
                // example, 100 gross at 23% plus 20 gross without a rate gives WartoscBrutto 120,
                // while the breakdown shows only 100.
                Entity.WartoscBrutto = positions.Sum(x => x.WartoscBrutto);
                Entity.SumaNetto = positions.Sum(x => x.WartoscNetto);
                Entity.Pozostalo = Entity.WartoscBrutto - Entity.Zaplacono;
                this.RaisePropertyChanged(x => x.Entity);
            }

            OdswiezPasekStanuSum();
        }

        public string PasekStanuNetto { get; private set; }

        public string PasekStanuBrutto { get; private set; }

        /// <summary>
        /// The currency name is taken first from the loaded Waluta, then from the currency lookup
        /// by WalutaID, and otherwise "PLN" is used.
        /// </summary>
        private string KodWalutyDoPaska()
        {
            if (Entity == null)
            {
                return "PLN";
            }

            if (Entity.Waluta != null && !string.IsNullOrEmpty(Entity.Waluta.Name))
            {
                return Entity.Waluta.Name;
            }

            if (Entity.WalutaID.HasValue && Entity.WalutaID.Value > 0)
            {
                var w = LookUpWaluty?.Entities?.FirstOrDefault(x => x.WalutaID == Entity.WalutaID.Value);
                if (w != null && !string.IsNullOrEmpty(w.Name))
                {
                    return w.Name;
                }
            }

            return "PLN";
        }

        public void OdswiezPasekStanuSum()
        {
            // Uses the same position source as OnStawkiLoaded, so the status bar and the header
            // totals add up the same list.
            var positions = Pozycje?.Cast<PozycjaDokumentu>().ToList()
                            ?? Entity?.PozycjeDokumentu?.ToList();

            if (Entity == null || positions == null || positions.Count == 0)
            {
                PasekStanuNetto = string.Empty;
                PasekStanuBrutto = string.Empty;
            }
            else
            {
                var kod = KodWalutyDoPaska();
                PasekStanuNetto = "Razem netto: " + positions.Sum(x => x.WartoscNetto).ToString(FormatSumyPaska) + " " + kod;
                PasekStanuBrutto = "Razem brutto: " + positions.Sum(x => x.WartoscBrutto).ToString(FormatSumyPaska) + " " + kod;
            }

            // Sent even when both texts are empty, so listeners also receive the cleared state.
            WyslijPasekStanuSum();
        }

        public void WyslijPasekStanuSum()
        {
            Messenger.Default.Send(
                (PasekStanuNetto ?? string.Empty) + "\u0001" + (PasekStanuBrutto ?? string.Empty),
                null,
                "PasekStanuSumyChanged");
        }

        /// <summary>
        /// Copies only a non-null UwagiText, so a null value never clears the stored Uwagi; Entity
        /// is assumed to be loaded.
        /// </summary>
        public virtual void UwagiChanged()
        {
            if (UwagiText != null)
            {
                Entity.Uwagi = UwagiText;
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        public virtual void ChangeDokumentKorygowany()
        {
            // A saved correction keeps its stored original: another choice in the field is put back.
            int? zapisany = IsNew() ? null : UnitOfWork.Dokumenty.Where(x => x.DokumentID == Entity.DokumentID).Select(x => x.OryginalnyDokumentID).FirstOrDefault();
            if (zapisany != null && zapisany != Entity.OryginalnyDokumentID)
                Entity.OryginalnyDokumentID = zapisany;
            // The corrected-document field sets only OryginalnyDokumentID; the navigation follows it
            // (here or by lazy loading), and the "before correction" grid is told of it.
            if (Entity.OryginalnyDokument?.DokumentID != Entity.OryginalnyDokumentID)
                Entity.OryginalnyDokument = UnitOfWork.Dokumenty.FirstOrDefault(x => x.DokumentID == Entity.OryginalnyDokumentID);
            this.RaisePropertyChanged(x => x.Entity);
            // Copying from the original happens only for a new document. A saved correction gets
            // its navigation updated, but its fields are left untouched.
            if (Entity.OryginalnyDokument != null && IsNew())
            {
                Dokument oryginal = Entity.OryginalnyDokument;
                Entity.KotrahentID = oryginal.KotrahentID;
                Entity.MagazynID = oryginal.MagazynID;
                Entity.MiejsceWystawienia = oryginal.MiejsceWystawienia;
                Entity.DataWystawienia = oryginal.DataWystawienia;
                Entity.DataZakonczenia = oryginal.DataZakonczenia;
                Entity.CzyCalyMiesiac = oryginal.CzyCalyMiesiac;
                Entity.FormaPlatnosciID = oryginal.FormaPlatnosciID;
                Entity.TerminZaplatyID = oryginal.TerminZaplatyID;
                Entity.SposobRozliczeniaID = oryginal.SposobRozliczeniaID;
                Entity.SposobSprzedazy = oryginal.SposobSprzedazy;
                Entity.WalutaID = oryginal.WalutaID;
                Entity.WersjaJezykowaID = oryginal.WersjaJezykowaID;
                // The buyer's fields are filled as when the buyer is chosen in the editor.
                ChangeKotrahent();

                // Another chosen original replaces the lines copied from the earlier one.
                foreach (PozycjaDokumentu kopia in Entity.PozycjeDokumentu.Where(x => x.OryginalnaPozycjaID != null).ToList())
                {
                    // Copies that were never attached to the unit of work are only dropped from
                    // the two collections. Attached ones are also removed from the unit of work.
                    if (UnitOfWork.PozycjeDokumentu.GetState(kopia) != Common.DataModel.EntityState.Detached)
                        UnitOfWork.PozycjeDokumentu.Remove(kopia);
                    Entity.PozycjeDokumentu.Remove(kopia);
                    // Pozycje is kept in step with Entity.PozycjeDokumentu, because totals and the
                    // status bar read Pozycje first.
                    Pozycje.Remove(kopia);
                }

                // The lines go into the editor only; the user's Save stores them with the header.
                foreach (PozycjaDokumentu pozycja in oryginal.PozycjeDokumentu)
                {
                    // Each copy records its source in OryginalnaPozycjaID, which is how the
                    // removal loop above recognises it when another original is chosen.
                    PozycjaDokumentu newPosition = new PozycjaDokumentu
                    {
                        OryginalnaPozycjaID = pozycja.PozycjaDokumentuID,
                        CenaBrutto = pozycja.CenaBrutto,
                        CenaNetto = pozycja.CenaNetto,
                        Ilosc = pozycja.Ilosc,
                        JednostkaMiaryID = pozycja.JednostkaMiaryID,
                        KwotaVAT = pozycja.KwotaVAT,
                        Rabat = pozycja.Rabat,
                        StawkaVATID = pozycja.StawkaVATID,
                        TowarID = pozycja.TowarID,
                        NazwaPozycji = pozycja.NazwaPozycji,
                        Uwagi = pozycja.Uwagi,
                        WartoscBrutto = pozycja.WartoscBrutto,
                        WartoscNetto = pozycja.WartoscNetto
                    };

                    Entity.PozycjeDokumentu.Add(newPosition);
                    Pozycje.Add(newPosition);
                }

                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        public virtual void AddNewUwagi()
        {
            var vm = NewUwagiCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null);
            vm.New();
        }

        public virtual void AddNewDodatkowyTekst()
        {
            var vm = NewDodatkoweTekstyCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null);
            vm.New();
        }

        /// <summary>
        /// The new recipient is opened through this editor's document manager, with InitNewOdbiorca
        /// as the initializer, so the record starts with isOdbiorca already set.
        /// </summary>
        public virtual void AddNewOdbiorca()
        {
            var documentManagerService = DocumentServices.DlaEdytora(this);
            var vm = OdbiorcaDokumentuCollectionViewModel.Create(null);
            documentManagerService.ShowNewEntityDocument(vm, InitNewOdbiorca, "");
        }

        private void InitNewOdbiorca(OdbiorcaDokumentu odbiorca)
        {
            odbiorca.isOdbiorca = true;
        }

        /// <summary>Po nowym koncie/odbiorcy: od razu widać go w lookupie (bez zamkniecia dialogu).</summary>
        internal void OdswiezLookupyOdbiorcow()
        {
            // The dynamic call works for any lookup object that has a Refresh method. Exceptions,
            // including a runtime binder error when no such method exists, are ignored so that a
            // failed refresh never breaks the dialog.
            try { dynamic odbiorcy = LookUpOdbiorcy; odbiorcy?.Refresh(); } catch { /* ignored */ }
            try { dynamic wystawcy = LookUpWystawcy; wystawcy?.Refresh(); } catch { /* ignored */ }
        }

        /// <summary>
        /// Synchronizuje pola formularza z Kotrahentem pobranym z bazy.
        /// NIE wywołuje onKotrahentLoad — unika zapętlenia Entity.Kotrahent → AssignedValues.
        /// </summary>
        private void SyncKotrahentFields()
        {
            // When the navigation is not loaded but KotrahentID is set, the buyer is queried from
            // the unit of work.
            var kotrahent = Entity?.Kotrahent;
            if (kotrahent == null && Entity != null && Entity.KotrahentID > 0)
            {
                kotrahent = UnitOfWork.Kotrahenci
                    .FirstOrDefault(x => x.KotrahentID == Entity.KotrahentID);
            }

            // The flag is true only while the buyer fields are assigned, and finally resets it
            // even if an assignment throws.
            _wypelnianiePolNabywcy = true;
            try
            {
                // Fields are filled when a buyer record exists or a buyer name is written on the
                // document. Most values come from the document's ZFaktury methods rather than from
                // the record, and only DodInfo is read from the Kotrahent record.
                if (Entity != null && (kotrahent != null || !string.IsNullOrEmpty(Entity.NazwaNabywcy)))
                {
                    if (Entity.Kotrahent == null && kotrahent != null)
                    {
                        Entity.Kotrahent = kotrahent;
                    }

                    NazwaFirmy = Entity.NazwaNabywcyZFaktury();
                    Adresfirmy = Entity.AdresNabywcyZFaktury();
                    KodFirmy = Entity.KodNabywcyZFaktury();
                    MiejscowoscFirmy = Entity.MiejscowoscNabywcyZFaktury();
                    NIPFirmy = Entity.NIPNabywcyZFaktury();
                    RegonFirmy = Entity.RegonNabywcyZFaktury();
                    TelefonFirmy = Entity.TelefonNabywcyZFaktury();
                    FaksFirmy = Entity.FaksNabywcyZFaktury();
                    DodInfoFirmy = kotrahent?.DodInfo;
                }
                else if (!MaRecznieWpisaneDaneNabywcy())
                {
                    NazwaFirmy = null;
                    Adresfirmy = null;
                    KodFirmy = null;
                    MiejscowoscFirmy = null;
                    NIPFirmy = null;
                    RegonFirmy = null;
                    TelefonFirmy = null;
                    FaksFirmy = null;
                    DodInfoFirmy = null;
                }
            }
            finally
            {
                _wypelnianiePolNabywcy = false;
            }

            // Notifications are raised after the flag is reset, so bindings see the final values
            // once the filling is done.
            this.RaisePropertyChanged(x => x.NazwaFirmy);
            this.RaisePropertyChanged(x => x.Adresfirmy);
            this.RaisePropertyChanged(x => x.KodFirmy);
            this.RaisePropertyChanged(x => x.MiejscowoscFirmy);
            this.RaisePropertyChanged(x => x.NIPFirmy);
            this.RaisePropertyChanged(x => x.RegonFirmy);
            this.RaisePropertyChanged(x => x.TelefonFirmy);
            this.RaisePropertyChanged(x => x.FaksFirmy);
        }
        #endregion
    }
}
