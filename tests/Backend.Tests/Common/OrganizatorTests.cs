/*
 * Checks that the calendar's appointment list writes new, edited and removed meetings to the
 * database by calling AppointmentCollectionViewModel.EntityChanged by hand, as the calendar would.
 * After each step it reads the stored subjects back through a new context and compares them in
 * start order. xUnit creates a new instance, and with it a new ProgramTestowy, for each test and
 * calls Dispose afterwards. The collection attribute keeps the test from running in parallel with
 * the other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Goods;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Common
{
    /// <summary>
    /// Organizer: spotkania dodane, zmienione i usunięte w kalendarzu zapisuje lista spotkań
    /// (AppointmentCollectionViewModel.EntityChanged, które wołają zdarzenia magazynu kalendarza).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class OrganizatorTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();

        public void Dispose() => program.Dispose();

        private List<string> Zapisane()
        {
            using var ctx = program.Kontekst();
            // Sorting by Start gives a fixed order to compare against: the first meeting is today
            // at 9:00 and the second tomorrow at 9:00, so the expected arrays list them in that
            // order.
            return ctx.AppointmentsBase.OrderBy(x => x.Start).Select(x => x.Subject).ToList();
        }

        [Fact]
        public void Spotkania_z_kalendarza_nowe_zmienione_po_dwa_i_usuniete_trafiaja_do_bazy()
        {
            var lista = program.Przygotuj(AppointmentCollectionViewModel.Create());
            var dzis = DateTime.Today.AddHours(9);
            var a = new AppointmentBase { Subject = "Spotkanie z klientem", Start = dzis, End = dzis.AddHours(1) };
            var b = new AppointmentBase { Subject = "Inwentaryzacja", Start = dzis.AddDays(1), End = dzis.AddDays(1).AddHours(3) };

            lista.EntityChanged(new List<object> { a, b });
            Assert.Equal(new[] { "Spotkanie z klientem", "Inwentaryzacja" }, Zapisane());

            var wczytane = lista.Entities.Single(x => x.Subject == "Spotkanie z klientem");   // lista wczytana po zapisie
            wczytane.Subject = "Spotkanie przeniesione";
            var druga = lista.Entities.Single(x => x.Subject == "Inwentaryzacja");
            druga.Subject = "Inwentaryzacja roczna";
            lista.EntityChanged(new List<object> { wczytane, druga });   // dwa spotkania w jednym zdarzeniu
            Assert.Equal(new[] { "Spotkanie przeniesione", "Inwentaryzacja roczna" }, Zapisane());

            var usuwane = lista.Entities.Single(x => x.Subject == "Spotkanie przeniesione");
            lista.Entities.Remove(usuwane);   // kalendarz usuwa wiersz ze swojego źródła (Entities)
            lista.EntityChanged(new List<object> { usuwane });
            Assert.Equal(new[] { "Inwentaryzacja roczna" }, Zapisane());
            // A list created afresh must not show the removed meeting either, so the removal has
            // to reach storage and not only the first list's Entities.
            Assert.DoesNotContain(program.Przygotuj(AppointmentCollectionViewModel.Create()).Entities, x => x.Subject == "Spotkanie przeniesione");
        }
    }
}
