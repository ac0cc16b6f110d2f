/*
 * Builds a fake installation of the old program in a temp folder and runs the importer steps over
 * it. The constructor writes the Dane files and two .fkt invoices in code page 1250, against a
 * BazaProgramu database that already has a taxpayer. Tests call Vb6FlatFileImporter methods one by
 * one, each with its own unit of work, or run the import wizard through the main view model with a
 * stub dialog. Running the steps again checks that nothing already imported is added twice, and
 * Dispose deletes the temp tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Backend.Tests.Start;
using Desktop2.Importing;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Import ze starego programu (folder instalacji z podfolderem Dane): faktury .fkt, przelewy
    /// (przelewy.dat), konta (konta.lst), numeracja i słowniki (*.dat) - kroki kreatora importu.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class ImportStaregoProgramuTests : IDisposable
    {
        private readonly BazaProgramu baza = new BazaProgramu();
        /// <summary>
        /// The installation folder sits one level below a unique temp folder; Dispose deletes that
        /// parent, so the whole tree is removed.
        /// </summary>
        private readonly string katalog = Path.Combine(Path.GetTempPath(), "fd-vb6-" + Guid.NewGuid().ToString("N"), "Faktura VAT 2019");
        private readonly string dane;
        private readonly Encoding cp1250;

        public ImportStaregoProgramuTests()
        {
            // Jak przy starcie programu: strona kodowa 1250 plików starego programu.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            cp1250 = Encoding.GetEncoding(1250);
            using (var ctx = new FakturaDBContext())
                baza.DodajPodatnika(ctx);

            dane = Path.Combine(katalog, "Dane");
            Directory.CreateDirectory(dane);
            Directory.CreateDirectory(Path.Combine(katalog, "Faktury"));
            // A .kfg file is placed in Dane next to the other data files; the .fkt invoices go
            // under Faktury.
            Zapisz(Path.Combine(dane, "FV2005.kfg"), "[FV2005]");
            // Two accounts: the first has only name, number and currency; the second adds a SWIFT
            // code and a VAT flag. The empty last element leaves a trailing line break.
            Zapisz(Path.Combine(dane, "konta.lst"), "PKO BP; 12 1020 1234 0000 1234 5678 9012; PLN", "mBank; 34 1140 0000 0000 0000 0000 0001; BREXPLPW; EUR; VAT", "");
            // Dates come in two formats, with dashes and with dots, and amounts with a decimal
            // comma or with none.
            Zapisz(Path.Combine(dane, "przelewy.dat"), "15-03-2019;ZUS składki społeczne;1234,56", "20.03.2019;Urząd Skarbowy PIT-5;310", "");
            Zapisz(Path.Combine(dane, "Numeracja.dat"), "15", "0", "7");
            Zapisz(Path.Combine(dane, "NumeracjaFormat.dat"), "3;FV/NR/MIES/ROK;1;2", "1", "0");
            // With the next three files this makes six dictionary entries: 2 remarks, 1 extra
            // text, 1 issuer and 2 recipients.
            Zapisz(Path.Combine(dane, "uwagi.dat"), "Dziękujemy za zakupy", "Towar odebrano");
            Zapisz(Path.Combine(dane, "dodatkowe_teksty.dat"), "Zwolnienie z VAT art. 113");
            Zapisz(Path.Combine(dane, "wystawcy.dat"), "Jan;Kowalski;;jan@firma.pl");
            Zapisz(Path.Combine(dane, "odbiorcy.dat"), "Anna;Nowak", "Jan;Kowalski");
            // VAT invoice: 100 net at 23% gives 123, and 2 × 25 net at 5% gives 52.50, for a total
            // of 175.50 with 50 paid. The first position name carries a GTU 12 marker.
            Zapisz(Path.Combine(katalog, "Faktury", "FV_15_2019.fkt"), Fkt(
                rodzaj: "Faktura VAT", nr: "15", rok: "2019", numer: "FV 15/2019", data: "05-03-2019", zaplacono: "50,00",
                pozycje: new[]
                {
                    new[] { "1", "Usługa serwisowa (GTU 12)", "", "usł.", "1", "0", "100,00 PLN", "100,00 PLN", "23%", "23,00 PLN", "123,00 PLN" },
                    new[] { "2", "Książka", "", "szt.", "2", "0", "25,00 PLN", "50,00 PLN", "5%", "2,50 PLN", "52,50 PLN" },
                }));
            // Correction: the number field holds its own number and the corrected invoice's
            // number, separated by a semicolon; its amounts have no currency suffix.
            Zapisz(Path.Combine(katalog, "Faktury", "FK_1_2019.fkt"), Fkt(
                rodzaj: "Korekta faktury VAT", nr: "1", rok: "2019", numer: "FK 1/2019;FV 15/2019", data: "12-03-2019", zaplacono: "0,00",
                pozycje: new[] { new[] { "1", "Książka", "", "szt.", "-1", "0", "25,00", "-25,00", "5%", "-1,25", "-26,25" } }));
        }

        public void Dispose()
        {
            baza.Dispose();
            Directory.Delete(Path.GetDirectoryName(katalog), true);
        }

        /// <summary>
        /// Joins the lines with CRLF and writes them in code page 1250; no line break follows the
        /// last element.
        /// </summary>
        private void Zapisz(string sciezka, params string[] linie) => File.WriteAllText(sciezka, string.Join("\r\n", linie), cp1250);

        /// <summary>Plik .fkt starego programu: pola nagłówka w kolejnych liniach, bloki pozycji po 11 linii, stopka.</summary>
        private static string[] Fkt(string rodzaj, string nr, string rok, string numer, string data, string zaplacono, string[][] pozycje)
        {
            // Header block of 23 lines: kind, ordinal, year and full number, the date twice,
            // payment method and term, the bank account line and, at index 21, the amount paid.
            var l = new List<string>
            {
                "FVAT-NET", "plik", rodzaj, nr, rok, numer, data, data, "", "Kraków", "", "przelew", "14 dni", "",
                "PKO BP; 12 1020 1234 0000 1234 5678 9012; PLN", "", "", "netto", "", "", "", zaplacono, ""
            };
            // Seller block of ten lines; the buyer block below has nine, with the NIP in dashed
            // form on its seventh line.
            l.AddRange(new[] { "Firma Testowa Sp. z o.o.", "ul. Prosta 1", "00-001", "Warszawa", "", "", "", "", "5260250274", "" });
            l.AddRange(new[] { "Odbiorca Sp. z o.o.", "ul. Długa 5", "30-001", "Kraków", "123456789", "", "525-000-00-00", "", "" });
            l.AddRange(new[] { "", "", "", "", "", "", "", "", "" });
            // Block size 11, then the position count written twice.
            l.AddRange(new[] { "11", pozycje.Length.ToString(), pozycje.Length.ToString() });
            // Each position must have exactly 11 fields to stay aligned with the declared block
            // size.
            foreach (var p in pozycje) l.AddRange(p);
            // End marker after the last position block, followed by the footer lines.
            l.Add("#KONIEC_POZYCJI#");
            l.AddRange(new[] { "", "", "1", "PLN", "0", "", "", "", "", "", "", "", "", "0", "0", "Polski", "0", "", "", "0", "", "0", "", "", "", "1", "", "", "" });
            return l.ToArray();
        }

        [Fact]
        public void Import_z_folderu_starego_programu_przenosi_faktury_przelewy_konta_numeracje_i_slowniki()
        {
            // Kreator: folder danych z plikami .fkt zostaje wykryty.
            Assert.True(Vb6FlatFileImporter.WykryjSkladowanieFkt(katalog, out string folderFkt));
            Assert.Equal(Path.Combine(katalog, "Faktury"), folderFkt);

            // Each step gets its own unit of work. The counts are what each step returns: 2
            // invoices, 2 transfers, 2 accounts, 3 numbering series and 6 dictionary entries.
            Assert.Equal(2, Vb6FlatFileImporter.ImportFakturyFromLegacyConfig(dane, baza.JednostkaPracy()));
            Assert.Equal(2, Vb6FlatFileImporter.ImportPrzelewyDat(Path.Combine(dane, "przelewy.dat"), baza.JednostkaPracy()));
            Assert.Equal(2, Vb6FlatFileImporter.ImportKontaLst(Path.Combine(dane, "konta.lst"), baza.JednostkaPracy()));
            Assert.Equal(3, Vb6FlatFileImporter.ImportNumeracja(dane, baza.JednostkaPracy()));
            Assert.Equal(6, Vb6FlatFileImporter.ImportSlownikiDat(dane, baza.JednostkaPracy()));

            using var ctx = new FakturaDBContext();
            var fv = ctx.Dokumenty.Include(d => d.PozycjeDokumentu).ThenInclude(p => p.Towar).Include(d => d.PozycjeDokumentu).ThenInclude(p => p.StawkaVAT)
                .Include(d => d.Kotrahent).Include(d => d.TypDokumentu).Include(d => d.FormaPlatnosci)
                .Single(d => d.NumerDokumentu == "FV 15/2019");
            Assert.Equal(TypyDokumentowEnum.FVSprzedaz, fv.TypDokumentu.TypyDokumentowEnum);
            Assert.Equal(new DateTime(2019, 3, 5), fv.DataWystawienia);
            // Year and month come from the issue date, which the file writes day first.
            Assert.Equal(2019, fv.NumerRoku);
            Assert.Equal(3, fv.NumerMiesiaca);
            Assert.Equal(175.50m, fv.WartoscBrutto);
            Assert.Equal(50m, fv.Zaplacono);
            // 175.50 − 50.00 paid = 125.50.
            Assert.Equal(125.50m, fv.Pozostalo);
            Assert.Equal("Odbiorca Sp. z o.o.", fv.Kotrahent.Name);
            // The NIP is stored without the dashes used in the file.
            Assert.Equal("5250000000", fv.Kotrahent.NIP);
            Assert.Equal("Przelew", fv.FormaPlatnosci.Name);
            // Only the number part of the header's bank account line is kept.
            Assert.Equal("12 1020 1234 0000 1234 5678 9012", fv.KontoNumer);
            // Znacznik (GTU 12) w nazwie trafia na dokument i znika z nazwy towaru.
            Assert.True(fv.GTU_12);
            // Sorted by gross, highest first: 123.00 before 52.50.
            Assert.Equal(new[] { "Usługa serwisowa", "Książka" }, fv.PozycjeDokumentu.OrderBy(p => p.WartoscBrutto).Reverse().Select(p => p.NazwaPozycji));
            Assert.Contains(fv.PozycjeDokumentu, p => p.StawkaVAT.Name == "5%" && p.Ilosc == 2 && p.KwotaVAT == 2.50m);
            // Towar utworzony raz i użyty także przez korektę.
            Assert.Equal(1, ctx.Towary.Count(t => t.Name == "Książka"));

            var fk = ctx.Dokumenty.Include(d => d.TypDokumentu).Single(d => d.NumerDokumentu == "FK 1/2019");
            Assert.Equal(TypyDokumentowEnum.FKorekta, fk.TypDokumentu.TypyDokumentowEnum);
            // Linked through the second number in the correction's number field.
            Assert.Equal(fv.DokumentID, fk.OryginalnyDokumentID);

            var zus = ctx.PrzelewyUS.Single(p => p.Kwota == 1234.56m);
            Assert.Equal(new DateTime(2019, 3, 15), zus.DataPrzelewu);
            Assert.Equal("ZUS składki społeczne", zus.NazwaOdbiorcy);
            // Imported transfers are marked as paid.
            Assert.True(zus.Zaplacono);
            Assert.Equal(new DateTime(2019, 3, 20), ctx.PrzelewyUS.Single(p => p.Kwota == 310m).DataPrzelewu);

            var mbank = ctx.KontaBankowe.Single(k => k.NazwaBanku == "mBank");
            Assert.Equal("EUR", mbank.Waluta);
            Assert.Equal("BREXPLPW", mbank.Swift);
            // The trailing VAT field sets KontoVAT; the currency field comes before the SWIFT
            // code.
            Assert.True(mbank.KontoVAT);
            Assert.Equal("PLN", ctx.KontaBankowe.Single(k => k.NazwaBanku == "PKO BP").Waluta);

            var numeracjaFv = ctx.Numeracje.Include(n => n.TypNumeracji).Include(n => n.TypDokumentu)
                .Single(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
            Assert.Equal(15, numeracjaFv.NumeracjaOD);
            Assert.Equal("FV/NR/MIES/ROK", numeracjaFv.TypNumeracji.Format);
            Assert.True(numeracjaFv.ResetujMiesiecznie);
            var numeracjaPf = ctx.Numeracje.Include(n => n.TypNumeracji).Include(n => n.TypDokumentu)
                .Single(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVProforma);
            Assert.Equal(7, numeracjaPf.NumeracjaOD);
            Assert.Equal("NR/ROK", numeracjaPf.TypNumeracji.Format);
            Assert.False(numeracjaPf.TypNumeracji.isShortYear);
            // Linia 2 (faktura metodą kasową): start 0 -> 1, format "1" = rok skrócony.
            var numeracjaMp = ctx.Numeracje.Include(n => n.TypNumeracji).Include(n => n.TypDokumentu)
                .Single(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVMP);
            Assert.Equal(1, numeracjaMp.NumeracjaOD);
            Assert.True(numeracjaMp.TypNumeracji.isShortYear);

            Assert.Equal(new[] { "Dziękujemy za zakupy", "Towar odebrano" }, ctx.UwagiDokumentow.Select(u => u.UwagiText).OrderBy(x => x).ToArray());
            Assert.Equal(1, ctx.DodatkoweTeksty.Count(t => t.Text == "Zwolnienie z VAT art. 113"));
            // One issuer plus two recipients; the issuer is the only entry with isOdbiorca false.
            Assert.Equal(3, ctx.OdbiorcyDokumentu.Count());
            Assert.Equal("jan@firma.pl", ctx.OdbiorcyDokumentu.Single(o => !o.isOdbiorca).Email);
        }

        [Fact]
        public void Ponowny_import_tego_samego_folderu_nie_dubluje_danych()
        {
            // The first pass fills the database; each step then runs again on the same files.
            Vb6FlatFileImporter.ImportFakturyFromLegacyConfig(dane, baza.JednostkaPracy());
            Vb6FlatFileImporter.ImportPrzelewyDat(Path.Combine(dane, "przelewy.dat"), baza.JednostkaPracy());
            Vb6FlatFileImporter.ImportKontaLst(Path.Combine(dane, "konta.lst"), baza.JednostkaPracy());
            Vb6FlatFileImporter.ImportSlownikiDat(dane, baza.JednostkaPracy());

            // Each step returns zero on the second pass, and the document count stays at the two
            // from the first pass.
            Assert.Equal(0, Vb6FlatFileImporter.ImportFakturyFromLegacyConfig(dane, baza.JednostkaPracy()));
            Assert.Equal(0, Vb6FlatFileImporter.ImportPrzelewyDat(Path.Combine(dane, "przelewy.dat"), baza.JednostkaPracy()));
            Assert.Equal(0, Vb6FlatFileImporter.ImportKontaLst(Path.Combine(dane, "konta.lst"), baza.JednostkaPracy()));
            Assert.Equal(0, Vb6FlatFileImporter.ImportSlownikiDat(dane, baza.JednostkaPracy()));
            using var ctx = new FakturaDBContext();
            Assert.Equal(2, ctx.Dokumenty.Count());
        }

        [Fact]
        public void Dalszy_ciag_nazwy_pozycji_nie_zmienia_nazwy_towaru_z_cennika()
        {
            // Towar "Książka" jest już w cenniku po pierwszym imporcie.
            Vb6FlatFileImporter.ImportFakturyFromLegacyConfig(dane, baza.JednostkaPracy());
            // Blok z pustym pierwszym polem: dalszy ciąg nazwy pozycji.
            Zapisz(Path.Combine(katalog, "Faktury", "FV_16_2019.fkt"), Fkt(
                rodzaj: "Faktura VAT", nr: "16", rok: "2019", numer: "FV 16/2019", data: "06-03-2019", zaplacono: "0,00",
                pozycje: new[]
                {
                    new[] { "1", "Książka", "", "szt.", "1", "0", "25,00", "25,00", "5%", "1,25", "26,25" },
                    new[] { "", "tom 2", "", "", "", "", "", "", "", "", "" },
                }));

            // Only the new FV 16 is imported; FV 15 and FK 1 are already there.
            Assert.Equal(1, Vb6FlatFileImporter.ImportFakturyFromLegacyConfig(dane, baza.JednostkaPracy()));

            using var ctx = new FakturaDBContext();
            var fv = ctx.Dokumenty.Include(d => d.PozycjeDokumentu).ThenInclude(p => p.Towar).Single(d => d.NumerDokumentu == "FV 16/2019");
            var pozycja = Assert.Single(fv.PozycjeDokumentu);
            // The continuation text is appended to the position name after a space, while the
            // position still points at the existing goods item.
            Assert.Equal("Książka tom 2", pozycja.NazwaPozycji);
            Assert.Equal("Książka", pozycja.Towar.Name);
            // No goods named with the continuation appear; the list holds only the original name.
            Assert.Equal(new[] { "Książka" }, ctx.Towary.Where(t => t.Name.StartsWith("Książka")).Select(t => t.Name).ToArray());
        }

        [Fact]
        public void Wykrywacz_starej_instalacji_bez_rejestru_Windows_nie_zglasza_instalacji()
        {
            // Poza Windows rejestr jest niedostępny: wykrywacz zwraca "brak", tak jak przy błędzie odczytu.
            if (OperatingSystem.IsWindows()) return;
            Assert.False(Vb6LegacyDetector.IsLegacyFvatInstalled());
            Assert.False(Vb6LegacyDetector.IsImportCompleted());
        }

        /// <summary>Okno kreatora importu bez okna: operator wybiera moduły i naciska Importuj.</summary>
        private sealed class OknoKreatoraImportu : DevExpress.Mvvm.IDialogService
        {
            private readonly Action<Desktop2.ViewModels.ImportWizardViewModel> importuj;
            public OknoKreatoraImportu(Action<Desktop2.ViewModels.ImportWizardViewModel> importuj) { this.importuj = importuj; }

            public DevExpress.Mvvm.UICommand ShowDialog(IEnumerable<DevExpress.Mvvm.UICommand> dialogCommands, string title, object viewModel)
            {
                // Runs the wizard in place of the dialog with the view model cast to the wizard
                // type; null is returned as the chosen command.
                importuj((Desktop2.ViewModels.ImportWizardViewModel)viewModel);
                return null;
            }
        }

        /// <summary>
        /// Copies files and subfolders recursively; File.Copy without overwrite throws if a target
        /// file already exists.
        /// </summary>
        private static void Kopiuj(string z, string doKatalogu)
        {
            Directory.CreateDirectory(doKatalogu);
            foreach (var plik in Directory.GetFiles(z)) File.Copy(plik, Path.Combine(doKatalogu, Path.GetFileName(plik)));
            foreach (var kat in Directory.GetDirectories(z)) Kopiuj(kat, Path.Combine(doKatalogu, Path.GetFileName(kat)));
        }

        [Fact]
        public void Kreator_importu_wykrywa_instalacje_w_folderze_programu_i_importuje_jej_dane()
        {
            // Instalacja starego programu tam, gdzie kreator jej szuka (Program Files\DALNEMEX), z bazami
            // Access w folderze danych.
            string dalnemex = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "DALNEMEX");
            string instalacja = Path.Combine(dalnemex, "Faktura VAT 2019 PRO");
            try
            {
                // Copies the fake installation, then adds an empty executable and empty .mdb files
                // in Dane.
                Kopiuj(katalog, instalacja);
                File.WriteAllText(Path.Combine(instalacja, "FVAT2019PRO.exe"), "");
                foreach (var mdb in new[] { "Firmy.mdb", "Cennik.mdb", "Faktury.mdb" })
                    File.WriteAllText(Path.Combine(instalacja, "Dane", mdb), "");

                var glowny = Desktop2.ViewModels.FakturaDBContextViewModel.Create();
                Desktop2.ViewModels.ImportRunResult wynik = null;
                string wykryta = null;
                ((DevExpress.Mvvm.ISupportServices)glowny).ServiceContainer.RegisterService("ImportWizardDialogService", new OknoKreatoraImportu(m =>
                {
                    // Records the version the wizard selected, so it can be checked after the
                    // call.
                    wykryta = m.SelectedVersion.DisplayName;
                    // Bez sterownika Access (poza Windows): moduły czytane tylko z baz .mdb wyłączone.
                    m.Kontrahenci = m.Cennik = m.DanePodatnika = m.Pozostale = m.UstawieniaKSeF = false;
                    // Runs the executor synchronously, with no cancellation and null as the last
                    // argument.
                    wynik = m.ImportExecutor(m, System.Threading.CancellationToken.None, null).GetAwaiter().GetResult();
                }));

                // Opens the wizard through the registered ImportWizardDialogService, which runs
                // the callback above during this call.
                glowny.ImportLegacyWizard();

                Assert.Equal("Faktura VAT 2019 PRO", wykryta);
                Assert.Empty(wynik.Errors);
                // Faktury z plików .fkt, przelewy (KP/KW) i numeracja z kontami.
                Assert.Equal(3, wynik.ImportedModules);
                using var ctx = new FakturaDBContext();
                // Two documents and two transfers, the same as in the step-by-step test.
                Assert.Equal(2, ctx.Dokumenty.Count());
                Assert.Equal(2, ctx.PrzelewyUS.Count());
                Assert.Contains(ctx.KontaBankowe, k => k.NazwaBanku == "mBank");
            }
            finally
            {
                // Runs even when an assertion fails and removes the whole folder created under
                // Program Files.
                if (Directory.Exists(dalnemex)) Directory.Delete(dalnemex, true);
            }
        }
    }
}
