using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Desktop2.Helpers;
using Desktop2.Importing;
using FakturaData;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.Integrations.KSeF;

/// <summary>
/// Serwis eksportu faktur do KSeF.
/// Port z KSeFModule.ExportFakturaDoKSeF (VB6).
/// Generuje pliki XML FA(3) do katalogu wyjsciowego.
/// </summary>
public static class KSeFExportService
{
    /// <summary>Maksymalna liczba faktur wyslanych w jednej sesji. Pozostale czeka na kolejny przebieg.</summary>
    private const int MaxPerRun = 500;

    /// <summary>
    /// Eksportuje faktury do KSeF.
    /// Port z VB6: ExportFakturaDoKSeF.Export.
    /// </summary>
    /// <returns>Liczba wyeksportowanych faktur.</returns>
    public static int ExportUnsent(FakturaDBContext ctx, Podatnik podatnik,
                                    ISet<int>? zaznaczoneIds = null,
                                    IKSeFExportInteraction? ui = null)
    {
        var svc = KSeFService.Instance;
        if (!svc.IsEnabled) return 0;

        // Ustawienie w rejestrze wylacza cala wysylke.
        if (KSeFConfig.CzyPominWysylke())
        {
            KSeFLog.Sync("KSeF eksport pominieto calosc [PominWysylke]: rejestr Filtrowanie\\PominWysylke=1");
            return 0;
        }

        svc.EnsureDirectories();

        var outPath = svc.OutPath;       // out\
        var outErrorPath = svc.OutErrorPath;   // error\
        var outArchivePath = svc.OutArchivePath; // archiwum\

        // Port z VB6 KSeFModule: dtKSeFFrom = CDate(Module_Funkcje.f_get_rejvalue("dtKSeFFrom"))
        var isFirmaMode = Helpers.FeatureGate.ProfileFirm;
        var dtKSeFFrom = KSeFConfig.GetSyncDateFrom(podatnik?.NIP, isFirmaMode);

        // VB6 CzyWyslacFaktPryw: czy wysylac faktury dla nabywcow bez NIP.
        var wysylajPrywatne = KSeFConfig.CzyWysylajPrywatne();

        // Load invoices with TypDokumentu + Kurs
        List<Dokument> dokumenty;
        try
        {
            // All documents are loaded and filtered in memory. Only the type, currency and
            // contractor navigations are included explicitly.
            dokumenty = ctx.Dokumenty
                .Include(d => d.TypDokumentu)
                .Include(d => d.Waluta)
                .Include(d => d.Kotrahent)
                .ToList();
        }
        catch
        {
            // Any failure loading documents gives 0, the same result as an empty queue, and
            // nothing is logged.
            return 0;
        }

        // Filter - only eligible FV invoices not yet sent
        var nieWyslane = new List<Dokument>();
        foreach (var dok in dokumenty)
        {
            // Documents without a type are dropped here. This is what makes the null-forgiving
            // access to TypDokumentu in the second loop hold.
            if (dok.TypDokumentu == null) continue;

            // Jesli podano zaznaczone dokumenty - syncuj tylko dokumenty z listy
            var jestZaznaczony = zaznaczoneIds != null && zaznaczoneIds.Contains(dok.DokumentID);
            // A non-null selection, even an empty one, limits the run to listed IDs. An empty set
            // lets nothing through, and the run ends with the "no new invoices" message.
            if (zaznaczoneIds != null && !jestZaznaczony) continue;

            var nazwaDokumentu = Vb6FlatFileExporter.GetNazwaDokumentu(dok);

            // a-DataOd: data wystawienia starsza niz okno importu -> pomin, chyba ze dokument
            // zostal jawnie zaznaczony przez uzytkownika.
            if (!jestZaznaczony && dok.DataWystawienia < dtKSeFFrom)
            {
                // The message is shown only for types KSeF handles, so ineligible documents drop
                // out of the window quietly, with only a log line.
                if (KSeFEligibility.IsEligible(dok) && ui != null)
                {
                    ui.Info($"POMINIETO {dok.NumerDokumentu} - starsza niz okno KSeF " +
                           $"(data {dok.DataWystawienia:yyyy-MM-dd}) - zaznacz recznie aby wyslac");
                }
                KSeFLog.Sync($"KSeF eksport pominieto [a-DataOd]: {nazwaDokumentu} | DataWyst={dok.DataWystawienia:yyyy-MM-dd} | dtKSeFFrom={dtKSeFFrom:yyyy-MM-dd}");
                continue;
            }

            // a2-DataPrzyszla: data wystawienia w przyszlosci -> KSeF nie przyjmie faktury.
            if (dok.DataWystawienia.Date > DateTime.Today)
            {
                if (KSeFEligibility.IsEligible(dok) && ui != null)
                {
                    ui.Info($"POMINIETO {dok.NumerDokumentu} - data wystawienia w przyszlosci " +
                           $"({dok.DataWystawienia:yyyy-MM-dd}) - KSeF przyjmuje fakture najwczesniej w dniu wystawienia");
                }
                KSeFLog.Sync($"KSeF eksport pominieto [a2-DataPrzyszla]: {nazwaDokumentu} | DataWyst={dok.DataWystawienia:yyyy-MM-dd}");
                continue;
            }

            // b-NumerKSeF: faktura ma NumerKSeF = faktura juz wyslana (lub importer ustawil)
            if (!string.IsNullOrWhiteSpace(dok.NumerKSeF))
            {
                KSeFLog.Sync($"KSeF eksport pominieto [b-NumerKSeF]: {nazwaDokumentu} | NumerKSeF={dok.NumerKSeF}");
                continue;
            }

            // c-Status: status wyslany/przetwarzany - nie wysylaj ponownie,
            // chyba ze faktura jest przetwarzana, a jej XML zniknal z out\ i archiwum\ (Mantis 9255).
            if (KSeFStatusy.CzyWyslanaLubPrzetwarzana(dok.StatusKSeF))
            {
                var pliXml = File.Exists(Path.Combine(outPath, nazwaDokumentu + ".xml"));
                var odebranaUpo = File.Exists(Path.Combine(outArchivePath, nazwaDokumentu + ".xml"));
                // A processing invoice whose XML is in neither out nor archive falls through to
                // the remaining checks and can be regenerated. Any other sent or processing state
                // is skipped.
                if (KSeFStatusy.CzyPrzetwarzana(dok.StatusKSeF) && !pliXml && !odebranaUpo)
                {
                    KSeFLog.Sync($"KSeF eksport: status={dok.StatusKSeF} ale XML zniknal - regeneruje (Mantis 9255): {nazwaDokumentu}");
                }
                else
                {
                    KSeFLog.Sync($"KSeF eksport pominieto [c-Status]: {nazwaDokumentu} | Status={dok.StatusKSeF}");
                    continue;
                }
            }
            // CHECK: status=blad + error -> blokada TYLKO dla ERROR 440 (duplikat w sesji).
            // Bledy walidacji biznesowej (NIP, suma VAT, pole wymagane) NIE blokuja -
            // uzytkownik musi je widziec i mogc poprawic.
            if (KSeFStatusy.CzyBlad(dok.StatusKSeF) && CheckErrorFileBlocks440(nazwaDokumentu, outErrorPath, outArchivePath))
            {
                KSeFLog.Sync($"KSeF eksport pominieto [c2-Duplikat440]: {nazwaDokumentu}");
                continue;
            }

            // CHECK: typ obslugiwany przez KSeF
            if (!KSeFEligibility.IsEligible(dok))
            {
                KSeFLog.Sync($"KSeF eksport pominieto [d-TypDok]: {nazwaDokumentu} | Typ={dok.TypDokumentu?.TypyDokumentowEnum.ToString() ?? "?"}");
                continue;
            }

            // CHECK: sprawdz czy nabywca ma NIP (port z VB6: AccMgmt.CzyWyslacFaktPryw)
            // Pobierz NIP nabywcy z faktury (preferuj denormalizowany NIPNabywcy, fallback Kotrahent.NIP)
            var nip = dok.NIPNabywcy ?? dok.Kotrahent?.NIP;
            // A NIP that normalizes to empty marks a buyer who is not a VAT payer. Such invoices
            // go out only when private-buyer sending is switched on.
            if (string.IsNullOrEmpty(KSeFConfig.NormalizeNip(nip)))
            {
                // Brak NIP nabywcy = faktura dla osoby niebedacej podatnikiem VAT
                if (!wysylajPrywatne)
                {
                    KSeFLog.Sync($"KSeF eksport pominieto [e1-Prywatna]: {nazwaDokumentu}");
                    continue;
                }
            }

            // CHECK: plik .info istnieje (juz wyslane - bylo wczesniej)
            // LUB plik w archiwum (faktura przeniesiona)
            if (File.Exists(Path.Combine(outPath, nazwaDokumentu + ".info")) ||
                File.Exists(Path.Combine(svc.OutInfoPath, nazwaDokumentu + ".info")))
            {
                KSeFLog.Sync($"KSeF eksport pominieto [e2-InfoIstnieje]: {nazwaDokumentu}");
                continue;
            }
            if (File.Exists(Path.Combine(outArchivePath, nazwaDokumentu + ".info")))
            {
                KSeFLog.Sync($"KSeF eksport pominieto [e2-InfoArchiwum]: {nazwaDokumentu}");
                continue;
            }

            // CHECK: plik .error blokuje wysylke TYLKO dla ERROR 440 (duplikat w sesji).
            // Bledy walidacji biznesowej: faktura wraca do listy, pole Blad pokaze tresc.
            if (CheckErrorFileBlocks440(nazwaDokumentu, outErrorPath, outArchivePath))
            {
                KSeFLog.Sync($"KSeF eksport pominieto [f-Error440]: {nazwaDokumentu}");
                continue;
            }

            nieWyslane.Add(dok);
        }

        if (nieWyslane.Count == 0)
        {
            ui?.Info("Brak nowych faktur do wyslania do KSeF");
            KSeFLog.Sync($"KSeF eksport: brak faktur do wysylki");
            return 0;
        }

        // Sortuj po dacie wystawienia
        nieWyslane = nieWyslane.OrderBy(d => d.DataWystawienia).ToList();

        // Tryb cichy: pytania zastepowane automatycznym pominieciem (poza dokumentami zaznaczonymi recznie).
        var wyciszone = KSeFConfig.CzyWyciszKomunikaty();
        // Dopiski do komunikatu "dlaczego pominieto" dla trybu wyciszonego i dla odpowiedzi Nie.
        const string statusSufWyciszony = " - komunikat wyciszony, sprawdz KSeF Client / zakladka Inne";
        const string statusSufOdwolany = " - pominieta na Twoje zyczenie (klikniete Nie)";
        var exported = 0;
        var skipped = 0; // pominiete/odroczone w tej sesji - NIE oznaczaj jako wyslanych
        var przetworzone = 0;
        var przerwano = false;
        // The counter is reset only here. The early returns above leave the previous session's
        // value, and an aborted run leaves 0 because the assignment near the end is never reached.
        LastSkippedOrDeferred = 0;
        foreach (var dok in nieWyslane)
        {
            // Limit partii - reszta czeka na kolejny przebieg synchronizacji.
            if (exported >= MaxPerRun)
            {
                break;
            }
            // This counts every invoice that entered the checks, including skipped and failed
            // ones. The "remaining" figure below is based on it, not on exported.
            przetworzone++;

            var nazwaDokumentu = Vb6FlatFileExporter.GetNazwaDokumentu(dok);
            var czyZaznaczonyRecznie = zaznaczoneIds != null && zaznaczoneIds.Contains(dok.DokumentID);
            // W trybie cichym dokument niezaznaczony recznie jest pomijany bez pytania.
            var pominWyciszony = wyciszone && !czyZaznaczonyRecznie;
            var typDokument = dok.TypDokumentu!.TypyDokumentowEnum;

            // Adnotacja samofakturowanie na fakturze wystawianej we wlasnym imieniu = odrzut KSeF (blad 410).
            var sposobRozliczenia = (dok.SposobRozliczenia?.Name ?? "").ToLowerInvariant();
            // This check runs with or without ui and ignores silent mode, so such an invoice is
            // always skipped and noted with code 906.
            if (dok.OznSamofakturowanie || sposobRozliczenia.Contains("samofakturowanie"))
            {
                if (ui != null)
                {
                    ui.Info($"POMINIETO {dok.NumerDokumentu} - adnotacja samofakturowanie na fakturze wystawianej we wlasnym imieniu (KSeF odrzuca)");
                }
                KSeFLog.Sync($"KSeF eksport pominieto [samofakturowanie-wlasne-imie]: {nazwaDokumentu}");
                WriteGuardError(outErrorPath, nazwaDokumentu, dok, "906",
                    "Pominieto - samofakturowanie na fakturze wlasnej",
                    "KSeF odrzuca (blad 410) fakture wystawiana we wlasnym imieniu z adnotacja samofakturowanie. "
                    + "Usun adnotacje w polu Sposob rozliczenia i ponow synchronizacje.");
                skipped++;
                continue;
            }

            // Korekta odwolujaca sie do oryginalu, ktory nie ma jeszcze numeru KSeF - odrocz,
            // inaczej XML oznaczylby oryginal jako wystawiony poza KSeF.
            if (typDokument == TypyDokumentowEnum.FKorekta)
            {
                var oryg = dok.OryginalnyDokument;
                // A correction is deferred only when its original exists, has no KSeF number and
                // is itself eligible. A missing original does not block it.
                if (oryg != null && string.IsNullOrWhiteSpace(oryg.NumerKSeF) && KSeFEligibility.IsEligible(oryg))
                {
                    if (ui != null)
                    {
                        ui.Info($"ODROCZONO {dok.NumerDokumentu} - oryginal {oryg.NumerDokumentu} nie ma jeszcze numeru KSeF");
                    }
                    KSeFLog.Sync($"KSeF eksport odroczono [oryginal-bez-numeru-KSeF]: {nazwaDokumentu} | Oryginal={oryg.NumerDokumentu}");
                    // The 90x codes written by WriteGuardError are never 440. On the next run
                    // CheckErrorFileBlocks440 deletes these notes and the invoice goes back into
                    // the queue, which is how deferred and skipped invoices get retried.
                    WriteGuardError(outErrorPath, nazwaDokumentu, dok, "905",
                        "Odroczono - oryginal nie ma jeszcze numeru KSeF",
                        $"Faktura pierwotna {oryg.NumerDokumentu} nie zostala jeszcze przyjeta przez KSeF. "
                        + "Wyslanie teraz oznaczyloby ja w XML jako wystawiona poza KSeF. "
                        + "Synchronizacja ponowi ta fakture automatycznie po przyjeciu oryginalu.");
                    skipped++;
                    continue;
                }
            }

            // Faktura z innego miesiaca niz wysylka - zapytaj uzytkownika (w trybie cichym pomin)
            var dataWystawienia = dok.DataWystawienia;
            // Only month and year are compared. An invoice issued on the last day of a month and
            // sent the next day triggers the question, while one issued early in the current month
            // does not.
            if (dataWystawienia.Month != DateTime.Today.Month || dataWystawienia.Year != DateTime.Today.Year)
            {
                // With no ui the question is never asked and the invoice is sent.
                if (ui != null)
                {
                    // Cancel stops the whole loop, and files already written stay in out.
                    KSeFExportAnswer ans;
                    if (pominWyciszony)
                    {
                        ans = KSeFExportAnswer.Pomin;
                    }
                    else
                    {
                        ans = ui.Ask(
                            $"Faktura nr {dok.NumerDokumentu}\r\n" +
                            $"Data wystawienia: {dataWystawienia:yyyy-MM-dd}\r\n" +
                            $"Data wysłania do KSeF: {DateTime.Today:yyyy-MM-dd}\r\n\r\n" +
                            "Gdy data wystawienia jest wcześniejsza niż wysyłka, faktura trafia do KSeF\r\n" +
                            "w trybie offline24: datą wystawienia pozostaje ta z faktury, ale należy ją\r\n" +
                            "dosłać najpóźniej następnego dnia roboczego.\r\n\r\n" +
                            "Czy chcesz wysłać tę fakturę do KSeF?\r\n\r\n" +
                            "Tak (Yes) - wyślij tę fakturę do KSeF\r\n" +
                            "Nie (No) - pomiń tę fakturę i przejdź do następnej\r\n" +
                            "Anuluj (Cancel) - przerwij całą synchronizację KSeF",
                            "Data wystawienia rozna od daty wyslania");
                    }

                    if (ans == KSeFExportAnswer.Przerwij)
                    {
                        przerwano = true;
                        break;
                    }
                    if (ans == KSeFExportAnswer.Pomin)
                    {
                        ui.Info($"POMINIETO {dok.NumerDokumentu} - wystawiona {dataWystawienia:yyyy-MM-dd}, " +
                               $"a dzis jest {DateTime.Today:yyyy-MM-dd} (inny miesiac niz wysylka){(wyciszone && !czyZaznaczonyRecznie ? statusSufWyciszony + " aby wysylac takie faktury" : statusSufOdwolany)}");
                        KSeFLog.Sync($"KSeF eksport pominieto [data-{(wyciszone && !czyZaznaczonyRecznie ? "wyciszone" : "vbNo")}]: {nazwaDokumentu} | DataWyst={dataWystawienia:yyyy-MM-dd}");
                        // Notacja w pliku .error (stan 902); faktura wraca do ponownej synchronizacji.
                        WriteGuardError(outErrorPath, nazwaDokumentu, dok, "902",
                            "Pominieto - data wystawienia z innego miesiaca",
                            $"Faktura wystawiona {dataWystawienia:yyyy-MM-dd}, wysylka {DateTime.Today:yyyy-MM-dd} " +
                            $"(tryb offline24: date nalezy doslac najpozniej nastepnego dnia roboczego). " +
                            $"Wyslij swiadomie lub popraw date.");
                        skipped++;
                        continue;
                    }
                    // Yes -> wysylaj
                }
            }

            // Faktura walutowa bez kursu: przy odwrotnym obciazeniu kurs niewymagany,
            // w pozostalych przypadkach zapytaj uzytkownika.
            var wal = (dok.Waluta?.Name ?? dok.SymbolWaluty ?? "").Trim();
            // Empty or PLN means no conversion. A rate of zero or less, or exactly 1, counts as missing even when
            // the conversion flag is set, so a rate of exactly 1.0 still triggers the check.
            if (!string.IsNullOrEmpty(wal) && wal != "PLN" && (!dok.CzyPrzeliczycWalute || dok.PrzelicznikWaluty <= 0M || dok.PrzelicznikWaluty == 1M))
            {
                // For reverse charge or buyer-settled VAT the rate is not required, so the invoice
                // is sent without asking.
                if (dok.OznPodatekRozliczaNabywca || dok.OznOdwrotneObciazenie)
                {
                    if (ui != null)
                    {
                        ui.Info($"Uwaga {dok.NumerDokumentu} - faktura w walucie {wal} bez kursu, odwrotne obciazenie (wysylam, kurs niewymagany)");
                    }
                    KSeFLog.Sync($"KSeF eksport waluta-bez-kursu odwrotne-obciazenie (wysylam Mantis 9362): {nazwaDokumentu} | Waluta={wal}");
                }
                else if (ui != null)
                {
                    var ans = pominWyciszony ? KSeFExportAnswer.Pomin : ui.Ask(
                        $"Faktura {dok.NumerDokumentu} w walucie {wal} nie ma uzupelnionego kursu, a nie jest oznaczona jako odwrotne obciazenie.\r\n\r\n" +
                        "Jesli VAT jest rozliczany w Polsce, bez kursu kwota VAT w PLN bedzie nieprawidlowa.\r\n" +
                        "Zalecane: uzupelnij kurs lub ustaw sposob rozliczenia.\r\n\r\n" +
                        "Czy mimo to wyslac te fakture do KSeF?\r\n\r\n" +
                        "Tak (Yes) - wyślij tę fakturę do KSeF\r\n" +
                        "Nie (No) - pomiń tę fakturę i przejdź do następnej\r\n" +
                        "Anuluj (Cancel) - przerwij całą synchronizację KSeF",
                        "Brak kursu waluty");
                    if (ans == KSeFExportAnswer.Przerwij) { przerwano = true; break; }
                    if (ans == KSeFExportAnswer.Pomin)
                    {
                        ui.Info($"POMINIETO {dok.NumerDokumentu} - brak kursu waluty {wal} (uzupelnij w polu Uwagi, np. {wal}=4.2650){(wyciszone && !czyZaznaczonyRecznie ? statusSufWyciszony : statusSufOdwolany)}");
                        KSeFLog.Sync($"KSeF eksport pominieto [waluta-bez-kursu {(wyciszone && !czyZaznaczonyRecznie ? "wyciszone" : "uzytkownik-NIE")} Mantis 9362]: {nazwaDokumentu} | Waluta={wal}");
                        // Notacja w pliku .error (stan 901) trafia do wlasciwej faktury.
                        WriteGuardError(outErrorPath, nazwaDokumentu, dok, "901",
                            "Pominieto - brak kursu waluty",
                            $"Faktura w walucie {wal} bez kursu. Uzupelnij kurs w polu Uwagi w formacie {wal}=4.2650 i ponow synchronizacje.");
                        skipped++;
                        continue;
                    }
                    // Reached only on Yes. The invoice is generated without a rate.
                    ui.Info($"Uwaga {dok.NumerDokumentu} - faktura w walucie {wal} WYSLANA BEZ KURSU (decyzja uzytkownika)");
                    KSeFLog.Sync($"KSeF eksport waluta-bez-kursu WYSLANO (uzytkownik-TAK Mantis 9362): {nazwaDokumentu} | Waluta={wal}");
                }
                else
                {
                    // Bez interakcji: waluta bez kursu = wysylka.
                    KSeFLog.Sync($"KSeF eksport waluta-bez-kursu noninteractive (wysylam Mantis 9362): {nazwaDokumentu} | Waluta={wal}");
                }
            }

            // Stawka VAT spoza konfiguracji - KSeF odrzuca fakture przy sprawdzeniu spojnosci sum.
            // OSS/WSTO_EE: stawki zagraniczne ida liczbowo w P_12_XII i P_13_5, bez mapowania.
            var blednaStawka = sposobRozliczenia.Contains("oss") || sposobRozliczenia.Contains("wsto") ? null : FindUnknownVatRate(dok);
            // With no ui an unknown rate is not blocked, and the invoice is generated as it
            // stands.
            if (blednaStawka != null && ui != null)
            {
                var ansStawka = pominWyciszony ? KSeFExportAnswer.Pomin : ui.Ask(
                    $"Faktura {dok.NumerDokumentu} ma pozycje ze stawka VAT \"{blednaStawka}\", " +
                    "ktorej program nie umie zmapowac do pol deklaracji KSeF (P_13_x/P_14_x).\r\n\r\n" +
                    "Wyslana w tej postaci zostanie odrzucona przez KSeF (niespojnosc sum z pozycjami).\r\n" +
                    "Zalecane: popraw stawke na pozycji faktury.\r\n\r\n" +
                    "Czy mimo to wyslac te fakture do KSeF?\r\n\r\n" +
                    "Tak (Yes) - wyślij tę fakturę do KSeF\r\n" +
                    "Nie (No) - pomiń tę fakturę i przejdź do następnej\r\n" +
                    "Anuluj (Cancel) - przerwij całą synchronizację KSeF",
                    "Stawka VAT spoza konfiguracji");
                if (ansStawka == KSeFExportAnswer.Przerwij) { przerwano = true; break; }
                if (ansStawka == KSeFExportAnswer.Pomin)
                {
                    ui.Info($"POMINIETO {dok.NumerDokumentu} - stawka {blednaStawka} spoza konfiguracji (popraw na pozycji faktury){(wyciszone && !czyZaznaczonyRecznie ? statusSufWyciszony : statusSufOdwolany)}");
                    KSeFLog.Sync($"KSeF eksport pominieto [903-stawka{(wyciszone && !czyZaznaczonyRecznie ? "-wyciszone" : "")}]: {nazwaDokumentu} | Stawka={blednaStawka}");
                    WriteGuardError(outErrorPath, nazwaDokumentu, dok, "903", "Pominieto - stawka VAT spoza konfiguracji",
                        $"Stawka {blednaStawka} nie jest mapowana do pol deklaracji KSeF. Popraw stawke na pozycji faktury i ponow synchronizacje.");
                    skipped++;
                    continue;
                }
            }

            // Faktura eksportowa bez rozpoznanego kraju nabywcy - do KSeF trafilby KodKraju=PL.
            if (typDokument is TypyDokumentowEnum.Feksportowa
                || dok.OznWSTO_EE)
            {
                var nipN = (dok.NIPNabywcy ?? dok.Kotrahent?.NIP ?? "").Trim();
                // The NIP counts as foreign only when it is not Polish and a country prefix can be
                // read from it.
                var nabywcaMaPrefixIso = !string.IsNullOrEmpty(nipN) && !KSeFXmlGenerator.IsPolishNip(nipN)
                                          && !string.IsNullOrEmpty(KSeFXmlGenerator.GetNipCountryPrefix(nipN));
                var nabywcaMaKrajWKartotece = !string.IsNullOrWhiteSpace(dok.Kotrahent?.Country);
                // Either a foreign NIP prefix or a filled Country on the contractor is enough.
                // With no ui the invoice is sent without either.
                if (!nabywcaMaPrefixIso && !nabywcaMaKrajWKartotece && ui != null)
                {
                    var ans = pominWyciszony ? KSeFExportAnswer.Pomin : ui.Ask(
                        $"Nabywca na fakturze {dok.NumerDokumentu} (typ eksportowy) nie ma NIP-u\r\n" +
                        "z prefiksem ISO kraju ani wypelnionego pola Panstwo w kartotece.\r\n\r\n" +
                        "Do KSeF trafilby KodKraju=PL, co dla faktury eksportowej jest bledne.\r\n" +
                        "Zalecane: uzupelnij pole Panstwo w kartotece kontrahenta.\r\n\r\n" +
                        "Czy mimo to wyslac te fakture do KSeF?\r\n\r\n" +
                        "Tak (Yes) - wyślij tę fakturę do KSeF\r\n" +
                        "Nie (No) - pomiń tę fakturę i przejdź do następnej\r\n" +
                        "Anuluj (Cancel) - przerwij całą synchronizację KSeF",
                        "Brak kraju nabywcy");
                    if (ans == KSeFExportAnswer.Przerwij) { przerwano = true; break; }
                    if (ans == KSeFExportAnswer.Pomin)
                    {
                        ui.Info($"POMINIETO {dok.NumerDokumentu} - brak kraju nabywcy (uzupelnij pole Panstwo w kartotece kontrahenta){(wyciszone && !czyZaznaczonyRecznie ? statusSufWyciszony : statusSufOdwolany)}");
                        KSeFLog.Sync($"KSeF eksport pominieto [904-kraj{(wyciszone && !czyZaznaczonyRecznie ? "-wyciszone" : "")}]: {nazwaDokumentu}");
                        WriteGuardError(outErrorPath, nazwaDokumentu, dok, "904", "Pominieto - nie ustalono kraju nabywcy",
                            $"Nabywca {(dok.Kotrahent?.Name ?? "").Trim()} nie ma NIP-u z prefiksem ISO ani wpisu w kartotece - do KSeF trafilby KodKraju=PL. Dodaj kontrahenta do kartoteki z wypelnionym polem Panstwo i ponow synchronizacje.");
                        skipped++;
                        continue;
                    }
                    ui.Info($"Uwaga {dok.NumerDokumentu} - brak kraju nabywcy, WYSLANA z KodKraju=PL (decyzja uzytkownika)");
                    KSeFLog.Sync($"KSeF eksport 904-kraj WYSLANO mimo braku (uzytkownik-TAK): {nazwaDokumentu}");
                }
            }

            // A generation failure is neither exported nor skipped and writes no .error file. It
            // counts only as processed.
            try
            {
                // Loguj przed generowaniem XML.
                KSeFLog.Sync($"KSeF eksport generuj XML: {Vb6FlatFileExporter.GetNazwaDokumentu(dok)} | DataWyst={dok.DataWystawienia:yyyy-MM-dd} | Status={dok.StatusKSeF} | NrKSeF={dok.NumerKSeF}");
                var xml = KSeFXmlGenerator.GenerateXml(dok, podatnik);
                // The file name is the same document name the filters used to look for .xml, .info
                // and .error files, so the checks and the output stay matched.
                var fileName = Vb6FlatFileExporter.GetNazwaDokumentu(dok) + ".xml";
                var filePath = Path.Combine(outPath, fileName);

                KSeFXmlGenerator.SaveToFile(xml, filePath);

                exported++;
                ui?.Info($"Wyeksportowano: {dok.NumerDokumentu}");
            }
            catch (Exception ex)
            {
                ui?.Info($"BLAD generowania: {dok.NumerDokumentu} - {ex.Message}");
                KSeFLog.Sync($"KSeF eksport BLAD generowania: {dok.NumerDokumentu} | {ex.Message}");
            }
        }

        if (przerwano)
        {
            // Counts and LastSkippedOrDeferred are not updated on this path.
            ui?.Info($"PRZERWANO wysyłkę na życzenie użytkownika (wygenerowano: {exported})");
            KSeFLog.Sync($"KSeF eksport PRZERWANY przez uzytkownika | wygenerowano={exported}");
            // Aborting returns minus one minus the number of files written, so 0 files gives -1
            // and 3 files gives -4. A caller gets the count back as -(result + 1). A plain 0 still
            // means nothing was sent, and any negative value means Cancel.
            return -1 - exported; // wartosc ujemna sygnalizuje Przerwij
        }

        LastSkippedOrDeferred = skipped;
        // This is never negative, because przetworzone cannot exceed the list size. It is above 0
        // only when the cap stopped the loop.
        var pozostalo = nieWyslane.Count - przetworzone;
        if (pozostalo > 0)
        {
            ui?.Info($"Wyslano {exported} z {nieWyslane.Count} faktur. Pozostalo {pozostalo} - uruchom synchronizacje ponownie.");
            KSeFLog.Sync($"KSeF eksport: partia ograniczona do {MaxPerRun} z {nieWyslane.Count} - pozostalo {pozostalo}");
        }
        KSeFLog.Sync($"KSeF eksport OK: wyeksportowano {exported} faktur" + (skipped > 0 ? $" | pominieto/odroczono={skipped}" : ""));
        return exported;
    }

