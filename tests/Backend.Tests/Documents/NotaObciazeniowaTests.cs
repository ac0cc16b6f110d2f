/*
 * Checks debit notes through the program's list, editor and line editors. A note without a number
 * is refused with a message; once numbered and saved, two lines are added through the details
 * collection. The saved note is then printed and searched as text for the heading, the place and
 * date of issue, the title and the amount in words. The place comes from the taxpayer's
 * MiejscowoscWystawiania.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Reports.NotaObciazeniowa;
using Desktop2.ViewModels;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Nota obciążeniowa (księgowa): lista, edytor i pozycje jak w programie; nota bez numeru
    /// nie jest zapisywana; wydruk z miejscem wystawienia (z podatnika), tytułem obciążenia
    /// oraz kwotą razem i słownie.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class NotaObciazeniowaTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        /// <summary>
        /// A unique temp file for the text export, deleted in Dispose.
        /// </summary>
        private readonly string plik = Path.Combine(Path.GetTempPath(), "nota-obc-" + Guid.NewGuid().ToString("N") + ".txt");

        public void Dispose()
        {
            baza.Dispose();
            File.Delete(plik);
        }

        [Fact]
        public void Nota_z_pozycjami_drukuje_sie_z_kwota_slownie()
        {
            int kotrahentId;
            using (var ctx = baza.Kontekst())
            {
                // The taxpayer's place of issue, "Wołomin", is what the printout must show before
                // the date.
                ctx.Podatnicy.Add(new Podatnik { Name = "Wystawca Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "5250001009", MiejscowoscWystawiania = "Wołomin" });
                var k = new Kotrahent { Name = "Odbiorca SA", Adress = "Leśna 2", Code = "30-001", City = "Kraków", NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                ctx.Kotrahenci.Add(k);
                ctx.SaveChanges();
                kotrahentId = k.KotrahentID;
            }
            var komunikaty = new KomunikatyVat();
            var dokumenty = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["NotaObciazeniowaView"] = () => NotaObciazeniowaViewModel.Create(baza),
                ["NotaObciazeniowaPozycjaView"] = () => NotaObciazeniowaPozycjaViewModel.Create(baza),
            });
            var lista = NotaObciazeniowaCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(dokumenty);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);

            // New opens the editor through the "NotaObciazeniowaView" factory registered in
            // DokumentyTestowe.
            lista.New();
            var nota = dokumenty.Ostatni<NotaObciazeniowaViewModel>();
            ((ISupportServices)nota).ServiceContainer.RegisterService(komunikaty);
            nota.Entity.KotrahentID = kotrahentId;
            // This first save has a contractor but no number, so it must be refused: the note
            // stays new and the fill-in-number message is shown.
            nota.Save();
            Assert.True(nota.IsNew());
            Assert.Contains(Desktop2.Properties.Resources.NotaObciazeniowa_UzupelnijNumer, komunikaty.Pokazane);

            nota.Entity.NumerNotyObciazeniowej = "NK 4/2026";
            nota.Entity.TytulObciazenia = "Obciążamy Państwa kosztami transportu wg umowy 7/2026";
            // The same editor saves once the number is set, so the earlier refusal left it usable.
            nota.Save();
            Assert.False(nota.IsNew());

            foreach (var (opis, kwota) in new[] { ("Koszty transportu", 100.25m), ("Opłata za paletę", 50.25m) })
            {
                // Each New on the details creates a line editor through the
                // "NotaObciazeniowaPozycjaView" factory, which is picked up as the last created
                // view model.
                nota.NotaObciazeniowaPozycjeDetails.New();
                var pozycja = dokumenty.Ostatni<NotaObciazeniowaPozycjaViewModel>();
                ((ISupportServices)pozycja).ServiceContainer.RegisterService(komunikaty);
                pozycja.Entity.Opis = opis;
                pozycja.Entity.Kwota = kwota;
                pozycja.Save();
            }

            var zapisana = baza.CreateUnitOfWork().NotyObciazeniowe.Single();
            // 100.25 + 50.25 = 150.50, the total the printout spells out.
            Assert.Equal(150.50m, zapisana.Pozycje.Sum(p => p.Kwota));

            var wydruk = new NotaObciazeniowaReport();
            ((ObjectDataSource)wydruk.DataSource).DataSource = zapisana;
            wydruk.ExportToText(plik);
            string tekst = File.ReadAllText(plik);
            Assert.Contains("NOTA OBCIĄŻENIOWA NR NK 4/2026", tekst);
            // The date uses the dd.MM.yyyy pattern after the place and ", dnia ".
            Assert.Contains("Wołomin, dnia " + zapisana.DataWystawienia.ToString("dd.MM.yyyy"), tekst);
            Assert.Contains("Obciążamy Państwa kosztami transportu wg umowy 7/2026", tekst);
            Assert.Contains("Opłata za paletę", tekst);
            // 150.50 reads as one hundred fifty zloty and fifty grosze.
            Assert.Contains("Kwota słownie: sto pięćdziesiąt złotych, pięćdziesiąt groszy", tekst);
        }
    }
}
