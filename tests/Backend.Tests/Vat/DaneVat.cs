/*
 * Builds a test database seeded with the dictionaries, document types, one tax office and one
 * taxpayer, and helpers that add sales or purchase documents and read them back. Each helper opens
 * and disposes its own context, so anything returned is loaded eagerly with Include and used after
 * that context is gone. Dispose releases the underlying BazaTestowa.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.FakturaDataTests;
using FakturaData;
using Microsoft.EntityFrameworkCore;

namespace Backend.Tests.Vat
{
    /// <summary>
    /// Baza testowa (BazaTestowa) ze słownikami, podatnikiem i dokumentami sprzedaży/zakupu
    /// zakładanymi przez testy ewidencji VAT, JPK i KPiR.
    /// </summary>
    public sealed class DaneVat : IDisposable
    {
        /// <summary>
        /// One database per DaneVat instance, removed in Dispose.
        /// </summary>
        public BazaTestowa Baza { get; } = new BazaTestowa();

        /// <summary>
        /// EnsureDatabase must run before the dictionary seeding, and Dokument later depends on the
        /// seeded "szt." unit, VAT rates, price level and document types.
        /// </summary>
        public DaneVat()
        {
            using var ctx = Baza.Kontekst();
            FakturaDbBootstrap.EnsureDatabase(ctx);
            FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
            FakturaDBContext.EnsureDocumentTypes(ctx);
            var urzad = new UrzadSkarbowy { Name = "Urząd Skarbowy Warszawa-Mokotów", Code = "1471" };
            ctx.UrzedySkarbowe.Add(urzad);
            // Only one taxpayer is added, so Podatnik() returning the first row always finds this
            // one.
            ctx.Podatnicy.Add(new Podatnik { Name = "Firma Testowa Sp. z o.o.", NIP = "525-000-00-00", Adress = "Prosta 1", Code = "00-001", City = "Warszawa", Email = "biuro@firma.test", UrzadSkarbowy = urzad });
            ctx.SaveChanges();
        }

        public FakturaDBContext Kontekst() => Baza.Kontekst();

        /// <summary>Dokument z pozycjami (stawka, netto); VAT liczony ze stawki, brutto = netto + VAT.</summary>
        public int Dokument(TypyDokumentowEnum typ, string numer, DateTime data, string kontrahent, string nip,
            params (string Stawka, decimal Netto)[] pozycje)
            => Dokument(typ, numer, data, kontrahent, nip, null, pozycje);

        /// <summary>
        /// The optional callback runs after the totals are set and before saving, so a test can set
        /// flags or override amounts on the document.
        /// </summary>
        public int Dokument(TypyDokumentowEnum typ, string numer, DateTime data, string kontrahent, string nip,
            Action<Dokument> ustaw, params (string Stawka, decimal Netto)[] pozycje)
        {
            using var ctx = Kontekst();
            // Single throws if the document type is missing or duplicated in the seeded
            // dictionary.
            var typDok = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == typ);
            var szt = ctx.JednostkiMiary.First(j => j.Name == "szt.");
            var dok = new Dokument
            {
                NumerDokumentu = numer,
                DataWystawienia = data,
                DataZakonczenia = data,
                TypDokumentuID = typDok.TypDokumentuID,
                Kotrahent = new Kotrahent { Name = kontrahent, NIP = nip, Adress = "Długa 5", Code = "00-950", City = "Warszawa", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID },
            };
            // Each tuple becomes one item of quantity 1 whose unit price equals its net value.
            foreach (var (stawka, netto) in pozycje)
            {
                // The rate is looked up by its exact dictionary name, such as "23%"; an unknown
                // name throws.
                var s = ctx.StawkiVAT.Single(x => x.Name == stawka);
                // VAT is rounded per item to two decimals, e.g. 200 net at 8 gives 16.00 and 1000
                // at 23 gives 230.00.
                decimal vat = Math.Round(netto * (decimal)s.Wartosc / 100m, 2);
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu
                {
                    NazwaPozycji = "Pozycja " + stawka,
                    Ilosc = 1,
                    CenaNetto = netto,
                    WartoscNetto = netto,
                    KwotaVAT = vat,
                    WartoscBrutto = netto + vat,
                    JednostkaMiaryID = szt.JednostkaMiaryID,
                    StawkaVATID = s.StawkaVATID
                });
            }
            // Document totals are plain sums of the item values; no document-level VAT total is
            // set here.
            dok.SumaNetto = dok.PozycjeDokumentu.Sum(p => p.WartoscNetto);
            dok.WartoscBrutto = dok.PozycjeDokumentu.Sum(p => p.WartoscBrutto);
            ustaw?.Invoke(dok);
            ctx.Dokumenty.Add(dok);
            ctx.SaveChanges();
            // DokumentID is filled in by SaveChanges.
            return dok.DokumentID;
        }

        /// <summary>Wszystkie dokumenty z pozycjami, stawkami, typem i kontrahentem, wg numeru.</summary>
        public List<Dokument> Dokumenty()
        {
            using var ctx = Kontekst();
            // The navigation properties are included because the context is disposed before
            // callers read them; the list is sorted by DokumentID.
            return ctx.Dokumenty
                .Include(d => d.PozycjeDokumentu).ThenInclude(p => p.StawkaVAT)
                .Include(d => d.TypDokumentu).ThenInclude(t => t.KategoriaDokumentow)
                .Include(d => d.Kotrahent)
                .OrderBy(d => d.DokumentID)
                .ToList();
        }

        public Podatnik Podatnik()
        {
            using var ctx = Kontekst();
            return ctx.Podatnicy.Include(p => p.UrzadSkarbowy).First();
        }

        public void Dispose() => Baza.Dispose();
    }
}
