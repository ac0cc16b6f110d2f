/*
 * Shows a currency exchange table for a chosen date and rate type inside a DevExpress dialog, and
 * converts an amount between two listed currencies. The commands funnel into DateChange, which
 * asks DataItem.GetData for the table, stepping back a day at a time when none is found, then
 * refreshes the bound properties, the conversion and the one-line rate summary. GetData reads a
 * yearly directory listing under the NbpAdres setting, picks the entry for the date and rate kind,
 * and loads the matching XML table. It leaves that table's title and currency codes in static
 * fields, which the view model reads right after the call. KursZaJednostke turns a row's text rate
 * into a rate for one unit, so CalculateKwota can divide one currency's rate by another's.
 * BuildDialogCommands rebuilds the dialog buttons, and they only let the dialog close while
 * AllowCloseDialog is true.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Charts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using Microsoft.Web.WebView2.Wpf;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using FakturaData;
using System.Xml;
namespace Desktop2.ViewModels
{
    /// <summary>
    /// View model for the exchange-rate dialog: Source holds the loaded table, and Kwota, KwotaW,
    /// WynikW, Przelicznik and Wartosc hold the conversion inputs and result.
    /// </summary>
    public class KursyWalutViewModel : ViewModelBase
    {
        public string tytulTabeli;

        private ICommand _DateChangeCommand;
        /// <summary>
        /// Created on first read and cached, so the view always binds to one command instance; the
        /// other command properties below follow the same pattern.
        /// </summary>
        public ICommand DateChangeCommand
        {
            get
            {
                if(_DateChangeCommand == null)
                {
                    _DateChangeCommand = new DelegateCommand(DateChange);
                }
                return _DateChangeCommand;
            }
        }

        /// <summary>
        /// Reloads the table for KursZDnia and SelectedTypKursu and refreshes everything derived
        /// from it; the type-change, init and download commands all end up here.
        /// </summary>
        private void DateChange()
        {
            // A call that arrives while another is running returns at once, for example one set
            // off by a property change raised below; the finally block clears _busy on every exit,
            // including the early returns.
            if (_busy) return;
            _busy = true;
            try
            {
                GetSymbolDanych();
                // Weekends move back to Friday before any download: Saturday steps back one day
                // and Sunday two.
                if (KursZDnia.DayOfWeek == DayOfWeek.Saturday) KursZDnia = KursZDnia.AddDays(-1);
                if (KursZDnia.DayOfWeek == DayOfWeek.Sunday) KursZDnia = KursZDnia.AddDays(-2);

                // The bank and rate-type lists are filled only while empty, so later calls reuse
                // them.
                if (Banki == null || Banki.Count == 0)
                {
                    Banki = Bank.GetBanki();
                    RaisePropertyChanged(() => Banki);
                }
                if (TypyKursow == null || TypyKursow.Count == 0)
                {
                    TypyKursow = TypKursu.GetTypyKursow();
                    RaisePropertyChanged(() => TypyKursow);
                }

                SetStatus("Aktualizowanie...");

                var data = KursZDnia;
                ObservableCollection<DataItem> lista = null;
                // Tries at most five days, starting at data and stepping back one day after each
                // empty result; a network failure stops the loop at once instead of trying earlier
                // days. Example: if Friday has no table but Thursday does, the second pass returns
                // Thursday's list.
                const int maxCofniec = 5;
                DataItem.GetDataStatus status = DataItem.GetDataStatus.BrakNotowan;
                for (var i = 0; i < maxCofniec; i++)
                {
                    lista = DataItem.GetData(data.Year.ToString(), data.ToString("MM"), data.ToString("dd"), SelectedTypKursu, out status);
                    if (status == DataItem.GetDataStatus.BrakSieci || (lista != null && lista.Count > 0))
                        break;
                    data = data.AddDays(-1);
                }

                // A network failure clears the title and summary but leaves Source holding the
                // table shown before; the message box is skipped when no IMessageBoxService is
                // registered.
                if (status == DataItem.GetDataStatus.BrakSieci)
                {
                    SetStatus("");
                    TytulTabeli = "Brak połączenia z internetem.";
                    RaisePropertyChanged(() => TytulTabeli);
                    KursInfo = "";
                    RaisePropertyChanged(() => KursInfo);
                    IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();
                    if (messageBoxService == null) return;
                    messageBoxService.ShowMessage(Desktop2.Properties.Resources.KursyWalut_BrakInternetu, Desktop2.Properties.Resources.KursyWalut, MessageButton.OK, MessageIcon.Error);
                    return;
                }

                // Reached when all five days returned no table.
                if (lista == null || lista.Count == 0)
                {
                    SetStatus("");
                    TytulTabeli = "Brak notowań na wybraną datę.";
                    RaisePropertyChanged(() => TytulTabeli);
                    KursInfo = "";
                    RaisePropertyChanged(() => KursInfo);
                    IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();
                    if (messageBoxService == null) return;
                    messageBoxService.ShowMessage(Desktop2.Properties.Resources.KursyWalut_BrakDanychOKursie, Desktop2.Properties.Resources.KursyWalut, MessageButton.OK, MessageIcon.Stop);
                    return;
                }
                // When the search had to step back, the picker moves to the date actually shown,
                // so the table and the chosen date agree.
                if (data.Date != KursZDnia.Date)
                {
                    KursZDnia = data;
                    RaisePropertyChanged(() => KursZDnia);
                }
                Source = lista;
                RaisePropertyChanged(() => Source);
                // Waluty and TytulTabeli are static fields that GetData filled for this list, so
                // they must be read here, before any other GetData call replaces them.
                WalutyKursu = DataItem.Waluty;
                RaisePropertyChanged(() => WalutyKursu);
                TytulTabeli = DataItem.TytulTabeli;
                RaisePropertyChanged(nameof(TytulTabeli));
                // Recalculation needs a non-zero amount and both currencies picked; a currency
                // missing from the new table makes CalculateKwota return without changing Wartosc.
                if (Kwota != 0.0m && KwotaW != null && WynikW != null)
                {
                    CalculateKwota();
                    RaisePropertyChanged(nameof(Wartosc));
                }
                UpdateKursInfo();
                SetStatus("Tabela została uaktualniona!");
            }
            finally
            {
                _busy = false;
            }
        }
        
        private ICommand _TypKursuChangeCommand;
        public ICommand TypKursuChangeCommand
        {
            get
            {
                if (_TypKursuChangeCommand == null)
                {
                    _TypKursuChangeCommand = new DelegateCommand(TypKursuChange);
                }
                return _TypKursuChangeCommand;
            }
        }

        /// <summary>
        /// Changing the rate type needs a fresh download, because GetData fills only the rate
        /// column of the chosen type.
        /// </summary>
        private void TypKursuChange()
        {
            DateChange();
        }
        private ICommand _InitCommand;
        public ICommand InitCommand
        {
            get
            {
                if (_InitCommand == null)
                {
                    _InitCommand = new DelegateCommand(Init);
                }
                return _InitCommand;
            }
        }
        /// <summary>
        /// DateChange already refreshes KursInfo on success; after one of its early returns, this
        /// call recomputes it from the Source and Przelicznik still held.
        /// </summary>
        void Init()
        {
            DateChange();
            UpdateKursInfo();
        }
        private ICommand _PobierzKursCommand;
        public ICommand PobierzKursCommand
        {
            get
            {
                if (_PobierzKursCommand == null)
                {
                    _PobierzKursCommand = new DelegateCommand(PobierzKurs);
                }
                return _PobierzKursCommand;
            }
        }

        private void PobierzKurs()
        {
            DateChange();
            UpdateKursInfo();
        }
        private ICommand _ArchiwumChangeCommand;
        public ICommand ArchiwumChangeCommand
        {
            get
            {
                if( _ArchiwumChangeCommand == null)
                {
                    _ArchiwumChangeCommand = new DelegateCommand(ArchiwumChange);
                }
                return _ArchiwumChangeCommand;
            }
        }

        /// <summary>
        /// DataVisible follows CzyArchiwum; Hidden, unlike Collapsed, keeps the element's space in
        /// the layout.
        /// </summary>
        private void ArchiwumChange()
        {
            DataVisible = CzyArchiwum ? Visibility.Visible : Visibility.Hidden;
            RaisePropertyChanged(() => DataVisible);
        }

        private ICommand _NettoBruttoChangeCommand;
        public ICommand NettoBruttoChangeCommand
        {
            get
            {
                if( _NettoBruttoChangeCommand == null)
                {
                    _NettoBruttoChangeCommand = new DelegateCommand(NettoBruttoChange);
                }
                return _NettoBruttoChangeCommand;
            }
        }

        /// <summary>
        /// Takes the amount from the invoice line: the net price when CzyNetto is set, otherwise
        /// the gross value, so net 100 and gross 123 give Kwota 123 unless CzyNetto is true. The
        /// conversion and summary are redone only when both currencies are chosen and a table is
        /// loaded.
        /// </summary>
        private void NettoBruttoChange()
        {
            Kwota = CzyNetto ? CenaNettoPozycji : WartoscBruttoPozycji;
            RaisePropertyChanged(() => Kwota);
            if (KwotaW != null && WynikW != null && Source != null && Source.Count > 0)
            {
                CalculateKwota();
                RaisePropertyChanged(() => Wartosc);
                UpdateKursInfo();
            }
        }

        /// <summary>Przycisk „Wstaw kwotę”.</summary>
        public bool WstawKwoteFlag { get; set; }
        /// <summary>Przycisk „Wstaw wartość”.</summary>
        public bool WstawWartoscFlag { get; set; }

        /// <summary>
        /// Defaults to true; OK and Zamknij cancel closing while it is false, and both insert
        /// buttons set it back to true.
        /// </summary>
        private bool allowCloseDialog = true;
        public bool AllowCloseDialog
        {
            get { return allowCloseDialog; }
            set { SetProperty(ref allowCloseDialog, value, () => AllowCloseDialog); }
        }

        /// <summary>
        /// Replaces the list built in the constructor, so the OK button is dropped: with czyPozycja
        /// the dialog gets the two insert buttons plus Zamknij, without it only Zamknij. Each
        /// insert button sets only its own flag and AllowCloseDialog.
        /// </summary>
        public void BuildDialogCommands(bool czyPozycja)
        {
            CzyPozycja = czyPozycja;
            PozycjaVisible = czyPozycja ? Visibility.Visible : Visibility.Hidden;

            DialogCommands = new List<UICommand>();
            if (czyPozycja)
            {
                DialogCommands.Add(new UICommand()
                {
                    Caption = "Wstaw kwotę",
                    Command = new DelegateCommand(() => { WstawKwoteFlag = true; AllowCloseDialog = true; }),
                    Id = MessageBoxResult.Yes
                });
                DialogCommands.Add(new UICommand()
                {
                    Caption = "Wstaw wartość",
                    Command = new DelegateCommand(() => { WstawWartoscFlag = true; AllowCloseDialog = true; }),
                    Id = MessageBoxResult.No
                });
            }
            DialogCommands.Add(CancelUICommand);
        }

        public string OknoTytul { get; set; } = "Tabela kursów walut (online)";

        /// <summary>
        /// Builds a line such as "Kurs średni: 4.3 PLN": the type name with its first letter
        /// upper-cased, then Przelicznik with at most four decimals and no trailing zeros
        /// (separator per the current culture), then the target currency, or PLN when none is
        /// picked. The line is emptied when there is no table, no rate or no type.
        /// </summary>
        private void UpdateKursInfo()
        {
            if (Source != null && Source.Count > 0 && Przelicznik != 0.0m && !string.IsNullOrEmpty(SelectedTypKursu))
            {
                KursInfo = SelectedTypKursu.Substring(0, 1).ToUpper() + SelectedTypKursu.Substring(1) + ": " + Przelicznik.ToString("0.####") + " " + (WynikW ?? "PLN");
            }
            else
            {
                KursInfo = "";
            }
            RaisePropertyChanged(() => KursInfo);
        }

        /// <summary>
        /// These auto-properties raise no change notification by themselves, so a new value reaches
        /// the view only when RaisePropertyChanged is called for it, as DateChange and the other
        /// methods do.
        /// </summary>
        public ObservableCollection<DataItem> Source { get; set; }
        public ObservableCollection<Bank> Banki { get; set; }
        public ObservableCollection<TypKursu> TypyKursow { get; set; }
        public ObservableCollection<WalutaKursu> WalutyKursu { get; set; }
        public string SymbolDanych { get; set; }
        public bool KursSredniVisible { get; set; }
        public bool KursSprzedazyVisible { get; set; }
        public bool KursKupnaVisible { get; set; }
        public string SelectedBank { get; set; }
        /// <summary>
        /// Compared as exact text with the names from TypKursu.GetTypyKursow, both here and in
        /// GetData, so those names and the literals must stay identical.
        /// </summary>
        public string SelectedTypKursu { get; set; }
        public DateTime KursZDnia { get; set; }
        /// <summary>
        /// Re-read on every access, so it gives the current moment, not the time the dialog opened.
        /// </summary>
        public DateTime MaxDate
        {
            get { return DateTime.Now; }
        }
        public string TytulTabeli { get; set; }
        public decimal Kwota { get; set; }
        public string KwotaW { get; set; }
        public string WynikW { get; set; }
        public decimal Wartosc { get; set; }
        public decimal WlasnyKurs { get; set; }
        public decimal Przelicznik { get; set; }
        public bool CzyDodacInformacje { get; set; }
        public bool CzyPrzeliczycWartosci { get; set; }
        public Visibility DataVisible { get; set; } = Visibility.Hidden;
        public Visibility DokumentVisible { get; set; }
        public string KursInfo { get; set; }
        public bool CzyArchiwum { get; set; }
        public string StatusText { get; set; }

        /// <summary>
        /// Shows s as StatusText and appends it to the window caption; an empty s restores the base
        /// caption. The caption is also written straight to the current dialog window through
        /// dynamic binding. Any failure there, such as a missing service or member, is swallowed,
        /// so a caption problem does not interrupt the load.
        /// </summary>
        private void SetStatus(string s)
        {
            StatusText = s;
            OknoTytul = string.IsNullOrEmpty(s) ? OknoTytulBazowy : "Tabela kursów walut (online) - " + s;
            RaisePropertyChanged(() => StatusText);
            RaisePropertyChanged(() => OknoTytul);
            try
            {
                // Ustaw nazwę okna bezpośrednio
                dynamic dialogService = this.GetService<ICurrentDialogService>();
                if (dialogService != null)
                {
                    dynamic window = dialogService.ActualWindow;
                    if (window != null)
                    {
                        window.Title = OknoTytul;
                    }
                }
            }
            catch
            {
                // Ignore title update errors
            }
        }

        public bool CzyPozycja { get; set; }

        public decimal CenaNettoPozycji { get; set; }
        public decimal WartoscBruttoPozycji { get; set; }
        public bool CzyBrutto { get; set; } = true;
        public bool CzyNetto { get; set; }

        public System.Collections.Generic.List<DevExpress.Mvvm.UICommand> DialogCommands { get; private set; }

        private string nip;
        public string NIP
        {
            get { return nip; }
            set { SetProperty(ref nip, value, () => NIP); }
        }

        public Visibility PozycjaVisible { get; set; } = Visibility.Hidden; // ukryty

        protected UICommand SzukajUICommand { get; private set; }
        protected UICommand CancelUICommand { get; private set; }

        /// <summary>
        /// Default buttons: OK as the default button and Zamknij as the cancel button; both only
        /// stop the dialog from closing while AllowCloseDialog is false.
        /// </summary>
        public KursyWalutViewModel()
        {
            DialogCommands = new System.Collections.Generic.List<DevExpress.Mvvm.UICommand>();
            // OK przyjmuje kurs (dokument przelicza wartości / dopisuje informację o kursie).
            DialogCommands.Add(new DevExpress.Mvvm.UICommand() { Caption = "OK", Command = new DevExpress.Mvvm.DelegateCommand<CancelEventArgs>(OnRegisterCommandExecute), IsDefault = true, Id = MessageBoxResult.OK });
            CancelUICommand = new DevExpress.Mvvm.UICommand()
            {
                Caption = "Zamknij",
                Command = new DevExpress.Mvvm.DelegateCommand<System.ComponentModel.CancelEventArgs>(OnCancelCommandExecute, OnCancelCommandCanExecute),
                IsCancel = true,
                Id = MessageBoxResult.Cancel
            };
            DialogCommands.Add(CancelUICommand);

        }

        /// <summary>
        /// Setting Cancel on the CancelEventArgs keeps the dialog open.
        /// </summary>
        private void OnRegisterCommandExecute(CancelEventArgs parameter)
        {
            if (!AllowCloseDialog)
            {
                parameter.Cancel = true;
            }
        }

        private bool OnSzukajCommandCanExecute(CancelEventArgs parameter)
        {
            return !string.IsNullOrEmpty(NIP);
        }

        private void OnCancelCommandExecute(CancelEventArgs parameter)
        {
            if (!AllowCloseDialog)
            {
                parameter.Cancel = true;
            }
        }

        private bool OnCancelCommandCanExecute(CancelEventArgs parameter)
        {
            return (true);
        }

        #region Internals

        private const string OknoTytulBazowy = "Tabela kursów walut (online)";
    /// <summary>
    /// True while DateChange runs; see the guard at its start.
    /// </summary>
    bool _busy;
        /// <summary>
        /// Sets the three rate-column visibility flags from SelectedTypKursu; a null or
        /// unrecognised type leaves them as they were.
        /// </summary>
        private void GetSymbolDanych()
        {
            if (SelectedTypKursu == null) return;
            if (SelectedTypKursu == "kurs średni")
            {
                KursSredniVisible = true;
                KursSprzedazyVisible = false;
                KursKupnaVisible = false;
                return;
            }
            if (SelectedTypKursu == "kurs sprzedaży")
            {
                KursSredniVisible = false;
                KursSprzedazyVisible = true;
                KursKupnaVisible = false;
                SymbolDanych = "c";
                return;
            }
            if (SelectedTypKursu == "kurs kupna")
            {
                KursSredniVisible = false;
                KursSprzedazyVisible = false;
                KursKupnaVisible = true;
            }
        }

        /// <summary>
        /// Converts Kwota from KwotaW to WynikW by way of PLN rates: Przelicznik is the source's
        /// per-unit rate divided by the target's. Example: EUR at 4.30 per unit into PLN at 1 gives
        /// Przelicznik 4.30, and Kwota 100 becomes Wartosc 430. If either currency is missing from
        /// Source, both results stay unchanged.
        /// </summary>
        void CalculateKwota()
        {
            DataItem z = Source?.FirstOrDefault(x => x.Symbol == KwotaW);
            DataItem docelowa = Source?.FirstOrDefault(x => x.Symbol == WynikW);
            if (z == null || docelowa == null) return;

            var kz = KursZaJednostke(z);
            var kd = KursZaJednostke(docelowa);

            // Opcjonalny kurs własny (z wynikiem waluty)
            if (WlasnyKurs > 0)
            {
                // Kurs własny dotyczy relacji do PLN.
                if (KwotaW != "PLN" && WynikW == "PLN") kz = WlasnyKurs; // z -> PLN
                else if (WynikW != "PLN") kd = WlasnyKurs; // z -> docelowa
            }

            // A positive WlasnyKurs has already replaced one side: the source rate when converting
            // a foreign currency into PLN, otherwise the target rate when the target is not PLN;
            // PLN to PLN ignores it. So WlasnyKurs 4.50 for EUR into PLN gives Przelicznik 4.50. A
            // zero target rate returns before the division and keeps the previous results.
            if (kd == 0) return;
            Przelicznik = kz / kd;
            Wartosc = Przelicznik * Kwota;
        }

        /// <summary>
        /// Returns the rate for one unit: the column of the chosen type, or the average column when
        /// that one is empty, divided by the row's multiplier. Example: rate "4,5" with multiplier
        /// "10" gives 0.45. Commas become dots and are parsed with the invariant culture, so either
        /// separator works. A missing or zero multiplier counts as 1, both columns empty give 0,
        /// and text that is not a number throws FormatException.
        /// </summary>
        private decimal KursZaJednostke(DataItem d)
        {
            string kursTekst = SelectedTypKursu == "kurs sprzedaży" ? d.KursSprzedazy : (SelectedTypKursu == "kurs kupna" ? d.KursKupna : d.KursSredni);
            if (string.IsNullOrWhiteSpace(kursTekst))
                kursTekst = d.KursSredni;
            var kursMiano = decimal.Parse((kursTekst ?? "0").Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
            var przel = decimal.Parse((d.Przelicznik ?? "1").Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
            if (przel == 0) przel = 1;
            return kursMiano / przel;
        }
        #endregion
    }
    /// <summary>
    /// One row of the rate table, holding its rates and multiplier as text, plus the static loader
    /// that builds all rows for one date.
    /// </summary>
    public class DataItem
    {

        public enum GetDataStatus { Ok, BrakNotowan, BrakSieci }

        /// <summary>
        /// Replaced by every GetData call with the codes of the table just read, PLN last, and
        /// shared by all callers.
        /// </summary>
        public static ObservableCollection<WalutaKursu> Waluty;
        /// <summary>
        /// Same as the overload below with the status discarded, so a network failure and a day
        /// without a table both yield an empty list.
        /// </summary>
        public static ObservableCollection<DataItem> GetData(string rok, string miesiac, string dzien, string typKursu)
        {
            DataItem.GetDataStatus status;
            return GetData(rok, miesiac, dzien, typKursu, out status);
        }

        /// <summary>
        /// Returns an empty list with BrakSieci when the listing or the XML cannot be read, and an
        /// empty list with BrakNotowan when the listing has no entry for the date and kind.
        /// Otherwise it returns every row plus a PLN row, with Ok. Month and day must be two-digit
        /// strings, as DateChange passes them.
        /// </summary>
        public static ObservableCollection<DataItem> GetData(string rok, string miesiac, string dzien, string typKursu, out GetDataStatus status)
        {
            status = GetDataStatus.BrakNotowan;
            Waluty = new ObservableCollection<WalutaKursu>();
            ObservableCollection<DataItem> lista = new ObservableCollection<DataItem>();
            string dataSource = "";
            // The listing for the current year, compared with DateTime.Now.Year, is dir.txt; other
            // years use "dir" plus the four-digit year.
            string remoteFileName = Desktop2.Properties.Settings.Default.NbpAdres + "dir.txt";
            int activeYear = DateTime.Now.Year;
            if (rok != activeYear.ToString())
            {
                remoteFileName = Desktop2.Properties.Settings.Default.NbpAdres + "dir" + rok + ".txt";
            }
            try
            {
                WebClient client = new WebClient();
                using (Stream stream = client.OpenRead(remoteFileName))
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string line;
                        // The prefix "c" is used for sell and buy rates and "a" for anything else.
                        // The first entry whose characters 5 to 10 match the two-digit year, month
                        // and day is used, and lines shorter than 11 characters are skipped.
                        var c = "a";
                        if (typKursu == "kurs sprzedaży" || typKursu == "kurs kupna") c = "c";
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.Length >= 11 && line.Substring(0, 1) == c && line.Substring(5, 2) == rok.Substring(2, 2) && line.Substring(7, 2) == miesiac && line.Substring(9, 2) == dzien)
                            {
                                dataSource = line;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Brak internetu / złe DNS / timeout
                status = GetDataStatus.BrakSieci;
                // Any exception in the block above ends here, not only network errors; an input
                // such as a year shorter than four characters is also reported as BrakSieci.
                return lista;
            }

            // The listing was read but has no matching entry, which means no table was published
            // for that day.
            if (dataSource == "")
            {
                status = GetDataStatus.BrakNotowan;
                return lista;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                // DTDs are ignored and no resolver is set, so the XML pulls in no outside
                // resources; a failed download or parse is also reported as BrakSieci.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(Desktop2.Properties.Settings.Default.NbpAdres + dataSource + ".xml", settings))
                {
                    doc.Load(reader);
                }
            }
            catch
            {
                status = GetDataStatus.BrakSieci;
                return lista;
            }

            // The table number and the publication date build the static title; DateTime.Parse
            // reads the date with the current culture.
            XmlNode numerNode = doc.SelectSingleNode("/tabela_kursow/numer_tabeli");
            XmlNode dataOgloszeniaNode = doc.SelectSingleNode("/tabela_kursow/data_publikacji");
            string numer = numerNode.InnerText;
            DateTime dp = DateTime.Parse(dataOgloszeniaNode.InnerText);
            TytulTabeli = "Tabela nr: " + numer + " z dnia: " + dp.ToShortDateString();

            // Each entry adds its code to Waluty and a row carrying only the rate column of the
            // requested type; any other typKursu adds codes but no rows, which leaves only PLN.
            foreach (XmlNode pozycja in doc.SelectNodes("/tabela_kursow/pozycja"))
            {
                string name = pozycja.SelectSingleNode("nazwa_waluty").InnerText;
                string przelicznik = pozycja.SelectSingleNode("przelicznik").InnerText;
                string code = pozycja.SelectSingleNode("kod_waluty").InnerText;
                Waluty.Add(new WalutaKursu() { Name = code });

                if (typKursu == "kurs średni")
                {
                    var norm = Normalizuj(przelicznik, code, pozycja.SelectSingleNode("kurs_sredni").InnerText);
                    lista.Add(new DataItem() { NazwaWaluty = name, Waluta = norm.waluta, Symbol = code, KursSredni = norm.kurs, Przelicznik = norm.przel });
                }
                else if (typKursu == "kurs sprzedaży")
                {
                    var norm = Normalizuj(przelicznik, code, pozycja.SelectSingleNode("kurs_sprzedazy").InnerText);
                    lista.Add(new DataItem() { NazwaWaluty = name, Waluta = norm.waluta, Symbol = code, KursSprzedazy = norm.kurs, Przelicznik = norm.przel });
                }
                else if (typKursu == "kurs kupna")
                {
                    var norm = Normalizuj(przelicznik, code, pozycja.SelectSingleNode("kurs_kupna").InnerText);
                    lista.Add(new DataItem() { NazwaWaluty = name, Waluta = norm.waluta, Symbol = code, KursKupna = norm.kurs, Przelicznik = norm.przel });
                }
            }
            // Dodanie polską walutę
            lista.Add(new DataItem() { NazwaWaluty = "polska", Waluta = "1 PLN", Symbol = "PLN", KursKupna = "1", KursSredni = "1", KursSprzedazy = "1", Przelicznik = "1" });
            // PLN comes last in both lists; its row has every rate and the multiplier at 1, so it
            // can be either side of a conversion for any rate type.
            Waluty.Add(new WalutaKursu() { Name = "PLN" });
            status = GetDataStatus.Ok;
            return lista;
        }

        /// <summary>
        /// Folds a multiplier of exactly "100" into the rate: raw "4,5678" per 100 becomes
        /// 0.045678, with a label of "1 " plus the code and a multiplier of "1". Other multipliers,
        /// such as "10", stay in the label and the multiplier, and KursZaJednostke divides by them
        /// later. The rate is rewritten with the invariant culture, so it always uses a dot.
        /// </summary>
        private static (string waluta, string kurs, string przel) Normalizuj(string przel, string kod, string kursRaw)
        {
            var kurs = decimal.Parse((kursRaw ?? "0").Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
            if (przel == "100")
            {
                kurs = kurs / 100m;
                return ("1 " + kod, kurs.ToString(System.Globalization.CultureInfo.InvariantCulture), "1");
            }
            return (przel + " " + kod, kurs.ToString(System.Globalization.CultureInfo.InvariantCulture), przel);
        }
        /// <summary>
        /// Title of the last table parsed; a failed load leaves the previous value in place.
        /// </summary>
        public static string TytulTabeli = "";
        public int Id { get; set; }
        public string NazwaWaluty { get; set; }
        public string Waluta { get; set; }
        public string KursSredni { get; set; }
        public string KursKupna { get; set; }
        public string KursSprzedazy { get; set; }
        public string Symbol { get; set; }
        public string Przelicznik { get; set; }
        public DataItem() { }
        public DataItem(int id, string nazwa, string waluta, string kurs_sredni, string kurs_kupno, string kurs_sprzedaz, string symbol, string przelicznik)
        {
            Id = id;
            NazwaWaluty = nazwa;
            Waluta = waluta;
            KursSredni = kurs_sredni;
            KursKupna = kurs_kupno;
            KursSprzedazy = kurs_sprzedaz;
            Symbol = symbol;
            Przelicznik = przelicznik;
        }
    }
    /// <summary>
    /// Fixed two-item list of bank names, built fresh on each call.
    /// </summary>
    public class Bank
    {
        public string Name { get; set; }

        public static ObservableCollection<Bank> GetBanki()
        {
            return new ObservableCollection<Bank>() {
                new Bank(){ Name =  "NBP" },
                new Bank(){ Name = "EBC" }
            };
        }

    }
    /// <summary>
    /// These three names are the exact strings compared in the view model and in GetData.
    /// </summary>
    public class TypKursu
    {
        public string Name { get; set; }
        public static ObservableCollection<TypKursu> GetTypyKursow()
        {
            return new ObservableCollection<TypKursu>()
            {

                new TypKursu() { Name = "kurs średni"},
                new TypKursu() { Name = "kurs kupna"},
                new TypKursu() { Name = "kurs sprzedaży"}

            };
        }


    }
    /// <summary>
    /// Holds one currency code for the WalutyKursu list.
    /// </summary>
    public class WalutaKursu
    {

        public string Name { get; set; }

    }
}
