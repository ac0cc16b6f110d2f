/*
 * Sends e-mail either directly over SMTP with MailKit or by opening the default mail client
 * through a mailto: link, chosen by the MailIsDefault setting in WyslijAsync. Server, login and
 * sender data all come from application settings; the password is kept encrypted there, and
 * PobierzHaslo moves an older plain-text one into the encrypted slot. Both send paths return null
 * on success and an error text otherwise, instead of throwing. The mailto path cannot carry
 * attachments, so it saves them under Documents, lists their paths in the body and shows the first
 * one in Explorer. AdresDlaDokumentu picks a document's recipient, and the preset and encryption
 * arrays supply ready-made choices.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Wysyłanie poczty: bezpośrednio przez SMTP (MailKit, bez Outlooka) lub
    /// przez domyślny klient pocztowy (mailto:) — zależnie od Settings.MailIsDefault.
    /// </summary>
    public static class EmailService
    {
        /// <summary>
        /// Key of the custom-server entry, whose empty server and port 0 leave the values to the
        /// user. Port 0 is later replaced by a default in WyslijSmtpAsync.
        /// </summary>
        public const string PresetWlasna = "wlasna";

        /// <summary>Predefiniowane serwery SMTP popularnych dostawców.</summary>
        public static readonly PresetSmtp[] Presety = new[]
        {
            new PresetSmtp { Klucz = PresetWlasna, Nazwa = Properties.Resources.EmailService_PresetWlasna, Serwer = "", Port = 0, Szyfrowanie = SzyfrowanieSmtp.Tls },
            new PresetSmtp { Klucz = "gmail", Nazwa = "Gmail", Serwer = "smtp.gmail.com", Port = 587, Szyfrowanie = SzyfrowanieSmtp.Tls },
            new PresetSmtp { Klucz = "office365", Nazwa = "Outlook / Office 365", Serwer = "smtp.office365.com", Port = 587, Szyfrowanie = SzyfrowanieSmtp.Tls },
            new PresetSmtp { Klucz = "wp", Nazwa = "WP Poczta", Serwer = "smtp.wp.pl", Port = 465, Szyfrowanie = SzyfrowanieSmtp.Ssl },
            new PresetSmtp { Klucz = "onet", Nazwa = "Onet Poczta", Serwer = "smtp.poczta.onet.pl", Port = 465, Szyfrowanie = SzyfrowanieSmtp.Ssl },
            new PresetSmtp { Klucz = "interia", Nazwa = "Interia", Serwer = "poczta.interia.pl", Port = 465, Szyfrowanie = SzyfrowanieSmtp.Ssl },
            new PresetSmtp { Klucz = "o2", Nazwa = "O2 Poczta", Serwer = "poczta.o2.pl", Port = 465, Szyfrowanie = SzyfrowanieSmtp.Ssl },
            new PresetSmtp { Klucz = "homepl", Nazwa = "home.pl", Serwer = "mail.home.pl", Port = 465, Szyfrowanie = SzyfrowanieSmtp.Ssl },
        };

        /// <summary>Opcje szyfrowania na potrzeby ComboBox.</summary>
        public static readonly OpcjaSzyfrowania[] OpcjeSzyfrowania = new[]
        {
            new OpcjaSzyfrowania { Wartosc = (int)SzyfrowanieSmtp.Brak, Nazwa = Properties.Resources.EmailService_SzyfrowanieBrak },
            new OpcjaSzyfrowania { Wartosc = (int)SzyfrowanieSmtp.Ssl, Nazwa = Properties.Resources.EmailService_SzyfrowanieSsl },
            new OpcjaSzyfrowania { Wartosc = (int)SzyfrowanieSmtp.Tls, Nazwa = Properties.Resources.EmailService_SzyfrowanieTls },
        };

        /// <summary>
        /// Wartosc holds the int value of a SzyfrowanieSmtp member, matching the int
        /// MailSzyfrowanie setting that WyslijSmtpAsync casts back. ToString gives the text a
        /// ComboBox shows.
        /// </summary>
        public class OpcjaSzyfrowania
        {
            public int Wartosc { get; set; }
            public string Nazwa { get; set; }
            public override string ToString() => Nazwa;
        }

        /// <summary>
        /// Keys match case-insensitively, so "WLASNA" finds the custom entry. An unknown or null
        /// key yields null.
        /// </summary>
        public static PresetSmtp ZnajdzPreset(string klucz)
        {
            foreach (var p in Presety)
                if (string.Equals(p.Klucz, klucz, StringComparison.OrdinalIgnoreCase))
                    return p;
            return null;
        }

        /// <summary>Prosta walidacja adresu e-mail (musi zawierać małpę).</summary>
        private static string PoprawnyEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email) || email.IndexOf('@') <= 0)
                return null;
            return email.Trim();
        }

        /// <summary>
        /// Adres e-mail odbiorcy dla dokumentu: domyślnie e-mail z karty kontrahenta,
        /// a gdy go brak — adres z faktury (EmailWysylki / EmailNabywcy). Przy ustawieniu
        /// MailTylkoZFaktury tylko adres z faktury. Zwraca "" gdy nie ma adresu.
        /// </summary>
        public static string AdresDlaDokumentu(FakturaData.Dokument dokument)
        {
            if (dokument == null) return "";
            var wysylkowy = PoprawnyEmail(dokument.EmailWysylki);
            var nabywcy = PoprawnyEmail(dokument.EmailNabywcy);
            var teczowy = PoprawnyEmail(dokument.Kotrahent?.Email);

            // Each candidate is validated first, so an invalid address falls through to the next
            // one the same way a missing one does.
            if (Properties.Settings.Default.MailTylkoZFaktury)
                return wysylkowy ?? nabywcy ?? "";                                 // tylko adres z faktury

            // domyslnie: karta kontrahenta -> z faktury
            return teczowy ?? wysylkowy ?? nabywcy ?? "";
        }

        /// <summary>
        /// Hasło SMTP jawnym tekstem. Najpierw odszyfrowuje zapisane hasło chronione; gdyby
        /// go nie było, dotychczasowe jawne hasło jest przenoszone (i przy tym szyfrowane).
        /// </summary>
        public static string PobierzHaslo()
        {
            var zaszyfrowane = Properties.Settings.Default.MailPasswordChronione;
            // Once an encrypted password exists, the plain-text setting is never read again.
            if (!string.IsNullOrEmpty(zaszyfrowane))
                return OchronaHasla.Odszyfruj(zaszyfrowane);

            var wczeniejsze = Properties.Settings.Default.MailPassword;
            if (!string.IsNullOrEmpty(wczeniejsze))
            {
                // The plain password is encrypted, cleared and saved. If saving fails, the error
                // is swallowed and the same password is still returned, so the move is attempted
                // again on the next call.
                try { ZapiszHaslo(wczeniejsze); ((System.Configuration.ApplicationSettingsBase)Properties.Settings.Default).Save(); }
                catch { }
                return wczeniejsze;
            }
            return "";
        }

        public static void ZapiszHaslo(string haslo)
        {
            // This only changes the in-memory settings; the caller must save them for the change
            // to persist, as PobierzHaslo does.
            Properties.Settings.Default.MailPasswordChronione = OchronaHasla.Zaszyfruj(haslo);
            Properties.Settings.Default.MailPassword = "";   // jawna wersja do czyszczenia
        }

        public static bool KonfiguracjaSmtpOK(out string blad)
        {
            // Only the sender address and the server are required; login, password and port may be
            // empty.
            if (string.IsNullOrWhiteSpace(Properties.Settings.Default.MailAdres) ||
                string.IsNullOrWhiteSpace(Properties.Settings.Default.MailSerwerSMTP))
            {
                blad = Properties.Resources.EmailService_BrakKonfiguracji;
                return false;
            }
            blad = null;
            return true;
        }

        /// <summary>
        /// Wysyła wiadomość. Zwraca null przy powodzeniu lub opis błędu.
        /// Przy MailIsDefault wysyła bezpośrednio przez SMTP, w przeciwnym razie otwiera klienta pocztowego.
        /// </summary>
        public static async Task<string> WyslijAsync(WiadomoscEmail wiadomosc)
        {
            // The recipient is checked before either path is taken, so OtworzKlientaPocztowego is
            // not reached with a blank address from here.
            if (wiadomosc == null || string.IsNullOrWhiteSpace(wiadomosc.Odbiorca))
                return Properties.Resources.EmailService_BrakOdbiorcy;

            return Properties.Settings.Default.MailIsDefault
                ? await WyslijSmtpAsync(wiadomosc).ConfigureAwait(false)   // bezpośrednio przez SMTP (MailKit)
                : OtworzKlientaPocztowego(wiadomosc);                      // domyślny klient pocztowy (mailto:)
        }

        private static async Task<string> WyslijSmtpAsync(WiadomoscEmail wiadomosc)
        {
            if (!KonfiguracjaSmtpOK(out var blad))
                return blad;
            try
            {
                var mail = new MimeMessage();
                var nadawcaNazwa = Properties.Settings.Default.MailNadawcaNazwa;
                // A null display name becomes "", so the sender shows as the bare address.
                mail.From.Add(new MailboxAddress(nadawcaNazwa ?? "", Properties.Settings.Default.MailAdres));
                // Parse throws on a malformed address, and the catch below turns that into the
                // returned error text.
                mail.To.Add(MailboxAddress.Parse(wiadomosc.Odbiorca.Trim()));

                var udw = Properties.Settings.Default.MailUDW;
                // The BCC setting holds a single address and is added to every message sent this
                // way.
                if (!string.IsNullOrWhiteSpace(udw))
                    mail.Bcc.Add(MailboxAddress.Parse(udw.Trim()));
                mail.Subject = wiadomosc.Temat ?? "";

                var body = new BodyBuilder();
                if (wiadomosc.Html)
                    body.HtmlBody = wiadomosc.Tresc ?? "";
                else
                    body.TextBody = wiadomosc.Tresc ?? "";

                foreach (var z in wiadomosc.Zalaczniki)
                {
                    // Attachments with no bytes are skipped. TypMime must parse as a MIME type, or
                    // the whole send fails with an error text.
                    if (z?.Dane != null && z.Dane.Length > 0)
                        body.Attachments.Add(z.Nazwa, z.Dane, ContentType.Parse(z.TypMime));
                }
                mail.Body = body.ToMessageBody();

                var szyfrowanie = (SzyfrowanieSmtp)Properties.Settings.Default.MailSzyfrowanie;
                var socketOpt = szyfrowanie switch
                {
                    SzyfrowanieSmtp.Tls => SecureSocketOptions.StartTls,
                    SzyfrowanieSmtp.Ssl => SecureSocketOptions.SslOnConnect,
                    _ => SecureSocketOptions.None
                };
                var port = Properties.Settings.Default.MailPort;
                // Port 0 means the default for the chosen encryption: Tls gives 587, Ssl gives
                // 465, and none gives 25.
                if (port == 0)
                    port = szyfrowanie == SzyfrowanieSmtp.Tls ? 587
                         : szyfrowanie == SzyfrowanieSmtp.Ssl ? 465
                         : 25;

                using (var smtp = new SmtpClient())
                {
                    // MailKit's timeout is in milliseconds, so each network operation may take up
                    // to a minute.
                    smtp.Timeout = 60000;
                    await smtp.ConnectAsync(Properties.Settings.Default.MailSerwerSMTP, port, socketOpt).ConfigureAwait(false);

                    var login = Properties.Settings.Default.MailLogin;
                    // Authentication runs only when a login is set.
                    if (!string.IsNullOrWhiteSpace(login))
                        await smtp.AuthenticateAsync(login, PobierzHaslo()).ConfigureAwait(false);

                    await smtp.SendAsync(mail).ConfigureAwait(false);
                    // Passing true makes the client send QUIT so the server closes the session
                    // cleanly.
                    await smtp.DisconnectAsync(true).ConfigureAwait(false);
                }
                return null;
            }
            catch (Exception ex)
            {
                // Any failure in building or sending becomes text, and OpisBledu adds a hint for
                // login and TLS problems.
                return Properties.Resources.EmailService_BladWysylki + " " + OpisBledu(ex);
            }
        }

        public static Task<string> TestujAsync()
        {
            var wiadomosc = new WiadomoscEmail
            {
                Odbiorca = Properties.Settings.Default.MailAdres,
                Temat = Properties.Resources.EmailService_TestTemat,
                Tresc = Properties.Resources.EmailService_TestTresc,
                Html = false
            };
            // The test always goes over SMTP, ignoring MailIsDefault, and sends plain text to the
            // sender's own address.
            return WyslijSmtpAsync(wiadomosc);
        }

        /// <summary>
        /// Otwiera domyślny klient pocztowy z uzupełnionym odbiorcą, tematem i treścią.
        /// Plik PDF nie jest dołączany automatycznie (protokół mailto: nie daje takiej możliwości).
        /// Zwraca null przy powodzeniu lub opis błędu.
        /// </summary>
        public static string OtworzKlientaPocztowego(WiadomoscEmail wiadomosc)
        {
            try
            {
                // Treść do klienta pocztowego: przy HTML — tekst bez znaczników.
                var tresc = wiadomosc.Tresc ?? "";
                if (wiadomosc.Html)
                    tresc = UsunHtml(tresc);

                // Załączniki (np. PDF faktury): klient bez obsługi załączników nie ma jak
                // wczytać ich z mailto:, więc zapisujemy je w katalogu Dokumenty i wskazujemy
                // w treści — użytkownik dołącza je ręcznie.
                var sciezki = new List<string>();
                foreach (var z in wiadomosc.Zalaczniki)
                {
                    // Empty attachments are ignored, and one that fails to save is left out of the
                    // list without stopping the others.
                    if (z?.Dane == null || z.Dane.Length == 0) continue;
                    var sciezka = ZapiszZalacznikDoPliku(z);
                    if (sciezka != null) sciezki.Add(sciezka);
                }

                if (sciezki.Count > 0)
                {
                    // Only the first saved file is selected in Explorer, even when several were
                    // written.
                    tresc += "\r\n\r\n" + Properties.Resources.EmailService_ZalacznikZapisano + "\r\n" + string.Join("\r\n", sciezki);
                    // Zasób jest już na dysku — pokaż go w Eksploratorze (zaznaczony).
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(
                        "explorer.exe", "/select,\"" + sciezki[0] + "\"") { UseShellExecute = true });
                }

                // Limit widocznej treści — bardzo długie mailto: bywa obcinane.
                const int maxTresci = 1800;
                // The cut counts the appended file paths too, so 1800 characters is the whole body
                // placed in the link.
                if (tresc.Length > maxTresci)
                    tresc = tresc.Substring(0, maxTresci);

                // Each part is percent-encoded so that spaces, line breaks and '&' in the body do
                // not break the query string.
                var uri = "mailto:" + Uri.EscapeDataString(wiadomosc.Odbiorca)
                        + "?subject=" + Uri.EscapeDataString(wiadomosc.Temat ?? "")
                        + "&body=" + Uri.EscapeDataString(tresc);

                // UseShellExecute hands the mailto: URI to whichever program is registered for it.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri) { UseShellExecute = true });
                return null;
            }
            catch (Exception ex)
            {
                return Properties.Resources.EmailService_BladKlientaPocztowego + " " + ex.Message;
            }
        }

        /// <summary>Zapisuje załącznik (np. PDF) w katalogu Dokumenty i zwraca pełną ścieżkę.</summary>
        private static string ZapiszZalacznikDoPliku(ZalacznikEmail z)
        {
            try
            {
                var katalog = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                var nazwa = z.Nazwa;
                if (string.IsNullOrWhiteSpace(nazwa)) nazwa = "zalacznik.pdf";
                // Characters illegal in file names become '_', so "FV 1/2.pdf" is saved as "FV
                // 1_2.pdf".
                foreach (var c in System.IO.Path.GetInvalidFileNameChars())
                    nazwa = nazwa.Replace(c, '_');

                var sciezka = System.IO.Path.Combine(katalog, nazwa);
                // Nie nadpisuj istniejącego pliku — dodaj sufiks.
                var i = 1;
                // Existing files are kept: if "faktura.pdf" is taken, the next tries are "faktura
                // (1).pdf", then "faktura (2).pdf".
                while (System.IO.File.Exists(sciezka))
                {
                    sciezka = System.IO.Path.Combine(katalog,
                        System.IO.Path.GetFileNameWithoutExtension(nazwa) + " (" + i + ")" + System.IO.Path.GetExtension(nazwa));
                    i++;
                }
                System.IO.File.WriteAllBytes(sciezka, z.Dane);
                return sciezka;
            }
            catch
            {
                // Any write failure yields null, which the caller treats as not saved.
                return null;
            }
        }

        /// <summary>Zamienia HTML na zwykły tekst (na potrzeby treści dla klienta pocztowego).</summary>
        private static string UsunHtml(string html)
        {
            // Line breaks are restored before tags are removed, and entities are decoded last so
            // that "&lt;b&gt;" survives as "<b>" instead of being stripped as a tag. For example,
            // "A<br/>B &amp; C" becomes "A", a line break, then "B & C".
            var tekst = Regex.Replace(html, "<br\\s*/?>", "\r\n", RegexOptions.IgnoreCase);
            tekst = Regex.Replace(tekst, "<[^>]+>", "");
            return WebUtility.HtmlDecode(tekst);
        }

        private static string OpisBledu(Exception ex)
        {
            // The hints are appended to the library message; any other exception's message passes
            // through unchanged.
            if (ex is AuthenticationException)
                return ex.Message + " (sprawdź login i hasło SMTP)";
            if (ex is SslHandshakeException)
                return ex.Message + " (" + Properties.Resources.EmailService_SerwerWymagaTls + ")";
            return ex.Message;
        }
    }
}
