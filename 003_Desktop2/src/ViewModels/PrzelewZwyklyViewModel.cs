/*
 * Backs the form for an ordinary bank transfer. It holds the recipient, sender, amount and title,
 * and fills them from the taxpayer record, a contractor, an invoice or a saved transfer. It
 * validates, saves, prints or closes on command. Each tracked property change goes through
 * OznaczZmiane, which sets the unsaved-changes flag that enables the save command. A successful
 * SaveToDatabase clears that flag and remembers the record ID, so later saves update the same row.
 * Validation runs per field through IDataErrorInfo, and each command calls WeryfikacjaDanych
 * first.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.XtraReports.UI;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Reports;
using FakturaData;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class PrzelewZwyklyViewModel : IDataErrorInfo
    {
        /// <summary>
        /// Each load or save creates its own unit of work from this factory; no unit of work is
        /// kept between calls.
        /// </summary>
        protected IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory;

        /// <summary>
        /// Order matters here: the first failing field in this list is the one reported and sent by
        /// WeryfikacjaDanych.
        /// </summary>
        private static readonly string[] PolaDoWalidacji = new string[]
        {
            "NazwaOdbiorcy", "Kwota", "NumerRachunkuOdbiorcy", "NumerRachunkuZleceniodawcy"
        };
        /// <summary>
        /// The command getters create the commands lazily and cache them in these fields.
        /// _ZapiszCommand stays null until ZapiszCommand is first read, and the null-conditional
        /// casts allow for that.
        /// </summary>
        private ICommand _DrukujCommand;
        private ICommand _ZapiszIDrukujCommand;
        private ICommand _ZapiszCommand;
        private ICommand _ZapiszIZamknijCommand;
        /// <summary>
        /// Null until the first successful save or until an existing transfer is loaded. After that,
        /// each save updates this record instead of adding a new one.
        /// </summary>
        private int? zapisanyPrzelewID;
        private ICommand _CzyscOdbiorcaCommand;

        public virtual string NazwaOdbiorcy { get; set; }
        public virtual string AdresOdbiorcy { get; set; }
        public virtual string BankOdbiorcy { get; set; }
        public virtual string SymbolRachunkuOdbiorcy { get; set; }
        public virtual string NumerRachunkuOdbiorcy { get; set; }

        public virtual string NazwaZleceniodawcy { get; set; }
        public virtual string AdresZleceniodawcy { get; set; }
        public virtual string BankZleceniodawcy { get; set; }
        public virtual string SymbolRachunkuZleceniodawcy { get; set; }
        public virtual string NumerRachunkuZleceniodawcy { get; set; }

        public virtual decimal Kwota { get; set; }
        /// <summary>
        /// OnKwotaChanged sets this whenever Kwota changes.
        /// </summary>
        public virtual string KwotaSlownie { get; set; }

        public virtual DateTime DataPrzelewu { get; set; }
        public virtual string Tytulem { get; set; }
        public virtual bool DrukNaFormularzu { get; set; }
        public virtual bool Zaplacono { get; set; }
        /// <summary>
        /// ZamknijOkno sets this to true before closing the window.
        /// </summary>
        public virtual bool? DialogResult { get; set; }

        /// <summary>
        /// Use this instead of the protected constructor, because ViewModelSource builds the
        /// subclass that gives the virtual properties change notification.
        /// </summary>
        public static PrzelewZwyklyViewModel Create()
        {
            return ViewModelSource.Create(() => new PrzelewZwyklyViewModel());
        }

        /// <summary>
        /// Starts true so that Save is enabled on a fresh form, and is cleared only after a
        /// successful SaveToDatabase.
        /// </summary>
        private bool saNiezapisaneZmiany = true;

        protected PrzelewZwyklyViewModel()
        {
            unitOfWorkFactory = UnitOfWorkSource.GetUnitOfWorkFactory();
            DataPrzelewu = DateTime.Now;

            // Runs last so the sender fields are prefilled; LoadFromPrzelewUS later overwrites
            // them when a saved transfer is opened.
            LoadSenderFromPodatnik();
        }

        /// <summary>
        /// Takes the first taxpayer as sender, and the default bank account or else the first
        /// account. A blank NumerKonta falls back to NazwaiNumerKonta. Any exception is swallowed,
        /// which leaves the sender fields as they were.
        /// </summary>
        private void LoadSenderFromPodatnik()
        {
            try
            {
                var uow = unitOfWorkFactory.CreateUnitOfWork();
                var podatnik = uow.Podatnicy.FirstOrDefault();
                if (podatnik != null)
                {
                    NazwaZleceniodawcy = podatnik.Name;
                    AdresZleceniodawcy = podatnik.Adress + ", " + podatnik.Code + " " + podatnik.City;
                }
                var konto = uow.KontaBankowe.Where(k => k.Domyslne).FirstOrDefault()
                            ?? uow.KontaBankowe.FirstOrDefault();
                if (konto != null)
                {
                    NumerRachunkuZleceniodawcy = !string.IsNullOrWhiteSpace(konto.NumerKonta)
                        ? KontoBankoweFormat.Sformatuj(konto.NumerKonta)
                        : konto.NazwaiNumerKonta;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wypelnij dane odbiorcy na podstawie wybranego kontrahenta (Kotrahent).
        /// </summary>
        public void LoadFromKontrahent(Kotrahent kontrahent)
        {
            if (kontrahent == null)
                return;

            NazwaOdbiorcy = kontrahent.Name;
            AdresOdbiorcy = kontrahent.Adress + ", " + kontrahent.Code + " " + kontrahent.City;
        }

        /// <summary>
        /// Wypelnij dane na podstawie dokumentu (faktura) - odbiorca, kwota i tytul.
        /// </summary>
        public void LoadFromDokument(Dokument dok)
        {
            if (dok == null)
                return;

            // A missing contractor leaves the recipient fields untouched, but the amount and title
            // are still set.
            if (dok.Kotrahent != null)
                LoadFromKontrahent(dok.Kotrahent);

            // Setting Kwota triggers OnKwotaChanged, which refreshes KwotaSlownie.
            Kwota = dok.WartoscBrutto;
            Tytulem = "Faktura nr " + dok.NumerDokumentu;
        }

        /// <summary>
        /// Wczytaj wszystkie dane z istniejącego przelewu (tryb edycji).
        /// </summary>
        public void LoadFromPrzelewUS(PrzelewUS p)
        {
            if (p == null)
                return;

            NazwaOdbiorcy = p.NazwaOdbiorcy;
            AdresOdbiorcy = p.AdresOdbiorcy;
            BankOdbiorcy = p.BankOdbiorcy;
            SymbolRachunkuOdbiorcy = p.SymbolRachunkuOdbiorcy;
            NumerRachunkuOdbiorcy = p.NumerRachunkuOdbiorcy;

            NazwaZleceniodawcy = p.NazwaZleceniodawcy;
            AdresZleceniodawcy = p.AdresZleceniodawcy;
            BankZleceniodawcy = p.BankZleceniodawcy;
            SymbolRachunkuZleceniodawcy = p.SymbolRachunkuZleceniodawcy;
            NumerRachunkuZleceniodawcy = p.NumerRachunkuZleceniodawcy;

            Kwota = p.Kwota;
            DataPrzelewu = p.DataPrzelewu;
            Tytulem = p.Tytulem;
            DrukNaFormularzu = p.DrukNaformularzu;
            Zaplacono = p.Zaplacono;
            // Assigning the properties above fires their change handlers, so the form stays marked
            // as unsaved after loading.
            zapisanyPrzelewID = p.PrzelewUSID;
        }

        // Wywoływane automatycznie przez DevExpress MVVM POCO przy zmianie Kwota
        public void OnKwotaChanged()
        {
            try
            {
                // If the amount cannot be spelled out, the text is left empty rather than stale.
                // This happens when the cast to int overflows.
                KwotaSlownie = KwotaSlownieHelper.KwotaSlownie(Kwota);
            }
            catch
            {
                KwotaSlownie = string.Empty;
            }
            OznaczZmiane();
        }

        // Implementujemy handlery On<PropertyName>Changed dla wszystkich pól
        // które chcemy śledzić w saNiezapisaneZmiany.
        public void OnNazwaOdbiorcyChanged() { OznaczZmiane(); }
        public void OnAdresOdbiorcyChanged() { OznaczZmiane(); }
        public void OnBankOdbiorcyChanged() { OznaczZmiane(); }
        public void OnSymbolRachunkuOdbiorcyChanged() { OznaczZmiane(); }
        public void OnNumerRachunkuOdbiorcyChanged() { OznaczZmiane(); }
        public void OnNazwaZleceniodawcyChanged() { OznaczZmiane(); }
        public void OnAdresZleceniodawcyChanged() { OznaczZmiane(); }
        public void OnBankZleceniodawcyChanged() { OznaczZmiane(); }
        public void OnSymbolRachunkuZleceniodawcyChanged() { OznaczZmiane(); }
        public void OnNumerRachunkuZleceniodawcyChanged() { OznaczZmiane(); }
        public void OnDataPrzelewuChanged() { OznaczZmiane(); }
        public void OnTytulemChanged() { OznaczZmiane(); }
        public void OnDrukNaFormularzuChanged() { OznaczZmiane(); }
        public void OnZaplaconoChanged() { OznaczZmiane(); }

        public ICommand DrukujCommand
        {
            get
            {
                if (_DrukujCommand == null)
                    _DrukujCommand = new DelegateCommand(() => Drukuj());
                return _DrukujCommand;
            }
        }

        /// <summary>
        /// Prints only valid data, shown in a DevExpress print preview owned by the application's
        /// main window.
        /// </summary>
        private void Drukuj()
        {
            if (!WeryfikacjaDanych())
                return;

            var report = CreateReport();
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(
                Application.Current.MainWindow, report);
        }

        /// <summary>
        /// The IDataErrorInfo indexer returns the message for a field, or null when the field is
        /// valid; fields not listed return null. Kwota must be strictly positive, so 0 is an error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(NazwaOdbiorcy):
                        return string.IsNullOrWhiteSpace(NazwaOdbiorcy)
                            ? "Proszę podać nazwę odbiorcy."
                            : null;
                    case nameof(Kwota):
                        return Kwota > 0
                            ? null
                            : "Kwota przelewu musi być większa od zera.";
                    case nameof(NumerRachunkuOdbiorcy):
                        // BladNumeruKonta returns true when the number is rejected.
                        return BladNumeruKonta(NumerRachunkuOdbiorcy)
                            ? "Niepoprawny numer konta odbiorcy. Prawidłowy numer konta zawiera 26 cyfr."
                            : null;
                    case nameof(NumerRachunkuZleceniodawcy):
                        return BladNumeruKonta(NumerRachunkuZleceniodawcy)
                            ? "Niepoprawny numer konta zleceniodawcy. Prawidłowy numer konta zawiera 26 cyfr."
                            : null;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Returns one generic message when any validated field fails, and null when all of them
        /// pass.
        /// </summary>
        public string Error
        {
            get
            {
                var pole = PierwszePoleZBledem();
                return pole == null ? null : "Correct values";
            }
        }

        private string PierwszePoleZBledem()
        {
            foreach (var nazwa in PolaDoWalidacji)
            {
                if (this[nazwa] != null)
                    return nazwa;
            }
            return null;
        }

        /// <summary>
        /// When a field fails, shows its message and sends PokazBladPolaMessage with the field
        /// name. Returns true only when every listed field passes.
        /// </summary>
        private bool WeryfikacjaDanych()
        {
            var pole = PierwszePoleZBledem();
            if (pole == null)
                return true;

            Komunikaty.Ostrzezenie(this[pole], "Przelew");
            Messenger.Default.Send(new Common.ViewModel.PokazBladPolaMessage(this, pole));
            return false;
        }

        /// <summary>
        /// Returns true for an error. Spaces are removed first. Empty input and input with a
        /// non-digit are not flagged here, and an all-digit string passes only with 24 or 26
        /// digits, so "12 3456" (6 digits) is flagged.
        /// </summary>
        private static bool BladNumeruKonta(string numer)
        {
            string n = (numer ?? "").Replace(" ", "");
            if (n.Length == 0) return false;
            if (!n.All(Char.IsDigit)) return false;
            return n.Length != 24 && n.Length != 26;
        }

        /// <summary>
        /// Copies the current field values into a new report. Kwota is formatted with N2, which
        /// gives two decimals and the group separators of the current culture.
        /// </summary>
        public PrzelewZwyklyReport CreateReport()
        {
            return new PrzelewZwyklyReport
            {
                NazwaOdbiorcy = NazwaOdbiorcy,
                AdresOdbiorcy = AdresOdbiorcy,
                BankOdbiorcy = BankOdbiorcy,
                SymbolRachunkuOdbiorcy = SymbolRachunkuOdbiorcy,
                NumerRachunkuOdbiorcy = NumerRachunkuOdbiorcy,
                Kwota = Kwota.ToString("N2"),
                NazwaZleceniodawcy = NazwaZleceniodawcy,
                AdresZleceniodawcy = AdresZleceniodawcy,
                BankZleceniodawcy = BankZleceniodawcy,
                SymbolRachunkuZleceniodawcy = SymbolRachunkuZleceniodawcy,
                NumerRachunkuZleceniodawcy = NumerRachunkuZleceniodawcy,
                Tytulem = Tytulem,
                DataPrzelewu = DataPrzelewu
            };
        }

        public ICommand ZapiszIDrukujCommand
        {
            get
            {
                if (_ZapiszIDrukujCommand == null)
                    _ZapiszIDrukujCommand = new DelegateCommand(() => ZapiszIDrukuj());
                return _ZapiszIDrukujCommand;
            }
        }

        /// <summary>
        /// Saves before printing and prints only if the save succeeded; Drukuj validates the same
        /// data again.
        /// </summary>
        private void ZapiszIDrukuj()
        {
            if (!WeryfikacjaDanych())
                return;

            if (!SaveToDatabase())
                return;

            Drukuj();
        }

        public ICommand ZapiszCommand
        {
            get
            {
                // Can execute only while there are unsaved changes; the RaiseCanExecuteChanged
                // calls in OznaczZmiane and SaveToDatabase refresh the button state.
                if (_ZapiszCommand == null)
                    _ZapiszCommand = new DelegateCommand(() => Zapisz(),
                                                         () => saNiezapisaneZmiany);
                return _ZapiszCommand;
            }
        }

        /// <summary>
        /// Ustaw flagę niezapisanych zmian, gdy użytkownik zmieni pole.
        /// </summary>
        private void OznaczZmiane()
        {
            // The early return skips raising CanExecuteChanged on further changes once the flag is
            // set. The cast is null-safe because the command may not exist yet.
            if (saNiezapisaneZmiany)
                return;
            saNiezapisaneZmiany = true;
            ((DelegateCommand)_ZapiszCommand)?.RaiseCanExecuteChanged();
        }

        private void Zapisz()
        {
            if (!WeryfikacjaDanych())
                return;

            // Read before saving, because SaveToDatabase sets zapisanyPrzelewID and the message
            // has to show whether this was the first insert.
            bool noweRekord = !zapisanyPrzelewID.HasValue;
            if (!SaveToDatabase())
                return;

            Komunikaty.Informacja(
                noweRekord
                    ? "Przelew został zapisany."
                    : "Zmiany w przelewie zostały zapisane.",
                "Przelew");
        }

        public ICommand ZapiszIZamknijCommand
        {
            get
            {
                if (_ZapiszIZamknijCommand == null)
                    _ZapiszIZamknijCommand = new DelegateCommand(() => ZapiszIZamknij());
                return _ZapiszIZamknijCommand;
            }
        }

        private void ZapiszIZamknij()
        {
            if (!WeryfikacjaDanych())
                return;

            if (!SaveToDatabase())
                return;

            ZamknijOkno();
        }

        /// <summary>
        /// The POCO subclass generated by ViewModelSource can supply the current window service
        /// through this virtual getter. If it stays null, ZamknijOkno sets DialogResult but closes
        /// nothing.
        /// </summary>
        protected virtual ICurrentWindowService CurrentWindowService => null;

        private void ZamknijOkno()
        {
            DialogResult = true;
            CurrentWindowService?.Close();
        }

        /// <summary>
        /// Writes the form through a fresh unit of work and returns whether that succeeded. It
        /// needs a Zwykly transfer type in the dictionary. It updates the remembered record if it
        /// still exists and otherwise inserts a new one. Errors are shown as a warning and leave
        /// the unsaved flag and the record ID unchanged.
        /// </summary>
        private bool SaveToDatabase()
        {
            try
            {
                var uow = unitOfWorkFactory.CreateUnitOfWork();

                var rodzaj = uow.RodzajePrzelewow
                    .Where(x => x.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly)
                    .FirstOrDefault();
                if (rodzaj == null)
                {
                    Komunikaty.Ostrzezenie("Brak zdefiniowanego rodzaju przelewu 'Zwykly' w slowniku.", "Przelew");
                    return false;
                }

                PrzelewUS przelew = zapisanyPrzelewID.HasValue
                    ? uow.PrzelewyUS.Where(x => x.PrzelewUSID == zapisanyPrzelewID.Value).FirstOrDefault()
                    : null;

                // A remembered ID whose row is no longer found also lands here, so the save
                // inserts a new record.
                bool nowy = (przelew == null);
                if (przelew == null)
                    przelew = new PrzelewUS();

                przelew.RodzajPrzelewuID = rodzaj.RodzajPrzelewuID;
                przelew.NazwaOdbiorcy = NazwaOdbiorcy;
                przelew.AdresOdbiorcy = AdresOdbiorcy;
                przelew.BankOdbiorcy = BankOdbiorcy;
                przelew.SymbolRachunkuOdbiorcy = SymbolRachunkuOdbiorcy;
                przelew.NumerRachunkuOdbiorcy = NumerRachunkuOdbiorcy;
                przelew.NazwaZleceniodawcy = NazwaZleceniodawcy;
                przelew.AdresZleceniodawcy = AdresZleceniodawcy;
                przelew.BankZleceniodawcy = BankZleceniodawcy;
                przelew.SymbolRachunkuZleceniodawcy = SymbolRachunkuZleceniodawcy;
                przelew.NumerRachunkuZleceniodawcy = NumerRachunkuZleceniodawcy;
                przelew.Kwota = Kwota;
                przelew.DataPrzelewu = DataPrzelewu;
                przelew.Tytulem = Tytulem;
                przelew.Zaplacono = Zaplacono;
                przelew.DrukNaformularzu = DrukNaFormularzu;

                // Only new entities are added; a loaded one came from this same unit of work and
                // is written by its SaveChanges.
                if (nowy)
                    uow.PrzelewyUS.Add(przelew);

                uow.SaveChanges();

                // The ID is read after SaveChanges, so later saves target this record.
                zapisanyPrzelewID = przelew.PrzelewUSID;
                saNiezapisaneZmiany = false;
                ((DelegateCommand)_ZapiszCommand)?.RaiseCanExecuteChanged();
                return true;
            }
            catch (Exception ex)
            {
                Komunikaty.Ostrzezenie("Nie udalo sie zapisac przelewu: " + ex.Message, "Blad");
                return false;
            }
        }

        public ICommand CzyscOdbiorcaCommand
        {
            get
            {
                if (_CzyscOdbiorcaCommand == null)
                    _CzyscOdbiorcaCommand = new DelegateCommand(() => CzyscOdbiorca());
                return _CzyscOdbiorcaCommand;
            }
        }

        /// <summary>
        /// Each assignment runs its change handler and marks the form as unsaved; the empty
        /// NazwaOdbiorcy then fails validation on the next save or print.
        /// </summary>
        private void CzyscOdbiorca()
        {
            NazwaOdbiorcy = string.Empty;
            AdresOdbiorcy = string.Empty;
            BankOdbiorcy = string.Empty;
            SymbolRachunkuOdbiorcy = string.Empty;
            NumerRachunkuOdbiorcy = string.Empty;
        }
    }
}
