/*
 * Holds a read-only lookup from declaration field codes to their human-readable labels, with
 * GetOpis as the lookup entry point. Keys are matched with ordinal comparison, so "P_10" is found
 * but "p_10" and " P_10" are not. The key set is not contiguous. It runs from P_10 to P_54, then
 * only P_58, P_68 and P_69 follow. P_360 is an extra key between P_36 and P_37. Labels for P_37,
 * P_38, P_48 and the later totals carry no K_ suffix, while most others end with their matching K_
 * code in parentheses.
 */
using System;
using System.Collections.Generic;

namespace Desktop2.Exporting
{
    /// <summary>
    /// Polskie etykiety pol deklaracji VAT-7 (DeklaracjaType) z JPK_V7M.
    /// </summary>
    internal static class JpkDeklaracjaPolaOpisy
    {
        /// <summary>
        /// The lookup runs through TryGetValue, so an unknown code yields an empty string rather
        /// than an exception. For example, "P_55" returns "" because the dictionary has no entry
        /// for it, and so does "p_10" because of the case-sensitive comparer. Callers therefore
        /// cannot tell a missing field from one with an empty label. A null argument is not caught
        /// here, and Dictionary.TryGetValue throws ArgumentNullException for a null key.
        /// </summary>
        public static string GetOpis(string pole)
            => Opisy.TryGetValue(pole, out var o) ? o : "";

        /// <summary>Nazwy pol DeklaracjaType z JPK_V7M.</summary>
        public static readonly IReadOnlyDictionary<string, string> Opisy =
            new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["P_10"] = "Dostawa towarow i uslug na terytorium kraju, zwolnionych od podatku (K_10)",
            ["P_11"] = "Dostawa towarow oraz swiadczenie uslug poza terytorium kraju (K_11)",
            ["P_12"] = "Swiadczenie uslug, o ktorych mowa w art. 100 ust. 1 pkt 4 ustawy (K_12)",
            ["P_13"] = "Dostawa towarow i uslug na terytorium kraju, opodatkowanych stawka 0% (K_13)",
            ["P_14"] = "Dostawa towarow, o ktorej mowa w art. 129 ustawy (K_14)",
            ["P_15"] = "Dostawa/uslugi na terytorium kraju, stawka 5% - podstawa (K_15)",
            ["P_16"] = "Dostawa/uslugi na terytorium kraju, stawka 5% - podatek nalezny (K_16)",
            ["P_17"] = "Dostawa/uslugi na terytorium kraju, stawka 7%/8% - podstawa (K_17)",
            ["P_18"] = "Dostawa/uslugi na terytorium kraju, stawka 7%/8% - podatek nalezny (K_18)",
            ["P_19"] = "Dostawa/uslugi na terytorium kraju, stawka 22%/23% - podstawa (K_19)",
            ["P_20"] = "Dostawa/uslugi na terytorium kraju, stawka 22%/23% - podatek nalezny (K_20)",
            ["P_21"] = "Wewnatrzwspolnotowa dostawa towarow (WDT) - podstawa (K_21)",
            ["P_22"] = "Eksport towarow - podstawa (K_22)",
            ["P_23"] = "Wewnatrzwspolnotowe nabycie towarow (WNT) - podstawa (K_23)",
            ["P_24"] = "Wewnatrzwspolnotowe nabycie towarow (WNT) - podatek nalezny (K_24)",
            ["P_25"] = "Import towarow rozliczany zgodnie z art. 33a ustawy - podstawa (K_25)",
            ["P_26"] = "Import towarow rozliczany zgodnie z art. 33a ustawy - podatek nalezny (K_26)",
            ["P_27"] = "Import uslug (z wyl. art. 28b) - podstawa (K_27)",
            ["P_28"] = "Import uslug (z wyl. art. 28b) - podatek nalezny (K_28)",
            ["P_29"] = "Import uslug art. 28b ustawy - podstawa (K_29)",
            ["P_30"] = "Import uslug art. 28b ustawy - podatek nalezny (K_30)",
            ["P_31"] = "Dostawa towarow, dla ktorych podatnikiem jest nabywca (art. 17 ust. 1 pkt 5) - podstawa (K_31)",
            ["P_32"] = "Dostawa towarow, dla ktorych podatnikiem jest nabywca (art. 17 ust. 1 pkt 5) - podatek nalezny (K_32)",
            ["P_33"] = "Podatek nalezny od towarow objetych spisem z natury (art. 14 ust. 5) (K_33)",
            ["P_34"] = "Zwrot kwoty wydanej na zakup kas rejestrujacych (art. 111 ust. 6) (K_34)",
            ["P_35"] = "Podatek nalezny od WNT srodkow transportu (art. 103 ust. 3-4) (K_35)",
            ["P_36"] = "Podatek nalezny od WNT towarow (paliw) (art. 103 ust. 5aa) (K_36)",
            ["P_360"] = "Podatek nalezny od wewnatrzwspolnotowego nabycia paliw silnikowych (K_360)",
            ["P_37"] = "Laczna wysokosc podstawy opodatkowania (suma podstaw)",
            ["P_38"] = "Laczna wysokosc podatku naleznego",
            ["P_39"] = "Nadwyzka podatku naliczonego nad naleznym z poprzedniej deklaracji",
            ["P_40"] = "Nabycie towarow i uslug zaliczanych do srodkow trwalych - netto (K_40)",
            ["P_41"] = "Nabycie towarow i uslug zaliczanych do srodkow trwalych - VAT (K_41)",
            ["P_42"] = "Nabycie pozostalych towarow i uslug - netto (K_42)",
            ["P_43"] = "Nabycie pozostalych towarow i uslug - VAT (K_43)",
            ["P_44"] = "Korekta podatku naliczonego od nabycia srodkow trwalych (K_44)",
            ["P_45"] = "Korekta podatku naliczonego od nabycia pozostalych towarow i uslug (K_45)",
            ["P_46"] = "Korekta podatku naliczonego, o ktorej mowa w art. 89b ust. 1 ustawy (K_46)",
            ["P_47"] = "Korekta podatku naliczonego, o ktorej mowa w art. 89b ust. 4 ustawy (K_47)",
            ["P_48"] = "Laczna wysokosc podatku naliczonego do odliczenia",
            ["P_49"] = "Kwota wydana na zakup kas rejestrujacych - do odliczenia",
            ["P_50"] = "Wysokosc podatku objeta zaniechaniem poboru",
            ["P_51"] = "Wysokosc podatku podlegajaca wplacie do urzedu skarbowego",
            ["P_52"] = "Kwota wydana na zakup kas rejestrujacych - do zwrotu / przeniesienia",
            ["P_53"] = "Wysokosc nadwyzki podatku naliczonego nad naleznym",
            ["P_54"] = "Nadwyzka podatku naliczonego do zwrotu na rachunek podatnika",
            ["P_58"] = "Zwrot w terminie 180 dni (art. 87 ust. 5a)",
            ["P_68"] = "Korekta podstawy opodatkowania (art. 89a ust. 1 ustawy) - ulga na zle dlugi",
            ["P_69"] = "Korekta podatku naleznego (art. 89a ust. 1 ustawy) - ulga na zle dlugi",
        };
    }
}
