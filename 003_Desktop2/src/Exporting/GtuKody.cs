/*
 * Maps a GTU number or a GTU group name to its label in a fixed list of thirteen entries, and
 * returns null when nothing matches.
 */
using System;

namespace Desktop2.Exporting;

internal static class GtuKody
{
    /// <summary>Lista kodow GTU z JPK_V7M (indeks 0 = GTU_01).</summary>
    internal static readonly string[] Lista =
    {
        "GTU 01 - Napoje alkoholowe",
        "GTU 02 - Paliwa",
        "GTU 03 - Oleje opalowe, oleje smarowe",
        "GTU 04 - Wyroby tytoniowe",
        "GTU 05 - Odpady",
        "GTU 06 - Urzadzenia elektroniczne",
        "GTU 07 - Pojazdy, czesci samochodowe",
        "GTU 08 - Metale szlachetne, nieszlachetne",
        "GTU 09 - Leki, wyroby medyczne",
        "GTU 10 - Budynki, budowle i grunty",
        "GTU 11 - Obrot uprawnieniami do emisji gazow cieplarnianych",
        "GTU 12 - Uslugi niematerialne m.in. marketingowe, reklamowe",
        "GTU 13 - Uslugi transportowe i gospodarki magazynowej"
    };

    /// <summary>
    /// Numbers are 1-based. For example, 1 reads index 0, and 13 reads the last entry. Values such
    /// as 0 or 14 fall outside the range and give null.
    /// </summary>
    internal static string? ZnajdzPoNumerze(int nr)
        => nr >= 1 && nr <= Lista.Length ? Lista[nr - 1] : null;

    internal static string? ZnajdzDlaNazwyGrupy(string nazwaGrupy)
    {
        var n = (nazwaGrupy ?? string.Empty).Trim();
        // A null name is treated as empty. A trimmed name such as "gtu 05" passes because the
        // prefix check ignores case. Any other name returns null before a number is extracted.
        if (!n.StartsWith("GTU ", StringComparison.OrdinalIgnoreCase)) return null;
        var nr = JpkV7MExportService.WykryjNumerGtu(n);
        return ZnajdzPoNumerze(nr);
    }
}
