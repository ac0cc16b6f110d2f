using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FakturaData
{
    /// <summary>
    /// Obsługa płatności: tworzenie/usuwanie kroków historii wpłat oraz utrzymanie
    /// pochodnych pól rozrachunkowych w Dokument (Zaplacono / Pozostalo / DataZaplaty).
    ///
    /// Pola Zaplacono/Pozostalo/DataZaplaty w Dokument są POCHODNYMI
    /// (utrzymywane przez PrzeliczDokument, zawsze od nowa z Płatności).
    ///
    /// Metody przyjmują kontekst z zewnątrz — SaveChanges należy do wywołującego.
    /// PrzeliczDokument NIE wykonuje SaveChanges.
    /// </summary>
    public static class RozrachunkiService
    {
        /// <summary>
        /// Dodaje krok historii wpłat i natychmiast przelicza Dokument
        /// (SaveChanges należy do wywołującego). Zwraca utworzony krok.
        /// </summary>
        public static Platnosc DodajPlatnosc(
            FakturaDBContext ctx,
            int dokumentID,
            decimal kwota,
            DateTime dataPlatnosci,
            ZrodloPlatnosci zrodlo,
            int? operacjaBankowaId = null,
            bool automatyczna = false,
            int? pewnosc = null,
            string regula = null,
            int? dokumentKasowyID = null,
            string uwagi = null)
        {
            // Every public entry point rejects a null context up front; the caller owns the
            // context and its SaveChanges.
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));

            var plat = new Platnosc
            {
                DokumentID = dokumentID,
                // Kwota zachowana dosłownie, razem ze znakiem.
                Kwota = kwota,
                DataPlatnosci = dataPlatnosci,
                Zrodlo = zrodlo,
                OperacjaBankowaId = operacjaBankowaId,
                Automatyczna = automatyczna,
                PewnoscDopasowania = pewnosc,
                RegulaDopasowania = regula,
                DokumentKasowyID = dokumentKasowyID,
                Uwagi = uwagi,
                DataUtworzenia = DateTime.Now
            };
            // The new step is only Added in the change tracker; ZbierzWplaty picks it up from
            // there, so the totals already include it before any save.
            ctx.Platnosci.Add(plat);

            // Recalculation runs after Add so the returned step is counted; a negative kwota
            // lowers Zaplacono and raises Pozostalo.
            PrzeliczDokument(ctx, dokumentID);
            return plat;
        }

        /// <summary>
        /// Usuwa krok historii wpłat i natychmiast przelicza Dokument
        /// (SaveChanges należy do wywołującego).
        /// </summary>
        public static void UsunPlatnosc(FakturaDBContext ctx, int platnoscId)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));

            // Śledzona encja (np. świeżo dodana) ma pierwszeństwo nad odczytem z bazy.
            var plat = ctx.ChangeTracker.Entries<Platnosc>()
                     .Select(e => e.Entity)
                     .FirstOrDefault(p => p.PlatnoscId == platnoscId)
                       ?? ctx.Platnosci.FirstOrDefault(p => p.PlatnoscId == platnoscId);

            // An unknown id is a silent no-op, and then no document is recalculated.
            if (plat == null) return;

            // The document id is read before Remove, because only this id tells which document to
            // recalculate.
            int dokumentID = plat.DokumentID;
            ctx.Platnosci.Remove(plat);

            // The removed entity is in the Deleted state until SaveChanges, and ZbierzWplaty drops
            // it from the database list by PlatnoscId.
            PrzeliczDokument(ctx, dokumentID);
        }

        /// <summary>
        /// Tolerancja porównania kwot przy wykrywaniu zmian.
        /// </summary>
        private const decimal TolerancjaGrosza = 0.005m;

        /// <summary>
        /// Przelicza pola pochodne Dokument.Zaplacono / Pozostalo / DataZaplaty
        /// z kroków historii wpłat. SaveChanges należy do wywołującego.
        /// </summary>
        public static void PrzeliczDokument(FakturaDBContext ctx, int dokumentID)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));

            var d = ctx.Dokumenty.FirstOrDefault(x => x.DokumentID == dokumentID);
            // A missing document is ignored, so stale payment rows for it never throw.
            if (d == null) return;

            // Kroki z datą zastępczą zaliczają się do Zaplacono, ale nie do DataZaplaty.
            var wplaty = ZbierzWplaty(ctx, dokumentID);
            var zaplacono = wplaty.Sum(p => p.Kwota);

            d.Zaplacono = zaplacono;
            // Rounded to 2 places; an overpayment gives a negative value, e.g. WartoscBrutto
            // 100.00 with payments 60 and 50 gives Pozostalo -10.00.
            d.Pozostalo = Math.Round(d.WartoscBrutto - zaplacono, 2);

            // DataZaplaty = najpóźniejsza data realnej wpłaty, o ile suma wpłat jest dodatnia.
            var realne = wplaty.Where(p => !p.DataZastepcza).ToList();
            // A zero or negative total clears DataZaplaty even when real payments exist, e.g. +50
            // and -50 on different days give null.
            d.DataZaplaty = realne.Count > 0 && zaplacono > 0
                ? realne.Max(p => p.DataPlatnosci)
                : null;
        }

        /// <summary>Masowe przeliczenie kilku dokumentów (np. import wyciągu).</summary>
        public static void PrzeliczDokumenty(FakturaDBContext ctx, IEnumerable<int> dokumentIDs)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            if (dokumentIDs == null) return;

            // Distinct keeps a document listed twice from being recalculated twice; a null list
            // does nothing.
            foreach (var id in dokumentIDs.Distinct())
                PrzeliczDokument(ctx, id);
        }

        /// <summary>
        /// Przelicza pola pochodne wszystkich dokumentów z co najmniej jednym krokiem
        /// Płatności oraz tych z niezerowym Zaplacono lub ustawioną DataZaplaty.
        /// Zwraca liczbę dokumentów, których pola pochodne się zmieniły.
        /// Gdy <paramref name="zapisz"/> jest true i były zmiany, wykonuje SaveChanges.
        /// </summary>
        public static int PrzeliczWszystko(FakturaDBContext ctx, bool zapisz = true)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));

            // Kandydaci: dokumenty z płatnościami lub ze starym stanem rozliczonym.
            var kandydaci = ctx.Platnosci.Select(p => p.DokumentID).Distinct().ToList();

            // Documents that still show a paid state with no payment rows are included, so their
            // fields get reset to 0 / WartoscBrutto / null.
            var starterzy = ctx.Dokumenty
                .Where(d => d.Zaplacono != 0 || d.DataZaplaty != null)
                .Select(d => d.DokumentID)
                .ToList();

            int zmienione = 0;
            foreach (var id in kandydaci.Concat(starterzy).Distinct())
            {
                // The document is loaded before PrzeliczDokument so its old values can be saved;
                // PrzeliczDokument then finds the same tracked instance and changes it in place.
                var d = ctx.Dokumenty.FirstOrDefault(x => x.DokumentID == id);
                if (d == null) continue;

                decimal staryZaplacono = d.Zaplacono;
                decimal staryPozostalo = d.Pozostalo;
                DateTime? staryDataZaplaty = d.DataZaplaty;

                PrzeliczDokument(ctx, id);

                // Amounts within half a grosz count as unchanged, e.g. 10.004 against 10.000 is
                // not counted, so rounding noise does not raise the count.
                bool sie_zmienil =
                    Math.Abs(d.Zaplacono - staryZaplacono) > TolerancjaGrosza ||
                    Math.Abs(d.Pozostalo - staryPozostalo) > TolerancjaGrosza ||
                    d.DataZaplaty != staryDataZaplaty;

                if (sie_zmienil) zmienione++;
            }

            // SaveChanges runs only when something changed; with zapisz false the changes stay
            // pending in the context.
            if (zapisz && zmienione > 0) ctx.SaveChanges();
            return zmienione;
        }

        /// <summary>
        /// Historia kroków dokumentu posortowana (DataPlatnosci, kolejność dodania)
        /// — do widoku karty dokumentu.
        /// </summary>
        public static List<Platnosc> HistoriaWplat(FakturaDBContext ctx, int dokumentID)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            // PlatnoscId is the tiebreak for the same date; unsaved Added steps may still have a
            // default id and then sort before saved ones.
            return ZbierzWplaty(ctx, dokumentID)
                .OrderBy(p => p.DataPlatnosci)
                .ThenBy(p => p.PlatnoscId)
                .ToList();
        }

        /// <summary>
        /// Wpłaty dokumentu z bazy (AsNoTracking) PLUS niezapisane
        /// zmiany z change trackera: nowe wpisy (Added) i usunięcia (Deleted) —
        /// żeby UsunPlatnosc/DodajPlatnosc natychmiastowo odbijały się na
        /// pochodnych, bez wymuszania SaveChanges.
        /// </summary>
        private static List<Platnosc> ZbierzWplaty(FakturaDBContext ctx, int dokumentID)
        {
            // AsNoTracking keeps this read from attaching copies that would clash with the tracked
            // instances handled below.
            var wbazie = ctx.Platnosci.AsNoTracking()
                .Where(p => p.DokumentID == dokumentID)
                .ToList();

            var doUsuniecia = new HashSet<int>();
            var nowe = new List<Platnosc>();

            // Only pending changes are merged here; Modified tracked steps are still taken from
            // the database copy.
            foreach (var e in ctx.ChangeTracker.Entries<Platnosc>())
            {
                if (e.Entity.DokumentID != dokumentID) continue;
                if (e.State == EntityState.Added)
                    nowe.Add(e.Entity);
                else if (e.State == EntityState.Deleted)
                    doUsuniecia.Add(e.Entity.PlatnoscId);
            }

            var wyniki = wbazie
                .Where(p => !doUsuniecia.Contains(p.PlatnoscId))
                .ToList();
            wyniki.AddRange(nowe);

            return wyniki;
        }
    }
}
