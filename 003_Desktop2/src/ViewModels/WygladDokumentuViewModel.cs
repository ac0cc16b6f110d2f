/*
 * Backs the document appearance settings screen. Most properties read and write
 * Properties.Settings.Default directly, saving on every set and raising change notification, so
 * there is no separate save step. The logo, stamp and header properties work on the first Podatnik
 * row loaded in the constructor, and each change is written back through SavePodatnik using a
 * fresh FakturaDBContext. The font commands open a WinForms font dialog, store the chosen font
 * through FontyWydruku.ToSetting under a named setting, and refresh the matching preview property.
 * The constructor syncs the footer flags, builds the choice lists, loads the taxpayer and then
 * raises property changes.
 */
using DevExpress.Mvvm;
using System.Windows;
using Desktop2.Reports;
using Desktop2.Common.ViewModel;
using Desktop2.Helpers;
using FakturaData;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Linq;
using System;

namespace Desktop2.ViewModels
{
    public class WygladDokumentuViewModel : ViewModelBase
    {
        /// <summary>
        /// Entries take the form "Styl N", the same form that SelectedStyl writes to DomyslnyStyl
        /// and ZapiszStylWydruku parses.
        /// </summary>
        public List<string> StyleWydruku { get; set; }
        /// <summary>
        /// The keys are the values stored in WygladDokumentuKodQrTyp through QrType.
        /// </summary>
        public List<KeyValuePair<int, string>> QrTypes { get; set; }
        public List<KeyValuePair<int, string>> StyleTabeli { get; set; }

        public FakturaData.Podatnik Podatnik { get; set; }
        public BitmapImage LogoPreview { get; set; }
        public BitmapImage PieczatkaPreview { get; set; }

