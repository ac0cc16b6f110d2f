/*
 * Builds one line item for a sales or purchase document. The item is filled either from a Towar
 * found by symbol, barcode, name or symbol prefix, or from one picked in a list dialog; otherwise
 * the user enters it by hand. ApplyTowar copies the product fields, selects the price level and
 * then calls PrzeliczWartosci, which gets the net, gross and VAT amounts from Calculations and
 * writes them back. Before saving, PrzygotujDoZapisu adds GTU, PROC and feature markers to
 * NazwaTowaru. NazwaBezZnacznikow strips those markers off again. Scanner mode drives the same
 * search through TrySubmitScannerItem, and ResetForm clears the form between items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class NowaPozycjaViewModel : SingleObjectViewModel<FakturaData.PozycjaDokumentu, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Backing fields for the two commands; each is created on first access and reused
        /// afterwards.
        /// </summary>
        private ICommand _SzukajIndexCommand;
        private ICommand _PrzeliczWartosciCommand;
        //
        // WYSZUKIWANIE I PRZEGLĄDANIE
        //
        //Indeks SKU
        public string SzukajIndex { get; set; }

        /// <summary>
        /// Product fields copied from the chosen Towar by ApplyTowar and cleared by ResetForm;
        /// PrzygotujDoZapisu rewrites NazwaTowaru and CechyTowaru in place before the item is
        /// saved.
        /// </summary>
        public string SymbolTowaru { get; set; }
        public string PKWiUTowaru { get; set; }
        public string NazwaTowaru { get; set; }
        public int? GrupaTowarowID { get; set; }
        public string GrupaGtu { get; set; }
        public string CechyTowaru { get; set; }
        public string CN { get; set; }
        public decimal? CenaZakupu { get; set; }
        public decimal? OdliczVATProcent { get; set; }
        public int? SposobRozliczeniaID { get; set; }
        public bool SprawdzajPisownie { get; set; }
        public bool KsiegowacJakoSrodekTrwaly { get; set; }
        public TypTowaruEnum TypTowaruEnum { get; set; }
        /// <summary>
        /// Set to 0 when the chosen Towar has no unit; the constructor and ResetForm use 1.
        /// </summary>
        public int JednostkaMiaryID { get; set; }
        /// <summary>
        /// Zero means no rate is selected; PrzeliczWartosci() and WyliczNetto then leave every
        /// amount unchanged.
        /// </summary>
        public int StawkaVATID { get; set; }
        /// <summary>
        /// Read by DomyslnaStawkaVATId to choose the exempt rate as the default.
        /// </summary>
        public bool CzyPodatnikZwolniony { get; set; }

        /// <summary>
        /// Set in the constructor from settings; turning on automatic scanner adding also forces it
        /// to true.
        /// </summary>
        public bool NieZamykaj { get; set; }
        /// <summary>
        /// True only after TrySubmitScannerItem has found a product and the item passed
        /// CzyMoznaDodac.
        /// </summary>
        public bool SubmittedByScanner { get; set; }
        public bool IsEditMode { get; set; }
        /// <summary>
        /// Null when the stored warehouse setting is zero or negative.
        /// </summary>
        public int? MagazynID { get; set; }

        /// <summary>
        /// Returns true in every case, whatever the document type.
        /// </summary>
        public bool MagazynVisible
        {
            get { return true; }
        }

        public string CenaTekst { get; set; }
        public bool CzyDokumentBezVat { get; set; }

        /// <summary>
        /// PKWiU and the VAT amount fields are hidden for documents without VAT.
        /// </summary>
        public bool PkwiuVisible
        {
            get { return !CzyDokumentBezVat; }
        }

        public bool WartosciVatVisible
        {
            get { return !CzyDokumentBezVat; }
        }

        public Towar WybranyTowar { get; set; }

        /// <summary>
        /// Decides whether Cena holds the net or the gross unit price, both when a product is
        /// applied and after each recalculation.
        /// </summary>
        public SposobSprzedazy SposobSprzedazy { get; set; }

        public bool IsPrzezroczystaForma { get; set; }

        /// <summary>
        /// Reflects the automatic scanner-adding setting at the moment it is read.
        /// </summary>
        public string CzytnikStatusText
        {
            get
            {
                if (!Properties.Settings.Default.AutDodTowCzytnik)
                    return "CZYTNIK: NIE";
                return "CZYTNIK: TAK";
            }
        }

        /// <summary>
        /// The delegate runs Wyszukaj and takes no parameter.
        /// </summary>
        public ICommand SzukajIndexCommand
        {
            get
            {
                if (_SzukajIndexCommand == null)
                    _SzukajIndexCommand = new DelegateCommand(Wyszukaj);
                return _SzukajIndexCommand;
            }
        }

        /// <summary>
        /// Does nothing when the cleaned input is blank or no product matches, so the form keeps
        /// its earlier values in both cases.
        /// </summary>
        void Wyszukaj()
        {
            string searchValue = NormalizeScannerInput(SzukajIndex);
            if (string.IsNullOrWhiteSpace(searchValue))
                return;

            // The cleaned text is written back only when it changed, so scanner line endings
            // disappear from the bound search box without raising a needless notification.
            if (searchValue != SzukajIndex)
            {
                SzukajIndex = searchValue;
                this.RaisePropertyChanged(x => x.SzukajIndex);
            }

            Towar towar = FindTowar(searchValue);
            if (towar == null)
                return;

            ApplyTowar(towar);
        }

        /// <summary>
        /// Tries exact Symbol, then exact barcode, then exact Name, and returns the first hit; only
        /// when all three miss does it fall back to a Symbol prefix search.
        /// </summary>
        private Towar FindTowar(string searchValue)
        {
            Towar towar = UnitOfWork.Towary.FirstOrDefault(x => x.Symbol == searchValue);
            if (towar != null)
                return towar;

            towar = UnitOfWork.Towary.FirstOrDefault(x => x.KodEAN == searchValue);
            if (towar != null)
                return towar;

            towar = UnitOfWork.Towary.FirstOrDefault(x => x.Name == searchValue);
            if (towar != null)
                return towar;

            // Two rows are enough to tell one match from several: prefix "AB" with products "AB1"
            // and "AB2" gives Count 2 and null, while a single "AB1" is returned.
            var suggestions = UnitOfWork.Towary
                .Where(x => x.Symbol.StartsWith(searchValue))
                .Take(2)
                .ToList();

            return suggestions.Count == 1 ? suggestions[0] : null;
        }

        /// <summary>
        /// Returns an empty string for null or whitespace, so callers can test the result with
        /// IsNullOrWhiteSpace.
        /// </summary>
        private static string NormalizeScannerInput(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return string.Empty;

            // Carriage returns and line feeds are removed anywhere in the text, not only at the
            // ends: "12345\r\n" becomes "12345".
            return value.Replace("\r", string.Empty).Replace("\n", string.Empty).Trim();
        }

        /// <summary>
        /// Overwrites every product field, including SzukajIndex, with values from the product, so
        /// a search by barcode or name ends up showing the product's Symbol in the search box.
        /// </summary>
        private void ApplyTowar(Towar towar)
        {
            WybranyTowar = towar;
            SzukajIndex = towar.Symbol;
            SymbolTowaru = towar.Symbol;
            NazwaTowaru = towar.Name;
            PKWiUTowaru = towar.PKWiU;
            GrupaTowarowID = towar.GrupaTowarowID;
            GrupaGtu = ResolveGrupaGtu(towar);
            // The procedure is detected from markers already present in the product name, which
            // keeps a name like "X (PROC I_42)" in step with the combo box.
            ProceduraPozycji = ResolveProcedura(towar.Name);
            CechyTowaru = towar.CechyTowaru;
            CN = towar.CN;
            CenaZakupu = towar.CenaZakupu;
            OdliczVATProcent = towar.OdliczVATProcent;
            SprawdzajPisownie = towar.SprawdzajPisownie;
            KsiegowacJakoSrodekTrwaly = towar.KsiegowacJakoSrodekTrwaly;
            TypTowaruEnum = towar.TypTowaruEnum;
            // Must run after CechyTowaru is assigned, because LoadCechyPozycji reads the saved
            // feature values from that property.
            LoadCechyPozycji(towar);

            // Prefers the loaded navigation property and otherwise looks the rate up by id; a null
            // id is searched as 0, and a missing rate gives a rate value of 0.
            var stawka = towar.StawkaVAT ?? UnitOfWork.StawkiVAT.FirstOrDefault(x => x.StawkaVATID == (towar.StawkaVATID ?? 0));
            double stawkaVat = stawka?.Wartosc ?? 0;

            StawkaVATID = towar.StawkaVATID ?? 0;
            JednostkaMiaryID = towar.JednostkaMiaryID ?? 0;
            Ilosc = 1;

            // Picks net and gross prices from level A, B or C. The active one is then copied into
            // Cena according to the sales mode.
            ApplyTowarPriceLevel(towar);

            if (SposobSprzedazy == SposobSprzedazy.netto)
                Cena = CenaNetto;
            else
                Cena = CenaBrutto;

            // Raises notification for the copied fields first. A positive rate is then passed
            // straight in, while a zero rate goes through the id lookup, which does nothing when
            // StawkaVATID is 0.
            this.RaisePropertiesChanged();
            if (stawkaVat > 0)
                PrzeliczWartosci(stawkaVat);
            else
                PrzeliczWartosci();
        }

        /// <summary>
        /// A non-blank WszystkieTag on the product wins. Otherwise the first GTU list entry written
        /// in parentheses inside the name is used, compared without regard to case, and
        /// "&lt;brak&gt;" when none matches.
        /// </summary>
        private string ResolveGrupaGtu(Towar towar)
        {
            if (!string.IsNullOrWhiteSpace(towar?.WszystkieTag))
                return towar.WszystkieTag;

            string nazwa = towar?.Name ?? string.Empty;
            return GrupyGtu.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x) && nazwa.IndexOf("(" + x + ")", StringComparison.OrdinalIgnoreCase) >= 0) ?? "<brak>";
        }

        /// <summary>
        /// Level 2 selects the B prices and level 3 the C prices; any other value, including 0,
        /// falls through to A.
        /// </summary>
        private void ApplyTowarPriceLevel(Towar towar)
        {
            if (towar == null)
                return;

            if (PriceLevel == 2)
            {
                CenaNetto = towar.CenaNettoB;
                CenaBrutto = towar.CenaBruttoB;
                return;
            }

            if (PriceLevel == 3)
            {
                CenaNetto = towar.CenaNettoC;
                CenaBrutto = towar.CenaBruttoC;
                return;
            }

            CenaNetto = towar.CenaNettoA;
            CenaBrutto = towar.CenaBruttoA;
        }
        //Ilość

        public decimal Ilosc { get; set; }


        //Cena jednostkowa
        public decimal Cena { get; set; }
        /// <summary>
        /// Mask and culture are computed on each read from CzyZakup and the document's currency
        /// culture.
        /// </summary>
        public string MaskaCeny
        {
            get { return FormatLiczb.MaskaCenyDokumentu(CzyZakup); }
        }

        public virtual bool CzyZakup { get; set; }

        public virtual string KulturaWalutyDokumentu { get; set; }

        public CultureInfo KulturaCeny
        {
            get { return FormatLiczb.KulturaWaluty(KulturaWalutyDokumentu); }
        }

        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public decimal KwotaVAT { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal WartoscBrutto { get; set; }

        /// <summary>
        /// Whole-number discount passed unchanged to Calculations.CalculatePositionValuesLikeVb6.
        /// </summary>
        public int Rabat { get; set; }
        /// <summary>
        /// Set to 1 in the constructor and not changed by ResetForm, so a chosen price level lasts
        /// across items.
        /// </summary>
        public int PriceLevel { get; set; }

        /// <summary>
        /// Bound to the parameterless overload, which looks the rate up by StawkaVATID.
        /// </summary>
        public ICommand PrzeliczWartosciCommand
        {
            get
            {
                if (_PrzeliczWartosciCommand == null)
                    _PrzeliczWartosciCommand = new DelegateCommand(PrzeliczWartosci);
                return _PrzeliczWartosciCommand;
            }
        }

        /// <summary>
        /// Leaves all amounts untouched when no rate is selected or the id is not found in
        /// StawkiVAT.
        /// </summary>
        void PrzeliczWartosci()
        {
            if (StawkaVATID != 0)
            {
                var stawka = UnitOfWork.StawkiVAT.Where(x => x.StawkaVATID == StawkaVATID).FirstOrDefault();
                if (stawka == null)
                {
                    return;
                }
                PrzeliczWartosci(stawka.Wartosc);
            }
        }
        /// <summary>
        /// The rate value comes from the caller. The rate name is still looked up by StawkaVATID so
        /// Calculations can decide exemption; the name is null when that id is not found.
        /// </summary>
        void PrzeliczWartosci(double stawka)
        {
            // Exemption depends on both the name and the numeric rate, so a 0 rate is not by
            // itself treated as exempt here.
            bool zwolniona = Calculations.CzyStawkaZwolniona(UnitOfWork.StawkiVAT.FirstOrDefault(x => x.StawkaVATID == StawkaVATID)?.Name, stawka);

            Calculations.CalculatePositionValuesLikeVb6(
                Ilosc,
                Cena,
                Rabat,
                stawka,
                SposobSprzedazy == SposobSprzedazy.netto,
                zwolniona,
                out decimal cenaNetto,
                out decimal cenaBrutto,
                out decimal wartoscNetto,
                out decimal kwotaVat,
                out decimal wartoscBrutto);

            CenaNetto = cenaNetto;
            CenaBrutto = cenaBrutto;
            // Cena is replaced by the computed net or gross unit price, so the field always shows
            // the figure the totals were derived from.
            Cena = SposobSprzedazy == SposobSprzedazy.netto ? CenaNetto : CenaBrutto;
            WartoscNetto = wartoscNetto;
            KwotaVAT = kwotaVat;
            WartoscBrutto = wartoscBrutto;

            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// The constructor is protected; creating through ViewModelSource gives the DevExpress POCO
        /// proxy that adds change notification for the virtual members.
        /// </summary>
        public static NowaPozycjaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NowaPozycjaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Sets defaults and loads settings, then raises one notification for everything. Nothing
        /// is taken from a product until ApplyTowar runs.
        /// </summary>
        protected NowaPozycjaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PozycjeDokumentu, x => x.Uwagi)
        {
            //Przed uruchomieniem powinieneś ustawić właściwości
            JednostkaMiaryID = 1;
            StawkaVATID = 1;
            PriceLevel = 1;
            TypTowaruEnum = TypTowaruEnum.Towar;
            GrupyGtu = BuildGrupyGtu();
            GrupaGtu = "<brak>";
            ProceduryPozycji = BuildProceduryPozycji();
            ProceduraPozycji = "<brak>";
            // The collection must exist before LoadCechyPozycji, which clears it and reports
            // CechyVisible.
            CechyPozycji = new ObservableCollection<CechaPozycjiItem>();
            LoadCechyPozycji(null);
            IsPrzezroczystaForma = Properties.Settings.Default.NowaPozycjaTransparent;
            // Automatic scanner adding implies keeping the window open, so either setting enables
            // NieZamykaj.
            NieZamykaj = Properties.Settings.Default.NowaPozycjaNieZamykaj || Properties.Settings.Default.AutDodTowCzytnik;
            int magazynID = Properties.Settings.Default.MagazynPozycja;
            MagazynID = magazynID > 0 ? magazynID : (int?)null;

            this.RaisePropertiesChanged();
        }

        public ObservableCollection<string> GrupyGtu { get; }
        public string ProceduraPozycji { get; set; }

        public ObservableCollection<string> ProceduryPozycji { get; }

        public ObservableCollection<CechaPozycjiItem> CechyPozycji { get; }

        /// <summary>
        /// One feature row in the form: its id and name, the allowed values sorted alphabetically,
        /// and the chosen value.
        /// </summary>
        public class CechaPozycjiItem
        {
            public int CechaTowaruID { get; set; }

            public string Name { get; set; }

            public ObservableCollection<string> DostepneWartosci { get; set; }

            public string SelectedValue { get; set; }
        }

        /// <summary>
        /// "&lt;brak&gt;" comes first so the combo always has an empty choice, followed by the GTU
        /// codes from GtuKody.Lista.
        /// </summary>
        private ObservableCollection<string> BuildGrupyGtu()
        {
            return new ObservableCollection<string>(new[] { "<brak>" }.Concat(Desktop2.Exporting.GtuKody.Lista));
        }

        /// <summary>
        /// Every entry except "&lt;brak&gt;" has the form "CODE - description";
        /// ApplyProceduraToName and ResolveProcedura depend on the " - " separator and the code at
        /// the start.
        /// </summary>
        private ObservableCollection<string> BuildProceduryPozycji()
        {
            return new ObservableCollection<string>(new[]
            {
                "<brak>",
                "WSTO_EE - wewnatrzwspolnotowa sprzedaz towarow na odleglosc i uslugi TBE",
                "IED - platforma/interfejs elektroniczny ulatwiajacy dostawe (art. 7a)",
                "TT_D - dostawa poza terytorium kraju, transakcja trojstronna uproszczona",
                "I_42 - WDT po imporcie, procedura celna 42",
                "I_63 - WDT po imporcie, procedura celna 63",
                "B_SPV - transfer bonu jednego przeznaczenia we wlasnym imieniu",
                "B_SPV_DOSTAWA - dostawa/usluga dot. bonu SPV na rzecz emitenta",
                "B_MPV_PROWIZJA - posrednictwo przy transferze bonu MPV"
            });
        }

        /// <summary>
        /// Removes any existing "(PROC ...)" marker and the whitespace before it. It then appends
        /// the new code unless the procedure is null, blank or "&lt;brak&gt;": "Bon (PROC I_42)"
        /// with "B_SPV - ..." gives "Bon (PROC B_SPV)".
        /// </summary>
        private string ApplyProceduraToName(string nazwaTowaru, string procedura)
        {
            string bazowaNazwa = System.Text.RegularExpressions.Regex.Replace(nazwaTowaru ?? string.Empty, @"\s*\(PROC [^)]*\)", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            if (!string.IsNullOrWhiteSpace(procedura) && !string.Equals(procedura, "<brak>", StringComparison.OrdinalIgnoreCase))
            {
                // Takes the text before the first " - ", so only the short code goes into the
                // name.
                string kod = procedura.Split(new[] { " - " }, StringSplitOptions.None)[0].Trim();
                if (kod.Length > 0)
                    bazowaNazwa = (bazowaNazwa + " (PROC " + kod + ")").Trim();
            }
            return bazowaNazwa;
        }

        /// <summary>
        /// Maps a code found by ProceduryJpkHelper back to the full combo entry, or "&lt;brak&gt;"
        /// when none is found.
        /// </summary>
        public string ResolveProcedura(string nazwa)
        {
            string kod = Desktop2.Exporting.ProceduryJpkHelper.WykryjProcedure(nazwa);
            // The trailing space in the prefix keeps code "B_SPV" from matching the "B_SPV_DOSTAWA
            // - ..." entry.
            return kod == null ? "<brak>" : ProceduryPozycji.FirstOrDefault(x => x.StartsWith(kod + " ", StringComparison.OrdinalIgnoreCase)) ?? "<brak>";
        }

        /// <summary>
        /// Removes every known GTU marker, with or without a leading space, then appends the chosen
        /// group in parentheses unless it is blank or "&lt;brak&gt;".
        /// </summary>
        private string ApplyGrupaGtuToName(string nazwaTowaru, string grupaGtu)
        {
            string bazowaNazwa = (nazwaTowaru ?? string.Empty).Trim();
            // Only entries starting with "GTU " are stripped, so the "<brak>" entry is never
            // searched for in the name.
            foreach (string gtu in GrupyGtu.Where(x => x.StartsWith("GTU ", StringComparison.OrdinalIgnoreCase)))
            {
                bazowaNazwa = bazowaNazwa.Replace(" (" + gtu + ")", string.Empty).Replace("(" + gtu + ")", string.Empty);
            }
            if (!string.IsNullOrWhiteSpace(grupaGtu) && !string.Equals(grupaGtu, "<brak>", StringComparison.OrdinalIgnoreCase))
                bazowaNazwa = (bazowaNazwa + " (" + grupaGtu + ")").Trim();
            return bazowaNazwa.Trim();
        }

        /// <summary>
        /// Turns "Kolor: czerwony; Rozmiar: XL" into two entries; both ';' and ',' separate pairs,
        /// keys ignore case, and a repeated key keeps its last value.
        /// </summary>
        private Dictionary<string, string> ParseFeatureMap(string tekst)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(tekst))
                return result;

            foreach (string fragment in tekst.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string part = fragment.Trim();
                int separator = part.IndexOf(':');
                // Skips fragments with no colon, a colon in first place or a colon in last place.
                // Only the first colon splits, so "a:b:c" gives key "a" and value "b:c".
                if (separator <= 0 || separator >= part.Length - 1)
                    continue;

                string name = part.Substring(0, separator).Trim();
                string value = part.Substring(separator + 1).Trim();
                // Pairs whose name or value is blank after trimming are dropped.
                if (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(value))
                    result[name] = value;
            }

            return result;
        }

        /// <summary>
        /// Saved values are parsed before the list is cleared. With a null product or one without
        /// feature links, the list ends up empty.
        /// </summary>
        private void LoadCechyPozycji(Towar towar)
        {
            Dictionary<string, string> savedValues = ParseFeatureMap(CechyTowaru);
            CechyPozycji.Clear();

            if (towar?.CechyTowarowRelacja != null && towar.CechyTowarowRelacja.Count > 0)
            {
                // All features are loaded into memory and then filtered to those linked to the
                // product, ordered by name.
                foreach (FakturaData.CechaTowaru cecha in UnitOfWork.CechyTowarow.ToList().Where(c => towar.CechyTowarowRelacja.Any(r => r.CechaTowaruID == c.CechaTowaruID)).OrderBy(x => x.Name))
                {
                    string? selectedValue = null;
                    if (savedValues.TryGetValue(cecha.Name, out string? existingValue))
                        selectedValue = existingValue;

                    var item = new CechaPozycjiItem
                    {
                        CechaTowaruID = cecha.CechaTowaruID,
                        Name = cecha.Name,
                        DostepneWartosci = new ObservableCollection<string>(cecha.WartosciCechy.Select(x => x.Name).OrderBy(x => x)),
                        SelectedValue = selectedValue
                    };

                    // A saved value is reused even if it is not among the available values.
                    // Without a saved value the first available value is chosen, or null when
                    // there are none.
                    if (string.IsNullOrWhiteSpace(item.SelectedValue))
                        item.SelectedValue = item.DostepneWartosci.FirstOrDefault();

                    CechyPozycji.Add(item);
                }
            }

            // CechyVisible depends on the list count, so it is raised together with the list.
            this.RaisePropertyChanged(x => x.CechyPozycji);
            this.RaisePropertyChanged(x => x.CechyVisible);
        }

        /// <summary>
        /// Rebuilds the feature rows for the current product, taking saved values from the current
        /// CechyTowaru.
        /// </summary>
        public virtual void OdswiezCechyPozycji()
        {
            LoadCechyPozycji(WybranyTowar);
        }

        /// <summary>
        /// Joins the chosen pairs with "; ". ApplyCechyToName uses ", " for the same pairs, and
        /// ParseFeatureMap accepts both separators.
        /// </summary>
        private string BuildCechyTowaruOpis()
        {
            return string.Join("; ", CechyPozycji
                .Where(x => !string.IsNullOrWhiteSpace(x.SelectedValue))
                .Select(x => x.Name + ": " + x.SelectedValue));
        }
        /// <summary>
        /// Strips pairs for every known feature name, then appends the current selections:
        /// "Koszulka" with Kolor czerwony becomes "Koszulka Kolor: czerwony".
        /// </summary>
        private string ApplyCechyToName(string nazwaTowaru)
        {
            string cleanName = StripCechyFromName(nazwaTowaru);
            var cechy = string.Join(", ", CechyPozycji
                .Where(x => !string.IsNullOrWhiteSpace(x.SelectedValue))
                .Select(x => x.Name + ": " + x.SelectedValue));

            if (string.IsNullOrWhiteSpace(cechy))
                return cleanName;

            return (cleanName + " " + cechy).Trim();
        }

        /// <summary>
        /// Works against all feature names in the database, not only those linked to the current
        /// product.
        /// </summary>
        private string StripCechyFromName(string nazwaTowaru)
        {
            string cleanName = (nazwaTowaru ?? string.Empty).Trim();
            foreach (string name in UnitOfWork.CechyTowarow.ToList().Select(x => x.Name))
            {
                if (string.IsNullOrWhiteSpace(name))
                    continue;
                // Removes "Name: value" up to the next ',' or ';' together with one trailing
                // comma: "Koszulka Kolor: czerwony, Rozmiar: XL" becomes "Koszulka" once both
                // names are processed.
                cleanName = System.Text.RegularExpressions.Regex.Replace(cleanName, @"\s*" + System.Text.RegularExpressions.Regex.Escape(name) + @":\s*[^,;]+[,]?", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            }
            return cleanName;
        }

        /// <summary>
        /// Passing null to the GTU and procedure helpers makes them strip their markers without
        /// appending anything; feature pairs are removed last.
        /// </summary>
        public string NazwaBezZnacznikow(string nazwaTowaru)
        {
            string bezGtu = ApplyGrupaGtuToName(nazwaTowaru, null);
            string bezProc = ApplyProceduraToName(bezGtu, null);
            return StripCechyFromName(bezProc);
        }

        /// <summary>
        /// Requires both the FeatureGate check and at least one feature row.
        /// </summary>
        public virtual bool CechyVisible => FeatureGate.IsProOnly && CechyPozycji.Count > 0;

        /// <summary>
        /// Order is GTU, then PROC, then features, so the stored name ends with the feature pairs.
        /// Each step first removes its own earlier marker, so saving twice does not duplicate
        /// markers.
        /// </summary>
        public virtual void PrzygotujDoZapisu()
        {
            NazwaTowaru = ApplyGrupaGtuToName(NazwaTowaru, GrupaGtu);
            NazwaTowaru = ApplyProceduraToName(NazwaTowaru, ProceduraPozycji);
            NazwaTowaru = ApplyCechyToName(NazwaTowaru);
            CechyTowaru = BuildCechyTowaruOpis();
            this.RaisePropertyChanged(x => x.NazwaTowaru);
            this.RaisePropertyChanged(x => x.CechyTowaru);
        }

        /// <summary>
        /// Negative quantities pass; only zero quantity or a blank name blocks adding.
        /// </summary>
        public bool CzyMoznaDodac()
        {
            return !string.IsNullOrWhiteSpace(NazwaTowaru) && Ilosc != 0m;
        }

        /// <summary>
        /// Makes WPF query CanExecute again for every command, so the Add button reflects edits
        /// made outside its bindings.
        /// </summary>
        public virtual void OdswiezPrzyciskDodaj()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// For an exempt taxpayer the exempt rate id is used when Calculations finds one (nonzero);
        /// otherwise the id is 1.
        /// </summary>
        private int DomyslnaStawkaVATId()
        {
            if (CzyPodatnikZwolniony)
            {
                int zwolnienie = Calculations.ZnajdzStawkeZwolnionaId(UnitOfWork.StawkiVAT.ToList());
                if (zwolnienie != 0)
                    return zwolnienie;
            }
            return 1;
        }

        public void ApplyDomyslnaStawkaZwolnienia()
        {
            StawkaVATID = DomyslnaStawkaVATId();
            this.RaisePropertyChanged(x => x.StawkaVATID);
        }

        /// <summary>
        /// MagazynID, PriceLevel, SposobSprzedazy, SposobRozliczeniaID and the window settings keep
        /// their values; CechyTowaru is cleared before the feature rows are rebuilt, so no saved
        /// values carry over.
        /// </summary>
        public virtual void ResetForm()
        {
            SzukajIndex = string.Empty;
            SymbolTowaru = string.Empty;
            PKWiUTowaru = string.Empty;
            NazwaTowaru = string.Empty;
            GrupaTowarowID = null;
            GrupaGtu = "<brak>";
            ProceduraPozycji = "<brak>";
            CechyTowaru = string.Empty;
            CN = string.Empty;
            CenaZakupu = null;
            OdliczVATProcent = null;
            TypTowaruEnum = TypTowaruEnum.Towar;
            JednostkaMiaryID = 1;
            StawkaVATID = DomyslnaStawkaVATId();
            Ilosc = 1;
            Cena = 0;
            CenaNetto = 0;
            CenaBrutto = 0;
            KwotaVAT = 0;
            WartoscNetto = 0;
            WartoscBrutto = 0;
            Rabat = 0;
            WybranyTowar = null;
            SubmittedByScanner = false;
            SprawdzajPisownie = false;
            KsiegowacJakoSrodekTrwaly = false;
            LoadCechyPozycji(null);
            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// Returns true only when scanner adding is on, the cleaned input matches a product and the
        /// item can be added; the caller checks SubmittedByScanner or the return value.
        /// </summary>
        public virtual bool TrySubmitScannerItem()
        {
            // The flag is cleared and announced first, so a failed attempt never leaves true from
            // an earlier scan.
            SubmittedByScanner = false;
            this.RaisePropertyChanged(x => x.SubmittedByScanner);

            if (!Properties.Settings.Default.AutDodTowCzytnik)
                return false;

            string searchValue = NormalizeScannerInput(SzukajIndex);
            if (string.IsNullOrWhiteSpace(searchValue))
                return false;

            SzukajIndex = searchValue;
            this.RaisePropertyChanged(x => x.SzukajIndex);
            // WybranyTowar is cleared so a failed search shows up as null, and the earlier product
            // is put back in that case.
            Towar poprzedniTowar = WybranyTowar;
            WybranyTowar = null;
            Wyszukaj();

            if (WybranyTowar == null)
            {
                WybranyTowar = poprzedniTowar;
                return false;
            }

            // Forces quantity 1 for each scan and recalculates with it.
            Ilosc = 1;
            PrzeliczWartosci();

            if (!CzyMoznaDodac())
                return false;

            SubmittedByScanner = true;
            this.RaisePropertyChanged(x => x.SubmittedByScanner);
            return true;
        }

        //
        //dane surowe
        //
        public Common.ViewModel.IEntitiesViewModel<StawkaVAT> LookUpStawki
        {
            // Lookup list of VAT rates for the rate combo; the sibling properties below do the
            // same for product groups, units, settlement methods and warehouses.
            get
            {
                return this.GetLookUpEntitiesViewModel(x => x.LookUpStawki, x => x.StawkiVAT);
            }
        }

        public Common.ViewModel.IEntitiesViewModel<GrupaTowarow> LookUpGrupyTowarow
        {
            get
            {
                return this.GetLookUpEntitiesViewModel(x => x.LookUpGrupyTowarow, x => x.GrupyTowarow);
            }
        }
        public Common.ViewModel.IEntitiesViewModel<JednostkaMiary> LookUpJednostki
        {
            get
            {
                return this.GetLookUpEntitiesViewModel(x => x.LookUpJednostki, x => x.JednostkiMiary);
            }
        }
        public Common.ViewModel.IEntitiesViewModel<SposobRozliczenia> LookUpSposobyRozliczenia
        {
            get
            {
                return this.GetLookUpEntitiesViewModel(x => x.LookUpSposobyRozliczenia, x => x.SposobyRozliczenia);
            }
        }

        public Common.ViewModel.IEntitiesViewModel<Magazyn> LookUpMagazyny
        {
            get
            {
                return this.GetLookUpEntitiesViewModel(x => x.LookUpMagazyny, x => x.Magazyny);
            }
        }

        //
        // WSTAWIANIE Z LISTY
        //


        protected IDialogService DialogServiceLista
        {
            // Needs a dialog service registered under the key "DialogServiceLista".
            get { return this.GetRequiredService<IDialogService>("DialogServiceLista"); }
        }

        protected TowarCollectionViewModel TowarCollectionViewModel { get; private set; }

        /// <summary>
        /// A new list view model is made on each call and opened in dialog mode with an empty
        /// result list that the dialog fills.
        /// </summary>
        public virtual void WstawZListy()
        {
            TowarCollectionViewModel = TowarCollectionViewModel.Create();
            TowarCollectionViewModel.IsDialogMode = true;
            TowarCollectionViewModel.DialogSelectionResults = new List<Towar>();

            try
            {
                DialogServiceLista.ShowDialog(new List<UICommand>(), "Towary, Usługi", TowarCollectionViewModel);
            }
            finally
            {
                // Dialog mode is switched off even if ShowDialog throws.
                TowarCollectionViewModel.IsDialogMode = false;
            }

            // Only the first selected product is used; with no selection the form stays as it was.
            var selectedTowar = TowarCollectionViewModel.DialogSelectionResults.FirstOrDefault();
            if (selectedTowar == null) return;

            ApplyTowar(selectedTowar);
        }

        //
        // KALKULATOR WALUT
        //

        protected KursyWalutViewModel KursyWalutViewModel { get; private set; }

        protected IDialogService DialogService
        {
            get { return this.GetRequiredService<IDialogService>(); }
        }

        public virtual void KalkulatorWalut()
        {

            // A new calculator is made on each call and preset to NBP mid rates for EUR to PLN on
            // the current date, with the item's gross value as the amount.
            KursyWalutViewModel = new KursyWalutViewModel();

            KursyWalutViewModel.SelectedBank = "NBP";
            KursyWalutViewModel.SelectedTypKursu = "kurs średni";
            KursyWalutViewModel.Kwota = WartoscBrutto;
            KursyWalutViewModel.KwotaW = "EUR";
            KursyWalutViewModel.WynikW = "PLN";
            DateTime data = DateTime.Now;
            KursyWalutViewModel.KursZDnia = data;
            KursyWalutViewModel.DokumentVisible = Visibility.Visible;
            KursyWalutViewModel.CenaNettoPozycji = CenaNetto;
            KursyWalutViewModel.WartoscBruttoPozycji = WartoscBrutto;
            KursyWalutViewModel.BuildDialogCommands(true);
            var result = DialogService.ShowDialog(KursyWalutViewModel.DialogCommands, "Tabela kursów walut (online)", KursyWalutViewModel);

            //Wstawia Cenę przeliczoną
            if (KursyWalutViewModel.WstawKwoteFlag)
            {
                // The three outcomes are checked in order and at most one applies; each one
                // changes Cena and then recalculates through the rate lookup.
                Cena = KursyWalutViewModel.Kwota;
                PrzeliczWartosci();
            }

            //Wstawia wartość przeliczoną
            else if (KursyWalutViewModel.WstawWartoscFlag)
            {
                //podmień Cenę na inna walutę
                Cena = KursyWalutViewModel.Wartosc;
                PrzeliczWartosci();
            }

            else if (KursyWalutViewModel.CzyPrzeliczycWartosci == true)
            {
                //mamy już z kursu "przelicznik = wymiana"
                Cena = Cena * KursyWalutViewModel.Przelicznik;
                // Cena is multiplied by the rate factor: a price of 10 with Przelicznik 4.3
                // becomes 43 before recalculation.
                PrzeliczWartosci();
            }
        }

        //
        //KLAWIATURA EKRANOWA
        //
        public virtual void VirtualKeyboard()
        {
            // Any failure to start the on-screen keyboard is swallowed silently, so the form never
            // shows an error for it.
            try
            {
                string windowsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                // The Sysnative path lets a 32-bit process on 64-bit Windows reach the 64-bit
                // osk.exe despite file system redirection.
                string nativeOskPath = Path.Combine(windowsDirectory, "Sysnative", "osk.exe");

                if (File.Exists(nativeOskPath))
                {
                    Process.Start(new ProcessStartInfo(nativeOskPath) { UseShellExecute = true });
                    return;
                }

                // When Sysnative does not exist, the shell resolves osk.exe by name.
                Process.Start(new ProcessStartInfo("osk.exe") { UseShellExecute = true });
            }
            catch
            {
                // If osk.exe fails to start, the touch keyboard TabTip.exe is tried instead, and
                // only when the file exists.
                try
                {
                    string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                    string tabTipPath = Path.Combine(programFiles, "microsoft shared", "ink", "TabTip.exe");
                    if (File.Exists(tabTipPath))
                        Process.Start(new ProcessStartInfo(tabTipPath) { UseShellExecute = true });
                }
                catch
                {
                }
            }
        }

        protected ZmianaCenyViewModel ZmianaCenyViewModel { get; private set; }

        public IDialogService ZmianaCenyDialogService
        {
            get { return this.GetService<IDialogService>("ZmianaCenyDialogService"); }
        }
        public virtual void WyliczNetto()
        {
            if (ZmianaCenyViewModel == null)
            {
                // The dialog model is created once and kept, so the value typed last time is shown
                // again.
                ZmianaCenyViewModel = new ZmianaCenyViewModel();
            }
            ZmianaCenyViewModel.Tytul = "Wpisz całkowitą wartość z VAT:";
            // The OK command has an empty action; closing the dialog and returning this instance
            // is what counts.
            UICommand okCommand = new UICommand() { Caption = Views.Common.AkceleratorHelper.CaptionAkceptacji("OK"), IsCancel = false, IsDefault = true, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x =>
            {
            }, x => true) };

            UICommand cancelCommand = new UICommand() { Id = MessageBoxResult.Cancel, Caption = "Anuluj", IsCancel = true, IsDefault = false };
            UICommand result = ZmianaCenyDialogService.ShowDialog(new List<UICommand>() { okCommand, cancelCommand }, "Wylicz netto", ZmianaCenyViewModel);
            // ShowDialog returns the clicked command, so reference equality with okCommand tells
            // OK apart from cancel or closing the window.
            if (ReferenceEquals(result, okCommand))
            {
                if (StawkaVATID != 0)
                {
                    var stawka = UnitOfWork.StawkiVAT.Where(x => x.StawkaVATID == StawkaVATID).FirstOrDefault();
                    if (stawka == null)
                    {
                        return;
                    }
                    // The typed amount is a gross total. In net mode it is converted to net with
                    // the item's rate; in gross mode it is used as is, and recalculation then
                    // fills the other amounts.
                    if (SposobSprzedazy == SposobSprzedazy.netto)
                    {
                        Cena = Calculations.WyliczNetto(ZmianaCenyViewModel.Cena, stawka.Wartosc);
                    }
                    else
                    {
                        Cena = ZmianaCenyViewModel.Cena;
                    }
                    PrzeliczWartosci();
                }
            }
        }
    }
}
