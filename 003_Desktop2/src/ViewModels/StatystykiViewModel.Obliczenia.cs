/*
 * Rebuilds the statistics report data from the view model's current filter selections. Calculate
 * first checks the report type and the selected document types, then resets the missing-rate
 * counter, sets the visibility fields and clamps the date range. When no breakdown is chosen, it
 * hands off to GetDataForAllKlient. Otherwise it builds one Entity Framework query that groups
 * sales by product, client, product group, city, country, region, issuer or user, and passes it to
 * WypelnijRanking. Every breakdown shares the same date, document type, warehouse, currency,
 * client, user and product group filters, and the method ends by raising property change
 * notifications.
 */
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Desktop2.ViewModels {
    public partial class StatystykiViewModel : ViewModelBase {
        /// <summary>
        /// Recomputes Dane from the current selections; the branch is chosen by SelectedPodzial.
        /// </summary>
        private void Calculate() {
            // FirstOrDefault returns null when SelectedRodzajRaportu matches no entry in
            // RodzajeRaportu, and the guard below catches that case.
            var typ = RodzajeRaportu.FirstOrDefault(x => x.RodzajRaportuID == SelectedRodzajRaportu);
            // The selected document type IDs become an IN-style condition inside every query below
            // through typIds.Contains.
            var typIds = GetSelectedTypIds();

            // With no report type or no document types, the method returns before touching
            // anything, so Dane, DokumentowBezKursu and the visibility fields keep their values
            // from the previous run.
            if (typ == null || typIds.Count == 0) {
                return;
            }

            // Licznik dokumentów bez kursu liczony od nowa przy każdym przeliczeniu
            DokumentowBezKursu = 0;

            // Ustawienie widoczności pojedynczego klienta
            isKotrahenciVisible = SelectedTrybKlientow == 2
           ? Visibility.Visible
           : Visibility.Collapsed;
            // These are fields, not properties, so the view only sees the new values after the
            // RaisePropertiesChanged call at the end of either path.
            isGrupyVisible = SelectedTrybKlientow == 3
               ? Visibility.Visible
               : Visibility.Collapsed;
            // Any breakdown other than 0 counts as a ranking view.
            isRankingVisible = SelectedPodzial > 0 ? Visibility.Visible : Visibility.Collapsed;
            // The product kind selector is shown only for breakdowns 1, 2 and 4, which are the
            // three queries over PozycjeDokumentu that apply the filtrujRodzaj condition; the
            // document-level breakdowns ignore it.
            isRodzajTowaruVisible = (SelectedPodzial == 1 || SelectedPodzial == 2
                || SelectedPodzial == 4) ? Visibility.Visible : Visibility.Collapsed;

            // The date pickers are shown only for the report type whose Name is exactly "Wybrany
            // okres".
            isDateRangeVisible = typ.Name == "Wybrany okres" ? Visibility.Visible : Visibility.Collapsed;

            // Zabezpieczenie: koniec nie może być przed początkiem
            if (DataDo < DataOd) {
                // Example: if DataOd is the 10th and DataDo is the 5th, DataDo becomes the 10th,
                // giving a one-day range.
                DataDo = DataOd;
            }

            // Breakdown 0 skips the grouped queries entirely and uses GetDataForAllKlient, with
            // ResolveDateRange never called on this path.
            if (SelectedPodzial == 0) {
                // The client entity is loaded only in client mode 2; in every other mode it stays
                // null.
                Kotrahent? kotrahent = null;
                if (SelectedTrybKlientow == 2) {
                    using (FakturaDBContext db = new FakturaDBContext()) {
                        // A short-lived context of its own loads the client; FirstOrDefault yields
                        // null if SelectedKotrahent matches no row.
                        kotrahent = db.Kotrahenci.FirstOrDefault(x => x.KotrahentID == SelectedKotrahent);
                    }
                }
                // The group ID is passed only in mode 3 with a positive selection, so a group ID
                // of 0 becomes null.
                int? grupaId = SelectedTrybKlientow == 3 && SelectedKotrahentGrupa > 0
                           ? SelectedKotrahentGrupa
                           : null;
                // The returned collection replaces Dane directly, and notifications follow
                // immediately because this path returns early.
                Dane = GetDataForAllKlient(typ, typIds, kotrahent, grupaId);
                RaisePropertiesChanged();
                return;
            }

            // Maps SelectedPodzial 1 to 8 to a label, and any other value, 9 included, falls
            // through to the users breakdown. The if chain below compares these exact strings, so
            // a label changed here must be changed there too.
            string cdzial = SelectedPodzial == 1 ? "Ranking towarów (wartość)" : SelectedPodzial == 2 ? "Ranking towarów (ilość)" : SelectedPodzial == 3 ? "Ranking klientów" : SelectedPodzial == 4 ? "Sprzedaż wg grup towarów" : SelectedPodzial == 5 ? "Sprzedaż wg miast" :
                       SelectedPodzial == 6 ? "Sprzedaż wg państw" : SelectedPodzial == 7 ? "Sprzedaż wg województw" : SelectedPodzial == 8 ? "Sprzedaż wg wystawców" :
                       "Sprzedaż wg użytkowników";

            DateTime startDate, endDate;
            // Fills startDate and endDate from the report type; both bounds are inclusive in the
            // queries below.
            ResolveDateRange(typ, out startDate, out endDate);

            // The queries are deferred IQueryable expressions that run only when enumerated, so
            // WypelnijRanking must consume them before this context is disposed at the end of the
            // block.
            using (var db = new FakturaDBContext()) {

                // Clears the previous results before any branch runs.
                Dane = new ObservableCollection<DataRaport>();

                // Reset on every run so its value never carries over from an earlier calculation
                // unless code called below sets it again.
                PokazKolumneStan = false;

                // Each filter value uses 0 to mean "no filter", and each becomes a (x == 0 ||
                // column == x) condition in the queries.
                var gid = SelectedGrupaTowarowFiltr;
                var mag = SelectedMagazyn;
                var netto = SelectedWartoscRaportu == 2;
                // The client filter applies only in mode 2, and the client group filter only in
                // mode 3.
                var ktrId = SelectedTrybKlientow == 2 ? SelectedKotrahent : 0;
                var ktrGrupaId = SelectedTrybKlientow == 3 ? SelectedKotrahentGrupa : 0;
                var uid = SelectedUzytkownikFiltr;
                var wal = SelectedWalutaFiltr;
                // Currency conversion applies only when no single currency is selected. A filtered
                // report sums values in that currency as stored.
                var przelicz = wal == 0;
                var filtrujRodzaj = SelectedRodzajTowaru > 0;
                // Selections 2 and 3 map to Towar and Usluga. Any other positive selection still
                // turns on filtering, comparing against the enum's default value.
                var rodzaj = SelectedRodzajTowaru == 2 ? TypTowaruEnum.Towar
           : SelectedRodzajTowaru == 3 ? TypTowaruEnum.Usluga
           : default(TypTowaruEnum);

                // Ranks products by sales value from document positions, grouped by product ID and
                // name.
                if (cdzial == "Ranking towarów (wartość)") {
                    // Each position is multiplied by its document's PrzelicznikWaluty only when
                    // conversion is on, the document's CzyPrzeliczycWalute flag is set and the
                    // rate is above zero; otherwise the factor is 1. Example: WartoscNetto 100
                    // with rate 4.5 gives 450, while with rate 0 it stays 100.
                    var query = db.PozycjeDokumentu.Where(t =>
                        t.Dokument.DataWystawienia >= startDate &&
                        t.Dokument.DataWystawienia <= endDate &&
                        typIds.Contains(t.Dokument.TypDokumentuID) &&
                        (mag == 0 || t.Dokument.MagazynID == mag) &&
                        (wal == 0 || t.Dokument.WalutaID == wal) &&
                        (ktrId == 0 || t.Dokument.KotrahentID == ktrId) &&
                        (ktrGrupaId == 0 || t.Dokument.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
                        (uid == 0 || t.Dokument.UzytkownikID == uid) &&
                        (!filtrujRodzaj || t.Towar.TypTowaruEnum == rodzaj) &&
                        (gid == 0 || t.Towar.GrupaTowarowID == gid))
            .GroupBy(t => new { TowarID = t.TowarID, Name = t.Towar.Name })
            .Select(t => new DataRaport {
                TowarID = t.Key.TowarID ?? 0,
                Name = t.Key.Name,
                Wartosc = netto ? t
                     .Sum(a =>
                          a.WartoscNetto *
                          (przelicz && a.Dokument.CzyPrzeliczycWalute
                              && a.Dokument.PrzelicznikWaluty > 0
                                  ? a.Dokument.PrzelicznikWaluty
                                  : 1m)) :
                              t.Sum(a =>
                                   a.WartoscBrutto *
                                       (przelicz && a.Dokument.CzyPrzeliczycWalute
                                           && a.Dokument.PrzelicznikWaluty > 0
                                           ? a.Dokument.PrzelicznikWaluty
                                           : 1m))
            });

                    // Product rankings pass the open context and true; the other breakdowns pass
                    // null and false.
                    WypelnijRanking(query, db, true);
                }
                else if (cdzial == "Ranking klientów") {
                    // Ranks clients by document value, grouped by client name, so two clients with
                    // the same name fall into one row.
                    var query = db.Dokumenty
                        .Where(t =>
            t.DataWystawienia >= startDate &&
            t.DataWystawienia <= endDate &&
            typIds.Contains(t.TypDokumentuID) &&
            (mag == 0 || t.MagazynID == mag) &&
            (wal == 0 || t.WalutaID == wal) &&
            (ktrId == 0 || t.KotrahentID == ktrId) &&
            (ktrGrupaId == 0 || t.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
            (uid == 0 || t.UzytkownikID == uid) &&
            (gid == 0 || t.PozycjeDokumentu.Any(p => p.Towar.GrupaTowarowID == gid)))
        .GroupBy(t => t.Kotrahent.Name)
        .Select(t => new DataRaport {
            Name = t.Key,
            Wartosc = (gid == 0)
                ? (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu)
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0
                                ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.Sum(a => a.WartoscBrutto *
                            (przelicz && a.CzyPrzeliczycWalute && a.PrzelicznikWaluty > 0
                                ? a.PrzelicznikWaluty : 1m)))
                : (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0
                                ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscBrutto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0
                                ? p.Dokument.PrzelicznikWaluty : 1m)))
        });

                    // This query selects no TowarID, so every row keeps the default value of that
                    // property.
                    WypelnijRanking(query, null, false);
                }
                else if (cdzial == "Ranking towarów (ilość)") {
                    // Ranks products by summed Ilosc. The net/gross choice and currency conversion
                    // play no part here.
                    var query = db.PozycjeDokumentu.Where(t =>
                        t.Dokument.DataWystawienia >= startDate &&
                        t.Dokument.DataWystawienia <= endDate &&
                        typIds.Contains(t.Dokument.TypDokumentuID) &&
                        (mag == 0 || t.Dokument.MagazynID == mag) &&
                        (wal == 0 || t.Dokument.WalutaID == wal) &&
                        (ktrId == 0 || t.Dokument.KotrahentID == ktrId) &&
                        (ktrGrupaId == 0 || t.Dokument.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
                        (uid == 0 || t.Dokument.UzytkownikID == uid) &&
                        (!filtrujRodzaj || t.Towar.TypTowaruEnum == rodzaj) &&
                        (gid == 0 || t.Towar.GrupaTowarowID == gid))
            .GroupBy(t => new { TowarID = t.TowarID, Name = t.Towar.Name })
            .Select(t => new DataRaport {
                TowarID = t.Key.TowarID ?? 0,
                Name = t.Key.Name,
                Wartosc = t.Sum(a => a.Ilosc)
            });

                    // Same call shape as the value ranking, with the open context and true.
                    WypelnijRanking(query, db, true);
                }
                else if (cdzial == "Sprzedaż wg grup towarów") {
                    // Groups positions by product group name, and positions whose product has no
                    // group are collected under "Bez grupy".
                    var query = db.PozycjeDokumentu.Where(t =>
                        t.Dokument.DataWystawienia >= startDate &&
                        t.Dokument.DataWystawienia <= endDate &&
                        typIds.Contains(t.Dokument.TypDokumentuID) &&
                        (mag == 0 || t.Dokument.MagazynID == mag) &&
                        (wal == 0 || t.Dokument.WalutaID == wal) &&
                        (ktrId == 0 || t.Dokument.KotrahentID == ktrId) &&
                        (ktrGrupaId == 0 || t.Dokument.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
                        (uid == 0 || t.Dokument.UzytkownikID == uid) &&
                        (!filtrujRodzaj || t.Towar.TypTowaruEnum == rodzaj) &&
                        (gid == 0 || t.Towar.GrupaTowarowID == gid))
            .GroupBy(t => t.Towar.GrupaTowarow != null ? t.Towar.GrupaTowarow.Name : "Bez grupy")
            .Select(t => new DataRaport {
                Name = t.Key,
                Wartosc = netto
                        ? t.Sum(a => a.WartoscNetto *
                            (przelicz && a.Dokument.CzyPrzeliczycWalute && a.Dokument.PrzelicznikWaluty > 0
                                ? a.Dokument.PrzelicznikWaluty : 1m))
                        : t.Sum(a => a.WartoscBrutto *
                            (przelicz && a.Dokument.CzyPrzeliczycWalute && a.Dokument.PrzelicznikWaluty > 0
                                ? a.Dokument.PrzelicznikWaluty : 1m))
            });

                    // Rows here carry only a name and a value.
                    WypelnijRanking(query, null, false);
                }
                else if (cdzial == "Sprzedaż wg miast") {
                    // Groups documents by client city; null or empty cities share the "Brak
                    // miasta" row.
                    var query = db.Dokumenty
        .Where(t =>
            t.DataWystawienia >= startDate &&
            t.DataWystawienia <= endDate &&
            typIds.Contains(t.TypDokumentuID) &&
            (mag == 0 || t.MagazynID == mag) &&
            (wal == 0 || t.WalutaID == wal) &&
            (ktrId == 0 || t.KotrahentID == ktrId) &&
            (ktrGrupaId == 0 || t.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
            (uid == 0 || t.UzytkownikID == uid) &&
            (gid == 0 || t.PozycjeDokumentu.Any(p => p.Towar.GrupaTowarowID == gid)))
        .GroupBy(t =>
             t.Kotrahent.City == null || t.Kotrahent.City == ""
                 ? "Brak miasta"
                 : t.Kotrahent.City)
        .Select(t => new DataRaport {
            Name = t.Key,
            Wartosc = gid == 0
                ? (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu)
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.Sum(a => a.WartoscBrutto *
                        (przelicz && a.CzyPrzeliczycWalute && a.PrzelicznikWaluty > 0 ? a.PrzelicznikWaluty : 1m)))
                : (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscBrutto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m)))
        });

                    // For document-level breakdowns with no product group filter, a gross total
                    // sums document WartoscBrutto, while a net total sums position WartoscNetto.
                    // With a group filter, a document qualifies if any of its positions is in the
                    // group, and only those positions are summed. Example: a document with
                    // positions 50 in the group and 30 outside adds 50.
                    WypelnijRanking(query, null, false);
                }
                else if (cdzial == "Sprzedaż wg państw") {
                    // Groups documents by client country; a null or empty country goes under "Nie
                    // podano".
                    var query = db.Dokumenty
        .Where(t =>
            t.DataWystawienia >= startDate &&
            t.DataWystawienia <= endDate &&
            typIds.Contains(t.TypDokumentuID) &&
            (mag == 0 || t.MagazynID == mag) &&
            (wal == 0 || t.WalutaID == wal) &&
            (ktrId == 0 || t.KotrahentID == ktrId) &&
            (ktrGrupaId == 0 || t.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
            (uid == 0 || t.UzytkownikID == uid) &&
            (gid == 0 || t.PozycjeDokumentu.Any(p => p.Towar.GrupaTowarowID == gid)))
        .GroupBy(t => t.Kotrahent.Country == null || t.Kotrahent.Country == ""
                     ? "Nie podano" : t.Kotrahent.Country)
        .Select(t => new DataRaport {
            Name = t.Key,
            Wartosc = gid == 0
                ? (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu)
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.Sum(a => a.WartoscBrutto *
                        (przelicz && a.CzyPrzeliczycWalute && a.PrzelicznikWaluty > 0 ? a.PrzelicznikWaluty : 1m)))
                : (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscBrutto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m)))
        });

                    // Uses the same value rules and conversion factor as the city breakdown.
                    WypelnijRanking(query, null, false);
                }
                else if (cdzial == "Sprzedaż wg użytkowników") {
                    // Groups documents by the related user's Name, and documents without a user go
                    // under "Nie podano". This branch also handles every SelectedPodzial value not
                    // mapped above.
                    var query = db.Dokumenty
        .Where(t =>
            t.DataWystawienia >= startDate &&
            t.DataWystawienia <= endDate &&
            typIds.Contains(t.TypDokumentuID) &&
            (mag == 0 || t.MagazynID == mag) &&
            (wal == 0 || t.WalutaID == wal) &&
            (ktrId == 0 || t.KotrahentID == ktrId) &&
            (ktrGrupaId == 0 || t.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
            (uid == 0 || t.UzytkownikID == uid) &&
            (gid == 0 || t.PozycjeDokumentu.Any(p => p.Towar.GrupaTowarowID == gid)))
        .GroupBy(t => t.Uzytkownik != null ? t.Uzytkownik.Name : "Nie podano")
        .Select(t => new DataRaport {
            Name = t.Key,
            Wartosc = gid == 0
                ? (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu)
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.Sum(a => a.WartoscBrutto *
                        (przelicz && a.CzyPrzeliczycWalute && a.PrzelicznikWaluty > 0 ? a.PrzelicznikWaluty : 1m)))
                : (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscBrutto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m)))
        });

                    // Same document-level summing rules as the other geographic and person
                    // breakdowns.
                    WypelnijRanking(query, null, false);
                }
                else if (cdzial == "Sprzedaż wg wystawców") {
                    // Groups by the document's own WystawcaDokumentu text rather than a related
                    // entity, with null or empty values under "Nie podano".
                    var query = db.Dokumenty
        .Where(t =>
            t.DataWystawienia >= startDate &&
            t.DataWystawienia <= endDate &&
            typIds.Contains(t.TypDokumentuID) &&
            (mag == 0 || t.MagazynID == mag) &&
            (wal == 0 || t.WalutaID == wal) &&
            (ktrId == 0 || t.KotrahentID == ktrId) &&
            (ktrGrupaId == 0 || t.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
            (uid == 0 || t.UzytkownikID == uid) &&
            (gid == 0 || t.PozycjeDokumentu.Any(p => p.Towar.GrupaTowarowID == gid)))
        .GroupBy(t => t.WystawcaDokumentu == null || t.WystawcaDokumentu == ""
                     ? "Nie podano" : t.WystawcaDokumentu)
        .Select(t => new DataRaport {
            Name = t.Key,
            Wartosc = gid == 0
                ? (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu)
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.Sum(a => a.WartoscBrutto *
                        (przelicz && a.CzyPrzeliczycWalute && a.PrzelicznikWaluty > 0 ? a.PrzelicznikWaluty : 1m)))
                : (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscBrutto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m)))
        });

                    // Differently spelled issuer texts produce separate rows, because grouping is
                    // by exact string.
                    WypelnijRanking(query, null, false);
                }
                else if (cdzial == "Sprzedaż wg województw") {
                    // Groups by the name of the client's Wojewodztwo, and clients without one go
                    // under "Nie podano".
                    var query = db.Dokumenty
        .Where(t =>
            t.DataWystawienia >= startDate &&
            t.DataWystawienia <= endDate &&
            typIds.Contains(t.TypDokumentuID) &&
            (mag == 0 || t.MagazynID == mag) &&
            (wal == 0 || t.WalutaID == wal) &&
            (ktrId == 0 || t.KotrahentID == ktrId) &&
            (ktrGrupaId == 0 || t.Kotrahent.KotrahentGrupaID == ktrGrupaId) &&
            (uid == 0 || t.UzytkownikID == uid) &&
            (gid == 0 || t.PozycjeDokumentu.Any(p => p.Towar.GrupaTowarowID == gid)))
        .GroupBy(t => t.Kotrahent.Wojewodztwo != null ? t.Kotrahent.Wojewodztwo.Name : "Nie podano")
        .Select(t => new DataRaport {
            Name = t.Key,
            Wartosc = gid == 0
                ? (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu)
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.Sum(a => a.WartoscBrutto *
                        (przelicz && a.CzyPrzeliczycWalute && a.PrzelicznikWaluty > 0 ? a.PrzelicznikWaluty : 1m)))
                : (netto
                    ? t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscNetto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m))
                    : t.SelectMany(a => a.PozycjeDokumentu.Where(p => p.Towar.GrupaTowarowID == gid))
                        .Sum(p => p.WartoscBrutto *
                            (przelicz && p.Dokument.CzyPrzeliczycWalute && p.Dokument.PrzelicznikWaluty > 0 ? p.Dokument.PrzelicznikWaluty : 1m)))
        });

                    // This is the last breakdown branch, and the context is disposed right after
                    // it.
                    WypelnijRanking(query, null, false);
                }
            }
            // The parameterless call refreshes every binding, including the directly assigned
            // visibility fields and Dane.
            RaisePropertiesChanged();
        }
    }
}