        public WygladDokumentuViewModel()
        {
            // Runs first so that both footer flags already agree before anything binds to them.
            SynchronizeFooterSettings();
            StyleWydruku = new List<string> {
                "Styl 1",
                "Styl 2",
                "Styl 3",
                "Styl 4",
                "Styl 5",
                "Styl 6",
                "Styl 7"
            };
            // Style 8 is offered only when the factory reports it available. StylPreview still
            // accepts 8 either way.
            if (Reports.StylWydrukuFactory.IsStyleAvailable(8))
            {
                StyleWydruku.Add("Styl 8");
            }
            QrTypes = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, "Dane dokumentu"),
                new KeyValuePair<int, string>(1, "Przelew bankowy"),
                new KeyValuePair<int, string>(2, "Strona WWW sprzedawcy"),
                new KeyValuePair<int, string>(3, "Link płatności PayU")
            };
            StyleTabeli = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, "Standardowy"),
                new KeyValuePair<int, string>(1, "Bez linii"),
                new KeyValuePair<int, string>(2, "Pełne obramowanie")
            };
            LoadPodatnik();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Takes the first taxpayer row. If the table is empty, Podatnik stays null and the
        /// previews are left unset. If the database fails, the user is warned and Podatnik becomes
        /// null, so every Podatnik-based property returns its default and its setter does nothing.
        /// </summary>
        void LoadPodatnik()
        {
            try
            {
                using (var db = new FakturaDBContext())
                {
                    Podatnik = db.Podatnicy.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Podatnik = null;
                Helpers.Komunikaty.Ostrzezenie(
                    "Nie udało się wczytać danych podatnika. Ustawienia logo i pieczątki mogą być niedostępne.\n\nSzczegóły: " + ex.Message,
                    "Wygląd dokumentu");
                return;
            }

            if (Podatnik != null)
            {
                LogoPreview = ByteArrayToBitmapImage(Podatnik.LogoPhoto);
                PieczatkaPreview = ByteArrayToBitmapImage(Podatnik.Pieczatka);
            }
        }

        /// <summary>
        /// Returns null for null, empty or undecodable data. OnLoad reads the whole stream during
        /// EndInit, so the MemoryStream is not needed afterwards. Freeze makes the image read-only,
        /// which allows it to be shared across threads.
        /// </summary>
        static BitmapImage ByteArrayToBitmapImage(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            try
            {
                var img = new BitmapImage();
                img.BeginInit();
                img.StreamSource = new MemoryStream(data);
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                img.Freeze();
                return img;
            }
            catch
            {
                return null;
            }
        }

        public bool DataSprzedazy
        {
            get { return Properties.Settings.Default.WygladDokumentuDaneSprzedazy; }
            // Like the other settings-backed properties here, the setter saves immediately, even
            // when the value has not changed.
            set { Properties.Settings.Default.WygladDokumentuDaneSprzedazy = value; Properties.Settings.Default.Save(); RaisePropertyChanged(); }
        }

        public bool DodInfoListaFirm
        {
            get { return Properties.Settings.Default.WygladDokumentuDodInfoListaFirm; }
            set { Properties.Settings.Default.WygladDokumentuDodInfoListaFirm = value; Properties.Settings.Default.Save(); RaisePropertyChanged(); }
        }

        public bool DrukujPieczatke
        {
            get { return Properties.Settings.Default.WygladDokumentuDrukujPieczatke; }
            set { Properties.Settings.Default.WygladDokumentuDrukujPieczatke = value; Properties.Settings.Default.Save(); RaisePropertyChanged(); }
        }

        public int QrType
        {
            get { return Properties.Settings.Default.WygladDokumentuKodQrTyp; }
            set { Properties.Settings.Default.WygladDokumentuKodQrTyp = value; Properties.Settings.Default.Save(); RaisePropertyChanged(); }
        }

        #region Czcionki wydruków

        public class FontPreview
        {
            public System.Windows.Media.FontFamily Family { get; set; }
            public double Size { get; set; }
            public System.Windows.FontWeight Weight { get; set; }
            public System.Windows.FontStyle Style { get; set; }
        }

        /// <summary>
        /// Converts printer points to WPF units with the factor 96/72 and clamps the result to the
        /// range 8 to 28. For example, 12 pt becomes 16, 24 pt becomes 32 and is capped at 28, and
        /// 4 pt becomes 5.33 and is raised to 8.
        /// </summary>
        static FontPreview BuildFontPreview(System.Drawing.Font font)
        {
            return new FontPreview
            {
                Family = new System.Windows.Media.FontFamily(font.FontFamily.Name),
                Size = Math.Min(28, Math.Max(8, font.Size * 96.0 / 72.0)),
                Weight = font.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal,
                Style = font.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal
            };
        }

        /// <summary>
        /// Each read builds a new preview from the current FontyWydruku values, so raising a change
        /// for the property is enough to refresh it.
        /// </summary>
        public FontPreview SprzedawcaFont { get { return BuildFontPreview(FontyWydruku.Sprzedawca); } }
        public FontPreview NaglowekFont { get { return BuildFontPreview(FontyWydruku.Naglowek(FontyWydruku.NaglowekDomyslny)); } }
        public FontPreview DoZaplatyFont { get { return BuildFontPreview(FontyWydruku.DoZaplaty); } }
        public FontPreview SlownieFont { get { return BuildFontPreview(FontyWydruku.Slownie); } }

        /// <summary>
        /// The dialog opens with the current font. If that assignment throws, the error is ignored
        /// and the dialog starts on its own default. Cancelling saves nothing. settingName indexes
        /// the settings by string, so it must match an existing setting name.
        /// </summary>
        void ZmienCzcionke(string settingName, System.Drawing.Font biezacy, string previewProperty)
        {
            var dlg = new System.Windows.Forms.FontDialog();
            try { dlg.Font = biezacy; } catch { }
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Properties.Settings.Default[settingName] = FontyWydruku.ToSetting(dlg.Font);
                Properties.Settings.Default.Save();
                RaisePropertyChanged(previewProperty);
            }
        }

        ICommand _CzcionkaSprzedawcaCommand;
        public ICommand CzcionkaSprzedawcaCommand
        {
            // Each font command pairs a setting name with the same font and preview property, so
            // the saved value and the preview always refer to one setting.
            get { return _CzcionkaSprzedawcaCommand ?? (_CzcionkaSprzedawcaCommand = new DelegateCommand(() => ZmienCzcionke("FontDrukSprzedawca", FontyWydruku.Sprzedawca, nameof(SprzedawcaFont)))); }
        }

        ICommand _CzcionkaNaglowekCommand;
        public ICommand CzcionkaNaglowekCommand
        {
            get { return _CzcionkaNaglowekCommand ?? (_CzcionkaNaglowekCommand = new DelegateCommand(() => ZmienCzcionke("FontDrukNaglowekDok", FontyWydruku.Naglowek(FontyWydruku.NaglowekDomyslny), nameof(NaglowekFont)))); }
        }

        ICommand _CzcionkaDoZaplatyCommand;
        public ICommand CzcionkaDoZaplatyCommand
        {
            get { return _CzcionkaDoZaplatyCommand ?? (_CzcionkaDoZaplatyCommand = new DelegateCommand(() => ZmienCzcionke("FontDrukDoZaplaty", FontyWydruku.DoZaplaty, nameof(DoZaplatyFont)))); }
        }

        ICommand _CzcionkaSlownieCommand;
        public ICommand CzcionkaSlownieCommand
        {
            get { return _CzcionkaSlownieCommand ?? (_CzcionkaSlownieCommand = new DelegateCommand(() => ZmienCzcionke("FontDrukSlownie", FontyWydruku.Slownie, nameof(SlownieFont)))); }
        }
        #endregion

        ICommand _StopkaCommand;
        public ICommand StopkaCommand
        {
            get
            {
                if (_StopkaCommand == null)
                {
                    _StopkaCommand = new DelegateCommand(Stopka);
                }
                return _StopkaCommand;
            }
        }

        private void Stopka()
        {
            // Save the native footer switch under both historical setting
            // names so every footer consumer sees the same current value.
            Properties.Settings.Default.czyWlasnaStopka = Properties.Settings.Default.isWlasnaStopka;
            // The copy runs in one direction only: isWlasnaStopka is the source, so false there
            // also clears czyWlasnaStopka.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Writes the OR of both flags into both of them. For example, isWlasnaStopka false and
        /// czyWlasnaStopka true become true and true. Nothing is saved here; the result is
        /// persisted when a later setter or command calls Save.
        /// </summary>
        static void SynchronizeFooterSettings()
        {
            var useOwnFooter = Properties.Settings.Default.isWlasnaStopka ||
                               Properties.Settings.Default.czyWlasnaStopka;
            Properties.Settings.Default.isWlasnaStopka = useOwnFooter;
            Properties.Settings.Default.czyWlasnaStopka = useOwnFooter;
        }

        ICommand _StylWydrukuCommand;
        public ICommand StylWydrukuCommand
        {
            get
            {
                if (_StylWydrukuCommand == null)
                {
                    _StylWydrukuCommand = new DelegateCommand(ZapiszStylWydruku);
                }
                return _StylWydrukuCommand;
            }
        }

        /// <summary>
        /// Copies the number out of DomyslnyStyl into StylWydruku. For example, "Styl 7" gives
        /// Substring(5) = "7", which becomes 7. Text without the prefix, or with no number after
        /// it, leaves StylWydruku unchanged, but the settings are still saved.
        /// </summary>
        private void ZapiszStylWydruku()
        {
            string domyslnyStyl = Properties.Settings.Default.DomyslnyStyl;
            if (!string.IsNullOrEmpty(domyslnyStyl) && domyslnyStyl.StartsWith("Styl "))
            {
                int numerStylu;
                if (int.TryParse(domyslnyStyl.Substring(5), out numerStylu))
                {
                    Properties.Settings.Default.StylWydruku = numerStylu;
                }
            }
            Properties.Settings.Default.Save();
        }

        public int SelectedStyl
        {
            get { return Properties.Settings.Default.StylWydruku; }
            // Writes both StylWydruku and DomyslnyStyl in the "Styl N" form and notifies
            // StylPreview. Setting the current value again saves nothing.
            set
            {
                if (Properties.Settings.Default.StylWydruku != value)
                {
                    Properties.Settings.Default.StylWydruku = value;
                    Properties.Settings.Default.DomyslnyStyl = "Styl " + value;
                    Properties.Settings.Default.Save();
                    RaisePropertyChanged();
                    RaisePropertyChanged(nameof(StylPreview));
                }
            }
        }

        public string StylPreview
        {
            get
            {
                int _nr = Properties.Settings.Default.StylWydruku;
                // An out-of-range number falls back to 1, so the path always names one of styl1 to
                // styl8. For example, 0 or 9 gives styl1.jpg.
                if (_nr < 1 || _nr > 8) _nr = 1;
                return "pack://application:,,,/images/StyleWydruku/styl" + _nr + ".jpg";
            }
        }

        #region Podatnik — nagłówek, logo i pieczątka

        public bool PodatnikIsLogo
        {
            get { return Podatnik?.isLogo ?? false; }
            set { if (Podatnik != null) { Podatnik.isLogo = value; SavePodatnik(); RaisePropertyChanged(); } }
        }

        /// <summary>
        /// Maps to the same isLogo flag as PodatnikIsLogo, so both names are notified. Turning it
        /// on with no stored logo opens the file picker. If the picker is cancelled, isLogo stays
        /// true with no logo stored.
        /// </summary>
        public bool MamLogo
        {
            get { return Podatnik?.isLogo ?? false; }
            set
            {
                if (Podatnik == null || Podatnik.isLogo == value) return;
                Podatnik.isLogo = value;
                SavePodatnik();
                RaisePropertyChanged(nameof(MamLogo));
                RaisePropertyChanged(nameof(PodatnikIsLogo));
                if (value
                    && (Podatnik.LogoPhoto == null || Podatnik.LogoPhoto.Length == 0))
                    ZmienLogo();
            }
        }

        public double LogoPodgladWidth
        {
            // Width and height each call RozmiarPodgladu with the 350 by 100 box and take Item1
            // and Item2, so one refresh computes the size twice.
            get { return LogoSkala.RozmiarPodgladu(Podatnik?.LogoPhoto, Podatnik?.LogoRozdzielczosc, LogoBoxMaxW, LogoBoxMaxH).Item1; }
        }
        public double LogoPodgladHeight
        {
            get { return LogoSkala.RozmiarPodgladu(Podatnik?.LogoPhoto, Podatnik?.LogoRozdzielczosc, LogoBoxMaxW, LogoBoxMaxH).Item2; }
        }

        const double LogoBoxMaxW = 350;
        const double LogoBoxMaxH = 100;

        void OdswiezPodgladLogo()
        {
            RaisePropertyChanged(nameof(LogoPodgladWidth));
            RaisePropertyChanged(nameof(LogoPodgladHeight));
        }

        public string PodatnikLogoRozdzielczosc
        {
            get { return Podatnik?.LogoRozdzielczosc ?? ""; }
            // The resolution feeds into the preview size, so both preview dimensions are refreshed
            // after it is saved.
            set { if (Podatnik != null) { Podatnik.LogoRozdzielczosc = value; SavePodatnik(); RaisePropertyChanged(); OdswiezPodgladLogo(); } }
        }

        public string PodatnikLogoOffsetX
        {
            get { return Podatnik?.LogoOffsetX ?? "0"; }
            // The offsets are kept as strings and show "0" when there is no taxpayer.
            set { if (Podatnik != null) { Podatnik.LogoOffsetX = value; SavePodatnik(); RaisePropertyChanged(); } }
        }

        public string PodatnikLogoOffsetY
        {
            get { return Podatnik?.LogoOffsetY ?? "0"; }
            set { if (Podatnik != null) { Podatnik.LogoOffsetY = value; SavePodatnik(); RaisePropertyChanged(); } }
        }

        public bool PodatnikDrukujPieczatkeIPodpis
        {
            get { return Podatnik?.DrukujPieczatkeIPodpis ?? false; }
            set { if (Podatnik != null) { Podatnik.DrukujPieczatkeIPodpis = value; SavePodatnik(); RaisePropertyChanged(); } }
        }

        public bool PodatnikDodajPieczatkePDF
        {
            get { return Podatnik?.DodajPieczatkePDF ?? false; }
            set { if (Podatnik != null) { Podatnik.DodajPieczatkePDF = value; SavePodatnik(); RaisePropertyChanged(); } }
        }

        public string PodatnikPieczatkaSkala
        {
            get { return Podatnik?.PieczatkaSkala ?? ""; }
            set { if (Podatnik != null) { Podatnik.PieczatkaSkala = value; SavePodatnik(); RaisePropertyChanged(); } }
        }

        #endregion

        #region Tabela i dokument

        /// <summary>Styl ramki tabeli pozycji: 0 = Standardowy, 1 = Bez linii, 2 = Pełne obramowanie.</summary>
        public int StylTabeli
        {
            get { return Properties.Settings.Default.DrukStylTabeli; }
            set { Properties.Settings.Default.DrukStylTabeli = value; Properties.Settings.Default.Save(); RaisePropertyChanged(); }
        }

        public int OpcjaDataTermin
        {
            get { return Properties.Settings.Default.OpcjaDataTermin; }
            set { Properties.Settings.Default.OpcjaDataTermin = value; Properties.Settings.Default.Save(); RaisePropertyChanged(); }
        }

        public int ZaokraglanieVAT
        {
            get { return Properties.Settings.Default.ZaokraglanieVAT; }
            set { Properties.Settings.Default.ZaokraglanieVAT = value; Properties.Settings.Default.Save(); RaisePropertyChanged(); }
        }

        ICommand _ZmienLogoCommand;
        public ICommand ZmienLogoCommand
        {
            get { return _ZmienLogoCommand ?? (_ZmienLogoCommand = new DelegateCommand(ZmienLogo)); }
        }

        /// <summary>
        /// Reads the whole chosen file and stores the bytes without validating them as an image. If
        /// decoding fails, the stored bytes remain and the preview becomes null. Read errors are
        /// shown through Komunikaty.Blad. With no taxpayer, the file is read but nothing is stored.
        /// </summary>
        void ZmienLogo()
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "Pliki graficzne|*.jpg;*.jpeg;*.png;*.bmp;*.gif|Wszystkie pliki|*.*";
            dlg.Title = "Wybierz logo firmy";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(dlg.FileName);
                    if (Podatnik != null)
                    {
                        Podatnik.LogoPhoto = bytes;
                        SavePodatnik();
                        LogoPreview = ByteArrayToBitmapImage(bytes);
                        RaisePropertyChanged(nameof(LogoPreview));
                        OdswiezPodgladLogo();
                    }
                }
                catch (Exception ex)
                {
                    Komunikaty.Blad("Błąd wczytywania pliku: " + ex.Message, "Błąd");
                }
            }
        }

        ICommand _ZmienPieczatkeCommand;
        public ICommand ZmienPieczatkeCommand
        {
            get { return _ZmienPieczatkeCommand ?? (_ZmienPieczatkeCommand = new DelegateCommand(ZmienPieczatke)); }
        }

        /// <summary>
        /// Follows the same steps as ZmienLogo, but refreshes no size, because the stamp has no
        /// computed preview dimensions.
        /// </summary>
        void ZmienPieczatke()
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "Pliki graficzne|*.jpg;*.jpeg;*.png;*.bmp;*.gif|Wszystkie pliki|*.*";
            dlg.Title = "Wybierz obraz pieczątki";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(dlg.FileName);
                    if (Podatnik != null)
                    {
                        Podatnik.Pieczatka = bytes;
                        SavePodatnik();
                        PieczatkaPreview = ByteArrayToBitmapImage(bytes);
                        RaisePropertyChanged(nameof(PieczatkaPreview));
                    }
                }
                catch (Exception ex)
                {
                    Komunikaty.Blad("Błąd wczytywania pliku: " + ex.Message, "Błąd");
                }
            }
        }

        /// <summary>
        /// Opens a new context, finds the row by PodatnikID and copies every scalar value from the
        /// in-memory Podatnik onto it with SetValues before saving. A missing row is skipped. Every
        /// exception is swallowed, so a failed save leaves the screen showing the change while the
        /// database keeps the old values, with no message. Callers check that Podatnik is not null
        /// before calling.
        /// </summary>
        void SavePodatnik()
        {
            try
            {
                using (var db = new FakturaDBContext())
                {
                    var entity = db.Podatnicy.Find(Podatnik.PodatnikID);
                    if (entity != null)
                    {
                        db.Entry(entity).CurrentValues.SetValues(Podatnik);
                        db.SaveChanges();
                    }
                }
            }
            catch { }
        }

        #endregion
    }
}
