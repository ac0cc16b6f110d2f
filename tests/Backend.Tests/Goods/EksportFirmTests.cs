/*
 * Filters the company list to one group and binds the list view model as the company-list report's
 * data source. It then exports the report to CSV, text, HTML and XLSX in a temporary folder and
 * checks that each file holds the report title and only the filtered company. The SQL command is
 * checked only for the message it shows.
 */
using System;
using System.IO;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Reports;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Eksport listy firm (po filtrze grupy) do CSV, TXT, HTML i XLSX: raport listy firm z modelem
    /// listy jako źródłem, zbudowany i wyeksportowany jak w poleceniach CSV/TXT/HTML/XML (okno
    /// wyboru pliku to okno Windows). Eksport SQL program zapowiada komunikatem.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class EksportFirmTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();
        /// <summary>
        /// Captured before the test so that Dispose can put the group filter setting back.
        /// </summary>
        private readonly string poprzedniaGrupa = Desktop2.Properties.Settings.Default.FilterGrupa;
        private readonly string katalog = Directory.CreateTempSubdirectory("firmy-").FullName;

        public EksportFirmTests()
        {
            using var ctx = program.Kontekst();
            int poziom = ctx.PoziomyCenowe.First().PoziomCenowyID;
            var hurtownie = new KotrahentGrupa { Name = "Hurtownie" };
            // Only Alfa joins the Hurtownie group, so Beta must be absent from every export.
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Alfa Sp. z o.o.", NIP = "5260250274", City = "Warszawa", KotrahentGrupa = hurtownie, PoziomCenowyID = poziom });
            ctx.Kotrahenci.Add(new Kotrahent { Name = "Beta S.A.", City = "Kraków", PoziomCenowyID = poziom });
            ctx.SaveChanges();
        }

        public void Dispose()
        {
            Desktop2.Properties.Settings.Default.FilterGrupa = poprzedniaGrupa;
            program.Dispose();
            Directory.Delete(katalog, true);
        }

        [Fact]
        public void Lista_firm_grupy_w_CSV_TXT_HTML_XLSX_a_SQL_zapowiedziany()
        {
            var lista = program.Przygotuj(KotrahentCollectionViewModel.Create());
            lista.SelectedGrupa = "Hurtownie";
            // Single also asserts that the filter left exactly one company.
            Assert.Equal("Alfa Sp. z o.o.", lista.Entities.Single().Name);

            var report = new KotrahentCollectionReport();
            ((DevExpress.DataAccess.ObjectBinding.ObjectDataSource)report.DataSource).DataSource = lista;
            report.CreateDocument();
            string[] pliki = { "firmy.csv", "firmy.txt", "firmy.html", "firmy.xlsx" };
            report.ExportToCsv(Path.Combine(katalog, pliki[0]));
            report.ExportToText(Path.Combine(katalog, pliki[1]));
            report.ExportToHtml(Path.Combine(katalog, pliki[2]));
            report.ExportToXlsx(Path.Combine(katalog, pliki[3]));

            // Each format is read back as text and must contain the title and Alfa with its NIP,
            // but not Beta. This shows that the group filter carries through to the exported
            // output.
            foreach (var plik in pliki)
            {
                string tekst = File.ReadAllText(Path.Combine(katalog, plik));
                Assert.Contains(Desktop2.Properties.Resources.KotrahentCollection_ListaFirm, tekst);
                Assert.Contains("Alfa Sp. z o.o.", tekst);
                Assert.Contains("5260250274", tekst);
                Assert.DoesNotContain("Beta S.A.", tekst);
            }

            // Instead of exporting, SQL shows a message, and the last message recorded by the test
            // program must be the announcement text.
            lista.SQL();
            Assert.Equal(Desktop2.Properties.Resources.KotrahentCollection_EksportSqlWPrzygotowaniu, program.Komunikaty.Pokazane.Last());
        }
    }
}
