/*
 * Drives the VIU-DO declaration view models over the seeded VAT database and captures their user
 * messages, then prints the saved declaration. The header is saved first, because positions refer
 * to its ID. A second save of the header, made while it still has no positions, and a position
 * with a negative net value are both refused with specific messages. The VAT total is checked, and
 * the report is exported to text under the invariant culture from a freshly loaded entity.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Reports.DeklaracjaVIUD;
using Desktop2.ViewModels;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    /// <summary>
    /// Runs serially with the other tests that change the database path and the current culture.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public class DeklaracjaViudTests
    {
        [Fact]
        public void Deklaracja_VIU_DO_z_pozycjami_krajow_suma_VAT_i_wydruk()
        {
            using var dane = new DaneVat();
            var fabryka = new FabrykaVat(dane.Baza);
            var komunikaty = new KomunikatyVat();
            // The view model is given a factory over the test database; the message service and
            // the entity initializer are attached before the first save.
            var dekl = DeklaracjaVIUDViewModel.Create(fabryka);
            ((ISupportServices)dekl).ServiceContainer.RegisterService(komunikaty);
            ((ISupportParameter)dekl).Parameter = new Action<DeklaracjaVIUD>(d => { d.Rok = 2025; d.Kwartal = 1; d.NumerReferencyjny = "VIUDO/1/2025"; });
            // The taxpayer ID is filled in by the view model from the seeded taxpayer; the test
            // never sets it.
            Assert.NotNull(dekl.Entity.PodatnikID);
            dekl.Save();
            Assert.False(dekl.IsNew());
            // Positions saved below point at this saved declaration ID.
            int id = dekl.Entity.DeklaracjaVIUDId;

            // Zapisana deklaracja bez pozycji jest odrzucana.
            dekl.Save();
            // The refusal shows up only as the last message captured by the message service.
            Assert.Equal(Desktop2.Properties.Resources.DeklaracjaVIUD_DodajPozycje, komunikaty.Pokazane.Last());

            // Worked VAT: DE 100 at 19 gives 19.00, and FR 10.25 at 20 gives 2.05.
            foreach (var (kraj, stawka, netto, zPolski) in new[] { ("DE", 19m, 100m, false), ("FR", 20m, 10.25m, true) })
            {
                var poz = DeklaracjaVIUDPozycjaViewModel.Create(fabryka);
                ((ISupportServices)poz).ServiceContainer.RegisterService(komunikaty);
                ((ISupportParameter)poz).Parameter = new Action<DeklaracjaVIUDPozycja>(p => { p.DeklaracjaVIUDId = id; p.KrajKonsumpcji = kraj; p.StawkaVAT = stawka; p.WartoscNetto = netto; p.ZPolski = zPolski; });
                poz.Save();
                Assert.False(poz.IsNew());
            }
            // A negative net value should be rejected before saving.
            var ujemna = DeklaracjaVIUDPozycjaViewModel.Create(fabryka);
            ((ISupportServices)ujemna).ServiceContainer.RegisterService(komunikaty);
            ((ISupportParameter)ujemna).Parameter = new Action<DeklaracjaVIUDPozycja>(p => { p.DeklaracjaVIUDId = id; p.KrajKonsumpcji = "IT"; p.StawkaVAT = 22m; p.WartoscNetto = -5m; });
            ujemna.Save();
            // The position stays new, meaning it was not saved.
            Assert.True(ujemna.IsNew());
            Assert.Equal(Desktop2.Properties.Resources.DeklaracjaVIUDPozycja_WartoscNettoUjemna, komunikaty.Pokazane.Last());

            // 19.00 + 2.05 = 21.05; the rejected IT position adds nothing.
            Assert.Equal(21.05m, dekl.SumaVAT);

            string poprzedniaBaza = ConnectionStringProvider.DbPath;
            var kultura = CultureInfo.CurrentCulture;
            string plik = Path.Combine(Path.GetTempPath(), "viudo-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                ConnectionStringProvider.DbPath = dane.Baza.Sciezka;
                // With the invariant culture, rates print with a dot, as "20.00 %", which the
                // position checks below rely on.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                DeklaracjaVIUD zBazy;
                using (var ctx = dane.Kontekst())
                {
                    // The positions are loaded explicitly into Pozycje because the report reads
                    // the entity after this context is disposed.
                    zBazy = ctx.DeklaracjeVIUD.Single(d => d.DeklaracjaVIUDId == id);
                    zBazy.Pozycje = ctx.PozycjeDeklaracjiVIUD.Where(p => p.DeklaracjaVIUDId == id).ToList();
                }
                var raport = new DeklaracjaVIUDReport();
                ((ObjectDataSource)raport.DataSource).DataSource = zBazy;
                raport.ExportToText(plik);
                var tekst = File.ReadAllText(plik);
                Assert.Contains("DEKLARACJA VIU-D (VAT OSS) za 1 kwartał 2025 r.", tekst);
                // Sekcja sprzedaży z Polski (FR, 20 %) przed sekcją z innego państwa (DE, 19 %).
                int zKraju = tekst.IndexOf("Sekcja: sprzedaż z terytorium kraju"), zInnego = tekst.IndexOf("Sekcja: sprzedaż z terytorium innego państwa członkowskiego");
                // The string positions must increase in this order: home section, FR's 20.00 %,
                // other-state section, DE's 19.00 %. The full text is passed as the message so a
                // failure shows it.
                Assert.True(zKraju >= 0 && zKraju < tekst.IndexOf("20.00 %") && tekst.IndexOf("20.00 %") < zInnego && zInnego < tekst.IndexOf("19.00 %"), tekst);
                Assert.Contains("VAT do zapłaty słownie:", tekst);
            }
            finally
            {
                // Restores the database path and culture, and removes the temp file.
                ConnectionStringProvider.DbPath = poprzedniaBaza;
                CultureInfo.CurrentCulture = kultura;
                File.Delete(plik);
            }
        }
    }
}
