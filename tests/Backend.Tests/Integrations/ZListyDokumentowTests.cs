/*
 * Tests commands run from the document list view model created the way the program creates it.
 * They cover the SMS payment reminder, clearing test KSeF numbers outside production, and
 * regenerating a purchase invoice from the KSeF download archive. The constructor seeds one sale
 * document that has a KSeF number, an amount still due and a contractor phone. It then builds the
 * list, registers KomunikatyTestowe so messages are captured and questions answered, and selects
 * that document. Settings changes are restored and the database dropped in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Backend.Tests.Documents;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using SMSApi.Api;
using SmsSerwis;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Polecenia integracji z listy dokumentów (DokumentCollectionViewModel, jak tworzy ją program):
    /// przypomnienie SMS o płatności, czyszczenie testowych numerów KSeF.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class ZListyDokumentowTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();
        private readonly KomunikatyTestowe komunikaty = new KomunikatyTestowe();
        private readonly DokumentCollectionViewModel lista;

        public ZListyDokumentowTests()
        {
            // The year filter and the sales category are set before the list is created, so its
            // query includes the seeded sale document that Entities.Single below requires.
            ustawienia.Ustaw("FilterTime", Desktop2.Properties.Resources.DokumentCollection_Time_Year);
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            using (var ctx = baza.Kontekst())
            {
                // Issued 30 days ago with 14-day terms, so the document is 16 days past due. It
                // still owes 1230 − 230 = 1000, and the reminder quotes that remaining amount.
                var dok = new Dokument
                {
                    Podatnik = new Podatnik { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" },
                    NumerDokumentu = "FV 9/2026",
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                    Kotrahent = new Kotrahent { Name = "Odbiorca Sp. z o.o.", Phone = "600-100-200", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID },
                    DataWystawienia = DateTime.Today.AddDays(-30),
                    DataRejestracji = DateTime.Now,
                    TerminZaplaty = new TerminZaplaty { Name = "14 dni", IloscDni = 14 },
                    WartoscBrutto = 1230m,
                    Zaplacono = 230m,
                    Pozostalo = 1000m,
                    NumerKSeF = "5250001009-20261113-0A1B2C3D4E5F-7A"
                };
                ctx.Dokumenty.Add(dok);
                ctx.SaveChanges();
            }
            lista = DokumentCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);
            lista.SelectedEntity = lista.Entities.Single();
        }

        public void Dispose()
        {
            ustawienia.Dispose();
            baza.Dispose();
        }

        [Fact]
        public void Przypomnienie_SMS_o_platnosci_wyslane_na_telefon_kontrahenta()
        {
            // The SMS service is given the lowercase hex MD5 of the password placed in settings,
            // so it accepts the program only if the program hashes that setting the same way.
            string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("tajne"))).ToLowerInvariant();
            using var serwis = new SerwisSms("firma", md5, 10);
            var poprzedni = ProxyAddress.Domyslny;
            // The SMS client's default address is redirected to the local service and restored in
            // finally, so later tests are not redirected even if the command throws.
            ProxyAddress.Domyslny = new ProxyAddress(serwis.Adres);
            ustawienia.Ustaw("SMSLogin", "firma").Ustaw("SMSPassword", "tajne");
            try
            {
                lista.WezwanieSMS();
            }
            finally
            {
                ProxyAddress.Domyslny = poprzedni;
            }

            // No captured message means the command finished without a warning or error dialog.
            Assert.Empty(komunikaty.Tresci);
            var sms = Assert.Single(serwis.Wyslane);
            // The phone number written with dashes is expected as digits only, with the 48 prefix
            // added.
            Assert.Equal("48600100200", sms.Numer);
            // The amount is formatted with the current culture's "0.00", so the expected text
            // follows the machine's decimal separator.
            Assert.Equal("Przypomnienie o platnosci faktury nr FV 9/2026 na kwote " + 1000m.ToString("0.00") + " zl.", sms.Tresc);
        }

        [Fact]
        public void Testowe_numery_KSeF_czyszczone_poza_srodowiskiem_PROD()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);   // jak App przy starcie
            // Every test that touches KSeF must point at this same folder, otherwise the cached
            // paths would send the service to another config.
            string katalog = KSeFTests.Katalog;   // KSeFService.Instance zapamiętuje ścieżki przy pierwszym użyciu
            Directory.CreateDirectory(katalog);
            ustawienia.Ustaw("KSeFKatalog", katalog);
            // Any confirmation is answered Yes, so only the PROD check can stop the clearing.
            komunikaty.Odpowiedz = MessageResult.Yes;
            try
            {
                // With the environment set to PROD the command must show the blocking message and
                // leave the KSeF number in place.
                File.WriteAllText(Path.Combine(katalog, "ksef_config.ini"), "[KSeF]\r\nEnvironment=PROD\r\n");
                lista.WyczyscTestoweKSeF();
                Assert.Equal(Desktop2.Properties.Resources.DokumentCollection_WyczyscKsefProdBlokada, komunikaty.Tresci.Single());
                using (var ctx = baza.Kontekst())
                    Assert.NotNull(ctx.Dokumenty.Single().NumerKSeF);

                // The same config switched to TEST lets the command clear the number, and the
                // result message reports one document.
                File.WriteAllText(Path.Combine(katalog, "ksef_config.ini"), "[KSeF]\r\nEnvironment=TEST\r\n");
                lista.WyczyscTestoweKSeF();
                Assert.Equal(string.Format(Desktop2.Properties.Resources.DokumentCollection_WyczyscKsefWynik, 1), komunikaty.Tresci.Last());
                using (var ctx = baza.Kontekst())
                    Assert.Null(ctx.Dokumenty.Single().NumerKSeF);
            }
            finally
            {
                Directory.Delete(katalog, true);
            }
        }

        [Fact]
        public void Regeneracja_KSeF_przywraca_fakture_zakupu_z_archiwum_i_reimportuje_ja()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);   // jak App przy starcie
            string katalog = KSeFTests.Katalog;   // KSeFService.Instance zapamiętuje ścieżki przy pierwszym użyciu
            ustawienia.Ustaw("KSeFKatalog", katalog);
            komunikaty.Odpowiedz = MessageResult.Yes;
            // Faktura dostawcy (FA(3) jak generuje ją program) leży w archiwum pobranych z KSeF.
            var fvDostawcy = new Dokument
            {
                NumerDokumentu = "FS 77/2026", DataWystawienia = DateTime.Today, WartoscBrutto = 123m,
                TypDokumentu = new TypDokumentu { TypyDokumentowEnum = TypyDokumentowEnum.FVSprzedaz, Name = "Faktura VAT" },
                Kotrahent = new Kotrahent { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" }, NIPNabywcy = "5250001009"
            };
            fvDostawcy.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Papier", Ilosc = 1, CenaNetto = 100m, CenaBrutto = 123m, WartoscNetto = 100m, KwotaVAT = 23m, WartoscBrutto = 123m, JM = "szt", StawkaVATNazwa = "23%", StawkaVATWartosc = 23 });
            // The XML comes from the program's own generator, with the supplier as seller and the
            // seeded seller's NIP as buyer, so on reimport it reads as a purchase for this
            // company.
            string xml = Desktop2.Integrations.KSeF.KSeFXmlGenerator.GenerateXml(fvDostawcy, new Podatnik { Name = "Dostawca Sp. z o.o.", NIP = "1132853869", Adress = "Polna 5", Code = "61-001", City = "Poznań" });
            // The archive lies under the inbound path, which is per-NIP when firm profiles are on,
            // so the NIP must be the seeded seller's.
            string archiwum = Path.Combine(new Desktop2.Integrations.KSeF.KSeFClientService().GetInPath(Desktop2.Helpers.FeatureGate.ProfileFirm ? "5250001009" : null), "archive");
            Directory.CreateDirectory(archiwum);
            const string numer = "5250001009-20261113-0A1B2C3D4E5F-7A";
            // The file name is the KSeF number held by the selected document, which is how
            // regeneration finds the XML.
            File.WriteAllText(Path.Combine(archiwum, numer + ".xml"), xml);
            try
            {
                // The command works on SelectedEntities, so the single selected document is added
                // there explicitly.
                lista.SelectedEntities.Add(lista.SelectedEntity);
                lista.KSeFRegenerujCommand.Execute(null);

                // The summary is compared with the resource format filled with 1, 0, 1, 0, so any
                // change in what the command counts fails here.
                Assert.Equal(string.Format(Desktop2.Properties.Resources.DokumentCollection_KSeFRegenPodsumowanie, 1, 0, 1, 0), komunikaty.Tresci.Last());
                using var ctx = baza.Kontekst();
                // Single requires exactly one document to carry the number after regeneration, and
                // it must be the reimported purchase with the supplier's number, type and NIP.
                var zakup = ctx.Dokumenty.Single(d => d.NumerKSeF == numer);
                Assert.Equal("FS 77/2026", zakup.NumerDokumentu);
                Assert.Equal(TypyDokumentowEnum.FVZakup, zakup.TypDokumentu.TypyDokumentowEnum);
                Assert.Equal("1132853869", zakup.Kotrahent.NIP);
            }
            finally
            {
                Directory.Delete(katalog, true);
            }
        }
    }
}
