/*
 * Builds a sale-purchase contract through the list and editor view models, with the document
 * service replaced by a map of factories. It then adds one item through the item editor, checks
 * the stored data, and checks a text export of the contract report. The taxpayer is set as the
 * buyer, so the printout must name the contractor first as seller and the taxpayer after it as
 * buyer. The same message service is registered on every view model that can save. Dispose removes
 * the database and the temporary export file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// Umowa kupna-sprzedaży: lista i edytor umowy z pozycjami, jak tworzy je program, oraz wydruk
    /// umowy, w którym strony zamieniają się rolami wg PodatnikJestSprzedajacym.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class UmowaKupnaSprzedazyTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        /// <summary>
        /// A new GUID per instance keeps export files of different runs apart.
        /// </summary>
        private readonly string plik = Path.Combine(Path.GetTempPath(), "umowa-" + Guid.NewGuid().ToString("N") + ".txt");

        public void Dispose()
        {
            baza.Dispose();
            File.Delete(plik);
        }

        [Fact]
        public void Umowa_z_pozycjami_zapisana_i_wydrukowana_z_podatnikiem_jako_kupujacym()
        {
            int kotrahentId;
            using (var ctx = baza.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Skup Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "5250001009" });
                var k = new Kotrahent { Name = "Jan Kowalski", Adress = "Leśna 2", Code = "30-001", City = "Kraków", SeriaINrDowodu = "ABC123456", PeselOrNIP = "80010112345", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                ctx.Kotrahenci.Add(k);
                ctx.SaveChanges();
                kotrahentId = k.KotrahentID;
            }

            // Keys are the view names the list and the contract editor ask to open; each factory
            // builds the matching view model on this test's database, and Ostatni is used below to
            // reach it.
            var dokumenty = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["UmowaKupnaSprzedazyView"] = () => UmowaKupnaSprzedazyViewModel.Create(baza),
                ["PozycjaUmowyView"] = () => PozycjaUmowyViewModel.Create(baza),
            });
            var komunikaty = new KomunikatyVat();
            // The list gets both services before New, because New opens the editor through the
            // document service.
            var lista = UmowaKupnaSprzedazyCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(dokumenty);
            ((ISupportServices)lista).ServiceContainer.RegisterService(komunikaty);

            lista.New();
            var umowa = dokumenty.Ostatni<UmowaKupnaSprzedazyViewModel>();
            ((ISupportServices)umowa).ServiceContainer.RegisterService(komunikaty);
            // A new contract starts as paid, which matches the paid clause checked at the end of
            // the printout.
            Assert.True(umowa.Entity.Zaplacono);
            umowa.Entity.KotrahentID = kotrahentId;
            // False makes the taxpayer the buyer, so the report swaps the parties' roles.
            umowa.Entity.PodatnikJestSprzedajacym = false;
            umowa.Entity.DataZawarciaUmowy = new DateTime(2026, 4, 2);
            umowa.Entity.Podpis = "Warszawa";
            // The contract is saved first, so the item added below belongs to a stored contract.
            umowa.Save();
            Assert.False(umowa.IsNew());

            umowa.UmowaKupnaSprzedazyPozycjeDetails.New();
            var pozycja = dokumenty.Ostatni<PozycjaUmowyViewModel>();
            ((ISupportServices)pozycja).ServiceContainer.RegisterService(komunikaty);
            pozycja.Entity.Name = "Rower miejski";
            pozycja.Save();
            // Saving the item editor refreshes the contract's item details, which now hold one
            // entity.
            Assert.Single(umowa.UmowaKupnaSprzedazyPozycjeDetails.Entities);

            // A fresh unit of work reads from the database, so this checks what was stored, not
            // the editor's objects in memory.
            var zapisana = baza.CreateUnitOfWork().UmowyKupnaSprzedazy.Single();
            Assert.Equal(kotrahentId, zapisana.KotrahentID);
            Assert.Equal(new[] { "Rower miejski" }, zapisana.PozycjeUmowy.Select(x => x.Name));

            var wydruk = new UmowaKupnaReport();
            ((ObjectDataSource)wydruk.DataSource).DataSource = zapisana;
            // Exporting to text lets the test search the rendered report as a plain string.
            wydruk.ExportToText(plik);
            string tekst = File.ReadAllText(plik);
            Assert.Contains("UMOWA KUPNA-SPRZEDAŻY", tekst);
            Assert.Contains("zawarta w dniu 02.04.2026 pomiędzy:", tekst);
            // Podatnik kupuje: kontrahent jest sprzedającym.
            int sprzedajacy = tekst.IndexOf("Jan Kowalski, Leśna 2, 30-001 Kraków, dowód osobisty: ABC123456, PESEL/NIP: 80010112345");
            int kupujacy = tekst.IndexOf("Skup Sp. z o.o., Polna 1, 00-001 Warszawa, NIP: 5250001009");
            // Checks positions, not only presence: the seller's line must come before the buyer's.
            Assert.True(sprzedajacy >= 0 && kupujacy > sprzedajacy);
            // The seller label has to lie between the two parties' lines, and the buyer label has
            // to come after the buyer's line.
            Assert.InRange(tekst.IndexOf("zwanym dalej Sprzedającym"), sprzedajacy, kupujacy);
            Assert.True(tekst.IndexOf("zwanym dalej Kupującym") > kupujacy);
            Assert.Contains("1. Rower miejski", tekst);
            Assert.Contains("§ 3. Kupujący zapłacił Sprzedającemu ustaloną cenę", tekst);
        }
    }
}
