/*
 * Holds the ordered column names for one per-invoice M3 JPK VAT row: sales flags and K fields in
 * Sprzedaz, purchase ones in Zakup, with Wszystkie joining both in that order.
 */
using System.Linq;

namespace Desktop2.Exporting;

/// <summary>
/// Nazwy kolumn M3 JPK VAT (wiersz jednej faktury).
/// </summary>
public static class JpkV7Kolumny3
{
    public static readonly string[] Sprzedaz =
    [
        "GTU_01", "GTU_02", "GTU_03", "GTU_04", "GTU_05", "GTU_06", "GTU_07", "GTU_08",
        "GTU_09", "GTU_10", "GTU_11", "GTU_12", "GTU_13",
        "WSTO_EE", "IED", "TP", "TT_WNT", "TT_D", "MR_T", "MR_UZ",
        "I_42", "I_63", "B_SPV", "B_SPV_DOSTAWA", "B_MPV_PROWIZJA", "KorektaPodstawyOpodt",
        "K_10", "K_11", "K_12", "K_13", "K_14", "K_15", "K_16", "K_17", "K_18",
        "K_19", "K_20", "K_21", "K_22", "K_23", "K_24", "K_25", "K_26", "K_27",
        "K_28", "K_29", "K_30", "K_31", "K_32", "K_33", "K_34", "K_35", "K_36",
        "SprzedazVAT_Marza",
    ];

    public static readonly string[] Zakup =
    [
        "IMP", "K_40", "K_41", "K_42", "K_43", "K_44", "K_45", "K_46", "K_47",
        "ZakupVAT_Marza",
    ];

    /// <summary>
    /// A new array is built on every access, so a caller may change the result without touching
    /// Sprzedaz or Zakup; sales names always come before purchase names.
    /// </summary>
    public static string[] Wszystkie => Sprzedaz.Concat(Zakup).ToArray();
}
