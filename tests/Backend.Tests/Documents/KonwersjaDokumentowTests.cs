/*
 * Runs document-to-document conversions through the document list view model the way the program
 * does, using the DaneDokumentow helper. Dodaj seeds a document whose items are given as (net
 * price, VAT rate, quantity) tuples and returns its id. Lista opens the list for a category with
 * the named document selected, and each list command then creates the new document. Results are
 * read back from a fresh context, and messages shown to the user are collected in
 * Komunikaty.Pokazane. Editors opened by a command are recorded in Edytory, and the last one's
 * Parameter gives the new document's id.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Dokument z dokumentu, z listy dokumentów jak w programie: faktura z proformy, oferty,
    /// zamówienia i paragonu, korekta, korekta zerująca i klon.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KonwersjaDokumentowTests : IDisposable
    {
        /// <summary>
        /// A fresh set of test data for each test instance.
        /// </summary>
        private readonly DaneDokumentow dane = new DaneDokumentow();

        public void Dispose()
        {
            // One test logs a user in, so the session is returned to no-login mode before the data
            // is released, keeping later tests unaffected.
            Desktop2.Helpers.SesjaUzytkownika.TrybBezLogowania();
            dane.Dispose();
        }

        /// <summary>
        /// The expected number for documents numbered in the current year: the symbol, a space, the
        /// number, a slash, then the current year.
        /// </summary>
        private static string Numer(string symbol, int nr) => $"{symbol} {nr}/{DateTime.Now.Year}";

        [Fact]
        public void Proforma_oferta_zamowienie_i_paragon_staja_sie_fakturami_z_kolejnymi_numerami()
        {
            // (100, 23, 2) means 2 × 100 net plus 23% VAT = 246 gross; the item comes out named
            // Towar 100.
            dane.Dodaj(TypyDokumentowEnum.FVProforma, "PRO 1", "Alfa", (100m, 23, 2m));
            dane.Dodaj(TypyDokumentowEnum.Oferta, "OF 1", "Beta", (50m, 8, 1m));
            dane.Dodaj(TypyDokumentowEnum.ZamowienieOdKlienta, "ZO 1", "Gamma", (10m, 5, 3m));
            dane.Dodaj(TypyDokumentowEnum.Paragon, "PAR 1", "Delta", (20m, 23, 1m));

            // Each source type has its own command: proforma and receipt are on the sales list,
            // while the offer and the order are on the orders list.
            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "PRO 1").ProformaFakturaVAT();
            dane.Lista(KategorieDokumentowEnum.DokumentyZamowienia, "OF 1").OfertaFakturaVAT();
            dane.Lista(KategorieDokumentowEnum.DokumentyZamowienia, "ZO 1").ZamowienieFakturaVAT();
            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "PAR 1").ParagonFakturaVAT();

            // Nowa faktura jest na liście dokumentów sprzedaży (zarejestrowana dziś).
            Assert.NotNull(dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, Numer("FV", 1)).SelectedEntity);
            using var ctx = dane.Baza.Kontekst();
            var faktury = ctx.Dokumenty.Where(d => d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).OrderBy(d => d.NumerAsInt).ToList();
            // Conversions run in call order, so invoice numbers 1 to 4 follow PRO, OF, ZO, PAR.
            Assert.Equal(new[] { Numer("FV", 1), Numer("FV", 2), Numer("FV", 3), Numer("FV", 4) }, faktury.Select(f => f.NumerDokumentu));
            // The source document's number is carried into NrZamowienia.
            Assert.Equal(new[] { "PRO 1", "OF 1", "ZO 1", "PAR 1" }, faktury.Select(f => f.NrZamowienia));
            Assert.Equal(new[] { "Alfa", "Beta", "Gamma", "Delta" }, faktury.Select(f => f.Kotrahent.Name));
            // Gross values: 246; 50 × 1.08 = 54; 3 × 10 × 1.05 = 31.5; 20 × 1.23 = 24.6.
            Assert.Equal(new[] { 246m, 54m, 31.5m, 24.6m }, faktury.Select(f => f.WartoscBrutto));
            // New invoices start unpaid.
            Assert.All(faktury, f => Assert.Equal(f.WartoscBrutto, f.Pozostalo));
            Assert.Equal((2m, "Towar 100"), (faktury[0].PozycjeDokumentu.Single().Ilosc, faktury[0].PozycjeDokumentu.Single().NazwaPozycji));
            // For the receipt, its number also ends the invoice's Uwagi.
            Assert.EndsWith("PAR 1", faktury[3].Uwagi);
            // Four numbers have been used, so the FV counter stands at 5.
            Assert.Equal(5, ctx.Numeracje.Single(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).NumeracjaOD);
            // The confirmation is the resource format filled with the type name and the new
            // number.
            Assert.Contains(string.Format(Desktop2.Properties.Resources.DokumentCollection_UtworzonoNowyDokument, faktury[0].TypDokumentu.Name, Numer("FV", 1)), dane.Komunikaty.Pokazane);
        }

        [Fact]
        public void Faktura_z_proformy_w_eksporcie_KIR_ma_netto_i_VAT_rowne_sumom_pozycji()
        {
            // Two items: 200 net + 46 VAT, and 150 net + 12 VAT.
            dane.Dodaj(TypyDokumentowEnum.FVProforma, "PRO 1", "Alfa", (100m, 23, 2m), (50m, 8, 3m));
            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "PRO 1").ProformaFakturaVAT();

            // Eksport KIR z listy dokumentów (bez okna zapisu) zaznaczonej faktury.
            string plik = System.IO.Path.GetTempFileName();
            var faktura = dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, Numer("FV", 1)).SelectedEntity;
            // The export is called directly with a file path, so no save dialog is involved.
            Desktop2.Exporting.StructuredXmlExportService.ExportDokumentyKIR(new System.Collections.Generic.List<Dokument> { faktura }, plik);
            var dok = System.Xml.Linq.XDocument.Load(plik).Root.Element("Dokument");
            // Deleted once the XML has been loaded into memory.
            System.IO.File.Delete(plik);
            // Parsed with the invariant culture to match the dot-separated decimals in the file.
            decimal Suma(string pole) => dok.Descendants("Pozycja").Sum(p => decimal.Parse(p.Element(pole).Value, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal((350m, 58m), (Suma("Netto"), Suma("VAT")));
            // The header totals must equal the item sums, written with two decimals and a dot:
            // 350.00 + 58.00 = 408.00.
            Assert.Equal(("350.00", "58.00", "408.00"), (dok.Element("Netto").Value, dok.Element("VAT").Value, dok.Element("Brutto").Value));
        }

        [Fact]
        public void Korekta_korekta_zerujaca_i_klon_faktury()
        {
            // The seeded invoice has a number given by hand and does not use the FV counter. Its
            // gross is 2 × 100 × 1.23 + 10 × 1.08 = 256.8.
            int fv = dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 9/2026", "Alfa", (100m, 23, 2m), (10m, 8, 1m));

            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "FV 9/2026").ZrobKorekte();
            // The command opens an editor for the new correction; that editor's Parameter is the
            // correction's id.
            int korektaId = (int)dane.Edytory.Ostatni<DaneDokumentow.Edytor>().Parameter;
            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "FV 9/2026").ZrobKorekteZerujaca();
            // The clone is started from the list through KlonujCommand.
            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "FV 9/2026").KlonujCommand.Execute(null);
            int klonId = (int)dane.Edytory.Ostatni<DaneDokumentow.Edytor>().Parameter;

            using var ctx = dane.Baza.Kontekst();
            var oryginal = ctx.Dokumenty.Find(fv);
            // Both corrections point at the original through OryginalnyDokumentID, and NumerAsInt
            // orders them as they were created.
            var korekty = ctx.Dokumenty.Where(d => d.OryginalnyDokumentID == fv).OrderBy(d => d.NumerAsInt).ToList();
            Assert.Equal(korektaId, korekty[0].DokumentID);
            // Corrections use their own FK numbering, starting at 1.
            Assert.Equal(new[] { Numer("FK", 1), Numer("FK", 2) }, korekty.Select(k => k.NumerDokumentu));
            Assert.All(korekty, k => Assert.Equal(TypyDokumentowEnum.FKorekta, k.TypDokumentu.TypyDokumentowEnum));
            // The ordinary correction starts from the original's value, 256.8.
            Assert.Equal(256.8m, korekty[0].WartoscBrutto);
            // The set of OryginalnaPozycjaID links must equal the set of original item ids.
            Assert.Equal(oryginal.PozycjeDokumentu.Select(p => p.PozycjaDokumentuID).OrderBy(x => x),
                korekty[0].PozycjeDokumentu.Select(p => p.OryginalnaPozycjaID.Value).OrderBy(x => x));
            // The zeroing correction sets every item to quantity 0 and gross 0.
            Assert.Equal(0m, korekty[1].WartoscBrutto);
            Assert.All(korekty[1].PozycjeDokumentu, p => Assert.Equal((0m, 0m), (p.Ilosc, p.WartoscBrutto)));
            Assert.Contains(Desktop2.Properties.Resources.DokumentCollection_KorektaZerujacaUtworzona, dane.Komunikaty.Pokazane);

            var klon = ctx.Dokumenty.Find(klonId);
            // The clone is a new invoice: it takes the first FV number from the counter, keeps the
            // same contractor and owes the full amount.
            Assert.Equal(Numer("FV", 1), klon.NumerDokumentu);
            Assert.Equal(oryginal.KotrahentID, klon.KotrahentID);
            Assert.Equal((256.8m, 256.8m), (klon.WartoscBrutto, klon.Pozostalo));
            Assert.Equal(2, klon.PozycjeDokumentu.Count);
            // Pozycje korekt i klonu mają nazwy pozycji oryginału (te drukuje faktura).
            Assert.All(korekty.Append(klon), d => Assert.Equal(new[] { "Towar 10", "Towar 100" }, d.PozycjeDokumentu.Select(p => p.NazwaPozycji).OrderBy(n => n)));
            // Only the clone took an FV number, leaving the counter at 2.
            Assert.Equal(2, ctx.Numeracje.Single(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).NumeracjaOD);
        }

        [Fact]
        public void Faktura_zaliczkowa_z_zamowienia_ma_zaplacono_zaliczke_a_pozostalo_reszte()
        {
            // 4 × 100 × 1.23 = 492 gross.
            dane.Dodaj(TypyDokumentowEnum.ZamowienieOdKlienta, "ZO 1", "Gamma", (100m, 23, 4m));
            // The stub dialog is registered as KwotaZaliczkiDialogService. Its callback sets the
            // dialog's Kwota to 200, as if the user had entered it.
            var lista = dane.Lista(KategorieDokumentowEnum.DokumentyZamowienia, "ZO 1");
            ((DevExpress.Mvvm.ISupportServices)lista).ServiceContainer.RegisterService("KwotaZaliczkiDialogService",
                new Backend.Tests.Vat.DialogVat(vm => ((KwotaZaliczkiDialogViewModel)vm).Kwota = 200m));

            lista.ZamowienieFakturaZaliczkowa();

            using var ctx = dane.Baza.Kontekst();
            var zaliczkowa = ctx.Dokumenty.Single(d => d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa);
            // Advance invoice: gross 492, Zaplacono 200, Pozostalo 492 − 200 = 292.
            Assert.Equal((492m, 200m, 292m), (zaliczkowa.WartoscBrutto, zaliczkowa.Zaplacono, zaliczkowa.Pozostalo));
        }

        [Fact]
        public void Bez_prawa_wystawiania_faktur_nie_powstaje_ani_faktura_ani_korekta()
        {
            dane.Dodaj(TypyDokumentowEnum.ZamowienieOdKlienta, "ZO 1", "Gamma", (10m, 5, 3m));
            dane.Dodaj(TypyDokumentowEnum.FVSprzedaz, "FV 9/2026", "Alfa", (100m, 23, 1m));
            using (var ctx = dane.Baza.Kontekst())
            {
                var profil = new FakturaData.Profil { Name = "Magazynier" };
                ctx.Profile.Add(profil);
                // Documents in the Faktury group may be edited by this profile but not issued.
                ctx.ProfilGrupyDokumentow.Add(new ProfilGrupaDokumentu { Profil = profil, Grupa = GrupaDokumentow.Faktury, Wystawianie = false, Edycja = true });
                ctx.Uzytkownicy.Add(new Uzytkownik { Name = "jan", Profil = profil });
                ctx.SaveChanges();
                // Logs in with that profile; Dispose switches back to no-login mode.
                Desktop2.Helpers.SesjaUzytkownika.Zaloguj(ctx.Uzytkownicy.Single(u => u.Name == "jan"));
            }

            dane.Lista(KategorieDokumentowEnum.DokumentyZamowienia, "ZO 1").ZamowienieFakturaVAT();
            dane.Lista(KategorieDokumentowEnum.DokumentySprzedazowe, "FV 9/2026").ZrobKorekte();

            // Both commands are refused with the same missing-rights message.
            Assert.Equal(2, dane.Komunikaty.Pokazane.Count(k => k == Desktop2.Properties.Resources.Msg_BrakUprawnienDokumentyGrupy));
            using var ctx2 = dane.Baza.Kontekst();
            // Only the two seeded documents exist.
            Assert.Equal(2, ctx2.Dokumenty.Count());
            // Neither the FV nor the FK counter has moved from 1.
            Assert.Equal(new[] { 1, 1 }, ctx2.Numeracje.Where(n => n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz || n.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta).Select(n => n.NumeracjaOD));
        }
    }
}
