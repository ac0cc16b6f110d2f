using System.Collections.Generic;

namespace Desktop2.Exporting;

/// <summary>
/// Wyliczona deklaracja VAT-7 / VAT-7K z JPK_V7: pozycje P_xx w kolejności schemy,
/// wartości zaokrąglone do pełnych złotych.
/// </summary>
public sealed class JpkV7DeklaracjaWynik
{
    public JpkV7DeklaracjaWynik(List<KeyValuePair<string, decimal>> pozycje)
    {
        Pozycje = pozycje ?? new List<KeyValuePair<string, decimal>>();
    }

    public IReadOnlyList<KeyValuePair<string, decimal>> Pozycje { get; }
}
