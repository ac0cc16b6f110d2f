/*
 * Checks interest notes and the late-payment interest of their lines. The setup saves a taxpayer,
 * an obligation type at 12% and invoices with a 14-day term. A note is created and saved through
 * the list, and a line editor takes an invoice; ChangeDokumentTypeCommand then fills in the due
 * date, the days late and the interest. The first test also prints the note and rejects a
 * duplicate number. The second test checks that switching the line to an invoice paid on time
 * clears both values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Reports.NotaOdsetkowa;
using Desktop2.ViewModels;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Nota odsetkowa: lista, edytor i pozycja (odsetki za zwłokę wg stawki rodzaju
    /// zobowiązania), jak tworzy je program, oraz wydruk noty.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class NotaOdsetkowaTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        /// <summary>
        /// A unique temp file for the text export, deleted in Dispose.
        /// </summary>
        private readonly string plik = Path.Combine(Path.GetTempPath(), "nota-" + Guid.NewGuid().ToString("N") + ".txt");

        public void Dispose()
        {
            baza.Dispose();
            File.Delete(plik);
        }

        [Fact]
        public void Pozycja_noty_liczy_odsetki_za_dni_zwloki_i_nota_sie_drukuje()
        {
            int fakturaId, kotrahentId;
            using (var ctx = baza.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Wierzyciel Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "5250001009" });
                // The obligation type's Wartosc of 12 is the annual rate used for the interest
                // below.
                ctx.TypyZobowiazania.Add(new TypZobowiazania { Name = "Transakcje handlowe", Wartosc = 12m });
                var k = new Kotrahent { Name = "Dłużnik SA", Adress = "Leśna 2", Code = "30-001", City = "Kraków", NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                // Issued 2 January with a 14-day term and paid 15 February, so the payment is
                // late.
                var faktura = new Dokument
                {
                    NumerDokumentu = "FV 3/2026",
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                    Kotrahent = k,
                    DataWystawienia = new DateTime(2026, 1, 2),
                    TerminZaplaty = new TerminZaplaty { Name = "14 dni", IloscDni = 14 },
                    DataZaplaty = new DateTime(2026, 2, 15),
                    WartoscBrutto = 1000m,
                    Zaplacono = 1000m
                };
                ctx.Dokumenty.Add(faktura);
                ctx.SaveChanges();
                fakturaId = faktura.DokumentID;
                kotrahentId = k.KotrahentID;
            }

            var komunikaty = new KomunikatyVat();
            var dokumenty = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["NotaOdsetkowaView"] = () => NotaOdsetkowaViewModel.Create(baza),
                ["NotaOdsetkowaPozycjaView"] = () => NotaOdsetkowaPozycjaViewModel.Create(baza),
            });
            var lista = NotaOdsetkowaCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(dokumenty);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);

            lista.New();
            var nota = dokumenty.Ostatni<NotaOdsetkowaViewModel>();
            ((ISupportServices)nota).ServiceContainer.RegisterService(komunikaty);
            // A new note already carries an obligation type id, so the line can find a rate
            // without the test choosing one.
            Assert.NotNull(nota.Entity.TypZobowiazaniaId);
            nota.Entity.NumerNotyOdsetkowej = "NO 1/2026";
            nota.Entity.KotrahentID = kotrahentId;
            // The note is saved before lines are added, so the lines have a saved note to belong
            // to.
            nota.Save();
            Assert.False(nota.IsNew());

            nota.NotaOdsetkowaPozycjeDetails.New();
            var pozycja = dokumenty.Ostatni<NotaOdsetkowaPozycjaViewModel>();
            ((ISupportServices)pozycja).ServiceContainer.RegisterService(komunikaty);
            pozycja.Entity.DokumentID = fakturaId;
            // Recomputes the due date, days late and interest from the invoice now set in
            // DokumentID; setting the id alone does not.
            pozycja.ChangeDokumentTypeCommand.Execute(null);
            // Termin 16.01, zapłata 15.02: 30 dni zwłoki, 1000 * 12% * 30 / 365.
            Assert.Equal(new DateTime(2026, 1, 16), pozycja.Entity.TerminPlatnosci);
            Assert.Equal(30, pozycja.Entity.DniZwloki);
            // 1000 × 0.12 × 30 / 365 ≈ 9.863, so both sides are rounded to 9.86 before comparing.
            Assert.Equal(Math.Round(1000m * 0.12m * 30m / 365m, 2), Math.Round(pozycja.Entity.Odsetki, 2));
            pozycja.Save();

            // Reads through a new unit of work, so the values come from the database, not the
            // editor.
            var zapisana = baza.CreateUnitOfWork().NotyOdsetkowe.Single();
            Assert.Equal(30, zapisana.Pozycje.Single().DniZwloki);

            var wydruk = new NotaOdsetkowaReport();
            ((ObjectDataSource)wydruk.DataSource).DataSource = zapisana;
            wydruk.ExportToText(plik);
            string tekst = File.ReadAllText(plik);
            Assert.Contains("NOTA ODSETKOWA NR NO 1/2026", tekst);
            Assert.Contains("Dłużnik SA", tekst);
            var p = zapisana.Pozycje.Single();
            // In the text export, a printed line row is tab-separated: date and number, sum, due
            // date, payment date, days late and interest, with dates as dd.MM.yyyy and amounts to
            // two decimals.
            Assert.Contains(string.Join("\t", p.DataiNumer, p.Suma.ToString("0.00"), "16.01.2026", "15.02.2026", "30", p.Odsetki.ToString("0.00")), tekst);
            // The total is rounded to two places, as the printout shows it.
            Assert.Contains("Razem odsetki: " + Math.Round(zapisana.Pozycje.Sum(p => p.Odsetki), 2).ToString("0.00"), tekst);

            // Druga nota z tym samym numerem nie zostaje zapisana.
            lista.New();
            var druga = dokumenty.Ostatni<NotaOdsetkowaViewModel>();
            ((ISupportServices)druga).ServiceContainer.RegisterService(komunikaty);
            // Same number as the saved note, so the save must be refused with the taken-number
            // message and the note stays new.
            druga.Entity.NumerNotyOdsetkowej = "NO 1/2026";
            druga.Entity.KotrahentID = kotrahentId;
            druga.Save();
            Assert.True(druga.IsNew());
            Assert.Contains(Desktop2.Properties.Resources.NotaOdsetkowa_NumerZajety, komunikaty.Pokazane);
        }

        [Fact]
        public void Zmiana_faktury_na_zaplacona_w_terminie_zeruje_odsetki()
        {
            int pozna, wTerminie, kotrahentId;
            using (var ctx = baza.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Wierzyciel Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "5250001009" });
                ctx.TypyZobowiazania.Add(new TypZobowiazania { Name = "Transakcje handlowe", Wartosc = 12m });
                var k = new Kotrahent { Name = "Dłużnik SA", Adress = "Leśna 2", Code = "30-001", City = "Kraków", NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                int typ = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID;
                var termin = new TerminZaplaty { Name = "14 dni", IloscDni = 14 };
                // Both invoices share the contractor, the type and one TerminZaplaty object, and
                // differ only in number and payment date.
                Dokument Faktura(string numer, DateTime zaplata) => new Dokument { NumerDokumentu = numer, TypDokumentuID = typ, Kotrahent = k, DataWystawienia = new DateTime(2026, 1, 2), TerminZaplaty = termin, DataZaplaty = zaplata, WartoscBrutto = 1000m };
                var a = Faktura("FV 1/2026", new DateTime(2026, 2, 15));
                // Paid 10 January, before the due date of 16 January, so no days are late.
                var b = Faktura("FV 2/2026", new DateTime(2026, 1, 10));
                ctx.Dokumenty.AddRange(a, b);
                ctx.SaveChanges();
                (pozna, wTerminie, kotrahentId) = (a.DokumentID, b.DokumentID, k.KotrahentID);
            }
            var dokumenty = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["NotaOdsetkowaView"] = () => NotaOdsetkowaViewModel.Create(baza),
                ["NotaOdsetkowaPozycjaView"] = () => NotaOdsetkowaPozycjaViewModel.Create(baza),
            });
            var komunikaty = new KomunikatyVat();
            var lista = NotaOdsetkowaCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(dokumenty);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);
            lista.New();
            var nota = dokumenty.Ostatni<NotaOdsetkowaViewModel>();
            ((ISupportServices)nota).ServiceContainer.RegisterService(komunikaty);
            nota.Entity.NumerNotyOdsetkowej = "NO 1/2026";
            nota.Entity.KotrahentID = kotrahentId;
            // The note is saved so the line editor below has a saved parent.
            nota.Save();

            nota.NotaOdsetkowaPozycjeDetails.New();
            var pozycja = dokumenty.Ostatni<NotaOdsetkowaPozycjaViewModel>();
            ((ISupportServices)pozycja).ServiceContainer.RegisterService(komunikaty);
            pozycja.Entity.DokumentID = pozna;
            // The late invoice first gives 30 days, so the check below shows that switching
            // invoices resets values already computed rather than starting empty.
            pozycja.ChangeDokumentTypeCommand.Execute(null);
            Assert.Equal(30, pozycja.Entity.DniZwloki);
            pozycja.Entity.DokumentID = wTerminie;
            pozycja.ChangeDokumentTypeCommand.Execute(null);
            // After switching to the invoice paid on time, both days late and interest are back to
            // zero.
            Assert.Equal((0, 0m), (pozycja.Entity.DniZwloki, pozycja.Entity.Odsetki));
        }
    }
}
