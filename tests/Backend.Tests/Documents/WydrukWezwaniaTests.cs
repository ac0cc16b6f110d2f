/*
 * Stores a demand together with its invoice, contractor, taxpayer and a type whose default text
 * holds placeholders and a title part. It loads the demand into the demand editor by id and
 * exports the report the editor builds to a PDF. The test reads the PDF file as text and looks for
 * the filled-in sentence and the envelope address lines. Dispose drops the database and deletes
 * the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend.Tests.Start;
using Desktop2.Reports;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Wydruk wezwania do zapłaty z edytora wezwania: treść typu wezwania z podstawionymi danymi
    /// wezwania i adres odbiorcy w okienku koperty, wyeksportowane do PDF.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class WydrukWezwaniaTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        private readonly string plik = Path.Combine(Path.GetTempPath(), "wezwanie-" + Guid.NewGuid().ToString("N") + ".pdf");

        public void Dispose()
        {
            baza.Dispose();
            File.Delete(plik);
        }

        [Fact]
        public void Wezwanie_drukowane_z_trescia_typu_i_adresem_na_kopercie()
        {
            int id;
            using (var ctx = baza.Kontekst())
            {
                var kotrahent = new Kotrahent { Name = "Dłużnik Sp. z o.o.", Adress = "Krzywa 3", Code = "30-002", City = "Kraków", Email = "ksiegowosc@dluznik.example", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                var podatnik = new Podatnik { Name = "Wierzyciel SA", Adress = "Prosta 1", Code = "00-001", City = "Warszawa", NIP = "5250001009" };
                var dok = new Dokument
                {
                    NumerDokumentu = "FV 12/2026", Podatnik = podatnik, Kotrahent = kotrahent,
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                    DataWystawienia = new DateTime(2026, 2, 1), DataRejestracji = DateTime.Now, WartoscBrutto = 1000m, Pozostalo = 1000m,
                };
                // The demand and all its related objects are new and saved by one SaveChanges,
                // which assigns the id read below.
                var wezwanie = new WezwanieDoZaplaty
                {
                    Dokument = dok, Kotrahent = kotrahent, Podatnik = podatnik, Kwota = 1000m, Termin = 7,
                    DataWezwania = new DateTime(2026, 3, 10), DataDokumentu = dok.DataWystawienia, DataPlatnosci = new DateTime(2026, 2, 15),
                    TypWezwania = new TypWezwania { Name = "Wezwanie do zapłaty", TypWezwaniaEnum = TypWezwaniaEnum.Wezwanie, DomyslnyTekst = "TYTUŁ=$NADAWCA wzywa $NAZWA_FIRMY do zapłaty $KWOTA zł za fakturę $NUMER_FAKTURY w terminie $DNI dni." },
                };
                ctx.WezwaniaDoZaplaty.Add(wezwanie);
                ctx.SaveChanges();
                id = wezwanie.WezwanieDoZaplatyId;
            }

            // The editor is given the stored id through ISupportParameter.Parameter on the next
            // line and loads that demand.
            var edytor = WezwanieDoZaplatyViewModel.Create(baza);
            ((ISupportParameter)edytor).Parameter = id;
            // Turns on the recipient's address in the envelope window, which the last two asserts
            // look for.
            edytor.DrukujAdresKoperta = true;
            // Drukuj pokazuje raport w oknie podglądu (Application.Current.MainWindow), a wysyłka
            // mailem buduje przyciski okna WPF: tu wywołany jest raport, który obie budują.
            var raport = (WezwanieReport)typeof(WezwanieDoZaplatyViewModel)
                .GetMethod("ZbudujRaport", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edytor, null);
            // The export writes the file that the asserts then read.
            raport.ExportToPdf(plik);

            string wydruk = File.ReadAllText(plik);
            // $NADAWCA is replaced by the taxpayer's name, $NAZWA_FIRMY by the contractor's,
            // $KWOTA by the amount with two decimals in the current culture, $NUMER_FAKTURY by the
            // invoice number, and $DNI by the term of 7.
            Assert.Contains("Wierzyciel SA wzywa Dłużnik Sp. z o.o. do zapłaty " + 1000m.ToString("0.00") + " zł za fakturę FV 12/2026 w terminie 7 dni.", wydruk);
            // The "TYTUŁ=" part of the type text does not appear in the printout.
            Assert.DoesNotContain("TYTUŁ=", wydruk);
            Assert.Contains("Krzywa 3", wydruk);
            Assert.Contains("30-002 Kraków", wydruk);
        }
    }
}
