using System;
using System.Collections.Generic;
using Desktop2.Exporting;
using FakturaData;

namespace Desktop2.Importing
{
    /// <summary>
    /// Odczyt starego systemu oznaczen w polu nazwy towaru/uslugi:
    ///  - (GTU 12) itd. - per pozycja; dokument z taka pozycja dostaje flage naglowkowa GTU_12.
    ///  - (PROC KOD) - procedura JPK ustawiana na dokumencie po kodzie.
    /// </summary>
    internal static class LegacyItemMarkers
    {
        /// <summary>Usuwa znaczniki "(GTU n)" i "(PROC KOD)" z nazwy; oddaje wykryty numer GTU i kod procedury.</summary>
        public static string UsunZnaczniki(string nazwa, out int gtuNumer, out string procKod)
        {
            gtuNumer = JpkV7MExportService.WykryjNumerGtu(nazwa);
            procKod = ProceduryJpkHelper.WykryjProcedure(nazwa);
            // The name is returned unchanged when neither a GTU number (0) nor a procedure code
            // (null) is detected.
            if (gtuNumer == 0 && procKod == null) return nazwa;

            // Only the first bracket for each marker is removed. "Paliwo (GTU 02) (PROC X)"
            // becomes "Paliwo".
            string czyste = UsunNawias(UsunNawias(nazwa, "(GTU"), "(PROC ");
            return czyste;
        }

        public static void UstawGtuNaDokumencie(Dokument dok, int gtuNumer)
        {
            if (dok == null) return;
            // Numbers outside 1 to 13 are ignored. Flags are only set here, never cleared.
            switch (gtuNumer)
            {
                case 1: dok.GTU_01 = true; break;
                case 2: dok.GTU_02 = true; break;
                case 3: dok.GTU_03 = true; break;
                case 4: dok.GTU_04 = true; break;
                case 5: dok.GTU_05 = true; break;
                case 6: dok.GTU_06 = true; break;
                case 7: dok.GTU_07 = true; break;
                case 8: dok.GTU_08 = true; break;
                case 9: dok.GTU_09 = true; break;
                case 10: dok.GTU_10 = true; break;
                case 11: dok.GTU_11 = true; break;
                case 12: dok.GTU_12 = true; break;
                case 13: dok.GTU_13 = true; break;
            }
        }

        public static void UstawProcedureNaDokumencie(Dokument dok, string procKod)
        {
            if (dok == null || string.IsNullOrWhiteSpace(procKod)) return;
            foreach (ProceduraJpkDef d in ProceduryJpkHelper.Definicje)
            {
                if (string.Equals(d.Code, procKod, StringComparison.OrdinalIgnoreCase))
                {
                    // The first definition whose code matches, ignoring case, is applied.
                    d.Set(dok, true);
                    return;
                }
            }
            // An unknown code is logged and the document is left unchanged.
            App.LogStartup("LegacyItemMarkers: nieznany kod procedury (PROC " + procKod + ") - pominieto");
        }

        /// <summary>Usuwa nawias zaczynajacy sie od markera (np. "(GTU" lub "(PROC ").</summary>
        private static string UsunNawias(string tekst, string marker)
        {
            if (string.IsNullOrEmpty(tekst)) return tekst;
            int i = tekst.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            if (i < 0) return tekst;
            int koniec = tekst.IndexOf(')', i);
            // Without a closing bracket, everything from the marker onward is cut. "Usluga (GTU
            // 12" becomes "Usluga".
            string bezNawiasu = koniec >= 0 ? tekst.Remove(i, koniec - i + 1) : tekst.Substring(0, i);
            // A single pass of this replace turns four spaces into two, not one.
            return bezNawiasu.Replace("  ", " ").Trim();
        }
    }
}
