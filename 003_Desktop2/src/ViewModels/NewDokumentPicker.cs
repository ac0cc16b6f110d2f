/*
 * Drives a picker dialog for a new document's type and settings. The constructor loads document
 * types, currencies and language versions from the database, seeds defaults from
 * Properties.Settings, and sets SelectedType last, which generates the first document name. The
 * NazwaDokumentu setter and UpdateGeneratedNazwaIfNeeded share two fields so that a type change
 * replaces only a generated, blank or unedited name. Confirm, Cancel and SelectAndConfirm set a
 * flag read by WasClosedByOk. BuildSelectionOptions copies the final state into a
 * NewDokumentSelectionOptions and aligns Opis with IsPodatnikZwolniony.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using Desktop2.Properties;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// BuildSelectionOptions creates this from the picker state. Its members are value types and
    /// strings, so later changes to the view model do not alter an instance that has already been
    /// built.
    /// </summary>
    public class NewDokumentSelectionOptions
    {
        public FakturaData.KategorieDokumentowEnum KategoriaDokumentu { get; set; }
        public int TypDokumentuID { get; set; }
        public FakturaData.TypyDokumentowEnum TypDokumentuEnum { get; set; }
        public FakturaData.SposobSprzedazy SposobSprzedazy { get; set; }
        public int WalutaID { get; set; }
        public int WersjaJezykowaID { get; set; }
        public bool SplitPayment { get; set; }
        public bool IsSzybkieWystawianie { get; set; }
        public bool IsKosztyKonserwacjiIDojazdow { get; set; }
        public bool IsNorma { get; set; }
        public bool IsPodatnikZwolniony { get; set; }
        public bool IsFakturaUproszczona { get; set; }
        public bool IsSkipDialogEnabled { get; set; }
        public string NazwaDokumentu { get; set; }
        public string Opis { get; set; }
    }

    /// <summary>
    /// One entry in DokumentTypes, created by Add from a database row. Only IsSelected raises
    /// change notification, so after construction only the selection state reaches a bound view.
    /// </summary>
    public class NewDokumentTypeItem : BindableBase
    {
        private bool _isSelected;

        public string DisplayName { get; set; }
        public string ShortName { get; set; }
        public string IconPath { get; set; }
        public FakturaData.TypyDokumentowEnum TypDokumentuEnum { get; set; }
        public int TypDokumentuID { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value, nameof(IsSelected)); }
        }
    }

    public class NewDokumentPickerViewModel : ViewModelBase
    {
        /// <summary>
        /// These keep the loaded lists so the default resolvers can search them. The public
        /// ObservableCollections are separate collections filled from the same lists.
        /// </summary>
        private readonly List<FakturaData.Waluta> _waluty;
        private readonly List<FakturaData.WersjaJezykowa> _wersjeJezykowe;
        /// <summary>
        /// BuildSelectionOptions adds or strips this exact text in Opis, matching it as an ordinal,
        /// case-sensitive substring.
        /// </summary>
        private static readonly string PodatnikZwolnionyText = Resources.NewDokumentPicker_PodatnikZwolnionyText;
        /// <summary>
        /// _lastGeneratedNazwa holds the newest name produced by UpdateGeneratedNazwaIfNeeded.
        /// _isNazwaEditedByUser is true when the current name differs from it. Together they decide
        /// whether a type change may overwrite the name.
        /// </summary>
        private string _lastGeneratedNazwa = string.Empty;
        private bool _isNazwaEditedByUser;
        private string _nazwaDokumentu = string.Empty;
        private NewDokumentTypeItem _selectedType;
        /// <summary>
        /// Stays false until Confirm runs, so WasClosedByOk reports false if neither Confirm nor
        /// Cancel is called.
        /// </summary>
        private bool _isClosedByOk;
        private Visibility _fakturaUproszczonaVisibility;

        public FakturaData.KategorieDokumentowEnum KategoriaDokumentu { get; }
        public string Title { get; }
        public ObservableCollection<NewDokumentTypeItem> DokumentTypes { get; }
        public ObservableCollection<FakturaData.Waluta> Waluty { get; }
        public ObservableCollection<FakturaData.WersjaJezykowa> WersjeJezykowe { get; }
        public ObservableCollection<SposobSprzedazyOption> SposobySprzedazy { get; }

        public NewDokumentTypeItem SelectedType
        {
            get { return _selectedType; }
            set
            {
                // SetProperty returns false when the same item is assigned again, so re-selecting
                // the current type neither rescans the list nor regenerates the name.
                if (SetProperty(ref _selectedType, value, nameof(SelectedType)))
                {
                    // Compares by reference so exactly one item is marked. Assigning null, or an
                    // item not in DokumentTypes, clears every mark.
                    foreach (var type in DokumentTypes)
                        type.IsSelected = ReferenceEquals(type, value);
                    UpdateGeneratedNazwaIfNeeded();
                }
            }
        }

        /// <summary>
        /// These auto-properties raise no change notification, so values set in code after the view
        /// has bound are not pushed to it.
        /// </summary>
        public FakturaData.SposobSprzedazy SposobSprzedazy { get; set; }
        public int SelectedWalutaID { get; set; }
        public int SelectedWersjaJezykowaID { get; set; }
        public bool IsSplitPayment { get; set; }
        public bool IsSzybkieWystawianie { get; set; }
        public bool IsKosztyKonserwacjiIDojazdow { get; set; }
        public bool IsNorma { get; set; }
        public bool IsPodatnikZwolniony { get; set; }
        public bool IsFakturaUproszczona { get; set; }
        public bool IsSkipDialogEnabled { get; set; }
        public string Opis { get; set; } = string.Empty;

        public Visibility FakturaUproszczonaVisibility
        {
            get { return _fakturaUproszczonaVisibility; }
            set { SetProperty(ref _fakturaUproszczonaVisibility, value, nameof(FakturaUproszczonaVisibility)); }
        }

        public string NazwaDokumentu
        {
            get { return _nazwaDokumentu; }
            set
            {
                // Null is stored as an empty string so that later Trim calls and comparisons never
                // see null. The flag is recomputed only when the stored value actually changes.
                if (SetProperty(ref _nazwaDokumentu, value ?? string.Empty, nameof(NazwaDokumentu)))
                {
                    // Ordinal comparison: if the last generated name is "faktura_5", typing "x"
                    // sets the flag true, typing "faktura_5" back sets it false, and "Faktura_5"
                    // counts as edited.
                    _isNazwaEditedByUser = !string.Equals(_nazwaDokumentu, _lastGeneratedNazwa, StringComparison.Ordinal);
                }
            }
        }

        public NewDokumentPickerViewModel(FakturaData.KategorieDokumentowEnum kategoriaDokumentu)
        {
            KategoriaDokumentu = kategoriaDokumentu;
            Title = ResolveTitle(kategoriaDokumentu);

            SposobySprzedazy = new ObservableCollection<SposobSprzedazyOption>
            {
                new SposobSprzedazyOption { Value = FakturaData.SposobSprzedazy.netto, DisplayName = Resources.NewDokumentPicker_SprzedazWgCenNetto },
                new SposobSprzedazyOption { Value = FakturaData.SposobSprzedazy.brutto, DisplayName = Resources.NewDokumentPicker_SprzedazWgCenBruttoJakZKasyFiskalnej }
            };
            // The order of steps matters: DokumentTypes and both lists must be filled before the
            // resolvers that search them run below.
            DokumentTypes = new ObservableCollection<NewDokumentTypeItem>(LoadTypes(kategoriaDokumentu));
            _waluty = LoadWaluty();
            _wersjeJezykowe = LoadWersjeJezykowe();
            Waluty = new ObservableCollection<FakturaData.Waluta>(_waluty);
            WersjeJezykowe = new ObservableCollection<FakturaData.WersjaJezykowa>(_wersjeJezykowe);

            // SposobySprzedazy is filled above because this resolver falls back to its first
            // entry.
            SposobSprzedazy = ResolveDefaultSposobSprzedazy();
            IsSplitPayment = Properties.Settings.Default.SplitPaymentDokument;
            IsPodatnikZwolniony = ResolvePodatnikZwolniony();
            IsFakturaUproszczona = Properties.Settings.Default.FakturaUproszczona;
            IsSkipDialogEnabled = Properties.Settings.Default.SkipNewDokumentPicker;
            FakturaUproszczonaVisibility = kategoriaDokumentu == FakturaData.KategorieDokumentowEnum.DokumentyZamowienia
                ? Visibility.Collapsed
                : Visibility.Visible;

            // The option is collapsed for DokumentyZamowienia, so a saved true setting is forced
            // off rather than carried into a hidden choice.
            if (FakturaUproszczonaVisibility != Visibility.Visible)
                IsFakturaUproszczona = false;

            SelectedWalutaID = ResolveDefaultWalutaId();
            SelectedWersjaJezykowaID = ResolveDefaultWersjaId();
            IsSzybkieWystawianie = Properties.Settings.Default.SzybkieWystawianieDokument;
            // Set last and through the property setter, so that with all other state in place it
            // marks the item and generates the first NazwaDokumentu. It stays null when no type
            // passed Add's checks.
            SelectedType = ResolveDefaultTyp();
        }

        public NewDokumentSelectionOptions BuildSelectionOptions()
        {
            // Null is returned when no type is selected, for example when the category produced an
            // empty DokumentTypes. Callers must handle that case.
            if (SelectedType == null)
                return null;

            // After trimming, the exemption text is appended with one space when the flag is on
            // and the text is missing. For example, " abc " becomes "abc" plus a space plus the
            // text, and an empty Opis becomes the text alone.
            var opis = (Opis ?? string.Empty).Trim();
            if (IsPodatnikZwolniony && !opis.Contains(PodatnikZwolnionyText))
                opis = string.IsNullOrWhiteSpace(opis) ? PodatnikZwolnionyText : $"{opis} {PodatnikZwolnionyText}";
            if (!IsPodatnikZwolniony && opis.Contains(PodatnikZwolnionyText))
                opis = opis.Replace(PodatnikZwolnionyText, string.Empty).Trim();

            return new NewDokumentSelectionOptions()
            {
                KategoriaDokumentu = KategoriaDokumentu,
                TypDokumentuID = SelectedType.TypDokumentuID,
                TypDokumentuEnum = SelectedType.TypDokumentuEnum,
                SposobSprzedazy = SposobSprzedazy,
                WalutaID = SelectedWalutaID,
                WersjaJezykowaID = SelectedWersjaJezykowaID,
                SplitPayment = IsSplitPayment,
                IsSzybkieWystawianie = IsSzybkieWystawianie,
                IsKosztyKonserwacjiIDojazdow = IsKosztyKonserwacjiIDojazdow,
                IsNorma = IsNorma,
                IsPodatnikZwolniony = IsPodatnikZwolniony,
                IsFakturaUproszczona = IsFakturaUproszczona,
                IsSkipDialogEnabled = IsSkipDialogEnabled,
                NazwaDokumentu = (NazwaDokumentu ?? string.Empty).Trim(),
                Opis = opis
            };
        }

        /// <summary>
        /// Confirm and Cancel only set the flag; closing the window is left to their caller.
        /// WasClosedByOk reports whichever of them ran last.
        /// </summary>
        public void Confirm()
        {
            _isClosedByOk = true;
        }

        public void Cancel()
        {
            _isClosedByOk = false;
        }

        public bool WasClosedByOk()
        {
            return _isClosedByOk;
        }

        public void SelectAndConfirm(NewDokumentTypeItem item)
        {
            // A null item is ignored. Otherwise the item is selected, which may regenerate the
            // name, and the dialog is confirmed in one step.
            if (item == null)
                return;
            SelectedType = item;
            Confirm();
        }

        /// <summary>
        /// Each loader opens its own context and materializes with ToList before disposal, so the
        /// lists remain usable afterwards. Ordering by ID makes the first element the lowest ID,
        /// which the default fallbacks return.
        /// </summary>
        private static List<FakturaData.Waluta> LoadWaluty()
        {
            using (FakturaDBContext ctx = new FakturaDBContext())
            {
                return ctx.Waluty.OrderBy(x => x.WalutaID).ToList();
            }
        }

        private static List<FakturaData.WersjaJezykowa> LoadWersjeJezykowe()
        {
            using (FakturaDBContext ctx = new FakturaDBContext())
            {
                return ctx.WersjeJezykowe.OrderBy(x => x.WersjaJezykowaID).ToList();
            }
        }

        private static List<NewDokumentTypeItem> LoadTypes(FakturaData.KategorieDokumentowEnum kategoria)
        {
            using (FakturaDBContext ctx = new FakturaDBContext())
            {
                // All type rows are read once, then the category's entries are added in a fixed
                // order. That order is the list order in the picker and the fallback default,
                // which is the first item. Any category other than purchase or orders gets the
                // sales list.
                var dbTypes = ctx.TypyDokumentow.ToList();
                var result = new List<NewDokumentTypeItem>();

                if (kategoria == FakturaData.KategorieDokumentowEnum.DokumentyZakupowe)
                {
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FVZakup, Resources.NewDokumentPicker_FakturaZakupu, "images/lista_dokumentow.png");
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.DowodWewnetrzny, Resources.NewDokumentPicker_DowodWewnetrzny, "images/lista_dokumentow.png");
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.RachunekZakupu, Resources.NewDokumentPicker_RachunekZakupu, "images/lista_dokumentow.png");
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.ParagonZakupu, Resources.NewDokumentPicker_ParagonZakupu, "images/lista_dokumentow.png");
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FRR, Resources.EwidencjaVAT_FakturaRR, "images/lista_dokumentow.png");
                    return result;
                }

                if (kategoria == FakturaData.KategorieDokumentowEnum.DokumentyZamowienia)
                {
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.ZamowienieOdKlienta, Resources.NewDokumentPicker_ZamowienieOdKlienta, "images/lista_dokumentow.png");
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.ZamowienieDlaDostawcy, Resources.NewDokumentPicker_ZamowienieDlaDostawcy, "images/lista_dokumentow.png");
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.ZlecenieWewnetrzne, Resources.NewDokumentPicker_ZlecenieWewnetrzne, "images/lista_dokumentow.png");
                    Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Oferta, Resources.NewDokumentPicker_Oferta, "images/lista_dokumentow.png");
                    return result;
                }

                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FVSprzedaz, Resources.NewDokumentPicker_Faktura, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FVMP, Resources.NewDokumentPicker_FakturaMP, "images/lista_dokumentow.png");
                // The ASCII hyphen is swapped for a non-breaking hyphen (U+2011), so the label
                // cannot wrap at the hyphen.
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FVProforma, Resources.NewDokumentPicker_FakturaProforma.Replace('-', '‑'), "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FKorekta, Resources.NewDokumentPicker_FakturaKorekta, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Fzaliczkowa, Resources.NewDokumentPicker_FakturaZaliczkowa, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Fkoncowa, Resources.NewDokumentPicker_FakturaKoncowa, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Feksportowa, Resources.NewDokumentPicker_FakturaEksportowa, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Rachunek, Resources.Rachunek, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Paragon, Resources.Paragon, "images/lista_dokumentow.png");

                // These two short names are literal text, not resource strings.
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.CommercialInvoice, "COMMERCIAL INVOICE", "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.CommercialInvoiceProforma, "COMMERCIAL INVOICE pro-forma", "images/lista_dokumentow.png");

                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Fmarza, Resources.NewDokumentPicker_FakturaMarza, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Fwewnetrzna, Resources.NewDokumentPicker_FakturaWewnetrzna, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Fzbiorcza, Resources.NewDokumentPicker_FakturaZbiorcza, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FWDT, Resources.NewDokumentPicker_FakturaWDT, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FWNT, Resources.NewDokumentPicker_FakturaWNT, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.FakturaZlom, Resources.NewDokumentPicker_FakturaZlom, "images/lista_dokumentow.png");
                Add(result, dbTypes, FakturaData.TypyDokumentowEnum.Refaktura, Resources.NewDokumentPicker_Refaktura, "images/lista_dokumentow.png");
                return result;
            }
        }

        private static void Add(List<NewDokumentTypeItem> target, List<FakturaData.TypDokumentu> dbTypes, FakturaData.TypyDokumentowEnum typEnum, string shortName, string iconPath)
        {
            // A type is skipped silently when it has no database row or when
            // Helpers.SesjaUzytkownika.MoznaWystawic rejects it, so the list can be shorter than
            // the calls or even empty. If several rows share the enum, the first one wins.
            var typ = dbTypes.FirstOrDefault(x => x.TypyDokumentowEnum == typEnum);
            if (typ == null)
                return;
            if (!Helpers.SesjaUzytkownika.MoznaWystawic(typEnum))
                return;
            // DisplayName comes from the database Name, while ShortName and IconPath come from the
            // caller.
            target.Add(new NewDokumentTypeItem()
            {
                TypDokumentuID = typ.TypDokumentuID,
                TypDokumentuEnum = typ.TypyDokumentowEnum,
                DisplayName = typ.Name,
                ShortName = shortName,
                IconPath = iconPath
            });
        }

        private static bool ResolvePodatnikZwolniony()
        {
            using (FakturaDBContext ctx = new FakturaDBContext())
            {
                // Only the first Podatnicy row is read; when there is no row the result is false.
                var podatnik = ctx.Podatnicy.FirstOrDefault();
                return podatnik != null && podatnik.PodatnikZwolniony == true;
            }
        }

        private int ResolveDefaultWalutaId()
        {
            // Priority order: a nonzero configured ID that exists in _waluty, then the row named
            // exactly "PLN", then the lowest ID, then 0 when there are no currencies. For example,
            // setting 7 with no WalutaID 7 falls through to the PLN row.
            var configured = Properties.Settings.Default.WalutaDokument;
            if (configured != 0 && _waluty.Any(x => x.WalutaID == configured))
                return configured;

            var pln = _waluty.FirstOrDefault(x => x.Name == "PLN");
            return pln != null ? pln.WalutaID : (_waluty.FirstOrDefault()?.WalutaID ?? 0);
        }

        private FakturaData.SposobSprzedazy ResolveDefaultSposobSprzedazy()
        {
            var configured = Properties.Settings.Default.SposobSprzedazyDokument;
            // Only stored values that are defined enum members are accepted. Anything else falls
            // back to the first option, netto, since the constructor has already filled
            // SposobySprzedazy with two entries.
            if (Enum.IsDefined(typeof(FakturaData.SposobSprzedazy), configured))
                return (FakturaData.SposobSprzedazy)configured;

            return SposobySprzedazy.First().Value;
        }

        private int ResolveDefaultWersjaId()
        {
            // Same pattern as the currency default without a named fallback. A zero or unknown
            // setting gives the lowest WersjaJezykowaID, or 0 when the list is empty.
            var configured = Properties.Settings.Default.WersjaJezykowaDokument;
            if (configured != 0 && _wersjeJezykowe.Any(x => x.WersjaJezykowaID == configured))
                return configured;

            return _wersjeJezykowe.FirstOrDefault()?.WersjaJezykowaID ?? 0;
        }

        private NewDokumentTypeItem ResolveDefaultTyp()
        {
            // The setting is chosen with the same three-way category split used by LoadTypes and
            // ResolveTitle.
            var configured =
                KategoriaDokumentu == FakturaData.KategorieDokumentowEnum.DokumentyZakupowe ? Properties.Settings.Default.TypDokumentuZakup :
                KategoriaDokumentu == FakturaData.KategorieDokumentowEnum.DokumentyZamowienia ? Properties.Settings.Default.TypDokumentuZamowienie :
                Properties.Settings.Default.TypDokumentuSprzedaz;

            // A nonzero ID found in DokumentTypes wins. Otherwise the first listed type is
            // returned, or null when the list is empty.
            if (configured != 0)
            {
                var found = DokumentTypes.FirstOrDefault(x => x.TypDokumentuID == configured);
                if (found != null)
                    return found;
            }

            return DokumentTypes.FirstOrDefault();
        }

        private static string ResolveTitle(FakturaData.KategorieDokumentowEnum kategoriaDokumentu)
        {
            if (kategoriaDokumentu == FakturaData.KategorieDokumentowEnum.DokumentyZakupowe)
                return Resources.nowyDokumentZakupu;

            if (kategoriaDokumentu == FakturaData.KategorieDokumentowEnum.DokumentyZamowienia)
                return Resources.NewDokumentPicker_NoweZamowienie;

            return Resources.nowyDokumentSprzedazy;
        }

        private void UpdateGeneratedNazwaIfNeeded()
        {
            if (SelectedType == null)
                return;

            var generated = GenerateNazwaDokumentu(SelectedType);
            // shouldApply is computed before _lastGeneratedNazwa changes, so it compares against
            // the previous generated name. For example, if the user typed "moja" and then switches
            // type, the name stays "moja" while _lastGeneratedNazwa takes the new value.
            var shouldApply = !_isNazwaEditedByUser || string.IsNullOrWhiteSpace(NazwaDokumentu) ||
                              string.Equals(NazwaDokumentu, _lastGeneratedNazwa, StringComparison.Ordinal);
            // This is assigned before the setter runs, so the setter compares the new name with
            // the new generated value and finds them equal.
            _lastGeneratedNazwa = generated;

            if (shouldApply)
            {
                // The flag is cleared on both sides of the assignment. If generated equals the
                // current text, SetProperty returns false and the setter leaves the flag alone, so
                // the explicit resets keep it false either way.
                _isNazwaEditedByUser = false;
                NazwaDokumentu = generated;
                _isNazwaEditedByUser = false;
            }
        }

        private static string GenerateNazwaDokumentu(NewDokumentTypeItem selectedType)
        {
            var sw = Stopwatch.StartNew();
            App.LogStartup($"PERF: GenerateNazwaDokumentu ENTER (typ={selectedType?.TypDokumentuEnum}).");
            try
            {
                int numer = 0;
                int skladowa1 = 0;
                int skladowa2 = 0;
                // The number for the current date and type comes from
                // Calculations.CalculateDokumentNumber. Every "/" becomes "_" before the prefix is
                // added: a returned "12/A" for FVSprzedaz gives "faktura_12_A".
                var numerWygenerowany = Calculations.CalculateDokumentNumber(DateTime.Now, selectedType.TypDokumentuID, selectedType.TypDokumentuEnum, ref numer, ref skladowa1, ref skladowa2);
                return $"{GetPrefix(selectedType.TypDokumentuEnum)}{numerWygenerowany.Replace("/", "_")}";
            }
            catch
            {
                // Any exception falls back to the prefix plus the local time in yyyyMMdd_HHmmss
                // form.
                return $"{GetPrefix(selectedType.TypDokumentuEnum)}{DateTime.Now:yyyyMMdd_HHmmss}";
            }
        }

        private static string GetPrefix(FakturaData.TypyDokumentowEnum typ)
        {
            // Each listed type maps to a lowercase prefix ending in "_". Unlisted types, such as
            // the four order types, get "dokument_".
            switch (typ)
            {
                case FakturaData.TypyDokumentowEnum.FVSprzedaz: return "faktura_";
                case FakturaData.TypyDokumentowEnum.FVMP: return "fakturamp_";
                case FakturaData.TypyDokumentowEnum.FVProforma: return "fakturaproforma_";
                case FakturaData.TypyDokumentowEnum.FKorekta: return "fakturakorekta_";
                case FakturaData.TypyDokumentowEnum.Fzaliczkowa: return "fakturazaliczkowa_";
                case FakturaData.TypyDokumentowEnum.Fkoncowa: return "fakturakoncowa_";
                case FakturaData.TypyDokumentowEnum.FRR: return "fakturarr_";
                case FakturaData.TypyDokumentowEnum.Feksportowa: return "fakturaeksportowa_";
                case FakturaData.TypyDokumentowEnum.Rachunek: return "rachunek_";
                case FakturaData.TypyDokumentowEnum.RachunekZakupu: return "rachunekzakupu_";
                case FakturaData.TypyDokumentowEnum.Paragon: return "paragon_";
                case FakturaData.TypyDokumentowEnum.ParagonZakupu: return "paragonzakupu_";
                case FakturaData.TypyDokumentowEnum.CommercialInvoice: return "commercial_";
                case FakturaData.TypyDokumentowEnum.CommercialInvoiceProforma: return "commercialproforma_";
                case FakturaData.TypyDokumentowEnum.Fmarza: return "fakturamarza_";
                case FakturaData.TypyDokumentowEnum.Fwewnetrzna: return "fakturawewn_";
                case FakturaData.TypyDokumentowEnum.Fzbiorcza: return "fakturazbiorcza_";
                case FakturaData.TypyDokumentowEnum.FWDT: return "fakturawdt_";
                case FakturaData.TypyDokumentowEnum.FWNT: return "fakturawnt_";
                case FakturaData.TypyDokumentowEnum.FakturaZlom: return "fakturazlom_";
                case FakturaData.TypyDokumentowEnum.Refaktura: return "refaktura_";
                case FakturaData.TypyDokumentowEnum.FVZakup: return "fakturazakupu_";
                case FakturaData.TypyDokumentowEnum.DowodWewnetrzny: return "dowodwewn_";
                default: return "dokument_";
            }
        }
    }

    /// <summary>
    /// Pairs a SposobSprzedazy value with its label; the constructor builds the two options the
    /// picker offers.
    /// </summary>
    public class SposobSprzedazyOption
    {
        public string DisplayName { get; set; }
        public FakturaData.SposobSprzedazy Value { get; set; }
    }
}