    /// <summary>Liczba faktur pominiętych/odroczonych w ostatniej sesji eksportu.</summary>
    public static int LastSkippedOrDeferred { get; private set; }

    /// <summary>
    /// Zapisuje plik .error w stylu flat-file VB6 dla faktury pominietej przez bramke eksportu,
    /// tak aby notacja trafila do wlasciwej faktury.
    /// </summary>
    private static void WriteGuardError(string outErrorPath, string nazwaDokumentu, Dokument dok,
                                         string kod, string komunikat, string szczegoly)
    {
        try
        {
            // CreateDirectory does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(outErrorPath);
            var sb = new System.Text.StringBuilder();
            sb.AppendLine("STATUS=ERROR");
            sb.AppendLine("INVOICE_REF=" + nazwaDokumentu);
            sb.AppendLine("ERROR_CODE=" + kod);
            sb.AppendLine("ERROR_MESSAGE=" + komunikat);
            sb.AppendLine("ERROR_DATE=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.AppendLine("ERROR_DETAILS=" + szczegoly);
            // This overwrites any earlier .error for the same document, so only the latest note is
            // kept. Code page 1250 must match the reader in CheckErrorFileBlocks440.
            System.IO.File.WriteAllText(System.IO.Path.Combine(outErrorPath, nazwaDokumentu + ".error"), sb.ToString(),
                System.Text.Encoding.GetEncoding(1250));
        }
        catch { /* nigdy nie wywalaj eksportu na zapisie notacji */ }
    }

    /// <summary>
    /// Pierwsza stawka VAT na pozycjach faktury, ktora program nie umie zmapowac do pol
    /// deklaracji KSeF (P_13_x/P_14_x). Zwraca null gdy wszystko znane.
    /// </summary>
    private static string? FindUnknownVatRate(Dokument dok)
    {
        // A null item collection counts as "all rates known".
        if (dok.PozycjeDokumentu == null) return null;
        foreach (var poz in dok.PozycjeDokumentu)
        {
            var nazwa = poz.StawkaNazwaZFaktury() ?? "";
            // The rate name is reduced to a key, for example "23%" becomes "23", "zw." becomes
            // "zw" and " NP " becomes "np". An empty or missing name counts as known.
            var klucz = nazwa.Trim().ToLowerInvariant().Replace("%", "").TrimEnd('.');
            switch (klucz)
            {
                case "": case "0": case "zw": case "oo": case "np i": case "np": case "np ii":
                case "o.o.": case "o.o": case "8": case "7": case "5": case "4":
                case "23": case "22":
                case "odb*":
                    break; // GenerateXml juz obsluguje
                default:
                    // The trimmed name, not the normalized key, is returned, so messages show the
                    // rate as written on the line.
                    return nazwa.Trim();
            }
        }
        return null;
    }

    /// <summary>
    /// Sprawdza czy plik .error blokuje wysylke WYLACZNIE dla ERROR 440 (duplikat w sesji).
    /// Pliki w error\ i archiwum\. Inne bledy = plik jest usuwany i faktura moze byc wygenerowana ponownie.
    /// </summary>
    private static bool CheckErrorFileBlocks440(string nazwaDokumentu, string outErrorPath, string outArchivePath)
    {
        // The error folder is checked first and the archive only as a fallback. If both hold a
        // file, only the error-folder copy is read, and only that copy can be deleted.
        var errorFile = Path.Combine(outErrorPath, nazwaDokumentu + ".error");
        if (!File.Exists(errorFile))
        {
            errorFile = Path.Combine(outArchivePath, nazwaDokumentu + ".error");
        }
        if (!File.Exists(errorFile))
        {
            return false;
        }

        // Czytaj ERROR_CODE - ERROR 440 = duplikat w sesji, ponowna wysylka zblokuje
        var errorCode = "";
        try
        {
            // Code page 1250 must match the encoding WriteGuardError uses. If reading throws,
            // errorCode stays empty, so the file is treated as a non-440 error and deleted below.
            var lines = File.ReadAllLines(errorFile, System.Text.Encoding.GetEncoding(1250));
            foreach (var line in lines)
            {
                if (line.StartsWith("ERROR_CODE="))
                {
                    // 11 is the length of "ERROR_CODE=". Only the first such line is used.
                    errorCode = line.Substring(11).Trim();
                    break;
                }
            }
        }
        catch { /* ignore */ }

        // Blokuj TYLKO 440 = duplikat w sesji.
        // Wszystkie inne bledy (walidacja NIP/sum VAT/pole wymagane) = POZWOL regeneracji - uzytkownik
        // musi widziec je w Client i mogc poprawic.
        if (errorCode == "440")
        {
            return true;
        }

        // Inny blad - skasuj plik i generuj
        try { File.Delete(errorFile); } catch { /* ignore */ }
        return false;
    }

    /// <summary>
    /// Eksportuje pojedynczy dokument do KSeF.
    /// Port z VB6: ExportFakturaDoKSeF.SendKSeFInvoice.
    /// </summary>
    /// <param name="dok">Faktura do eksportu</param>
    /// <param name="podatnik">Podatnik (sprzedawca)</param>
    /// <param name="outputFolder">Folder wyjsciowy</param>
    /// <returns>Sciezka do wygenerowanego pliku</returns>
    public static string ExportSingle(Dokument dok, Podatnik podatnik, string outputFolder)
    {
        // No eligibility, status or file checks run here. Generation and save exceptions reach the
        // caller.
        var xml = KSeFXmlGenerator.GenerateXml(dok, podatnik);
        var fileName = Vb6FlatFileExporter.GetNazwaDokumentu(dok) + ".xml";
        var filePath = Path.Combine(outputFolder, fileName);

        KSeFXmlGenerator.SaveToFile(xml, filePath);
        return filePath;
    }
}

/// <summary>Wynik sync KSeF.</summary>
public class KSeFImportResult
{
    public int Imported { get; set; }
    public int Reimported { get; set; }
    public int Errors { get; set; }
    public int Duplicates { get; set; }
    public int Downloaded { get; set; }
    public List<string> ErrorMessages { get; set; } = new();
}
