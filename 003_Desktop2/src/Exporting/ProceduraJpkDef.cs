/*
 * Describes one JPK procedure: a code, display text, description, and a getter/setter pair that
 * reads or writes the matching marker on a Dokument.
 */
using System;
using FakturaData;

namespace Desktop2.Exporting;

public sealed class ProceduraJpkDef
{
    public ProceduraJpkDef(string code, string fullText, string opis, Func<Dokument, bool> get, Action<Dokument, bool> set)
    {
        Code     = code;
        FullText = fullText;
        Opis     = opis;
        Get      = get;
        Set      = set;
    }

    public string Code { get; }
    public string FullText { get; }
    public string Opis { get; }
    public Func<Dokument, bool> Get { get; }
    public Action<Dokument, bool> Set { get; }

    /// <summary>
    /// Cuts the text after the first " - ", so "TP - x" gives "TP - ". Texts starting with "FP - "
    /// or "Procedura mar" come back whole, and so do texts with no separator or with one at index
    /// 0.
    /// </summary>
    public string Token
    {
        get
        {
            if (FullText.StartsWith("FP - ", StringComparison.Ordinal) ||
                FullText.StartsWith("Procedura mar", StringComparison.Ordinal))
                return FullText;
            int idx = FullText.IndexOf(" - ", StringComparison.Ordinal);
            return idx > 0 ? FullText[..(idx + 3)] : FullText;
        }
    }
}
