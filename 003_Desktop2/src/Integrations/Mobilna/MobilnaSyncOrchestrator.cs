/*
 * Runs one synchronization with mobilna-faktura.pl. It checks the login first, then for each
 * selected group (companies, documents, price list) runs an import followed by an export,
 * collecting counts and export warnings in a MobilnaSyncResult. Progress is one percentage over
 * all phases, and each service receives a callback that reports its share of the current phase.
 * The first failure stops the run, and its message and error kind are returned in the result
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FakturaData;

namespace Desktop2.Integrations.Mobilna
{
    /// <summary>
    /// Postep synchronizacji - etap oraz procent wykonania calosci.
    /// </summary>
    public class MobilnaPostep
    {
        public string? Etap { get; set; }
        public int Procent { get; set; }
    }

    /// <summary>
    /// Wynik synchronizacji (podsumowanie zaimportowanych/wyeksportowanych rekordow).
    /// </summary>
    public class MobilnaSyncResult
    {
        public bool Success { get; set; }
        public bool BladPolaczenia { get; set; }
        public bool BladLogowania { get; set; }
        public string ErrorMessage { get; set; } = "";
        public int FirmyImport { get; set; }
        public int FirmyEksport { get; set; }
        public int DokumentyImport { get; set; }
        public int DokumentyEksport { get; set; }
        public int CennikImport { get; set; }
        public int CennikEksport { get; set; }
        /// <summary>Ostrzeżenia zgłoszone podczas eksportu.</summary>
        public List<string> Ostrzezenia { get; } = new();

        /// <summary>
        /// Only groups with a non-zero count get a line, so 2 imported companies and nothing else
        /// gives "Firmy: zaimportowano 2, wyeksportowano 0". When every count is zero, the no-data
        /// line is used instead. Warnings are always appended after the counts.
        /// </summary>
        public string GetSummaryMessage()
        {
            var sb = new StringBuilder();
            if (FirmyImport > 0 || FirmyEksport > 0)
                sb.AppendLine($"Firmy: zaimportowano {FirmyImport}, wyeksportowano {FirmyEksport}");
            if (DokumentyImport > 0 || DokumentyEksport > 0)
                sb.AppendLine($"Dokumenty: zaimportowano {DokumentyImport}, wyeksportowano {DokumentyEksport}");
            if (CennikImport > 0 || CennikEksport > 0)
                sb.AppendLine($"Cennik: zaimportowano {CennikImport}, wyeksportowano {CennikEksport}");
            if (sb.Length == 0) sb.AppendLine("Brak danych do synchronizacji.");
            foreach (var o in Ostrzezenia) sb.AppendLine(o);
            return sb.ToString().TrimEnd();
        }
    }

    /// <summary>
    /// Orkiestrator synchronizacji z mobilna-faktura.pl (logowanie -> import i eksport firm/dokumentow/cennika).
    /// </summary>
    public class MobilnaSyncOrchestrator
    {
        private readonly MobilnaApiClient _api;

        /// <summary>
        /// Raport postepu dla UI.
        /// </summary>
        public IProgress<MobilnaPostep>? Postep { get; set; }

        // Postep całego przebiegu dzielimy na liczbę wykonywanych faz (firmy/dokumenty/cennik, import i eksport
        // osobno).
        private int _faz;
        private int _fazaBiezaca;

        private void Raport(string? etap, double udzialWFazie)
        {
            if (Postep == null) return;
            // Each phase gets an equal slice of 0–100. With two groups _faz is 4, so during the
            // second phase (_fazaBiezaca 1) a share of 0.5 gives 25 + 25 × 0.5 = 37.5, reported as
            // 37.
            double bazowyProcent = _faz > 0 ? (100.0 * _fazaBiezaca) / _faz : 0;
            double szerokoscFazy = _faz > 0 ? 100.0 / _faz : 0;
            // A negative share marks a phase start and reports just the base. Other shares are
            // clamped to 0–1, so a service cannot push progress into the next slice.
            double t = udzialWFazie < 0 ? bazowyProcent : bazowyProcent + szerokoscFazy * Math.Max(0, Math.Min(1, udzialWFazie));
            Postep.Report(new MobilnaPostep {Etap = etap, Procent = (int)Math.Max(0, Math.Min(100, t))});
        }

        private void NowaFaza(string? etap) => Raport(etap, -1);

        /// <summary>
        /// The lambda reads _fazaBiezaca on each call, so the single sink passed to every service
        /// always reports within the current phase.
        /// </summary>
        private Action<string?, double> SinkFazy() => (etap, udzial) => Raport(etap, udzial);

        public MobilnaSyncOrchestrator(string login, string haslo)
        {
            _api = new MobilnaApiClient(login, haslo);
        }

        /// <summary>
        /// Uruchamia pelna synchronizacje wybranych grup (Firmy/Dokumenty/Cennik). Błąd w dowolnej fazie
        /// przerywa dalszy przebieg i jest zwracany w ErrorMessage.
        /// </summary>
        public MobilnaSyncResult RunSync(FakturaDBContext ctx, bool firmy, bool dokumenty, bool cennik)
        {
            var result = new MobilnaSyncResult();

            MobilnaLog.Zapisz($"=== START synchronizacji (firmy={firmy}, dokumenty={dokumenty}, cennik={cennik}) ===");

            // Liczba faz = liczba wybranych grup x2 (import + eksport).
            _faz = (firmy ? 2 : 0) + (dokumenty ? 2 : 0) + (cennik ? 2 : 0);
            // The reset lets a reused instance start again at 0%. With no group selected, _faz is
            // 0 and every report is 0%.
            _fazaBiezaca = 0;

            var auth = _api.Post("auth", MobilnaSerializacja.Json(new MobilnaAuthRequest
            {
                Login = _api.Login,
                Password = _api.Haslo
            }));

            if (!auth.Success)
            {
                // Status 0 is treated as no connection and 401 as bad credentials. This early
                // return comes before any phase runs, skips the closing log line and leaves
                // Success false.
                if (auth.HttpStatus == 0)
                {
                    result.BladPolaczenia = true;
                    result.ErrorMessage = "Nie można połączyć się z serwisem mobilna-faktura.pl.\nSprawdź połączenie z internetem i spróbuj ponownie za kilka minut.";
                }
                else if (auth.HttpStatus == 401)
                {
                    result.BladLogowania = true;
                    result.ErrorMessage = "Login lub hasło jest błędne.\nMożesz użyć loginu LUB adresu e-mail konta z panelu mobilna-faktura.pl.";
                }
                else
                {
                    result.ErrorMessage = $"Błąd podczas weryfikacji loginu: HTTP {auth.HttpStatus}";
                }
                MobilnaLog.Zapisz($"Auth NIEUDANY: HTTP {auth.HttpStatus}");
                return result;
            }

            try
            {
                var sink = SinkFazy();
                if (firmy)
                {
                    NowaFaza(Properties.Resources.Mobilna_EtapImportFirm);
                    result.FirmyImport = MobilnaImportService.ImportFirmy(ctx, _api, sink);
                    // Each increment comes after the service returns and moves the progress base
                    // to the next slice, so the service's own reports land in its own slice.
                    _fazaBiezaca++;

                    NowaFaza(Properties.Resources.Mobilna_EtapEksportFirm);
                    result.FirmyEksport = MobilnaExportService.EksportFirmy(ctx, _api, sink, result.Ostrzezenia);
                    _fazaBiezaca++;
                }
                if (dokumenty)
                {
                    NowaFaza(Properties.Resources.Mobilna_EtapImportDokumentow);
                    result.DokumentyImport = MobilnaImportService.ImportDokumenty(ctx, _api, sink);
                    _fazaBiezaca++;

                    NowaFaza(Properties.Resources.Mobilna_EtapEksportDokumentow);
                    result.DokumentyEksport = MobilnaExportService.EksportDokumenty(ctx, _api, sink, result.Ostrzezenia);
                    _fazaBiezaca++;
                }
                if (cennik)
                {
                    NowaFaza(Properties.Resources.Mobilna_EtapImportCennika);
                    result.CennikImport = MobilnaImportService.ImportCennik(ctx, _api, sink);
                    _fazaBiezaca++;

                    NowaFaza(Properties.Resources.Mobilna_EtapEksportCennika);
                    result.CennikEksport = MobilnaExportService.EksportCennik(ctx, _api, sink, result.Ostrzezenia);
                    _fazaBiezaca++;
                }
                // Reached only if every selected phase finished. With no group selected it is
                // still set after a successful login, and the summary reports no data.
                result.Success = true;
            }
            catch (MobilnaSyncException ex)
            {
                // Counts from phases finished before the failure stay in the result. The
                // exception's status is mapped to the same two flags as a failed login.
                result.ErrorMessage = ex.Message;
                result.BladPolaczenia = ex.HttpStatus == 0;
                result.BladLogowania = ex.HttpStatus == 401;
                MobilnaLog.Zapisz($"SYNC ERROR: {ex.Message}");
            }
            catch (Exception ex)
            {
                result.ErrorMessage = "Błąd synchronizacji: " + ex.Message;
                // The message gets a generic prefix, while the log keeps the full exception text,
                // including the stack trace.
                MobilnaLog.Zapisz($"SYNC ERROR: {ex}");
            }

            MobilnaLog.Zapisz($"=== KONIEC synchronizacji: {(result.Success ? "OK" : "BLAD")} ===");
            return result;
        }
    }
}
