/*
 * Holds a fixed registry of style definitions keyed 1 to 8 and hands out adapters over them. Every
 * lookup goes through NormalizeStyleId, which sends unknown ids to style 1 and does the same for
 * id 8 unless a custom template exists. As a result, GetDef and Get always return a registered
 * definition. The definitions are created once in a static dictionary, so every adapter for the
 * same id shares one InvoiceStyleDef together with its Font objects.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraPrinting;
using LabelPosition = Desktop2.Helpers.Printing.LabelPosition;

namespace Desktop2.Reports;

/// <summary>
/// Fabryka stylow wydruku faktur.
/// Rejestr danych stylow zyje w <see cref="InvoiceStyleDef"/>, aktualna forma wydruku klasyczna
/// pozostaje przez <see cref="InvoiceStyleAdapter"/>.
/// </summary>
public static class StylWydrukuFactory
{
    /// <summary>
    /// Entries are built positionally, so argument order must match the InvoiceStyleDef
    /// constructor; many trailing arguments are bools, and swapping two of them still compiles but
    /// changes the printed layout.
    /// </summary>
    private static readonly Dictionary<int, InvoiceStyleDef> _styles = new()
    {
        [1] = new InvoiceStyleDef("Klasyczny (ramki)",
            BorderSide.Right | BorderSide.Left | BorderSide.Top | BorderSide.Bottom, Color.FromArgb(230, 230, 230), 1f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 5f, false, LabelPosition.Right, FontStyle.Bold | FontStyle.Italic, true, false, false, false, false,
            false, false, 18f),
        [2] = new InvoiceStyleDef("Nowoczesny (bez ramek, wciecie)",
            BorderSide.None, Color.FromArgb(230, 230, 230), 1f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 25f, false, LabelPosition.Right, FontStyle.Bold | FontStyle.Italic, true, false, false, false, true,
            false, false, 18f),
        [3] = new InvoiceStyleDef("Wysrodkowany CAPS",
            BorderSide.None, Color.White, 1f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 5f, false, LabelPosition.Center, FontStyle.Bold, false, false, true, false, false,
            false, false, 18f),
        [4] = new InvoiceStyleDef("Klasyczny + bloczek przelewu",
            BorderSide.Right | BorderSide.Left | BorderSide.Top | BorderSide.Bottom, Color.FromArgb(230, 230, 230), 1f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 5f, false, LabelPosition.Right, FontStyle.Bold | FontStyle.Italic, true, false, false, false, false,
            false, true, 18f),
        [5] = new InvoiceStyleDef("Ramki + kolka przy podpisach",
            BorderSide.Right | BorderSide.Left | BorderSide.Top | BorderSide.Bottom, Color.FromArgb(230, 230, 230), 2f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 5f, false, LabelPosition.Right, FontStyle.Italic, true, false, false, false, false,
            true, false, 18f),
        [6] = new InvoiceStyleDef("Podkreslony naglowek + kolka",
            BorderSide.None, Color.FromArgb(230, 230, 230), 1f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 5f, true, LabelPosition.Right, FontStyle.Italic, true, false, false, false, false,
            true, false, 18f),
        [7] = new InvoiceStyleDef("Dwulinijkowy naglowek",
            BorderSide.None, Color.FromArgb(230, 230, 230), 1f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 5f, true, LabelPosition.Right, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline,
            false, false, false, true, false, false, false, 18f),
        [8] = new InvoiceStyleDef("Wlasny",
            BorderSide.None, Color.FromArgb(230, 230, 230), 1f,
            new Font("Tahoma", 9.75f, FontStyle.Bold), 5f, false, LabelPosition.Right, FontStyle.Bold | FontStyle.Italic, false, false, false, false, false,
            false, false, 18f),
    };

    /// <summary>Sprawdza dostepnosc stylu przed zapisem ustawien wydruku.</summary>
    public static bool IsStyleAvailable(int id) => id == 8
        ? CustomInvoiceTemplateService.TemplateExists()
        : _styles.ContainsKey(id);

    /// <summary>
    /// Requires both a registry entry and availability: 42 maps to 1, 8 stays 8 only while
    /// CustomInvoiceTemplateService reports a template, and ids 1 to 7 pass through unchanged.
    /// </summary>
    public static int NormalizeStyleId(int id) => _styles.ContainsKey(id) && IsStyleAvailable(id) ? id : 1;

    /// <summary>
    /// After normalising, the lookup finds an entry for every input; the fallback to style 1
    /// matches the normalisation default.
    /// </summary>
    public static InvoiceStyleDef GetDef(int id) => _styles.TryGetValue(NormalizeStyleId(id), out var def) ? def : _styles[1];

    /// <summary>Zwraca adapter uzywany przez obecny, klasyczny silnik XRReport.</summary>
    public static StylWydruku Get(int id) => new InvoiceStyleAdapter(GetDef(id));
}
