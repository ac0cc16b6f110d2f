/*
 * Seeds five documents with different payment terms, issue dates and payment dates. It then checks
 * which of them the payment-terms list and the payment register show under their filters. Numery
 * sorts the document numbers, so the assertions do not depend on list order.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Terminy płatności i rejestr płatności: dokumenty z terminem, filtry po terminie, po
    /// kategorii dokumentów i po rozliczeniu.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class TerminyPlatnosciTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();

        public TerminyPlatnosciTests()
        {
            using var ctx = program.Kontekst();
            int dni14 = ctx.TerminyZaplaty.Single(x => x.Name == "14 dni").TerminZaplatyID;
            int umowa = ctx.TerminyZaplaty.Single(x => x.Name == "Zgodnie z umową").TerminZaplatyID;
            int Typ(TypyDokumentowEnum t) => ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == t).TypDokumentuID;
            // Each document is issued dniTemu days before now and registered now. A paid date is
            // given only for FZ 1, the one document the register then shows as settled.
            void Dodaj(string numer, TypyDokumentowEnum typ, int? termin, int dniTemu, DateTime? zaplacono = null) =>
                ctx.Dokumenty.Add(new Dokument { NumerDokumentu = numer, TypDokumentuID = Typ(typ), TerminZaplatyID = termin, DataWystawienia = DateTime.Now.AddDays(-dniTemu), DataRejestracji = DateTime.Now, DataZaplaty = zaplacono });
            // FV 1 is issued 30 days ago with 14 days to pay, so it fell due 16 days ago. FV 2,
            // issued one day ago, is due in 13 days.
            Dodaj("FV 1", TypyDokumentowEnum.FVSprzedaz, dni14, 30);
            Dodaj("FV 2", TypyDokumentowEnum.FVSprzedaz, dni14, 1);
            Dodaj("FV 3", TypyDokumentowEnum.FVSprzedaz, umowa, 30);
            Dodaj("FV 4", TypyDokumentowEnum.FVSprzedaz, null, 30);
            Dodaj("FZ 1", TypyDokumentowEnum.FVZakup, dni14, 30, DateTime.Today);
            ctx.SaveChanges();
        }

        public void Dispose() => program.Dispose();

        private static string[] Numery(System.Collections.Generic.IEnumerable<Dokument> d) => d.Select(x => x.NumerDokumentu).OrderBy(x => x).ToArray();

        [Fact]
        public void Terminy_platnosci_po_terminie_i_wg_kategorii()
        {
            var terminy = program.Przygotuj(TerminyPlatnosciViewModel.Create());
            // Tylko dokumenty z terminem dłuższym niż 0 dni.
            Assert.Equal(new[] { "FV 1", "FV 2", "FZ 1" }, Numery(terminy.Entities));

            // The first term filter keeps FV 1 and FZ 1, both past due, and drops FV 2, which is
            // not due yet. FZ 1 stays even though it is already paid.
            terminy.FilterTermin = terminy.FiltersTermin.First().Expression;
            Assert.Equal(new[] { "FV 1", "FZ 1" }, Numery(terminy.Entities));

            terminy.FilterTypDokumentu = terminy.Filters.Single(x => x.DisplayName == Desktop2.Properties.Resources.EwidencjaVAT_FilterDokumentySprzedazowe).Expression;
            Assert.Equal(new[] { "FV 1" }, Numery(terminy.Entities));

            terminy.FilterTypDokumentu = terminy.Filters.Single(x => x.DisplayName == Desktop2.Properties.Resources.EwidencjaVAT_FakturaZakupu).Expression;
            Assert.Equal(new[] { "FZ 1" }, Numery(terminy.Entities));
        }

        [Fact]
        public void Rejestr_platnosci_rozliczone_i_nierozliczone()
        {
            var rejestr = program.Przygotuj(Desktop2.ViewModels.RejestrPlatnosci.Create());
            Assert.Equal(new[] { "FZ 1" }, Numery(rejestr.Entities));

            rejestr.Rozliczone = false;
            // The unsettled view shows the three sales invoices that have a term, but not FV 4,
            // which has none.
            Assert.Equal(new[] { "FV 1", "FV 2", "FV 3" }, Numery(rejestr.Entities));

            // The first category filter leaves out FZ 1, the only settled document, so nothing
            // remains.
            rejestr.FilterTypDokumentu = rejestr.Filters.First().Expression;
            rejestr.Rozliczone = true;
            Assert.Empty(rejestr.Entities);
        }
    }
}
