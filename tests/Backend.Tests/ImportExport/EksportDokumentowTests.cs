/*
 * Exports documents into accounting and courier files from a program database kept on a temp file.
 * The constructor stores the taxpayer and four documents: a sales invoice with two VAT rates, a
 * purchase invoice, a customer order and a receipt with no contractor. It keeps detached copies
 * holding only ID, number and contractor ID, and those copies are what the export services
 * receive. Each test writes to a unique temp file, which Dispose deletes together with the
 * database, and Linie reads it back in Windows-1250. BazaProgramu changes the global connection
 * path, so the class runs in the StanGlobalny collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Backend.Tests.Start;
using Desktop2.Exporting;
using Desktop2.Helpers;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Eksport dokumentów do programu księgowego (plik EDI++ .epp, plik Szark) i pliku przesyłek GLS.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class EksportDokumentowTests : IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();
        private readonly string plik = Path.Combine(Path.GetTempPath(), "fd-eksport-" + Guid.NewGuid().ToString("N") + ".txt");
        private readonly List<Dokument> dokumenty = new List<Dokument>();

        public EksportDokumentowTests()
        {
            using var ctx = new FakturaDBContext();
            var podatnik = baza.DodajPodatnika(ctx);
            // Local helper that adds a document of the given type to the context; SaveChanges
            // below stores it with the rest.
            Dokument Nowy(TypyDokumentowEnum typ, string numer, Kotrahent k)
            {
                var d = new Dokument
                {
                    NumerDokumentu = numer,
                    DataWystawienia = new DateTime(2026, 3, 2),
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == typ).TypDokumentuID,
                    PodatnikID = podatnik.PodatnikID,
                    Kotrahent = k
                };
                ctx.Dokumenty.Add(d);
                return d;
            }
            var szt = ctx.JednostkiMiary.First();
            var v23 = ctx.StawkiVAT.Single(s => s.Name == "23%");
            var v8 = ctx.StawkiVAT.Single(s => s.Name == "8%");
            // The quotes inside the name test that the exporters double them within quoted fields.
            var odbiorca = baza.NowyKontrahent(ctx, "Odbiorca \"Alfa\" Sp. z o.o.", "5250000000");

            var fs = Nowy(TypyDokumentowEnum.FVSprzedaz, "15/2026", odbiorca);
            // Worked totals: net 100 + 50 = 150, VAT 23 + 4 = 27 and gross 123 + 54 = 177, as the
            // EDI header asserts.
            fs.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Usługa", Ilosc = 1, CenaNetto = 100m, WartoscNetto = 100m, KwotaVAT = 23m, WartoscBrutto = 123m, JednostkaMiaryID = szt.JednostkaMiaryID, StawkaVATID = v23.StawkaVATID });
            fs.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Książka", Ilosc = 2, CenaNetto = 25m, WartoscNetto = 50m, KwotaVAT = 4m, WartoscBrutto = 54m, JednostkaMiaryID = szt.JednostkaMiaryID, StawkaVATID = v8.StawkaVATID });
            fs.WartoscBrutto = 177m;
            fs.Pozostalo = 177m;
            var fz = Nowy(TypyDokumentowEnum.FVZakup, "FZ 7/2026", baza.NowyKontrahent(ctx, "Dostawca", "9990000000"));
            fz.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Papier", Ilosc = 1, CenaNetto = 10m, WartoscNetto = 10m, KwotaVAT = 2.30m, WartoscBrutto = 12.30m, JednostkaMiaryID = szt.JednostkaMiaryID, StawkaVATID = v23.StawkaVATID });
            fz.WartoscBrutto = 12.30m;
            var zam = Nowy(TypyDokumentowEnum.ZamowienieOdKlienta, "ZAM 1/2026", odbiorca);
            var bezKontrahenta = Nowy(TypyDokumentowEnum.Paragon, "PAR 1/2026", null);
            ctx.SaveChanges();
            // The copies carry only identifiers, so the exporters have to load everything else
            // from the database.
            dokumenty.AddRange(new[] { fs, fz, zam, bezKontrahenta }.Select(d => new Dokument { DokumentID = d.DokumentID, NumerDokumentu = d.NumerDokumentu, KotrahentID = d.KotrahentID }));
        }

        public void Dispose()
        {
            baza.Dispose();
            if (File.Exists(plik)) File.Delete(plik);
        }

        private string[] Linie()
        {
            // .NET Core offers code page 1250 only after CodePagesEncodingProvider is registered,
            // and registering it again is harmless.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return File.ReadAllLines(plik, Encoding.GetEncoding(1250));
        }

        [Fact]
        public void Eksport_EDI_zapisuje_faktury_sprzedazy_i_zakupu_ze_stawkami_i_kontrahentami()
        {
            Assert.True(LegacyAccountingExportService.ExportDokumentyRewizor(dokumenty, plik));

            var linie = Linie();
            Assert.Equal("[INFO]", linie[0]);
            Assert.Contains("\"Firma Testowa Sp. z o.o.\"", linie[1]);
            Assert.Contains("\"5260250274\"", linie[1]);
            // Trzy dokumenty księgowe (faktury i paragon; zamówienie nie jest eksportowane): nagłówek dokumentu i kontrahenta dla każdego.
            Assert.Equal(6, linie.Count(l => l == "[NAGLOWEK]"));
            var fs = linie.Single(l => l.StartsWith("\"FS\",") && l.Contains("\"15/2026\""));
            // The numeric part of "15/2026" appears as the fourth field.
            Assert.StartsWith("\"FS\",1,0,15,", fs);
            Assert.Contains("\"15/2026\"", fs);
            // Quotes inside the name come out doubled.
            Assert.Contains("\"Odbiorca \"\"Alfa\"\" Sp. z o.o.\"", fs);
            Assert.Contains(",150.0000,,27.0000,,177.0000,", fs);
            Assert.Contains(linie, l => l.StartsWith("\"FZ\",") && l.Contains("\"FZ 7/2026\""));
            Assert.DoesNotContain(linie, l => l.Contains("ZAM 1/2026"));
            // Stawki w kolejności 23, 8 po nagłówku faktury sprzedaży.
            int i = Array.IndexOf(linie, fs);
            Assert.Equal("[ZAWARTOSC]", linie[i + 1]);
            Assert.StartsWith("\"23\",23.0000,100.0000,23.0000,123.0000,", linie[i + 2]);
            Assert.StartsWith("\"8\",8.0000,50.0000,4.0000,54.0000,", linie[i + 3]);
            Assert.Equal("\"KONTRAHENCI\"", linie[i + 5]);
            // The short-name field holds a truncated start of the name, and the next field holds
            // the full name.
            Assert.StartsWith("0,\"Odbiorca \"\"Alfa\"\" Sp. \",\"Odbiorca \"\"Alfa\"\" Sp. z o.o.\",", linie[i + 7]);
        }

        [Fact]
        public void Eksport_EDI_bez_dokumentow_ksiegowych_nie_tworzy_pliku()
        {
            // Only the order is passed and orders are not exported, so the method returns false
            // and writes no file.
            Assert.False(LegacyAccountingExportService.ExportDokumentyRewizor(dokumenty.Where(d => d.NumerDokumentu == "ZAM 1/2026"), plik));
            Assert.False(File.Exists(plik));
        }

        [Fact]
        public void Eksport_Szark_zaczyna_sie_naglowkiem_z_szablonu_programu()
        {
            Assert.True(LegacyAccountingExportService.ExportDokumentySzark(dokumenty, plik));

            var linie = Linie();
            Assert.StartsWith("\"Lp\";\"Aktywny\";\"Operacja\";\"DataWystawienia\";", linie[0]);
            // The file holds one header row plus one row per accounting document; the order is
            // skipped again.
            Assert.Equal(4, linie.Length);   // nagłówek i trzy dokumenty księgowe
            // Every data row has as many ';'-separated fields as the header.
            Assert.All(linie.Skip(1), l => Assert.Equal(linie[0].Split(';').Length, l.Split(';').Length));
            Assert.Contains(linie, l => l.Contains("\"15/2026\""));
        }

        [Fact]
        public void Eksport_GLS_jedna_przesylka_na_dokument_z_kontrahentem()
        {
            var parametry = new GlsParametry { Waga = 2.5m, DataNadania = new DateTime(2026, 3, 5), COD = true, KwotaPobrania = 177m, Godz10 = true };

            // Returns the number of shipments written. The invoice, purchase invoice and order
            // have contractors, so they count; the receipt has none and is skipped.
            int ile = GlsExportService.Eksportuj(dokumenty, parametry, plik);

            Assert.Equal(3, ile);
            var linie = Linie();
            Assert.Equal(4, linie.Length);
            Assert.StartsWith("Nazwa;Adres;KodPocztowy;Miasto", linie[0]);
            // Worked: weight 2.5 becomes "2.50", COD and the 10:00 option are joined as
            // "COD,10:00", and the amount is "177.00". The document number comes last.
            Assert.Equal("\"Odbiorca \"\"Alfa\"\" Sp. z o.o.\";ul. Długa 5;30-001;Kraków;PL;123456789;;;2.50;2026-03-05;COD,10:00;177.00;15/2026", linie[1]);
            Assert.DoesNotContain(linie, l => l.EndsWith("PAR 1/2026"));
        }
    }
}
