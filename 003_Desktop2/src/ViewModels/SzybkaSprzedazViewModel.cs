/*
 * Drives a quick-sale screen. It builds one sales document with defaults taken from application
 * settings, collects lines picked from a filtered list of goods, and then prints and saves that
 * document. Lines live in the Pozycje grid collection and are copied into the document only when
 * it is printed on the system printer or saved on Enter. The shared GlobalVar.CzySzybkarozliczenie
 * flag switches the function keys between two modes: editing (add a line, open the drawer, toggle
 * the document type) and settlement, where each key records the amount paid by one method through
 * CenyPress. The price, quantity, discount and payment dialogs all reuse one ZmianaCenyViewModel,
 * and each line edit is recomputed through RecalculatePozycjaTotals before the total labels are
 * rebuilt.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Helpers;
using Desktop2.Integrations.FiscalPrinter;
using Desktop2.Preview;
using Desktop2.Reports;
using Desktop2.Views.Common;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using System.Windows;
using System.Windows.Input;
using Desktop2.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// POCO view model for the quick-sale window. It works on the single document created in the
    /// constructor and persists it through the unit of work passed in. The document is added to
    /// that unit of work and saved only when EnterPress gets a yes to the save prompt.
    /// </summary>
    [POCOViewModel]
    public class SzybkaSprzedazViewModel : ViewModelBase
    {
        /// <summary>
        /// The document being built. It is added to the unit of work explicitly in EnterPress just
        /// before saving, and its lines are synchronised from the grid at that point.
        /// </summary>
        public Dokument dok;
        public Towar _SelectedTowar;
        public PozycjaDokumentu _SelectedPozycja;

        /// <summary>
        /// Description text placed on the document when the first taxpayer row is marked as
        /// VAT-exempt.
        /// </summary>
        private static string PodatnikZwolnionyText
            => Properties.Resources.SzybkaSprzedaz_PodatnikZwolniony;

        /// <summary>
        /// Source of every lookup (goods, VAT rates, units, contractors, document types, numbering)
        /// and the context that EnterPress saves.
        /// </summary>
        public IFakturaDBContextUnitOfWork _unifOfWork { get; set; }
        /// <summary>
        /// Resolved on every access. EnterPress uses it to close the window after a successful
        /// save.
        /// </summary>
        private ICurrentWindowService CurrentWindowService { get { return this.GetService<ICurrentWindowService>(); } }
        public virtual ICurrentWindowService WindowService { get { return null; } }
        /// <summary>
        /// Running sequence number returned by the numbering calculation for the current document
        /// type. After saving, the numbering row for that type is moved to CurrentNumber + 1.
        /// </summary>
        public int CurrentNumber { get; set; }
        /// <summary>
        /// Caption for the document: a type name, then " nr: ", then the formatted number. It is
        /// rebuilt whenever the document type changes.
        /// </summary>
        public string NazwaNumer { get; set; }
        /// <summary>
        /// Backing store of Pozycje. OdswiezGridPozycji replaces it with a copy, so other code
        /// should go through Pozycje rather than keep a reference to an older collection.
        /// </summary>
        public ObservableCollection<PozycjaDokumentu> _pozycje = new ObservableCollection<PozycjaDokumentu>();
        /// <summary>
        /// Payment kind written to the fiscal receipt. It stays cash until CenyPress records an
        /// amount for another method, and afterwards holds the last method entered.
        /// </summary>
        private string SelectedPaymentType = "GOTOWKA";

        /// <summary>
        /// Visibility, as a string, of the lock overlay. The lock and unlock commands switch it
        /// between Visible and Collapsed.
        /// </summary>
        public string BlokadaVisible { get; set; } = "Collapsed";

        public SzybkaSprzedazViewModel(IFakturaDBContextUnitOfWork UnifOfWork)
        {
            _unifOfWork = UnifOfWork;

            // Services are excluded here and in every later product filter, so only goods can be
            // added to a sale.
            Towary = new ObservableCollection<Towar>(_unifOfWork.Towary.Where(x => x.TypTowaruEnum != TypTowaruEnum.Usluga).ToList());
            _pozycje = new ObservableCollection<PozycjaDokumentu>();
            // Totals and change start at zero and the settlement panel starts hidden, matching an
            // empty grid.
            Razem = "RAZEM 0.0";
            LBLRazem = "RAZEM: 0.0";
            LBLPozostalo = "RESZTA: 0.0";
            SetRozliczenieVisible("Collapsed");
            SetNieRozliczenieVisible("Visible");

            // Shared flag cleared at start. EnterPress sets it back to true only after the
            // document has been saved.
            GlobalVar.CzyOtworzycSzybka = false;
            dok = _unifOfWork.Dokumenty.Create();
            dok.DataWystawienia = DateTime.Now;
            dok.DataZakonczenia = DateTime.Now;

            // Each of these settings uses 0 as "not set" and falls back to ID 1. For example,
            // MagazynDokument = 0 gives MagazynID = 1, while MagazynDokument = 3 gives 3.
            if (Properties.Settings.Default.MagazynDokument != 0) { dok.MagazynID = Properties.Settings.Default.MagazynDokument; }
            else { dok.MagazynID = 1; }

            if (Properties.Settings.Default.WalutaDokument != 0) { dok.WalutaID = Properties.Settings.Default.WalutaDokument; }
            else { dok.WalutaID = 1; }

            if (Properties.Settings.Default.WersjaJezykowaDokument != 0) { dok.WersjaJezykowaID = Properties.Settings.Default.WersjaJezykowaDokument; }
            else { dok.WersjaJezykowaID = 1; }

            if (Properties.Settings.Default.SposobPlatnosciDokument != 0) { dok.FormaPlatnosciID = Properties.Settings.Default.SposobPlatnosciDokument; }
            else { dok.FormaPlatnosciID = 1; }

            // The taxpayer ID is fixed to 1 here, while the exemption check below reads whichever
            // taxpayer row comes first.
            dok.PodatnikID = 1;
            // An integer setting that is not a defined SposobSprzedazy value falls back to 1. This
            // sale mode later decides whether F7 edits the net or the gross price.
            dok.SposobSprzedazy = (SposobSprzedazy)(Enum.IsDefined(typeof(SposobSprzedazy), Properties.Settings.Default.SposobSprzedazyDokument) ? Properties.Settings.Default.SposobSprzedazyDokument : 1);
            dok.SplitPayment = Properties.Settings.Default.SplitPaymentDokument;
            dok.FakturaUproszczona = Properties.Settings.Default.FakturaUproszczona;

            // For a VAT-exempt taxpayer the document description is preset with the exemption
            // text.
            var podatnik = _unifOfWork.Podatnicy.FirstOrDefault();
            if (podatnik?.PodatnikZwolniony == true)
            {
                dok.Opis = PodatnikZwolnionyText;
            }

            // The document type is chosen in order: the type ID configured in settings, else the
            // first receipt type, else the first sales invoice type.
            TypDokumentu? typDokSprzedaz = null;
            if (Properties.Settings.Default.TypDokumentuSprzedaz != 0)
            {
                typDokSprzedaz = _unifOfWork.TypyDokumentow
                    .Where(x => x.TypDokumentuID == Properties.Settings.Default.TypDokumentuSprzedaz)
                    .FirstOrDefault();
            }
            if (typDokSprzedaz == null)
            {
                typDokSprzedaz = _unifOfWork.TypyDokumentow
                    .Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.Paragon)
                    .FirstOrDefault();
            }
            if (typDokSprzedaz == null)
            {
                typDokSprzedaz = _unifOfWork.TypyDokumentow
                    .Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz)
                    .FirstOrDefault();
            }
            // With no usable type the constructor stops here. The document is then left without a
            // type or number, and CurrentNumber stays 0.
            if (typDokSprzedaz == null)
                return;
            dok.TypDokumentuID = typDokSprzedaz.TypDokumentuID;
            // CalculateDokumentNumber returns the formatted number and fills the year, month and
            // running sequence values through the ref arguments. All four are stored on the
            // document.
            int NM = 0, NR = 0, nailrow = 0;
            dok.NumerDokumentu = Calculations.CalculateDokumentNumber(dok.DataWystawienia, typDokSprzedaz.TypDokumentuID, typDokSprzedaz.TypyDokumentowEnum, ref NR, ref NM, ref nailrow);
            dok.NumerAsInt = nailrow;
            dok.NumerMiesiaca = NM;
            dok.NumerRoku = NR;
            CurrentNumber = nailrow;
            NazwaNumer = DokumentTypy.NazwaTypu(typDokSprzedaz.TypyDokumentowEnum) + " nr: " + dok.NumerDokumentu;
        }

        public ObservableCollection<Towar> Towary { get; set; }

        /// <summary>
        /// Lines shown in the grid. The protected setter lets OdswiezGridPozycji swap in a fresh
        /// collection holding the same line objects.
        /// </summary>
        public virtual ObservableCollection<PozycjaDokumentu> Pozycje
        {
            get { return _pozycje; }
            protected set { _pozycje = value; }
        }

        /// <summary>
        /// Product chosen in the search list. The filter commands set it to the first match, and
        /// F4Press reads it to build a new line.
        /// </summary>
        public virtual Towar SelectedTowar
        {
            get { return _SelectedTowar; }
            set
            {
                _SelectedTowar = value;
            }
        }

        /// <summary>
        /// Chooses the price level for new lines. A contractor's own level wins when it is
        /// positive. Otherwise the level is the CenyPoziomSprzedaz setting plus one, so a setting
        /// of 0 gives level 1 and a setting of 1 gives level 2.
        /// </summary>
        private int ResolveTowarPriceLevel()
        {
            int fallbackLevel = Properties.Settings.Default.CenyPoziomSprzedaz + 1;
            if (dok == null)
                return fallbackLevel;

            // The navigation property may be unloaded even when an ID is set, so in that case the
            // contractor is fetched by KotrahentID.
            var kotrahent = dok.Kotrahent;
            if (kotrahent == null && dok.KotrahentID > 0)
                kotrahent = _unifOfWork.Kotrahenci.FirstOrDefault(x => x.KotrahentID == dok.KotrahentID);

            if (kotrahent != null && kotrahent.PoziomCenowyID > 0)
                return kotrahent.PoziomCenowyID;

            return fallbackLevel;
        }

        /// <summary>
        /// Copies the net and gross unit prices of the resolved level onto the line. Level 2 uses
        /// the B prices and level 3 the C prices. Any other value, including a contractor level
        /// above 3, uses the A prices.
        /// </summary>
        private void ApplyTowarPriceLevel(PozycjaDokumentu pozycja, Towar towar)
        {
            if (pozycja == null || towar == null)
                return;

            var level = ResolveTowarPriceLevel();
            if (level == 2)
            {
                pozycja.CenaNetto = towar.CenaNettoB;
                pozycja.CenaBrutto = towar.CenaBruttoB;
                return;
            }

            if (level == 3)
            {
                pozycja.CenaNetto = towar.CenaNettoC;
                pozycja.CenaBrutto = towar.CenaBruttoC;
                return;
            }

            pozycja.CenaNetto = towar.CenaNettoA;
            pozycja.CenaBrutto = towar.CenaBruttoA;
        }

        /// <summary>
        /// Replaces Pozycje with a new collection holding the same line objects, so the bound grid
        /// re-reads values changed in place. The selected line is remembered first and restored
        /// afterwards; this works because the same object is still present in the copy.
        /// </summary>
        private void OdswiezGridPozycji()
        {
            var selected = SelectedPozycja;
            Pozycje = new ObservableCollection<PozycjaDokumentu>(_pozycje);
            SelectedPozycja = selected;
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Computes line values from the net unit price regardless of sale mode: net = price ×
        /// quantity less the discount percent, VAT comes from Calculations.WyliczKwoteVAT, and
        /// gross = net + VAT. For CenaNetto 10, Ilosc 3 and Rabat 10, net is 30 − 3 = 27; if the
        /// helper yields 6.21 for 23%, gross is 33.21.
        /// </summary>
        private void RecalculatePozycjaTotals(PozycjaDokumentu pozycja, StawkaVAT stawka)
        {
            // Without a line or a VAT rate the line is left unchanged.
            if (pozycja == null || stawka == null)
                return;

            decimal rabatFactor = Convert.ToDecimal(pozycja.Rabat) / 100m;
            decimal wartoscNetto = pozycja.CenaNetto * pozycja.Ilosc;
            wartoscNetto = wartoscNetto - (wartoscNetto * rabatFactor);
            decimal kwotaVAT = Calculations.WyliczKwoteVAT(wartoscNetto, stawka.Wartosc, true);

            pozycja.WartoscNetto = wartoscNetto;
            pozycja.KwotaVAT = kwotaVAT;
            pozycja.WartoscBrutto = wartoscNetto + kwotaVAT;
        }

        /// <summary>
        /// Grid line targeted by the price, quantity, discount and delete commands. Each of those
        /// commands does nothing when it is null.
        /// </summary>
        public virtual PozycjaDokumentu SelectedPozycja
        {
            get { return _SelectedPozycja; }
            set
            {
                _SelectedPozycja = value;
            }
        }

        /// <summary>
        /// The total and payment labels are plain strings that raise no change notice on their own,
        /// so every method that sets them calls RaisePropertiesChanged to refresh the view.
        /// </summary>
        public string Razem { get; set; }
        public string LBLRazem { get; set; }
        public string LBLPozostalo { get; set; }
        public string LBLGotowka { get; set; }
        public string LBLKartaKredytowa { get; set; }
        public string LBLKartaPlatnicza { get; set; }
        public string LBLKartaVisa { get; set; }
        public string LBLPrzelew { get; set; }
        public string LBLInna { get; set; }
        public bool czyNowyOtworzyc { get; set; }

        private ICommand _EnterPressCommand;

        /// <summary>
        /// Each command is created on first access and then cached, so the view always binds to the
        /// same instance.
        /// </summary>
        public ICommand EnterPressCommand
        {
            get
            {
                if (_EnterPressCommand == null)
                    _EnterPressCommand = new DelegateCommand(EnterPress);
                return _EnterPressCommand;
            }
        }

        /// <summary>
        /// Finishes a sale, in settlement mode only. It prints (on the fiscal printer, or on the
        /// system printer if the user agrees), then asks whether to save. On yes it persists the
        /// document, advances the numbering and closes the window. Declining the save leaves the
        /// window open with its lines, even if a receipt was already printed.
        /// </summary>
        private void EnterPress()
        {
            if (!GlobalVar.CzySzybkarozliczenie)
                return;

            // The type navigation property can be null because only TypDokumentuID is set on the
            // document, so the prompt text falls back to "dokument".
            string docKindName = dok.TypDokumentu != null
                ? dok.TypDokumentu.Name.ToLower()
                : "dokument";

            // Printer currently held by the shared fiscal printer manager.
            var printer = FiscalPrinterManager.Instance.Current;

            if (printer.IsConnected)
            {
                // Drukarka podpięta -> drukuj fizyczny fiskal
                var receipt = BuildFiscalReceipt();
                printer.PrintReceipt(receipt);
            }
            else
            {
                // Brak drukarki -> fallback do zwyklego wydruku na drukarce systemowej
                var zapytanieDruk = string.Format(Properties.Resources.SzybkaSprzedaz_DrukarkaFiskalnaNiePodlaczona, docKindName);
                if (Komunikaty.Pytanie(zapytanieDruk, Properties.Resources.SzybkaSprzedaz_DrukarkaFiskalna, null, true))
                {
                    DrukujNaDrukarceSystemowej();
                }
            }

            // Niezaleznie od stanu drukarki pytamy o zapis dokumentu
            var zapytanieZapis = string.Format(Properties.Resources.SzybkaSprzedaz_CzyZapisac, docKindName);
            if (Komunikaty.Pytanie(zapytanieZapis, Properties.Resources.SzybkaSprzedaz_ZapisDokumentu, null, true))
            {
                // Lines live only in the grid until this point. They are attached to the document
                // just before it is added and saved. Lines removed from the grid are detached.
                foreach (var usunieta in dok.PozycjeDokumentu.Where(p => !Pozycje.Contains(p)).ToList())
                    dok.PozycjeDokumentu.Remove(usunieta);

                foreach (var pozycja in Pozycje)
                {
                    if (!dok.PozycjeDokumentu.Contains(pozycja))
                        dok.PozycjeDokumentu.Add(pozycja);
                }

                // The header total is the sum of line gross values, recomputed just before saving.
                dok.WartoscBrutto = Pozycje.Sum(x => x.WartoscBrutto);
                // The document is added to the unit of work only now and then saved, so the header
                // and its lines are stored together.
                _unifOfWork.Dokumenty.Add(dok);
                _unifOfWork.SaveChanges();

                // All numbering rows are loaded into memory, and the first row for this document
                // type gets NumeracjaOD = CurrentNumber + 1. For example, a sale numbered 15 sets
                // the next start to 16. This change is saved separately, after the document
                // itself.
                _unifOfWork.Numeracje.ToList()
                    .Where(x => x.TypDokumentuID == dok.TypDokumentuID)
                    .FirstOrDefault().NumeracjaOD = CurrentNumber + 1;
                _unifOfWork.SaveChanges();

                // Marks the sale as saved through the shared flag, then closes the window.
                GlobalVar.CzyOtworzycSzybka = true;
                CurrentWindowService.Close();
            }
        }

        /// <summary>
        /// Maps the grid lines to a fiscal receipt. The total and the paid amount are both the
        /// summed gross values, and the payment kind is the last method chosen in CenyPress (cash
        /// by default). Each line costs three lookups: product, VAT rate and unit.
        /// </summary>
        private FiscalReceipt BuildFiscalReceipt()
        {
            var receipt = new FiscalReceipt
            {
                TotalAmount = Pozycje.Sum(x => x.WartoscBrutto),
                PaymentType = SelectedPaymentType,
                PaymentAmount = Pozycje.Sum(x => x.WartoscBrutto),
                CashierName = ""
            };

            foreach (var poz in Pozycje)
            {
                var towarItem = _unifOfWork.Towary.FirstOrDefault(t => t.TowarID == poz.TowarID);
                var stawkaItem = _unifOfWork.StawkiVAT.FirstOrDefault(s => s.StawkaVATID == poz.StawkaVATID);
                var jm = poz.JednostkaMiaryID > 0
                    ? _unifOfWork.JednostkiMiary.FirstOrDefault(j => j.JednostkaMiaryID == poz.JednostkaMiaryID)
                    : null;

                // A line whose VAT rate cannot be found is sent at 23%, which maps to letter A.
                decimal vatRate = stawkaItem != null ? (decimal)stawkaItem.Wartosc : 23m;
                char vatLetter = MapVatRateToLetter(vatRate);

                // With a discount, the unit price is the discounted gross value divided by
                // quantity, e.g. 33.21 / 3 = 11.07, so quantity × price matches the line value.
                // Without a discount, or with a zero quantity, the line's gross unit price is
                // sent. A missing product name falls back to a resource text and a missing unit to
                // "szt".
                receipt.Items.Add(new FiscalReceiptItem
                {
                    Name = towarItem != null ? towarItem.Name : Properties.Resources.SzybkaSprzedaz_Pozycja,
                    Quantity = poz.Ilosc,
                    UnitPrice = poz.Rabat > 0 && poz.Ilosc != 0 ? poz.WartoscBrutto / poz.Ilosc : poz.CenaBrutto,
                    VatRate = vatRate,
                    VatLetter = vatLetter,
                    Unit = jm != null ? jm.Name : "szt"
                });
            }

            return receipt;
        }

        /// <summary>
        /// Prints through the report preview. Grid lines are attached to the document and its gross
        /// total is set first, because the report is built from the document. Lines are only ever
        /// added here; any later removed from the grid are detached by the save step in EnterPress.
        /// </summary>
        private void DrukujNaDrukarceSystemowej()
        {
            if (dok == null)
                return;

            // Pozycje z grida dodajemy do dokumentu, zeby raport dostal kompletny dokument.
            foreach (var pozycja in Pozycje)
            {
                if (!dok.PozycjeDokumentu.Contains(pozycja))
                    dok.PozycjeDokumentu.Add(pozycja);
            }

            dok.WartoscBrutto = Pozycje.Sum(x => x.WartoscBrutto);

            // The report layout follows the StylWydruku setting.
            var report = DokumentReportFactory.Create(dok, Properties.Settings.Default.StylWydruku);
            FakturaPreviewService.ShowPrintDialog(report);
        }

        private static char MapVatRateToLetter(decimal vatRate)
        {
            // Polskie stawki VAT: A = 23%, B = 8%, C = 5%, D = 0%.
            if (vatRate == 23m) return 'A';
            if (vatRate == 8m) return 'B';
            if (vatRate == 5m) return 'C';
            if (vatRate == 0m) return 'D';
            // Any other rate, e.g. 7%, is sent under letter A.
            return 'A';
        }

        private ICommand _F4PressCommand;

        public ICommand F4PressCommand
        {
            get
            {
                if (_F4PressCommand == null)
                    _F4PressCommand = new DelegateCommand(F4Press);
                return _F4PressCommand;
            }
        }

        /// <summary>
        /// In editing mode, adds the selected product as a new line with quantity 1. In settlement
        /// mode, records a Visa payment instead. Pressing it twice for the same product adds two
        /// separate lines rather than raising the quantity.
        /// </summary>
        public virtual void F4Press()
        {
            if (!GlobalVar.CzySzybkarozliczenie)
            {
                if (SelectedTowar != null)
                {
                    var pozycja = _unifOfWork.PozycjeDokumentu.Create();
                    pozycja.TowarID = SelectedTowar.TowarID;
                    pozycja.NazwaPozycji = SelectedTowar.Name;
                    // A missing unit or VAT rate ID becomes 0 here.
                    pozycja.JednostkaMiaryID = SelectedTowar.JednostkaMiaryID.GetValueOrDefault();
                    ApplyTowarPriceLevel(pozycja, SelectedTowar);
                    pozycja.Ilosc = 1;
                    int stawkaID = SelectedTowar.StawkaVATID.GetValueOrDefault();
                    pozycja.StawkaVATID = stawkaID;

                    var stawka = _unifOfWork.StawkiVAT.Where(x => x.StawkaVATID == stawkaID).FirstOrDefault();
                    // If the product's VAT rate is not found, no line is added and the search
                    // fields are not cleared.
                    if (stawka == null) return;

                    RecalculatePozycjaTotals(pozycja, stawka);
                    Pozycje.Add(pozycja);

                    // The cash label is set to the new total and the change goes back to zero,
                    // replacing any payment amount entered earlier.
                    Razem = "RAZEM: " + Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLRazem = Razem;
                    LBLGotowka = Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLPozostalo = "RESZTA: 0.0";
                    RaisePropertiesChanged();

                    var JednostkaMiaryUsun = _unifOfWork.JednostkiMiary.Create();
                    JednostkaMiaryUsun.Name = "";
                    _unifOfWork.JednostkiMiary.Add(JednostkaMiaryUsun);
                    _unifOfWork.JednostkiMiary.Remove(JednostkaMiaryUsun);
                    RaisePropertiesChanged();
                }

                // Search fields are cleared after each press in editing mode, even when no product
                // was selected.
                Nazwa = "";
                KodKreskowy = "";
                RaisePropertiesChanged();
            }
            else
            {
                CenyPress(false, false, false, true, false, false);
            }
        }

        private ICommand _F7PressCommand;

        public ICommand F7PressCommand
        {
            get
            {
                if (_F7PressCommand == null)
                    _F7PressCommand = new DelegateCommand(F7Press);
                return _F7PressCommand;
            }
        }

        /// <summary>
        /// One dialog model shared by the price, quantity, discount and payment dialogs. Values
        /// from the previous dialog remain in it, so each caller resets its title and fields before
        /// showing it.
        /// </summary>
        protected ZmianaCenyViewModel ZmianaCenyViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Dialog service looked up under the key ZmianaCenyDialogService on each access.
        /// </summary>
        public IDialogService ZmianaCenyDialogService { get { return this.GetService<IDialogService>("ZmianaCenyDialogService"); } }

        /// <summary>
        /// Changes the selected line's unit price. In net mode the entered value is the net price
        /// and gross is derived with WyliczBrutto. Otherwise it is the gross price and net is
        /// derived with WyliczNetto. Line totals are then recomputed from the net price.
        /// </summary>
        private void F7Press()
        {
            if (this.ZmianaCenyViewModel == null)
            {
                this.ZmianaCenyViewModel = new ZmianaCenyViewModel();
            }

            ZmianaCenyViewModel.Tytul = dok != null && dok.SposobSprzedazy == SposobSprzedazy.netto ? Properties.Resources.SzybkaSprzedaz_NowaCenaNetto : Properties.Resources.SzybkaSprzedaz_NowaCenaBrutto;
            // Cena starts at 0, and a value of 0 is treated as "no change", so confirming without
            // typing does nothing.
            ZmianaCenyViewModel.Cena = 0;
            ZmianaCenyViewModel.PokazUpustKwota = Visibility.Hidden;

            // The OK command runs an empty action. Acceptance is detected by ShowDialog returning
            // this same instance, compared by reference.
            UICommand yesCommand = new UICommand() { Caption = AkceleratorHelper.CaptionAkceptacji(Properties.Resources.SzybkaSprzedaz_OK), IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>((x) => { }, x => true) };
            UICommand cancelCommand = new UICommand() { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false };

            if (ZmianaCenyDialogService.ShowDialog(
                dialogCommands: new List<UICommand>() { yesCommand, cancelCommand },
                title: Properties.Resources.SzybkaSprzedaz_ZmianaCeny,
                viewModel: ZmianaCenyViewModel) == yesCommand)
            {
                if (ZmianaCenyViewModel.Cena != 0 && SelectedPozycja != null)
                {
                    int stawkaId = SelectedPozycja.StawkaVATID;
                    var stawka = _unifOfWork.StawkiVAT.Where(x => x.StawkaVATID == stawkaId).FirstOrDefault();
                    if (stawka == null)
                        return;

                    if (dok != null && dok.SposobSprzedazy == SposobSprzedazy.netto)
                    {
                        SelectedPozycja.CenaNetto = ZmianaCenyViewModel.Cena;
                        SelectedPozycja.CenaBrutto = Calculations.WyliczBrutto(SelectedPozycja.CenaNetto, stawka.Wartosc);
                    }
                    else
                    {
                        SelectedPozycja.CenaBrutto = ZmianaCenyViewModel.Cena;
                        SelectedPozycja.CenaNetto = Calculations.WyliczNetto(SelectedPozycja.CenaBrutto, stawka.Wartosc);
                    }

                    RecalculatePozycjaTotals(SelectedPozycja, stawka);
                    OdswiezGridPozycji();

                    Razem = "RAZEM: " + Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLRazem = Razem;
                    LBLGotowka = Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLPozostalo = "RESZTA: 0.0";
                    RaisePropertiesChanged();
                }
            }
        }

        private ICommand _InsPressCommand;

        public ICommand InsPressCommand
        {
            get
            {
                if (_InsPressCommand == null)
                    _InsPressCommand = new DelegateCommand(InsPress);
                return _InsPressCommand;
            }
        }

        /// <summary>
        /// Sets a new quantity for the selected line, using the same dialog with the quantity typed
        /// into its Cena field. A value of 0 is ignored, and the line's VAT rate must exist for the
        /// change to apply.
        /// </summary>
        private void InsPress()
        {
            if (this.ZmianaCenyViewModel == null)
            {
                this.ZmianaCenyViewModel = new ZmianaCenyViewModel();
            }

            ZmianaCenyViewModel.Tytul = Properties.Resources.SzybkaSprzedaz_NowaIlosc;
            ZmianaCenyViewModel.Cena = 0;
            ZmianaCenyViewModel.PokazUpustKwota = Visibility.Hidden;

            UICommand yesCommand = new UICommand() { Caption = AkceleratorHelper.CaptionAkceptacji(Properties.Resources.SzybkaSprzedaz_OK), IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>((x) => { }, x => true) };
            UICommand cancelCommand = new UICommand() { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false };

            if (ZmianaCenyDialogService.ShowDialog(
                dialogCommands: new List<UICommand>() { yesCommand, cancelCommand },
                title: Properties.Resources.SzybkaSprzedaz_ZmianaIlosci,
                viewModel: ZmianaCenyViewModel) == yesCommand)
            {
                if (ZmianaCenyViewModel.Cena != 0 && SelectedPozycja != null)
                {
                    int stawkaId = SelectedPozycja.StawkaVATID;
                    var stawka = _unifOfWork.StawkiVAT.Where(x => x.StawkaVATID == stawkaId).FirstOrDefault();
                    if (stawka == null)
                        return;

                    SelectedPozycja.Ilosc = ZmianaCenyViewModel.Cena;
                    RecalculatePozycjaTotals(SelectedPozycja, stawka);
                    OdswiezGridPozycji();

                    Razem = "RAZEM: " + Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLRazem = Razem;
                    LBLGotowka = Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLPozostalo = "RESZTA: 0.0";
                    RaisePropertiesChanged();
                }
            }
        }

        private ICommand _SprawdzCeneCommand;

        public ICommand SprawdzCeneCommand
        {
            get
            {
                if (_SprawdzCeneCommand == null)
                    _SprawdzCeneCommand = new DelegateCommand(SprawdzCene);
                return _SprawdzCeneCommand;
            }
        }

        /// <summary>
        /// Sends the string KotrahentGrupaCollectionView through the default DevExpress messenger
        /// with the token ShowTowaryiUslugi. Any receiver registered for strings with that token
        /// handles it.
        /// </summary>
        private void SprawdzCene()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowTowaryiUslugi");
        }

        private ICommand _UpusNaPozycjeCommand;

        public ICommand UpusNaPozycjeCommand
        {
            get
            {
                if (_UpusNaPozycjeCommand == null)
                    _UpusNaPozycjeCommand = new DelegateCommand(UpusNaPozycje);
                return _UpusNaPozycjeCommand;
            }
        }

        /// <summary>
        /// Sets the selected line's discount either as a percent (Cena) or as an amount (Kwota2).
        /// When both are filled in, the amount wins.
        /// </summary>
        private void UpusNaPozycje()
        {
            if (this.ZmianaCenyViewModel == null)
            {
                this.ZmianaCenyViewModel = new ZmianaCenyViewModel();
            }

            ZmianaCenyViewModel.Tytul = Properties.Resources.SzybkaSprzedaz_UpustProcent;
            ZmianaCenyViewModel.Cena = 0;
            ZmianaCenyViewModel.TytulKwota = Properties.Resources.SzybkaSprzedaz_UpustKwota;
            ZmianaCenyViewModel.Kwota2 = 0;
            ZmianaCenyViewModel.PokazUpustKwota = Visibility.Visible;

            UICommand yesCommand = new UICommand() { Caption = AkceleratorHelper.CaptionAkceptacji(Properties.Resources.SzybkaSprzedaz_OK), IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>((x) => { }, x => true) };
            UICommand cancelCommand = new UICommand() { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false };

            var result = ZmianaCenyDialogService.ShowDialog(
                dialogCommands: new List<UICommand>() { yesCommand, cancelCommand },
                title: Properties.Resources.SzybkaSprzedaz_UpustNaPozycje,
                viewModel: ZmianaCenyViewModel);

            // The amount field is hidden again after the dialog closes, returning the shared
            // dialog model to its single-field layout.
            ZmianaCenyViewModel.PokazUpustKwota = Visibility.Hidden;
            if (result == yesCommand)
            {
                if (ZmianaCenyViewModel.Cena != 0 || ZmianaCenyViewModel.Kwota2 != 0)
                {
                    if (SelectedPozycja != null)
                    {
                        int stawkaId = SelectedPozycja.StawkaVATID;
                        var stawka = _unifOfWork.StawkiVAT.Where(x => x.StawkaVATID == stawkaId).FirstOrDefault();
                        if (stawka == null)
                            return;

                        if (ZmianaCenyViewModel.Kwota2 != 0)
                        {
                            // The amount becomes a whole percent of the line's net value before
                            // discount, rounded and clamped to 0–100. For example, price 10 ×
                            // quantity 3 = 30 net, so an amount of 4.5 gives 15%. Math.Round on a
                            // decimal rounds halves to even, so 12.5% becomes 12%. A net value of
                            // 0 or less gives 0%.
                            decimal wartoscNetto = SelectedPozycja.CenaNetto * SelectedPozycja.Ilosc;
                            int rabatProcent = wartoscNetto > 0 ? Convert.ToInt32(Math.Round((ZmianaCenyViewModel.Kwota2 / wartoscNetto) * 100)) : 0;
                            if (rabatProcent > 100) rabatProcent = 100;
                            if (rabatProcent < 0) rabatProcent = 0;
                            SelectedPozycja.Rabat = rabatProcent;
                        }
                        else
                        {
                            // The percent path stores the entered value converted to an integer.
                            SelectedPozycja.Rabat = Convert.ToInt32(ZmianaCenyViewModel.Cena);
                        }

                        RecalculatePozycjaTotals(SelectedPozycja, stawka);

                        OdswiezGridPozycji();

                        Razem = "RAZEM: " + Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                        LBLRazem = Razem;
                        LBLGotowka = Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                        LBLPozostalo = "RESZTA: 0.0";
                        RaisePropertiesChanged();
                    }
                }
            }
        }

        private ICommand _UpusWszystkoCommand;

        public ICommand UpusWszystkoCommand
        {
            get
            {
                if (_UpusWszystkoCommand == null)
                    _UpusWszystkoCommand = new DelegateCommand(UpusWszystko);
                return _UpusWszystkoCommand;
            }
        }

        /// <summary>
        /// Applies one discount percent to every line. An amount is converted against the summed
        /// net value of all lines; for example, lines worth 30 and 70 with an amount of 10 give 10%
        /// on each line.
        /// </summary>
        private void UpusWszystko()
        {
            if (this.ZmianaCenyViewModel == null)
            {
                this.ZmianaCenyViewModel = new ZmianaCenyViewModel();
            }

            ZmianaCenyViewModel.Tytul = Properties.Resources.SzybkaSprzedaz_UpustProcentSpacja;
            ZmianaCenyViewModel.Cena = 0;
            ZmianaCenyViewModel.TytulKwota = Properties.Resources.SzybkaSprzedaz_UpustKwota;
            ZmianaCenyViewModel.Kwota2 = 0;
            ZmianaCenyViewModel.PokazUpustKwota = Visibility.Visible;

            UICommand yesCommand = new UICommand() { Caption = AkceleratorHelper.CaptionAkceptacji(Properties.Resources.SzybkaSprzedaz_OK), IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>((x) => { }, x => true) };
            UICommand cancelCommand = new UICommand() { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false };

            var result = ZmianaCenyDialogService.ShowDialog(
                dialogCommands: new List<UICommand>() { yesCommand, cancelCommand },
                title: Properties.Resources.SzybkaSprzedaz_UpustNaCalyParagon,
                viewModel: ZmianaCenyViewModel);

            ZmianaCenyViewModel.PokazUpustKwota = Visibility.Hidden;
            if (result == yesCommand)
            {
                if (ZmianaCenyViewModel.Cena != 0 || ZmianaCenyViewModel.Kwota2 != 0)
                {
                    int rabatProcent;
                    if (ZmianaCenyViewModel.Kwota2 != 0)
                    {
                        decimal totalWartoscNetto = Pozycje.Sum(x => x.CenaNetto * x.Ilosc);
                        rabatProcent = totalWartoscNetto > 0 ? Convert.ToInt32(Math.Round((ZmianaCenyViewModel.Kwota2 / totalWartoscNetto) * 100)) : 0;
                        if (rabatProcent > 100) rabatProcent = 100;
                        if (rabatProcent < 0) rabatProcent = 0;
                    }
                    else
                    {
                        rabatProcent = Convert.ToInt32(ZmianaCenyViewModel.Cena);
                    }

                    // If a line's VAT rate is missing, the method returns here. Lines already
                    // processed keep the new discount, but the grid and the totals are not
                    // refreshed.
                    foreach (var item in Pozycje)
                    {
                        int stawkaId = item.StawkaVATID;
                        var stawka = _unifOfWork.StawkiVAT.Where(x => x.StawkaVATID == stawkaId).FirstOrDefault();
                        if (stawka == null)
                            return;

                        item.Rabat = rabatProcent;
                        RecalculatePozycjaTotals(item, stawka);
                    }

                    OdswiezGridPozycji();

                    Razem = "RAZEM: " + Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLRazem = Razem;
                    LBLGotowka = Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLPozostalo = "RESZTA: 0.0";
                    RaisePropertiesChanged();
                }
            }
        }

        /// <summary>
        /// GetRequiredService throws when no message box service is registered, instead of
        /// returning null.
        /// </summary>
        protected IMessageBoxService MessageBoxService
        {
            get { return this.GetRequiredService<IMessageBoxService>(); }
        }

        private ICommand _UsunPozycjeCommand;

        public ICommand UsunPozycjeCommand
        {
            get
            {
                if (_UsunPozycjeCommand == null)
                    _UsunPozycjeCommand = new DelegateCommand(UsunPozycje);
                return _UsunPozycjeCommand;
            }
        }

        /// <summary>
        /// Removes the selected line from the grid after confirmation. If the line was attached to
        /// the document by a system print, it stays there until EnterPress detaches lines missing
        /// from the grid.
        /// </summary>
        private void UsunPozycje()
        {
            if (SelectedPozycja != null)
            {
                if (Komunikaty.Pytanie(Properties.Resources.SzybkaSprzedaz_CzyUsunacPozycje, Properties.Resources.SzybkaSprzedaz_Usuwanie, null, false))
                {
                    Pozycje.Remove(SelectedPozycja);
                    RaisePropertiesChanged();

                    Razem = "RAZEM: " + Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLRazem = Razem;
                    LBLGotowka = Pozycje.Sum(x => x.WartoscBrutto).ToString("c2");
                    LBLPozostalo = "RESZTA: 0.0";
                }
            }
        }

        public string KodKreskowy { get; set; }
        public string Nazwa { get; set; }

        private ICommand _KodChangeCommand;

        public ICommand KodChangeCommand
        {
            get
            {
                if (_KodChangeCommand == null)
                    _KodChangeCommand = new DelegateCommand(KodChange);
                return _KodChangeCommand;
            }
        }

        /// <summary>
        /// Filters goods by a case-insensitive prefix of the symbol or EAN code, or shows all goods
        /// when the field is empty, then selects the first match so F4 can add it. With no match,
        /// the previously selected product stays selected.
        /// </summary>
        public virtual void KodChange()
        {
            if (KodKreskowy != null && KodKreskowy != "")
            {
                string kod = KodKreskowy.ToLower();
                Towary = new ObservableCollection<Towar>(_unifOfWork.Towary.Where(x => (x.Symbol.ToLower().StartsWith(kod) || (x.KodEAN != null && x.KodEAN.ToLower().StartsWith(kod))) && x.TypTowaruEnum != TypTowaruEnum.Usluga).ToList());
            }
            else
            {
                Towary = new ObservableCollection<Towar>(_unifOfWork.Towary.Where(x => x.TypTowaruEnum != TypTowaruEnum.Usluga).ToList());
            }
            if (Towary.Count > 0)
                SelectedTowar = Towary.First();
            RaisePropertiesChanged();
        }

        private ICommand _NazwaChangeCommand;

        public ICommand NazwaChangeCommand
        {
            get
            {
                if (_NazwaChangeCommand == null)
                    _NazwaChangeCommand = new DelegateCommand(NazwaChange);
                return _NazwaChangeCommand;
            }
        }

        /// <summary>
        /// Works like KodChange but matches the start of the product name.
        /// </summary>
        public virtual void NazwaChange()
        {
            if (Nazwa != null && Nazwa != "")
            {
                string naz = Nazwa.ToLower();
                Towary = new ObservableCollection<Towar>(_unifOfWork.Towary.Where(x => x.Name.ToLower().StartsWith(naz) && x.TypTowaruEnum != TypTowaruEnum.Usluga).ToList());
            }
            else
            {
                Towary = new ObservableCollection<Towar>(_unifOfWork.Towary.Where(x => x.TypTowaruEnum != TypTowaruEnum.Usluga).ToList());
            }
            if (Towary.Count > 0)
                SelectedTowar = Towary.First();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// The settlement and regular panels are shown through these visibility strings. The
        /// private setters also raise the change notice.
        /// </summary>
        public string RozliczenieVisible { get; set; }
        private void SetRozliczenieVisible(string value) { RozliczenieVisible = value; RaisePropertyChanged(nameof(RozliczenieVisible)); }
        public string NieRozliczenieVisible { get; set; }
        private void SetNieRozliczenieVisible(string value) { NieRozliczenieVisible = value; RaisePropertyChanged(nameof(NieRozliczenieVisible)); }

        private ICommand _F1PressCommand;

        public ICommand F1PressCommand
        {
            get
            {
                if (_F1PressCommand == null)
                    _F1PressCommand = new DelegateCommand(F1Press);
                return _F1PressCommand;
            }
        }

        /// <summary>
        /// Records a cash payment.
        /// </summary>
        private void F1Press()
        {
            CenyPress(true, false, false, false, false, false);
        }

        private ICommand _F2PressCommand;

        public ICommand F2PressCommand
        {
            get
            {
                if (_F2PressCommand == null)
                    _F2PressCommand = new DelegateCommand(F2Press);
                return _F2PressCommand;
            }
        }

        private ICommand _F3PressCommand;

        public ICommand F3PressCommand
        {
            get
            {
                if (_F3PressCommand == null)
                    _F3PressCommand = new DelegateCommand(F3Press);
                return _F3PressCommand;
            }
        }

        /// <summary>
        /// In editing mode, toggles the document type. In settlement mode, records a payment card
        /// amount.
        /// </summary>
        private void F3Press()
        {
            if (!GlobalVar.CzySzybkarozliczenie)
            {
                ZmienTypDokumentu();
            }
            else
            {
                CenyPress(false, false, true, false, false, false);
            }
        }

        private ICommand _F5PressCommand;

        public ICommand F5PressCommand
        {
            get
            {
                if (_F5PressCommand == null)
                    _F5PressCommand = new DelegateCommand(F5Press);
                return _F5PressCommand;
            }
        }

        /// <summary>
        /// Records a bank transfer payment.
        /// </summary>
        private void F5Press()
        {
            CenyPress(false, false, false, false, true, false);
        }

        private ICommand _F6PressCommand;

        public ICommand F6PressCommand
        {
            get
            {
                if (_F6PressCommand == null)
                    _F6PressCommand = new DelegateCommand(F6Press);
                return _F6PressCommand;
            }
        }

        /// <summary>
        /// Records a payment of another kind.
        /// </summary>
        private void F6Press()
        {
            CenyPress(false, false, false, false, false, true);
        }

        /// <summary>
        /// Records the amount paid by one method; every caller passes exactly one true flag. All
        /// payment labels are cleared first, so only the latest method's amount is shown. The
        /// receipt's payment kind follows that method, with the three card kinds all mapped to
        /// KARTA.
        /// </summary>
        private void CenyPress(bool gotowka, bool kartaKredytowa, bool kartaPlatnicza, bool kartaVisa, bool przelew, bool inna)
        {
            if (this.ZmianaCenyViewModel == null)
            {
                this.ZmianaCenyViewModel = new ZmianaCenyViewModel();
            }

            ZmianaCenyViewModel.Tytul = Properties.Resources.SzybkaSprzedaz_WpiszKwote;
            ZmianaCenyViewModel.Cena = 0;
            ZmianaCenyViewModel.PokazUpustKwota = Visibility.Hidden;

            UICommand yesCommand = new UICommand() { Caption = AkceleratorHelper.CaptionAkceptacji(Properties.Resources.SzybkaSprzedaz_OK), IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>((x) => { }, x => true) };
            UICommand cancelCommand = new UICommand() { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false };

            if (ZmianaCenyDialogService.ShowDialog(
                dialogCommands: new List<UICommand>() { yesCommand, cancelCommand },
                title: Properties.Resources.SzybkaSprzedaz_Rozliczenie,
                viewModel: ZmianaCenyViewModel) == yesCommand)
            {
                // An amount of 0 leaves the previous labels and payment kind untouched.
                if (ZmianaCenyViewModel.Cena != 0)
                {
                    LBLKartaKredytowa = "";
                    LBLGotowka = "";
                    LBLKartaPlatnicza = "";
                    LBLKartaVisa = "";
                    LBLPrzelew = "";
                    LBLInna = "";

                    if (kartaKredytowa)
                        LBLKartaKredytowa = ZmianaCenyViewModel.Cena.ToString("c2");
                    if (gotowka)
                        LBLGotowka = ZmianaCenyViewModel.Cena.ToString("c2");
                    if (kartaPlatnicza)
                        LBLKartaPlatnicza = ZmianaCenyViewModel.Cena.ToString("c2");
                    if (kartaVisa)
                        LBLKartaVisa = ZmianaCenyViewModel.Cena.ToString("c2");
                    if (przelew)
                        LBLPrzelew = ZmianaCenyViewModel.Cena.ToString("c2");
                    if (inna)
                        LBLInna = ZmianaCenyViewModel.Cena.ToString("c2");

                    if (gotowka)
                        SelectedPaymentType = "GOTOWKA";
                    else if (kartaKredytowa || kartaPlatnicza || kartaVisa)
                        SelectedPaymentType = "KARTA";
                    else if (przelew)
                        SelectedPaymentType = "PRZELEW";
                    else if (inna)
                        SelectedPaymentType = "INNA";

                    // Change is the entered amount minus the gross total. For example, 50 paid on
                    // a total of 33.21 shows 16.79, and an amount below the total gives a negative
                    // value.
                    LBLPozostalo = "RESZTA: " + (ZmianaCenyViewModel.Cena - Pozycje.Sum(x => x.WartoscBrutto)).ToString("c2");
                    RaisePropertiesChanged();
                }
            }
        }

        /// <summary>
        /// In editing mode, opens the cash drawer. In settlement mode, records a credit card
        /// payment.
        /// </summary>
        private void F2Press()
        {
            if (!GlobalVar.CzySzybkarozliczenie)
            {
                Szuflada();
            }
            else
            {
                CenyPress(false, true, false, false, false, false);
            }
        }

        private ICommand _F4KartaVisaCommand;

        /// <summary>
        /// Records a Visa payment in either mode, unlike F4PressCommand, which does so only in
        /// settlement mode.
        /// </summary>
        public ICommand F4KartaVisaCommand
        {
            get
            {
                if (_F4KartaVisaCommand == null)
                    _F4KartaVisaCommand = new DelegateCommand(() => { CenyPress(false, false, false, true, false, false); });
                return _F4KartaVisaCommand;
            }
        }

        private ICommand _SzufladaCommand;

        public ICommand SzufladaCommand
        {
            get
            {
                if (_SzufladaCommand == null)
                    _SzufladaCommand = new DelegateCommand(Szuflada);
                return _SzufladaCommand;
            }
        }

        /// <summary>
        /// Opens the cash drawer through the fiscal printer. Without a printer, or with one that is
        /// not connected, only a warning is shown.
        /// </summary>
        private void Szuflada()
        {
            var printer = FiscalPrinterManager.Instance.Current;
            if (printer == null || !printer.IsConnected)
            {
                Komunikaty.Ostrzezenie(Properties.Resources.SzybkaSprzedaz_SzufladaBrakDrukarki, Properties.Resources.SzybkaSprzedaz_Szuflada);
                return;
            }
            printer.OpenCashDrawer();
        }

        private ICommand _ZablokujStanowiskoCommand;

        public ICommand ZablokujStanowiskoCommand
        {
            get
            {
                if (_ZablokujStanowiskoCommand == null)
                    _ZablokujStanowiskoCommand = new DelegateCommand(ZablokujStanowisko);
                return _ZablokujStanowiskoCommand;
            }
        }

        private void SetBlokadaVisible(string value) { BlokadaVisible = value; RaisePropertyChanged(nameof(BlokadaVisible)); }

        /// <summary>
        /// Locking only shows the overlay. The document and its lines are kept, and OdblokujCommand
        /// hides the overlay again.
        /// </summary>
        private void ZablokujStanowisko()
        {
            SetBlokadaVisible("Visible");
        }

        private ICommand _OdblokujCommand;

        public ICommand OdblokujCommand
        {
            get
            {
                if (_OdblokujCommand == null)
                    _OdblokujCommand = new DelegateCommand(() => { SetBlokadaVisible("Collapsed"); });
                return _OdblokujCommand;
            }
        }

        private ICommand _ZmienTypDokumentuCommand;

        public ICommand ZmienTypDokumentuCommand
        {
            get
            {
                if (_ZmienTypDokumentuCommand == null)
                    _ZmienTypDokumentuCommand = new DelegateCommand(ZmienTypDokumentu);
                return _ZmienTypDokumentuCommand;
            }
        }

        /// <summary>
        /// Switches between receipt and sales invoice: a receipt becomes an invoice, and any other
        /// or unknown type becomes a receipt. The document is renumbered in the new type's
        /// sequence, so CurrentNumber follows the new type.
        /// </summary>
        private void ZmienTypDokumentu()
        {
            if (dok == null)
                return;

            var currentDok = _unifOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == dok.TypDokumentuID);
            bool bylParagon = currentDok != null && currentDok.TypyDokumentowEnum == TypyDokumentowEnum.Paragon;
            TypyDokumentowEnum docelowyEnum = bylParagon ? TypyDokumentowEnum.FVSprzedaz : TypyDokumentowEnum.Paragon;

            // If no type of the target kind exists, the document is left unchanged.
            var nowyTyp = _unifOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == docelowyEnum);
            if (nowyTyp == null)
                return;

            dok.TypDokumentuID = nowyTyp.TypDokumentuID;
            int NM = 0, NR = 0, nailrow = 0;
            dok.NumerDokumentu = Calculations.CalculateDokumentNumber(dok.DataWystawienia, nowyTyp.TypDokumentuID, nowyTyp.TypyDokumentowEnum, ref NR, ref NM, ref nailrow);
            dok.NumerAsInt = nailrow;
            dok.NumerMiesiaca = NM;
            dok.NumerRoku = NR;
            CurrentNumber = nailrow;
            NazwaNumer = nowyTyp.Name + " nr: " + dok.NumerDokumentu;
            RaisePropertiesChanged();
        }

        private ICommand _F8PressCommand;

        public ICommand F8PressCommand
        {
            get
            {
                if (_F8PressCommand == null)
                    _F8PressCommand = new DelegateCommand(F8Press);
                return _F8PressCommand;
            }
        }

        /// <summary>
        /// Hides the settlement panel and shows the regular one again. It does not change the
        /// shared settlement flag.
        /// </summary>
        private void F8Press()
        {
            SetRozliczenieVisible("Collapsed");
            SetNieRozliczenieVisible("Visible");
        }
    }
}
