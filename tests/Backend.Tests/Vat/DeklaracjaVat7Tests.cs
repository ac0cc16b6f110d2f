/*
 * Computes a VAT-7 declaration from one month of seeded documents, then builds the preview report.
 * The report fills the form fields in the application settings, and the test checks both those
 * settings and the report's text export. A second call with other arguments switches the form to
 * the quarterly VAT-7K layout. The database path and settings are restored in finally, the
 * settings by reloading them.
 */
using System;
using System.IO;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Exporting;
using Desktop2.Vat;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    [Collection(StanGlobalny.Nazwa)]
    public class DeklaracjaVat7Tests
    {
        [Fact]
        public void Podglad_VAT7_wpisuje_pola_deklaracji_do_ustawien_i_drukuje_je()
        {
            using var dane = new DaneVat();
            // Sales of 2000 at 23% and 100 at 5% give 460 and 5 of output VAT.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 2/03/2026", new DateTime(2026, 3, 12), "Odbiorca", "5260000001", ("23%", 2000m), ("5%", 100m));
            // A purchase of 500 at 23% gives 115 of input VAT.
            dane.Dokument(TypyDokumentowEnum.FVZakup, "FZ 9/2026", new DateTime(2026, 3, 15), "Dostawca", "5270000002", ("23%", 500m));
            // Jak polecenie VAT-7 menu głównego: deklaracja liczona z dokumentów miesiąca.
            JpkV7MExportService.ComputeDeklaracja(dane.Dokumenty(), 2026, 3, 1, null, out var wynik);

            // The preview reads the database through ConnectionStringProvider.DbPath, so the path
            // is pointed at the test database and the old one is saved for restoring.
            string poprzedniaBaza = ConnectionStringProvider.DbPath;
            string plik = Path.Combine(Path.GetTempPath(), "vat7-" + Guid.NewGuid().ToString("N") + ".txt");
            var ustawienia = Desktop2.Properties.Settings.Default;
            try
            {
                ConnectionStringProvider.DbPath = dane.Baza.Sciezka;
                // Preparing the report writes the declaration fields into Settings.Default, which
                // is why the assertions read them from there.
                var raport = JpkV7DeclarationPreviewService.PrzygotujRaport(wynik, 2026, 3, 1, false, dane.Podatnik());

                // 460 + 5 należnego, 115 naliczonego: do wpłaty 350.
                Assert.Equal("2000", ustawienia.VAT7Pole19);
                Assert.Equal("460", ustawienia.VAT7Pole20);
                // Field 16 holds the 5% line's VAT of 5.
                Assert.Equal("5", ustawienia.VAT7Pole16);
                // Field 38 is the output VAT total: 460 + 5 = 465.
                Assert.Equal("465", ustawienia.VAT7Pole38);
                Assert.Equal("115", ustawienia.VAT7Pole43);
                Assert.Equal("350", ustawienia.VAT7Pole51);
                Assert.Equal("Firma Testowa Sp. z o.o.", ustawienia.VAT7Nazwa);
                Assert.Equal("Urząd Skarbowy Warszawa-Mokotów", ustawienia.VAT7Urzad);
                // The taxpayer NIP is stored one digit per setting: "525-000-00-00" without dashes
                // gives "5" first and "0" tenth.
                Assert.Equal("5", ustawienia.NIP1);
                Assert.Equal("0", ustawienia.NIP10);
                // Only the last two digits of the year are kept in separate settings: 2026 gives
                // "2" and "6".
                Assert.Equal(("2", "6"), (ustawienia.Rok3, ustawienia.Rok4));
                // The month is split into two digits with a leading zero: 3 gives "0" and "3".
                Assert.Equal(("0", "3"), (ustawienia.Miesiac1, ustawienia.Miesiac2));
                Assert.True(ustawienia.VAT71);
                Assert.False(ustawienia.VAT72);
                Assert.True(ustawienia.VAT81);

                // Exporting to text lets the printed content be checked as plain strings.
                raport.ExportToText(plik);
                var tekst = File.ReadAllText(plik);
                Assert.Contains("Deklaracja dla podatku od towarów i usług VAT-7", tekst);
                Assert.Contains("NIP podatnika: 5250000000", tekst);
                Assert.Contains("Rok: 2026", tekst);
                Assert.Contains("Miesiąc: 03", tekst);
                Assert.Contains("Cel złożenia: złożenie deklaracji", tekst);
                Assert.Contains("Nazwa podatnika: Firma Testowa Sp. z o.o.", tekst);
                // The P_51 label comes from the same description table the report uses, so the
                // line matches whatever text it holds.
                Assert.Contains(JpkDeklaracjaPolaOpisy.GetOpis("P_51") + ": 350", tekst);

                // Kwartalna: formularz VAT-7K z numerem kwartału.
                var kwartalny = JpkV7DeclarationPreviewService.PrzygotujRaport(wynik, 2026, 1, 2, true, null);
                // With period 1 and the changed last two arguments, the settings switch to quarter
                // 1 and the second checkbox is set.
                Assert.Equal("1", ustawienia.VAT7Kwartal);
                Assert.True(ustawienia.VAT72);
                kwartalny.ExportToText(plik);
                tekst = File.ReadAllText(plik);
                Assert.Contains("VAT-7K", tekst);
                Assert.Contains("Kwartał: 1", tekst);
                Assert.Contains("Cel złożenia: korekta deklaracji", tekst);
            }
            finally
            {
                ConnectionStringProvider.DbPath = poprzedniaBaza;
                // Reload discards the unsaved field values the report wrote into the settings.
                ustawienia.Reload();
                File.Delete(plik);
            }
        }
    }
}
