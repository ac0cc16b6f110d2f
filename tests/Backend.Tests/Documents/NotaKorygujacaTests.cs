/*
 * Checks correction notes from list to printout. The list's New opens an editor through
 * DokumentyTestowe, and the note number is prefilled from the NotaKorygujacaNumer counter using
 * the FormatNumeracjiNotaKor format. A successful save advances the counter; a save with a taken
 * number is refused and leaves the counter alone. The second test prints an unsaved note and
 * counts how often each party and the signature line appear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend.Tests.Integrations;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Reports;
using Desktop2.ViewModels;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Nota korygująca do faktury zakupu: numer z licznika w ustawieniach wg formatu, licznik
    /// rośnie po zapisie, numer zajęty nie jest zapisywany; wydruk (oryginał i kopia) z treścią
    /// przed i po korekcie.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class NotaKorygujacaTests : IDisposable
    {
        /// <summary>
        /// Per-instance database, disposed together with the settings helper and the export file.
        /// </summary>
        private readonly BazaDokumentow baza = new BazaDokumentow();
        /// <summary>
        /// ZapisywanePrzezProgram is set so that the counter the view model saves can be read back
        /// from the settings during the test.
        /// </summary>
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe { ZapisywanePrzezProgram = true };
        /// <summary>
        /// A unique temp file name, so parallel or repeated runs do not read each other's export.
        /// </summary>
        private readonly string plik = Path.Combine(Path.GetTempPath(), "nota-kor-" + Guid.NewGuid().ToString("N") + ".txt");

        public void Dispose()
        {
            ustawienia.Dispose();
            baza.Dispose();
            File.Delete(plik);
        }

        [Fact]
        public void Nota_do_faktury_numerowana_z_licznika_zapisana_i_wydrukowana()
        {
            // Counter 7 with format "N/RR" gives a number such as "7/26": the counter, a slash and
            // the two-digit year.
            ustawienia.Ustaw("NotaKorygujacaNumer", 7).Ustaw("FormatNumeracjiNotaKor", "N/RR");
            int dokumentId;
            using (var ctx = baza.Kontekst())
            {
                var dok = new Dokument
                {
                    NumerDokumentu = "FZ 15/2026",
                    MiejsceWystawienia = "Kraków",
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup).TypDokumentuID,
                    Podatnik = new Podatnik { Name = "Nabywca Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "5250001009" },
                    Kotrahent = new Kotrahent { Name = "Dostawca SA", Adress = "Leśna 2", Code = "30-001", City = "Kraków", NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID },
                    DataWystawienia = new DateTime(2026, 3, 2),
                    DataZakonczenia = new DateTime(2026, 3, 2),
                    DataRejestracji = DateTime.Now,
                };
                ctx.Dokumenty.Add(dok);
                ctx.SaveChanges();
                dokumentId = dok.DokumentID;
            }
            var komunikaty = new KomunikatyVat();
            var dokumenty = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["NotaKorygujacaView"] = () => NotaKorygujacaViewModel.Create(baza),
            });
            var lista = NotaKorygujacaCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(dokumenty);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);

            // New creates the editor through the "NotaKorygujacaView" factory; Ostatni returns the
            // view model created last.
            lista.New();
            var nota = dokumenty.Ostatni<NotaKorygujacaViewModel>();
            ((ISupportServices)nota).ServiceContainer.RegisterService(komunikaty);
            // The year modulo 100, padded to two digits, for example 2026 gives "26".
            string rok = (DateTime.Now.Year % 100).ToString("00");
            Assert.Equal("7/" + rok, nota.Entity.NumerNoty);
            // The note is linked to the purchase invoice saved above, whose number the printout
            // must show.
            nota.Entity.DokumentId = dokumentId;
            nota.Entity.TrescPrzedKorekta = "Nabywca: Nabywca Sp. z o.o., ul. Polna 10";
            nota.Entity.TrescPoKorekcie = "Nabywca: Nabywca Sp. z o.o., ul. Polna 1";
            nota.Save();
            Assert.False(nota.IsNew());
            // After the successful save the counter moves from 7 to 8.
            Assert.Equal(8, Desktop2.Properties.Settings.Default.NotaKorygujacaNumer);

            // Druga nota z tym samym numerem nie jest zapisywana, licznik stoi.
            lista.New();
            var druga = dokumenty.Ostatni<NotaKorygujacaViewModel>();
            ((ISupportServices)druga).ServiceContainer.RegisterService(komunikaty);
            Assert.Equal("8/" + rok, druga.Entity.NumerNoty);
            // The prefilled "8/" number is replaced with the taken "7/" number to force the
            // duplicate check.
            druga.Entity.NumerNoty = "7/" + rok;
            druga.Save();
            // The refused save leaves the note new, shows the taken-number message and keeps the
            // counter at 8.
            Assert.True(druga.IsNew());
            Assert.Contains(Desktop2.Properties.Resources.NotaKorygujaca_NumerZajety, komunikaty.Pokazane);
            Assert.Equal(8, Desktop2.Properties.Settings.Default.NotaKorygujacaNumer);

            // Single also proves the refused note was not written.
            var zapisana = baza.CreateUnitOfWork().NotyKorygujace.Single();
            var wydruk = new NotaKorygujacaMain();
            ((ObjectDataSource)wydruk.DataSource).DataSource = zapisana;
            // The text export lets the test search the printed content as plain text.
            wydruk.ExportToText(plik);
            string tekst = File.ReadAllText(plik);
            // The printed heading adds the "Nota/" prefix to the stored number.
            Assert.Contains("Nota korygująca Nota/7/" + rok, tekst);
            Assert.Contains("Nota korygująca - oryginał", tekst);
            Assert.Contains("Nota korygująca - kopia", tekst);
            Assert.Contains("Faktura numer: FZ 15/2026", tekst);
            // "ul. Polna 10" occurs only in the text before correction, and "Polna 1" in the text
            // after it, so both texts reach the print.
            Assert.Contains("ul. Polna 10", tekst);
            Assert.Contains("Nabywca Sp. z o.o., ul. Polna 1", tekst);
            Assert.Contains("Dostawca SA", tekst);
        }

        [Fact]
        public void Kopia_noty_ma_dane_stron_i_podpis()
        {
            // Built in memory only, with just the fields the printout needs.
            var nota = new NotaKorygujaca
            {
                NumerNoty = "3/26", Datawystawienia = new DateTime(2026, 3, 2), TrescPrzedKorekta = "ul. Polna 10", TrescPoKorekcie = "ul. Polna 1",
                Dokument = new Dokument { NumerDokumentu = "FZ 16/2026", MiejsceWystawienia = "Kraków", Podatnik = new Podatnik { Name = "Nabywca Sp. z o.o." }, Kotrahent = new Kotrahent { Name = "Dostawca SA" } },
            };
            var wydruk = new NotaKorygujacaMain();
            ((ObjectDataSource)wydruk.DataSource).DataSource = nota;
            wydruk.ExportToText(plik);
            string tekst = File.ReadAllText(plik);
            // Split returns one more piece than there are occurrences, so length − 1 counts them:
            // each party and the signature line appear twice, once per printed copy.
            Assert.Equal(2, tekst.Split("Dostawca SA").Length - 1);
            Assert.Equal(2, tekst.Split("Nabywca Sp. z o.o.").Length - 1);
            Assert.Equal(2, tekst.Split("Podpis i pieczęć").Length - 1);
        }
    }
}
