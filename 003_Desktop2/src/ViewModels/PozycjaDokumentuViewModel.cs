/*
 * Edits a single document line item (PozycjaDokumentu) through the invoice unit of work and offers
 * lookup lists of documents, goods, promotion funds, VAT rates and units. When a good is picked on
 * a new item, FillTowarMembers copies its VAT rate, unit and price level into the item, and
 * PrzeliczWartosci then recomputes the prices and totals. The net or gross sale mode comes from
 * the parent document or recurring invoice. Saving first refreshes the parent's totals, sends
 * messenger notifications around the base save, and returns the base result. The price mask and
 * culture follow the parent document's type and currency.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using Desktop2.Properties;
namespace Desktop2.ViewModels {
    // *** TYLKO POJEDYNCZY OBIEKT ***
    public class PozycjaDokumentuViewModel : SingleObjectViewModel<PozycjaDokumentu, int, IFakturaDBContextUnitOfWork> {
        /// <summary>
        /// Built through ViewModelSource so the POCO proxy is used, which also turns the public
        /// virtual EditFundusz into a bindable command.
        /// </summary>
        public static PozycjaDokumentuViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new PozycjaDokumentuViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// When no factory is passed, the shared one from UnitOfWorkSource is used; the two
        /// expressions choose the entity collection and a property of the item for the base class.
        /// </summary>
        protected PozycjaDokumentuViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) 
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory()
                  , x => x.PozycjeDokumentu
                  , x => x.Uwagi)
        {
        }

        /// <summary>
        /// Each lookup is obtained from the base helper by naming this property and the
        /// unit-of-work collection that feeds it.
        /// </summary>
        public IEntitiesViewModel<Dokument> LookUpDokumenty {
            get {
                return GetLookUpEntitiesViewModel<PozycjaDokumentuViewModel, Dokument, int>(
                    x => x.LookUpDokumenty, x => x.Dokumenty);
            }
        }

        public IEntitiesViewModel<Towar> LookUpTowary {
            get {
                return GetLookUpEntitiesViewModel<PozycjaDokumentuViewModel, Towar, int>(
                    x => x.LookUpTowary, x => x.Towary);
            }
        }

        public IEntitiesViewModel<FunduszPromocji> LookUpFundusze {
            get {
                return GetLookUpEntitiesViewModel<PozycjaDokumentuViewModel, FunduszPromocji, int>(
                    x => x.LookUpFundusze, x => x.FunduszePromocji);
            }
        }

        public IEntitiesViewModel<StawkaVAT> LookUpStawki {
            get {
                return GetLookUpEntitiesViewModel<PozycjaDokumentuViewModel, StawkaVAT, int>(
                    x => x.LookUpStawki, x => x.StawkiVAT);
            }
        }

        public IEntitiesViewModel<JednostkaMiary> LookUpJednostki {
            get {
                return GetLookUpEntitiesViewModel<PozycjaDokumentuViewModel, JednostkaMiary, int>(
                    x => x.LookUpJednostki, x => x.JednostkiMiary);
            }
        }
        // widocznosc kolumny "Fundusz" w Gridzie pozycji dokumentu  
        public string FunduszVisible { get; set; }
        /// <summary>
        /// FunduszVisible is an auto-property that does not notify by itself, so this setter raises
        /// the change explicitly; FillTowarMembers passes "Visible" or "Collapsed".
        /// </summary>
        void SetFunduszVisible(string value) {
            FunduszVisible = value;
            this.RaisePropertyChanged(p => p.FunduszVisible);
        }



        /// <summary>
        /// Does nothing unless the item has a promotion fund; a null FunduszPromocjiID would be
        /// passed as 0.
        /// </summary>
        public virtual void EditFundusz()
        {
            if(Entity!=null && Entity.FunduszPromocji!=null)
            DocumentServices.DlaEdytora(this).ShowExistingEntityDocument<FunduszPromocji, int>(this, Entity.FunduszPromocjiID.GetValueOrDefault());
        
        }

        /// <summary>
        /// Created on first access and reused afterwards; the other commands in this class follow
        /// the same pattern.
        /// </summary>
        ICommand _FillTowarMembersCommand;
        public ICommand FillTowarMembersCommand {
            get {
                if(_FillTowarMembersCommand == null) {
                    _FillTowarMembersCommand = new DelegateCommand(() => FillTowarMembers());
                }
                return _FillTowarMembersCommand;
            }
        }

        /// <summary>
        /// Price level order: a positive PoziomCenowyID on the contractor wins and is returned
        /// unchanged; otherwise the purchase or sale level from settings is returned plus one.
        /// Example: no contractor level and CenyPoziomSprzedaz = 1 on a sales document gives 2,
        /// which ApplyTowarPriceLevel maps to the B prices.
        /// </summary>
        int ResolveTowarPriceLevel() {
            if(Entity == null || Entity.Dokument == null) return Settings.Default.CenyPoziomSprzedaz + 1;
            var kontrahent = Entity.Dokument.Kotrahent;
            // The navigation property may not be loaded, so the contractor is looked up by its ID,
            // but only when that ID is positive.
            if(kontrahent == null && Entity.Dokument.KotrahentID > 0)
                kontrahent = UnitOfWork.Kotrahenci.FirstOrDefault(x => x.KotrahentID == Entity.Dokument.KotrahentID);
            if(kontrahent != null && kontrahent.PoziomCenowyID > 0) return kontrahent.PoziomCenowyID;
            var typ = Entity.Dokument.TypDokumentu;
            if(typ == null && Entity.Dokument.TypDokumentuID > 0)
                typ = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.Dokument.TypDokumentuID);
            // An unresolved document type is treated as a sale, so the sale setting is used.
            return (typ != null && DokumentTypy.CzyDokumentZakupu(typ.TypyDokumentowEnum) ? Settings.Default.CenyPoziomZakup : Settings.Default.CenyPoziomSprzedaz) + 1;
        }

        /// <summary>
        /// Czy bieżący dokument (do którego należy pozycja) jest zakupowy. Dotyczy faktyczne
        /// dokumentów Dokument; pozycji FCb / ZS zawsze mają tryb sprzedażowy.
        /// </summary>
        bool CzyDokumentZakupowy()
        {
            // Any exception, a missing document or an unknown type gives false, so the price mask
            // falls back to sale mode.
            try {
                if(Entity == null || Entity.Dokument == null) return false;
                var typ = Entity.Dokument.TypDokumentu;
                if(typ == null && Entity.Dokument.TypDokumentuID > 0)
                    typ = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.Dokument.TypDokumentuID);
                return typ != null && DokumentTypy.CzyDokumentZakupu(typ.TypyDokumentowEnum);
            }
            catch { return false; }
        }

        /// <summary>
        /// Maska cen pozycji dokumentu, zależna od tego, czy dokument jest zakupowy.
        /// </summary>
        public string MaskaCeny => Helpers.FormatLiczb.MaskaCenyDokumentu(CzyDokumentZakupowy());

        /// <summary>
        /// Kultura obsługująca format ceny dla edytora pozycji. Najpierw waluta dokumentu, a dla
        /// FCb/ZS fallback na CurrentCulture.
        /// </summary>
        public System.Globalization.CultureInfo KulturaCeny {
            // Uses the culture of the document's currency, which is loaded by ID when the
            // navigation is empty; with no document or on an exception it returns CurrentCulture.
            get {
                try {
                    if(Entity == null || Entity.Dokument == null)
                        return System.Globalization.CultureInfo.CurrentCulture;
                    var waluta = Entity.Dokument.Waluta;
                    if(waluta == null && Entity.Dokument.WalutaID > 0)
                        waluta = UnitOfWork.Waluty.FirstOrDefault(x => x.WalutaID == Entity.Dokument.WalutaID);
                    return Helpers.FormatLiczb.KulturaWaluty(waluta?.CultureInfo);
                }
                catch { return System.Globalization.CultureInfo.CurrentCulture; }
            }
        }

        /// <summary>
        /// Level 2 selects the B prices and 3 the C prices; every other value, including 1, 0 or 4,
        /// falls back to the A prices. Net and gross prices are always set together.
        /// </summary>
        void ApplyTowarPriceLevel() {
            if(Entity == null || Entity.Towar == null) return;
            int poziom = ResolveTowarPriceLevel();
            if(poziom == 2) {
                Entity.CenaNetto = Entity.Towar.CenaNettoB;
                Entity.CenaBrutto = Entity.Towar.CenaBruttoB;
            } else if(poziom == 3) {
                Entity.CenaNetto = Entity.Towar.CenaNettoC;
                Entity.CenaBrutto = Entity.Towar.CenaBruttoC;
            } else {
                Entity.CenaNetto = Entity.Towar.CenaNettoA;
                Entity.CenaBrutto = Entity.Towar.CenaBruttoA;
            }
        }

        /// <summary>
        /// Copying runs only for a new item that has a good chosen, so editing an existing item
        /// keeps its prices and unit.
        /// </summary>
        void FillTowarMembers() {
            if(IsNew() && Entity.TowarID != 0) {
                // The good and its VAT rate are dereferenced without checks, so both must be
                // loaded here; the rate value is read before the IDs are overwritten.
                var wartoscStawkiVatTowaru = Entity.Towar.StawkaVAT.Wartosc;
                Entity.StawkaVATID = Entity.Towar.StawkaVATID.GetValueOrDefault();
                Entity.JednostkaMiaryID = Entity.Towar.JednostkaMiaryID.GetValueOrDefault();
                Entity.Ilosc = 1;
                SposobSprzedazy sposobSprzedazy = SposobSprzedazy.netto;
                if(Entity.Dokument != null) sposobSprzedazy = Entity.Dokument.SposobSprzedazy;
                // When both parents are set, the recurring invoice's sale mode overrides the
                // document's.
                if(Entity.FakturaCykliczna != null) sposobSprzedazy = Entity.FakturaCykliczna.SposobSprzedazy;
                if(sposobSprzedazy == SposobSprzedazy.netto) {
                    // *** NETTO *** 
                    ApplyTowarPriceLevel();
                } else {
                    // *** BRUTTO *** 
                    ApplyTowarPriceLevel();
                }
                // Notifies for the whole Entity so the editor reloads every copied field before
                // the totals are recomputed.
                this.RaisePropertyChanged(x => Entity);
                PrzeliczWartosci(wartoscStawkiVatTowaru);
            }
            // Fund column visibility is refreshed on every run, also for existing items, and is
            // shown only for advance invoices (Fzaliczkowa).
            if(Entity != null && Entity.Dokument != null) {
                var typ = Entity.Dokument.TypDokumentu;
                if(typ == null && Entity.Dokument.TypDokumentuID > 0)
                    typ = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.Dokument.TypDokumentuID);
                if(typ != null && typ.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa) {
                    SetFunduszVisible("Visible");
                } else {
                    SetFunduszVisible("Collapsed");
                }
            }
         }
        ICommand _PrzeliczWartosciCommand;
        public ICommand PrzeliczWartosciCommand {
            get {
                if(_PrzeliczWartosciCommand == null) {
                    _PrzeliczWartosciCommand = new DelegateCommand(() => PrzeliczWartosci());
                }
                return _PrzeliczWartosciCommand;
            }
        }

        /// <summary>
        /// A non-empty stored VAT name means the stored rate value is used; otherwise the rate
        /// comes from the linked StawkaVAT. When neither is present, nothing is recalculated.
        /// </summary>
        void PrzeliczWartosci() {
            if(!string.IsNullOrEmpty(Entity.StawkaVATNazwa)) 
                PrzeliczWartosci(Entity.StawkaVATWartosc);
            else if(Entity.StawkaVAT != null) PrzeliczWartosci(Entity.StawkaVAT.Wartosc);
        }

        /// <summary>
        /// The price entered in the current mode is the input. Example: a gross document with no
        /// recurring invoice uses CenaBrutto and passes false as the net flag. Exemption is decided
        /// from the VAT name together with the rate.
        /// </summary>
        void PrzeliczWartosci(double stawka) {
            SposobSprzedazy sposobSprzedazy = SposobSprzedazy.netto;
            if(Entity.Dokument != null) sposobSprzedazy = Entity.Dokument.SposobSprzedazy;
            if(Entity.FakturaCykliczna != null) sposobSprzedazy = Entity.FakturaCykliczna.SposobSprzedazy;
            bool czyStawkaZwolniona = Calculations.CzyStawkaZwolniona(
                !string.IsNullOrEmpty(Entity.StawkaVATNazwa) ? Entity.StawkaVATNazwa : Entity.StawkaVAT?.Name,
                stawka);

            decimal bazowaCena = sposobSprzedazy == SposobSprzedazy.netto ? Entity.CenaNetto : Entity.CenaBrutto;
            Calculations.CalculatePositionValuesLikeVb6(
                Entity.Ilosc,
                bazowaCena,
                Entity.Rabat,
                stawka,
                sposobSprzedazy == SposobSprzedazy.netto,
                czyStawkaZwolniona,
                out decimal cenaNetto,
                out decimal cenaBrutto,
                out decimal wartoscNetto,
                out decimal kwotaVAT,
                out decimal wartoscBrutto
            );

            // Both prices are overwritten, so the price that was not entered is always derived
            // from the calculation.
            Entity.CenaNetto = cenaNetto;
            Entity.CenaBrutto = cenaBrutto;
            Entity.KwotaVAT = kwotaVAT;
            Entity.WartoscNetto = wartoscNetto;
            Entity.WartoscBrutto = wartoscBrutto;

            this.RaisePropertyChanged(x => Entity);
        }

        ICommand _AddNewJednostkaCommand;
        public ICommand AddNewJednostkaCommand {
            get {
                if(_AddNewJednostkaCommand == null) {
                    _AddNewJednostkaCommand = new DelegateCommand(() => AddNewJednostka());
                }
                return _AddNewJednostkaCommand;
            }
        }
        /// <summary>
        /// Opens an editor for a new unit of measure through the editor's document service; the
        /// Stawka and Towar variants below work the same way.
        /// </summary>
        void AddNewJednostka() {
            NewJednostkaCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
        }

        ICommand _AddNewStawkaCommand;
        public ICommand AddNewStawkaCommand {
            get {
                if(_AddNewStawkaCommand == null) {
                    _AddNewStawkaCommand = new DelegateCommand(() => AddNewStawka());
                }
                return _AddNewStawkaCommand;
            }
        }
        void AddNewStawka() {
            NewStawkaCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
        }

        ICommand _AddNewTowarCommand;
        public ICommand AddNewTowarCommand {
            get {
                if(_AddNewTowarCommand == null) {
                    _AddNewTowarCommand = new DelegateCommand(() => AddNewTowar());
                }
                return _AddNewTowarCommand;
            }
        }
        void AddNewTowar() {
            NewTowarCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which is reported against the named
        /// field; for example, Ilosc = 0 fails here before the base checks run.
        /// </summary>
        protected override bool WeryfikacjaDanych() {
            if(Entity == null) return false;

            if(Entity.TowarID <= 0) {
                return WeryfikacjaBlad("Brak wypełnionego pola: Towar", "TowarID");
            }

            if(Entity.Ilosc <= 0) {
                return WeryfikacjaBlad("Ilość musi być większa od zera", "Ilosc");
            }

            return base.WeryfikacjaDanych();
        }

        /// <summary>
        /// The parent totals are summed over the parent's whole item collection, the Changed
        /// message is sent before the base save, and the parent object itself is sent after it. An
        /// item with no parent is saved without either step.
        /// </summary>
        protected override bool SaveCore() {
            if(Entity.Dokument != null) {
                // Example: items worth 100 and 23 gross with 50 paid give WartoscBrutto 123 and
                // Pozostalo 73.
                Entity.Dokument.Pozostalo = Entity.Dokument.PozycjeDokumentu.Sum(x => x.WartoscBrutto) - Entity.Dokument.Zaplacono;
                Entity.Dokument.WartoscBrutto = Entity.Dokument.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
                this.RaisePropertyChanged(x => x.Entity);
                Messenger.Default.Send(new EntityMessage<PozycjaDokumentu, int>(Entity.PozycjaDokumentuID, EntityMessageType.Changed));
                bool result = base.SaveCore();
                Messenger.Default.Send(Entity.Dokument);
                return result;
            } else if(Entity.FakturaCykliczna != null) {
                Entity.FakturaCykliczna.WartoscBrutto = Entity.FakturaCykliczna.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
                Entity.FakturaCykliczna.WartoscNetto = Entity.FakturaCykliczna.PozycjeDokumentu.Sum(x => x.WartoscNetto);
                this.RaisePropertyChanged(x => x.Entity);
                Messenger.Default.Send(new EntityMessage<PozycjaDokumentu, int>(Entity.PozycjaDokumentuID, EntityMessageType.Changed));
                bool result = base.SaveCore();
                Messenger.Default.Send(Entity.FakturaCykliczna);
                return result;
            } else return base.SaveCore();
        }

        //wydruk pozycji dokumentu

        ICommand _DrukujCommand;
        public ICommand DrukujCommand {
            get {
                if(_DrukujCommand == null) {
                    _DrukujCommand = new DelegateCommand(() => Drukuj());
                }
                return _DrukujCommand;
            }

        }

        void Drukuj() {
        }
    }

    /// <summary>
    /// Plain data row for report aggregation, holding text columns and decimal amounts with no
    /// behaviour of its own.
    /// </summary>
    public class PozycjaRaportuAgregat {
        public string Nazwa { get; set; }
        public string Symbol { get; set; }
        public string StawkaVATNazwa { get; set; }
        public string JM { get; set; }
        public decimal CenaNetto { get; set; }
        public string Waluta { get; set; }
        public decimal Ilosc { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal KwotaVAT { get; set; }
        public decimal WartoscBrutto { get; set; }
    }
}
