/*
 * Runs a two-step licence registration dialog: step 1 takes a Polish NIP or an EU VAT number, and
 * step 2 takes an e-mail address. Validators run as the user types and set the error and ok flags,
 * the tooltip and whether Dalej is enabled, which the view binds to. _strona, _txtNIP and _txtMail
 * carry state between the steps, so ShowKrok1 and ShowKrok2 restore what was typed when the user
 * moves back and forth. After a server answer, the status texts are refreshed, empty taxpayer
 * fields are filled from the GUS lookup, a message is shown and the dialog is closed.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Helpers;
using FakturaData;
using System.Diagnostics;
using System.Linq;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public partial class LicencjonowanieViewModel : ViewModelBase
    {
        // Stan: 1 = NIP, 2 = email
        private int _strona = 1;
        /// <summary>
        /// NIP text committed when leaving step 1; ShowKrok1 copies it back into NipValue when the
        /// user returns.
        /// </summary>
        private string _txtNIP = "";
        /// <summary>
        /// E-mail kept when going back from step 2 or committed on registration; ShowKrok2 restores
        /// it into EmailValue and TryPopulatePodatnikFromGus writes it to the taxpayer.
        /// </summary>
        private string _txtMail = "";
        private bool _isNIPMode = true;  // true = NIP, false = VAT UE

        public LicencjonowanieViewModel()
        {
            // The licence's own category wins and the build flags are only a fallback; ShowKrok1
            // then runs the first NIP validation.
            var license = LicenseService.Instance.CurrentLicense;
            ProduktKategoria = license.ProduktKategoria ?? GetProductCategory();
            UpdateStatus(license);
            ShowKrok1();
        }

        // ==================== Properties ====================

        public virtual string NipValue { get; set; }
        public virtual string EmailValue { get; set; }
        public virtual string StatusText { get; set; }
        public virtual string InfoText { get; set; }
        public virtual string ProduktKategoria { get; set; }
        public virtual string Label3Text { get; set; }
        public virtual string Label4Text { get; set; }
        public virtual string KrokText { get; set; }
        public virtual bool IsRegistered { get; set; }
        public virtual bool IsKrok1 { get; set; }
        public virtual bool IsKrok2 { get; set; }
        /// <summary>
        /// Shared by both steps: ValidateNip sets it on step 1 and ValidateEmail on step 2, so each
        /// ShowKrok call recomputes it for the input that is visible.
        /// </summary>
        public virtual bool IsDalejEnabled { get; set; }
        public virtual bool IsNipError { get; set; }
        public virtual bool IsNipOk { get; set; }
        public virtual bool IsEmailError { get; set; }
        public virtual bool IsEmailOk { get; set; }
        /// <summary>
        /// Also shared by both steps; an empty string means no error.
        /// </summary>
        public virtual string ValidationTooltip { get; set; }
        /// <summary>
        /// 10 in NIP mode and 14 in VAT EU mode, set by the mode setters and by ShowKrok1.
        /// </summary>
        public virtual int MaxInputLength { get; set; }
        public virtual string DalejButtonText { get; set; }

        /// <summary>
        /// IsNIPMode and IsVATEUMode are two views of the one _isNIPMode field; each setter raises
        /// both names so controls bound to either stay in sync.
        /// </summary>
        public bool IsNIPMode
        {
            get => _isNIPMode;
            set
            {
                // An unchanged value returns early, so re-selecting the current mode does not
                // revalidate.
                if (_isNIPMode == value) return;
                _isNIPMode = value;
                RaisePropertyChanged(nameof(IsNIPMode));
                RaisePropertyChanged(nameof(IsVATEUMode));
                MaxInputLength = value ? 10 : 14;
                RaisePropertyChanged(nameof(MaxInputLength));
                // Revalidation is needed because the same text can pass in one mode and fail in
                // the other, e.g. DE123456789 passes only in VAT EU mode.
                ValidateNip();
            }
        }

        public bool IsVATEUMode
        {
            get => !_isNIPMode;
            set
            {
                if (_isNIPMode == !value) return;
                _isNIPMode = !value;
                RaisePropertyChanged(nameof(IsNIPMode));
                RaisePropertyChanged(nameof(IsVATEUMode));
                // Inverted relative to IsNIPMode: true here means VAT EU, so the limit becomes 14.
                MaxInputLength = value ? 14 : 10;
                RaisePropertyChanged(nameof(MaxInputLength));
                ValidateNip();
            }
        }

        // ==================== Commands ====================

        public System.Windows.Input.ICommand DalejCommand
        {
            // Commands are created on first get and cached in the backing fields of the partial
            // class, so the view always binds to the same instance.
            get { return _DalejCommand ?? (_DalejCommand = new DelegateCommand(() => Dalej())); }
        }

        public System.Windows.Input.ICommand WsteczCommand
        {
            get { return _WsteczCommand ?? (_WsteczCommand = new DelegateCommand(() => Wstecz())); }
        }

        public System.Windows.Input.ICommand ZakupCommand
        {
            get { return _ZakupCommand ?? (_ZakupCommand = new DelegateCommand(() => Zakup())); }
        }

        public System.Windows.Input.ICommand PolitykaPrywatnosciCommand
        {
            get { return _PolitykaPrywatnosciCommand ?? (_PolitykaPrywatnosciCommand = new DelegateCommand(() => PolitykaPrywatnosci())); }
        }

        public System.Windows.Input.ICommand KontynuujDemoCommand
        {
            get { return _KontynuujDemoCommand ?? (_KontynuujDemoCommand = new DelegateCommand(() => KontynuujDemo())); }
        }

        // ==================== Validation ====================

        /// <summary>Walidacja algorytmem sumy kontrolnej NIP (9 cyfr + wagi + modulo 11)</summary>
        public static bool SprawdzNIP(string nip)
        {
            // Null or empty input fails outright.
            if (string.IsNullOrEmpty(nip)) return false;

            // Non-digits are dropped first, so separators are accepted: 123-456-32-18 becomes
            // 1234563218.
            var cleaned = new string(nip.Where(c => c >= '0' && c <= '9').ToArray());
            // Exactly ten digits must remain; the tenth one is the check digit.
            if (cleaned.Length != 10) return false;

            // Wykluczenie oczywistych błędnych numerów
            string[] invalidNips = { "0000000000", "0123456789", "1111111111",
                "2222222222", "3333333333", "4444444444", "5555555555",
                "6666666666", "7777777777", "8888888888", "9999999999" };
            // Repeated-digit numbers and the ascending sequence are rejected whatever their
            // checksum.
            if (invalidNips.Contains(cleaned)) return false;

            // Wagi: 6, 5, 7, 2, 3, 4, 5, 6, 7
            int[] weights = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };

            int sum = 0;
            for (int i = 0; i < 9; i++)
            {
                int digitValue = cleaned[i] - '0';
                sum += digitValue * weights[i];
            }

            // For 1234563218 the weighted sum is 6+10+21+8+15+24+15+12+7 = 118, and 118 % 11 = 8,
            // which matches the last digit, so the number is valid. A remainder of 10 can never
            // equal one digit, so such numbers always fail.
            int expectedChecksum = sum % 11;
            int actualChecksum = cleaned[9] - '0';

            return expectedChecksum == actualChecksum;
        }

        /// <summary>Walidacja adresu e-mail</summary>
        public static bool IsValidEmail(string email)
        {
            // This is only a structural check: the address must be non-empty, at least five
            // characters long, contain an @ that is not first, and have a last dot at least two
            // places after the @ and not at the end.
            if (string.IsNullOrEmpty(email)) return false;
            // Minimalny patern aby uniknąć false positive dla typu "xxx@"
            if (email.Length < 5) return false;
            var at = email.IndexOf('@');
            if (at < 1) return false;
            var dot = email.LastIndexOf('.');
            return dot > at + 1 && dot < email.Length - 1;
        }

        /// <summary>Wywoływane przez binding UpdateSourceTrigger=PropertyChanged</summary>
        public void OnNipValueChanged() => ValidateNip();
        /// <summary>
        /// DevExpress POCO view models call On&lt;Property&gt;Changed after the matching virtual
        /// property changes, so each edit re-runs validation.
        /// </summary>
        public void OnEmailValueChanged() => ValidateEmail();

        private void ValidateNip()
        {
            // Null counts as empty and whitespace is trimmed; an empty field shows no error but
            // still disables Dalej.
            var val = (NipValue ?? "").Trim();
            if (string.IsNullOrEmpty(val))
            {
                IsNipError = false;
                IsNipOk = false;
                IsDalejEnabled = false;
                ValidationTooltip = "";
            }
            else if (_isNIPMode)
            {
                bool ok = SprawdzNIP(val);
                IsNipError = !ok;
                IsNipOk = ok;
                IsDalejEnabled = ok;
                ValidationTooltip = ok ? "" : "Numer NIP wydaje się być niepoprawny";
            }
            else
            {
                // VAT EU mode only requires at least nine characters starting with two letters,
                // e.g. DE123456789; there is no checksum for it.
                bool ok = val.Length >= 9 && char.IsLetter(val[0]) && char.IsLetter(val[1]);
                IsNipError = !ok;
                IsNipOk = ok;
                IsDalejEnabled = ok;
                ValidationTooltip = ok ? "" : "Niepoprawny numer VAT EU";
            }
            RaisePropertyChanged(nameof(IsNipError));
            RaisePropertyChanged(nameof(IsNipOk));
            RaisePropertyChanged(nameof(IsDalejEnabled));
            RaisePropertyChanged(nameof(ValidationTooltip));
        }

        private void ValidateEmail()
        {
            var val = (EmailValue ?? "").Trim();
            if (string.IsNullOrEmpty(val))
            {
                IsEmailError = false;
                IsEmailOk = false;
                IsDalejEnabled = false;
                ValidationTooltip = "";
            }
            else
            {
                bool ok = IsValidEmail(val);
                IsEmailError = !ok;
                IsEmailOk = ok;
                IsDalejEnabled = ok;
                ValidationTooltip = ok ? "" : "Adres e-mail wydaje się być niepoprawny";
            }
            RaisePropertyChanged(nameof(IsEmailError));
            RaisePropertyChanged(nameof(IsEmailOk));
            RaisePropertyChanged(nameof(IsDalejEnabled));
            RaisePropertyChanged(nameof(ValidationTooltip));
        }

        // ==================== Navigation ====================

        private void ShowKrok1()
        {
            // Entering step 1 restores the saved NIP and clears the step 2 flags so no stale
            // e-mail error shows; ValidateNip runs last to recompute IsDalejEnabled for the
            // restored text.
            _strona = 1;
            IsKrok1 = true;
            IsKrok2 = false;

            MaxInputLength = _isNIPMode ? 10 : 14;
            Label3Text = "Witamy w programie Faktura VAT 2027";
            Label4Text = "Wprowadź numer NIP i kliknij Dalej";
            KrokText = "Krok 1/2";
            NipValue = _txtNIP;
            DalejButtonText = "Dalej";
            IsEmailError = false;
            IsEmailOk = false;

            RaisePropertyChanged(nameof(NipValue));
            RaisePropertyChanged(nameof(IsKrok1));
            RaisePropertyChanged(nameof(IsKrok2));
            RaisePropertyChanged(nameof(Label3Text));
            RaisePropertyChanged(nameof(Label4Text));
            RaisePropertyChanged(nameof(KrokText));
            RaisePropertyChanged(nameof(MaxInputLength));
            RaisePropertyChanged(nameof(DalejButtonText));
            RaisePropertyChanged(nameof(IsEmailError));
            RaisePropertyChanged(nameof(IsEmailOk));
            ValidateNip();
        }

        private void ShowKrok2()
        {
            // Entering step 2 resets the step 1 flags and disables Dalej, then ValidateEmail on
            // the restored e-mail enables it again if that address is already valid.
            _strona = 2;
            IsKrok1 = false;
            IsKrok2 = true;

            Label3Text = "Adres e-mail zostanie użyty w celu aktywacji licencji.";
            Label4Text = "Wprowadź adres e-mail";
            KrokText = "Krok 2/2";
            EmailValue = _txtMail;
            IsNipError = false;
            IsNipOk = false;
            DalejButtonText = "Zarejestruj";
            IsDalejEnabled = false;
            ValidateEmail();

            RaisePropertyChanged(nameof(EmailValue));
            RaisePropertyChanged(nameof(IsKrok1));
            RaisePropertyChanged(nameof(IsKrok2));
            RaisePropertyChanged(nameof(Label3Text));
            RaisePropertyChanged(nameof(Label4Text));
            RaisePropertyChanged(nameof(KrokText));
            RaisePropertyChanged(nameof(DalejButtonText));
            RaisePropertyChanged(nameof(IsNipError));
            RaisePropertyChanged(nameof(IsNipOk));
            RaisePropertyChanged(nameof(IsDalejEnabled));
        }

        public void Dalej()
        {
            // Step 1 commits the NIP only if it is non-empty and, in NIP mode, passes the
            // checksum; in VAT EU mode the two-letter rule here only acts through IsDalejEnabled.
            if (_strona == 1)
            {
                var val = (NipValue ?? "").Trim();
                if (string.IsNullOrEmpty(val)) return;

                if (_isNIPMode && !SprawdzNIP(val)) return;

                _txtNIP = val;
                ShowKrok2();
            }
            else if (_strona == 2)
            {
                // The trimmed e-mail is stored before validation, so even a rejected value is
                // kept.
                _txtMail = (EmailValue ?? "").Trim();
                if (string.IsNullOrEmpty(_txtMail) || !IsValidEmail(_txtMail)) return;

                // If the e-mail text equals the stored NIP text, registration goes ahead with an
                // empty e-mail.
                if (_txtNIP == _txtMail)
                    _txtMail = "";

                RejestrujOnline();
            }
        }

        private void Wstecz()
        {
            // Back acts only on step 2 and keeps the typed e-mail so that moving forward again
            // restores it.
            if (_strona == 2)
            {
                _txtMail = (EmailValue ?? "").Trim();
                ShowKrok1();
            }
        }

        private void RejestrujOnline()
        {
            // A null result means the server call failed; LastOnlineError supplies the detail
            // added to the message.
            var license = LicenseService.Instance.RegisterOnline(_txtNIP, _txtMail);

            if (license == null)
            {
                var detail = LicenseService.Instance.LastOnlineError;
                string message = "Nie udało się połączyć z serwerem licencji.";
                if (!string.IsNullOrWhiteSpace(detail))
                {
                    message += "\n\nSzczegóły: " + detail;
                }
                message += "\n\nSprawdź połączenie internetowe i spróbuj ponownie.";
                Komunikaty.Blad(message, "Błąd połączenia");
                // The dialog stays open on failure so the user can retry.
                return;
            }

            UpdateStatus(license);

            // Niezależnie od wyniku licencji: jeżeli NIP/email podatnika są puste,
            // uzupełnij je (oraz dane firmy z GUS), żeby rejestracja dawała kompletny
            // rekord Podatnik.
            TryPopulatePodatnikFromGus(_txtNIP);

            // Same order as UpdateStatus: active first, then demo, otherwise expired; every branch
            // ends by closing the dialog.
            if (license.IsActive)
            {
                Komunikaty.Informacja("Program został pomyślnie zarejestrowany!\nDziękujemy za zakup licencji.", "Rejestracja");
            }
            else if (license.IsDemo)
            {
                Komunikaty.Informacja("Podany NIP nie posiada aktywnej licencji.\nProgram działa w trybie DEMO.", "Brak licencji");
            }
            else
            {
                Komunikaty.Ostrzezenie("Licencja dla podanego NIP wygasła.\nZakup nową licencję na stronie producent.example", "Licencja wygasła");
            }

            CloseWindow();
        }

        /// <summary>
        /// Próba uzupełnienia danych podatnika (NIP, email, dane firmy z GUS) po rejestracji.
        /// Błędy nie przerywają działania programu - są jedynie logowane.
        /// </summary>
        private void TryPopulatePodatnikFromGus(string nip)
        {
            try
            {
                GusCompanyData gus = null;
                // The lookup has its own empty catch, so a failed login or search leaves gus null
                // and the taxpayer still gets the NIP and e-mail.
                try
                {
                    var gusSession = GusService.Login();
                    if (gusSession != null)
                        gus = GusService.SearchByNip(nip, gusSession);
                }
                catch { }

                // The owner name is updated only when the lookup returned a non-empty name.
                if (gus != null && !string.IsNullOrEmpty(gus.Name))
                    LicenseService.Instance.UpdateOwnerName(gus.Name);

                using (var db = new FakturaDBContext())
                {
                    // Only the first taxpayer row is used; if the table is empty a new row is
                    // added.
                    var podatnik = db.Podatnicy.FirstOrDefault();
                    if (podatnik == null)
                    {
                        podatnik = new Podatnik();
                        db.Podatnicy.Add(podatnik);
                    }

                    // Each field is written only when empty, so existing data is not overwritten;
                    // a stored NIP stays even if a different one was just registered.
                    if (string.IsNullOrEmpty(podatnik.NIP))
                        podatnik.NIP = nip;

                    if (string.IsNullOrEmpty(podatnik.Email))
                        podatnik.Email = _txtMail;

                    if (gus != null)
                    {
                        if (string.IsNullOrEmpty(podatnik.Name)) podatnik.Name = gus.Name;
                        if (string.IsNullOrEmpty(podatnik.City)) podatnik.City = gus.City;
                        if (string.IsNullOrEmpty(podatnik.Code)) podatnik.Code = gus.Code;
                        if (string.IsNullOrEmpty(podatnik.Adress)) podatnik.Adress = gus.Adress;
                        if (string.IsNullOrEmpty(podatnik.Regon)) podatnik.Regon = gus.Regon;
                    }

                    db.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // A failure opening or saving the database is only logged, and the logging call is
                // wrapped too so nothing escapes from the registration flow.
                try { App.LogStartup("Rejestracja: zapis podatnika nieudany: " + ex.Message); } catch { }
            }
        }

        private void KontynuujDemo()
        {
            // Closes with the same positive DialogResult as a successful registration.
            CloseWindow();
        }

        private void Zakup()
        {
            var url = "http://producent.example/sklep";
            try
            {
                // UseShellExecute = true hands the address to the shell so the default browser
                // opens it; any failure shows the address in an error box instead.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
                Komunikaty.Blad("Nie można otworzyć: " + url, "Zakup licencji");
            }
        }

        private void PolitykaPrywatnosci()
        {
            var url = "https://producent.example/polityka-prywatnosci";
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
                Komunikaty.Blad("Nie można otworzyć: " + url, "Polityka prywatności");
            }
        }

        private void CloseWindow()
        {
            // Looks for the open window hosting LicencjonowanieView and sets its DialogResult to
            // true, which closes a window shown with ShowDialog; if no window matches, nothing
            // happens.
            foreach (System.Windows.Window w in System.Windows.Application.Current.Windows)
            {
                if (w.Content is Views.LicencjonowanieView)
                {
                    w.DialogResult = true;
                    return;
                }
            }
        }

        private void UpdateStatus(LicenseInfo license)
        {
            // Active takes precedence over demo; the owner falls back from NazwaWlasciciela to NIP
            // and then to an empty string, and the licence number falls back to the word aktywna.
            if (license.IsActive)
            {
                StatusText = "ZAREJESTROWANA";
                InfoText = "Licencja: " + (license.NumerLicencji ?? "aktywna") + "\nWłaściciel: " + (license.NazwaWlasciciela ?? license.NIP ?? "");
                IsRegistered = true;
            }
            else if (license.IsDemo)
            {
                StatusText = "WERSJA DEMO";
                InfoText = "Pozostało " + license.DniDoKoncaDemo + " dni okresu próbnego.\nZarejestruj program podając NIP firmy.";
                IsRegistered = false;
            }
            else
            {
                StatusText = "LICENCJA WYGASŁA";
                InfoText = "Okres próbny dobiegł końca.\nZakup licencję na stronie producent.example";
                IsRegistered = false;
            }
            RaisePropertyChanged(nameof(StatusText));
            RaisePropertyChanged(nameof(InfoText));
            RaisePropertyChanged(nameof(IsRegistered));
        }

        private string GetProductCategory()
        {
            // Used only when the licence has no category; PRO wins if both flags are set, and
            // STANDARD is the default.
            if (GlobalVar.PRO) return "PRO";
            if (GlobalVar.START) return "START";
            return "STANDARD";
        }
    }
}
