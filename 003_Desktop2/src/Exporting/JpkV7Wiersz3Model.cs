/*
 * Holds one invoice's M3 row: header values plus two dictionaries keyed by column name, one for
 * flags and one for K amounts, where a missing key reads as false or zero.
 */
using System.Collections.Generic;
using FakturaData;

namespace Desktop2.Exporting;

/// <summary>Wiersz M3 JPK VAT dla jednej faktury: flagi i kwoty pól K.</summary>
public sealed class JpkV7Wiersz3Model
{
    public Dictionary<string, bool> Flagi { get; } = new();
    public Dictionary<string, decimal> KwotyK { get; } = new();

    public bool GetFlag(string name) => Flagi.TryGetValue(name, out var v) && v;
    public void SetFlag(string name, bool value) => Flagi[name] = value;

    public decimal Kwota(string name) => KwotyK.TryGetValue(name, out var v) ? v : 0m;
    /// <summary>
    /// Adds to any existing amount instead of replacing it. The flag is set once the running total
    /// is non-zero and is not cleared afterwards, so +10 then −10 leaves 0 with the flag still
    /// true.
    /// </summary>
    public void DodajKwote(string name, decimal value)
    {
        KwotyK[name] = Kwota(name) + value;
        if (KwotyK[name] != 0m) Flagi[name] = true;
    }

    public Dokument? Dokument { get; set; }
    public bool IsZakup { get; set; }
    public int Lp { get; set; }
    public string NumerFaktury { get; set; } = "";
    public string TypFaktury { get; set; } = "";
    public decimal Netto { get; set; }
    public decimal Vat { get; set; }
    public decimal Brutto { get; set; }
    public int MiesiacOkresu { get; set; }
    public string? TypDokumentu { get; set; }  // FP / WEW / RO
    public string? DokumentZakupu { get; set; }  // MK / WEW / VAT_RR
    public decimal Korekta68Netto { get; set; }
    public decimal Korekta69Vat { get; set; }
}
