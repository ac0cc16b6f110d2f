using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Backend.Tests.Start;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using netDumbster.smtp;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Wysyłka dokumentu e-mailem przez SMTP (serwer netDumbster na 127.0.0.1) z szablonem,
    /// potwierdzenie wystawienia z listy dokumentów, test ustawień SMTP. (Przypomnienia: okno PrzypomnieniaWindow
    /// i SzablonEmailService.PrzygotujZWezwania sięgają typów WPF - PodgladTekstuConverter jest IValueConverter - więc nie biegną na Linuksie.)
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class EmailTests : IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();
        /// <summary>
        /// The server starts in a field initialiser, so its port is known when the constructor
        /// writes MailPort.
        /// </summary>
        private readonly SimpleSmtpServer smtp = SimpleSmtpServer.Start();
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();

        public EmailTests()
        {
            // Login and BCC are left empty. MailTylkoZFaktury false makes the customer card
            // address the recipient, as the last address test shows.
            ustawienia.Ustaw("MailIsDefault", true)
                .Ustaw("MailAdres", "biuro@firma.example")
                .Ustaw("MailNadawcaNazwa", "Firma Testowa")
                .Ustaw("MailSerwerSMTP", "127.0.0.1")
                .Ustaw("MailPort", smtp.Configuration.Port)
                .Ustaw("MailSzyfrowanie", (int)SzyfrowanieSmtp.Brak)
                .Ustaw("MailLogin", "")
                .Ustaw("MailUDW", "")
                .Ustaw("MailTylkoZFaktury", false);
        }

        public void Dispose()
        {
            ustawienia.Dispose();
            smtp.Dispose();
            baza.Dispose();
        }

        /// <summary>
        /// Saves a sales invoice whose new customer has an e-mail address and whose payment term is
        /// dniTerminu days; gross and remaining amounts both equal pozostalo. It returns only the
        /// id, so callers reload the invoice with its navigations.
        /// </summary>
        private static int DodajFakture(string numer, decimal pozostalo, DateTime wystawiona, int dniTerminu)
        {
            using var ctx = new FakturaDBContext();
            var typ = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
            var dok = new Dokument
            {
                NumerDokumentu = numer,
                DataWystawienia = wystawiona,
                TypDokumentuID = typ.TypDokumentuID,
                Kotrahent = new Kotrahent { Name = "Odbiorca Sp. z o.o.", Email = "klient@odbiorca.example", PoziomCenowy = new PoziomCenowy { Name = "Cena A" } },
                TerminZaplaty = new TerminZaplaty { Name = dniTerminu + " dni", IloscDni = dniTerminu },
                WartoscBrutto = pozostalo,
                Pozostalo = pozostalo
            };
            ctx.Dokumenty.Add(dok);
            ctx.SaveChanges();
            return dok.DokumentID;
        }

        /// <summary>
        /// Includes customer, payment term, taxpayer, and type with its category, so the returned
        /// entity still carries them after the context is disposed.
        /// </summary>
        private static Dokument Wczytaj(int id)
        {
            using var ctx = new FakturaDBContext();
            return ctx.Dokumenty.Include(d => d.Kotrahent).Include(d => d.TerminZaplaty).Include(d => d.Podatnik)
                .Include(d => d.TypDokumentu).ThenInclude(t => t.KategoriaDokumentow)
                .Single(d => d.DokumentID == id);
        }

        /// <summary>
        /// netDumbster keeps each message as raw text; it is turned back into UTF-8 bytes for
        /// MimeKit to parse.
        /// </summary>
        private MimeMessage Odebrana(int i)
        {
            using var strumien = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(smtp.ReceivedEmail[i].Data));
            return MimeMessage.Load(strumien);
        }

        [Fact]
        public async Task Faktura_wyslana_przez_SMTP_z_szablonem_i_zalacznikiem_PDF()
        {
            using (var ctx = new FakturaDBContext())
            {
                var s = ctx.SzablonyEmail.Single(x => x.Typ == SzablonEmailTyp.DokumentySprzedazy);
                // The subject uses the document name and number placeholders; the body uses the
                // buyer and the amount due.
                s.Temat = "$NAZWA_DOK $NUMER_FAKTURY";
                s.Tresc = "Dzień dobry, $NABYWCA. Do zapłaty: $KWOTA_DO_ZAPLATY.";
                ctx.SaveChanges();
            }
            var dok = Wczytaj(DodajFakture("FV 7/2026", 123.45m, new DateTime(2026, 3, 1), 14));

            var szablon = SzablonEmailService.PrzygotujDlaDokumentu(dok);
            string odbiorca = EmailService.AdresDlaDokumentu(dok);
            // Arbitrary bytes; the test checks only that they come back unchanged after MIME
            // encoding and decoding.
            var pdf = new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D, 0x31 };
            // A null result is treated as a successful send.
            string blad = await EmailService.WyslijAsync(new WiadomoscEmail
            {
                Odbiorca = odbiorca,
                Temat = szablon.Temat,
                Tresc = szablon.Tresc,
                Html = true,
                Zalaczniki = { new ZalacznikEmail { Nazwa = "FV_7_2026.pdf", Dane = pdf, TypMime = "application/pdf" } }
            });

            Assert.Null(blad);
            Assert.Equal(1, smtp.ReceivedEmailCount);
            var mail = Odebrana(0);
            // $NAZWA_DOK becomes the document type name, so the subject is '<type name> FV
            // 7/2026'.
            Assert.Equal(dok.TypDokumentu.Name + " FV 7/2026", mail.Subject);
            Assert.Equal("klient@odbiorca.example", mail.To.Mailboxes.Single().Address);
            Assert.Equal("biuro@firma.example", mail.From.Mailboxes.Single().Address);
            Assert.Contains("Odbiorca Sp. z o.o.", mail.HtmlBody);
            // The amount 123.45 appears with a comma as the decimal separator.
            Assert.Contains("123,45", mail.HtmlBody);
            var zalacznik = mail.Attachments.OfType<MimePart>().Single();
            Assert.Equal("FV_7_2026.pdf", zalacznik.FileName);
            using var dane = new MemoryStream();
            // DecodeTo undoes the transfer encoding before the bytes are compared with the
            // original.
            zalacznik.Content.DecodeTo(dane);
            Assert.Equal(pdf, dane.ToArray());
        }

        [Fact]
        public async Task Faktura_na_swiezej_bazie_wyslana_z_szablonem_domyslnym_ma_numer_i_kwote()
        {
            var dok = Wczytaj(DodajFakture("FV 8/2026", 246m, new DateTime(2026, 3, 2), 7));
            var szablon = SzablonEmailService.PrzygotujDlaDokumentu(dok);   // jak DokumentCollectionViewModel.SendMailDokument

            Assert.Null(await EmailService.WyslijAsync(new WiadomoscEmail { Odbiorca = EmailService.AdresDlaDokumentu(dok), Temat = szablon.Temat, Tresc = szablon.Tresc, Html = true }));

            var mail = Odebrana(0);
            // The default template on a fresh database gives the subject '<type name> nr
            // <number>'.
            Assert.Equal(dok.TypDokumentu.Name + " nr FV 8/2026", mail.Subject);
            Assert.Contains("FV 8/2026 z dnia " + new DateTime(2026, 3, 2).ToShortDateString(), mail.HtmlBody);
            Assert.Contains("Wartość brutto: " + 246m.ToString("C", new System.Globalization.CultureInfo("pl-PL")), mail.HtmlBody);
            // The due date is the issue day plus the 7-day term: day 2 + 7 gives day 9 of the same
            // month.
            Assert.Contains("termin płatności: " + new DateTime(2026, 3, 9).ToShortDateString(), mail.HtmlBody);
        }

        [Fact]
        public void Potwierdzenie_wystawienia_po_mailu_z_faktura_ma_tylko_wlasna_tresc()
        {
            // The year filter and the sales category are set so the list view model loads invoices
            // issued today.
            ustawienia.Ustaw("FilterTime", Desktop2.Properties.Resources.DokumentCollection_Time_Year);
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            int id = DodajFakture("FV 9/2026", 123m, DateTime.Today, 7);
            int bezFormy = DodajFakture("FV 10/2026", 50m, DateTime.Today, 0);   // jak z druku seryjnego: bez sposobu płatności
            using (var ctx = new FakturaDBContext())
            {
                // The second invoice's customer gets its own address, so its confirmation can be
                // told apart by recipient.
                ctx.Dokumenty.Find(bezFormy).Kotrahent.Email = "drugi@odbiorca.example";
                // The template body is replaced with known text, to show that it appears only in
                // the invoice mail.
                ctx.SzablonyEmail.Single(x => x.Typ == SzablonEmailTyp.DokumentySprzedazy).Tresc = "Treść maila z fakturą";
                var dok = ctx.Dokumenty.Find(id);
                // Only the first invoice gets a taxpayer, payment form, PLN currency and language
                // version; the second keeps none of these.
                dok.Podatnik = new Podatnik { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" };
                dok.FormaPlatnosciID = ctx.FormyPlatnosci.First().FormaPlatnosciID;
                dok.WalutaID = ctx.Waluty.Single(w => w.Name == "PLN").WalutaID;
                dok.WersjaJezykowaID = ctx.WersjeJezykowe.First().WersjaJezykowaID;
                ctx.SaveChanges();
            }
            // Lista dokumentów jak w programie; okna wysyłki „naciskają” Wyślij. Na Linuksie okno pada już na
            // przycisku z kontrolek WPF, gdy wiadomość jest gotowa; wysyła ją wtedy „Wyślij ponownie” z listy.
            var lista = DokumentCollectionViewModel.Create();
            var uslugi = ((ISupportServices)lista).ServiceContainer;
            uslugi.RegisterService(new KomunikatyTestowe());
            // Both send dialogs are registered under the keys the list uses, each with a callback
            // that does nothing.
            uslugi.RegisterService("SendMail", new Backend.Tests.Vat.DialogVat(_ => { }));
            uslugi.RegisterService("DialogServiceMailWezwanie", new Backend.Tests.Vat.DialogVat(_ => { }));
            lista.SelectedEntity = lista.Entities.Single(d => d.DokumentID == id);
            // Runs the window command. If it throws TypeInitializationException, the direct send
            // is called instead. The helper then polls for up to 30 seconds until the server holds
            // ile messages in total.
            void Wyslij(Action okno, Action wyslij, int ile)
            {
                try { okno(); } catch (TypeInitializationException) { wyslij(); }
                Assert.True(SpinWait.SpinUntil(() => smtp.ReceivedEmailCount == ile, TimeSpan.FromSeconds(30)));
            }

            // ile is cumulative: 1 after the invoice mail, 2 after its confirmation.
            Wyslij(lista.SendMailDokument, lista.SendMailDok, 1);
            Wyslij(lista.PotwierdzWystawienie, lista.SendMailPotwierdzenie, 2);

            var maile = new[] { Odebrana(0), Odebrana(1) };
            // The invoice mail is the only one with an attachment. The confirmation is found by
            // its own subject and carries the invoice number but not the template text.
            Assert.Contains("Treść maila z fakturą", maile.Single(m => m.Attachments.Any()).HtmlBody);
            var potwierdzenie = maile.Single(m => m.Subject == Desktop2.Properties.Resources.DokumentCollection_PotwierdzWystawienieTemat);
            Assert.Contains("FV 9/2026", potwierdzenie.HtmlBody);
            Assert.DoesNotContain("Treść maila z fakturą", potwierdzenie.HtmlBody);

            // Potwierdzenie faktury bez sposobu płatności idzie do jej nabywcy z jej własną treścią.
            lista.SelectedEntity = lista.Entities.Single(d => d.DokumentID == bezFormy);
            Wyslij(lista.PotwierdzWystawienie, lista.SendMailPotwierdzenie, 3);
            // Of the three messages received, exactly one must go to the second customer's
            // address.
            var drugie = Enumerable.Range(0, 3).Select(Odebrana).Single(m => m.To.Mailboxes.Single().Address == "drugi@odbiorca.example");
            Assert.Contains("FV 10/2026", drugie.HtmlBody);
            Assert.DoesNotContain("FV 9/2026", drugie.HtmlBody);
        }

        [Fact]
        public void Test_ustawien_SMTP_wysyla_wiadomosc_na_adres_firmy_i_zglasza_sukces()
        {
            // Created through ViewModelSource so the POCO view model supports the service
            // container used below.
            var vm = ViewModelSource.Create(() => new MailSettingsViewModel());
            var okno = new KomunikatyTestowe();
            ((ISupportServices)vm).ServiceContainer.RegisterService(okno);

            vm.Testuj();

            // Czekaj blocks until Testuj reports. By then exactly one message has reached the
            // server, addressed to the MailAdres value.
            string tresc = okno.Czekaj();
            Assert.Equal(Desktop2.Properties.Resources.KonfInternet_TestOk, tresc);
            Assert.Equal(1, smtp.ReceivedEmailCount);
            Assert.Equal("biuro@firma.example", Odebrana(0).To.Mailboxes.Single().Address);
        }

        [Fact]
        public void Test_ustawien_SMTP_bez_serwera_pokazuje_blad_wysylki()
        {
            // A port that was free a moment earlier has no listener, so the connection fails and
            // the report is an error.
            ustawienia.Ustaw("MailPort", WolnyPort());
            var vm = ViewModelSource.Create(() => new MailSettingsViewModel());
            var okno = new KomunikatyTestowe();
            ((ISupportServices)vm).ServiceContainer.RegisterService(okno);

            vm.Testuj();

            Assert.StartsWith(Desktop2.Properties.Resources.EmailService_BladWysylki, okno.Czekaj());
            Assert.Equal(MessageIcon.Error, okno.Ikona);
        }

        [Fact]
        public void Test_ustawien_SMTP_bez_serwera_w_ustawieniach_nie_laczy_sie()
        {
            // With no server name, a configuration message is shown and nothing reaches the
            // server.
            ustawienia.Ustaw("MailSerwerSMTP", "");
            var vm = ViewModelSource.Create(() => new MailSettingsViewModel());
            var okno = new KomunikatyTestowe();
            ((ISupportServices)vm).ServiceContainer.RegisterService(okno);

            vm.Testuj();

            Assert.Equal(Desktop2.Properties.Resources.EmailService_BrakKonfiguracji, okno.Czekaj());
            Assert.Equal(0, smtp.ReceivedEmailCount);
        }

        [Fact]
        public void Adres_z_faktury_ma_pierwszenstwo_przy_ustawieniu_tylko_z_faktury()
        {
            // The document address and the card address differ, so the chosen source is visible in
            // each assertion.
            var dok = new Dokument { EmailWysylki = "faktura@odbiorca.example", Kotrahent = new Kotrahent { Email = "karta@odbiorca.example" } };
            Assert.Equal("karta@odbiorca.example", EmailService.AdresDlaDokumentu(dok));
            ustawienia.Ustaw("MailTylkoZFaktury", true);
            Assert.Equal("faktura@odbiorca.example", EmailService.AdresDlaDokumentu(dok));
            // An address without '@' yields an empty string even with the setting on; the code
            // does not fall back to the card address.
            dok.EmailWysylki = "bez-malpy";
            Assert.Equal("", EmailService.AdresDlaDokumentu(dok));
        }

        /// <summary>
        /// Binding port 0 on loopback lets the OS pick a free port; the port is read and the
        /// listener released, leaving nothing listening there.
        /// </summary>
        private static int WolnyPort()
        {
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    /// <summary>Okno komunikatów: zapamiętuje treść i ikonę; Czekaj czeka na komunikat z wątku tła.</summary>
    public sealed class KomunikatyTestowe : IMessageBoxService
    {
        /// <summary>
        /// Set by the first Show and never reset, so any later Czekaj call returns at once with the
        /// latest text.
        /// </summary>
        private readonly ManualResetEventSlim _jest = new ManualResetEventSlim();
        public System.Collections.Generic.List<string> Tresci { get; } = new System.Collections.Generic.List<string>();
        public MessageIcon Ikona { get; private set; }
        public MessageResult Odpowiedz { get; set; } = MessageResult.OK;

        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            // Locked because Show may run on another thread while Czekaj reads the list.
            lock (Tresci) Tresci.Add(messageBoxText);
            Ikona = icon;
            _jest.Set();
            // Returns OK unless a test sets a different Odpowiedz.
            return Odpowiedz;
        }

        public string Czekaj()
        {
            // Fails the test if no report arrives within 30 seconds; otherwise returns the most
            // recent text.
            Assert.True(_jest.Wait(TimeSpan.FromSeconds(30)), "brak komunikatu");
            lock (Tresci) return Tresci.Last();
        }
    }
}
