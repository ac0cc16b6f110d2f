/*
 * Turns a list of documents into M3 JPK VAT rows, one per document, with sales rows first and
 * purchase rows after. Build splits the documents through JpkV7MExportService, numbers the rows
 * with one counter shared by both groups, and hands each document to BuildSprzedazRow or
 * BuildZakupRow. Each of those sums item values, fills the row header, sets flags from document
 * markers, the settlement-method name and item procedures, then routes amounts into K fields
 * through DodajKwote, which also raises the flag of any field whose total is non-zero.
 */
using System.Collections.Generic;
using System.Linq;
using FakturaData;

namespace Desktop2.Exporting;

internal static class JpkV7M3RowBuilder
{
    public static List<JpkV7Wiersz3Model> Build(List<Dokument> dokumenty, bool wgDatyWystawienia)
    {
        JpkV7MExportService.SplitDokumenty(dokumenty, out var sprzedaz, out var zakup);

        var rows = new List<JpkV7Wiersz3Model>();
        // Pre-incremented below, so numbering starts at 1 and runs on from the last sales row into
        // purchases; two sales and one purchase give Lp 1, 2, 3.
        int lp = 0;

        foreach (var dok in sprzedaz)
            rows.Add(BuildSprzedazRow(dok, ++lp, wgDatyWystawienia));

        foreach (var dok in zakup)
            rows.Add(BuildZakupRow(dok, ++lp, wgDatyWystawienia));

        return rows;
    }

    /// <summary>
    /// Uses the issue date when wgDatyWystawienia is set; otherwise it uses DataDokumentu, and
    /// falls back to the issue date when that is null. Only the month is kept, not the year.
    /// </summary>
    private static int MiesiacOkresu(Dokument dok, bool wgDatyWystawienia) =>
        wgDatyWystawienia
            ? dok.DataWystawienia.Month
            : dok.DataDokumentu?.Month ?? dok.DataWystawienia.Month;

    private static JpkV7Wiersz3Model BuildSprzedazRow(Dokument dok, int lp, bool wgDatyWystawienia)
    {
        // A null item collection is treated as empty, so netto and VAT come out as zero instead of
        // failing on a null collection.
        var pozycje = (dok.PozycjeDokumentu ?? []).ToList();
        var netto = pozycje.Sum(p => p.WartoscNetto);
        var vat = pozycje.Sum(p => p.KwotaVAT);

        var model = new JpkV7Wiersz3Model
        {
            Dokument = dok,
            IsZakup = false,
            Lp = lp,
            NumerFaktury = dok.NumerDokumentu,
            TypFaktury = dok.TypDokumentu?.Name ?? "",
            Netto = netto, Vat = vat, Brutto = netto + vat,
            MiesiacOkresu = MiesiacOkresu(dok, wgDatyWystawienia),
        };

        var typ = dok.TypDokumentu?.TypyDokumentowEnum;
        var sposob = dok.SposobRozliczenia?.Name ?? string.Empty;
        // TypDokumentu
        if (dok.OznFP) model.TypDokumentu = "FP";
        else if (typ == TypyDokumentowEnum.Fwewnetrzna || sposob.StartsWith("WEW")) model.TypDokumentu = "WEW";
        else if (sposob.StartsWith("RO")) model.TypDokumentu = "RO";

        // GTU flags
        var gtuZPozycji = new bool[14];
        // Index 0 of the 14-slot array is unused, so GTU numbers 1–13 map straight to indexes. For
        // each item, the tag text is checked first, then the goods name, then the item name; the
        // first non-zero number wins.
        foreach (var poz in pozycje)
        {
            int gtu = JpkV7MExportService.WykryjNumerGtu(poz.Towar?.WszystkieTag);
            if (gtu == 0) gtu = JpkV7MExportService.WykryjNumerGtu(poz.Towar?.Name);
            if (gtu == 0) gtu = JpkV7MExportService.WykryjNumerGtu(poz.NazwaPozycji);
            if (gtu > 0) gtuZPozycji[gtu] = true;
        }

        bool[] gtuDokumentu =
        [
            false, dok.GTU_01, dok.GTU_02, dok.GTU_03, dok.GTU_04, dok.GTU_05,
            dok.GTU_06, dok.GTU_07, dok.GTU_08, dok.GTU_09, dok.GTU_10,
            dok.GTU_11, dok.GTU_12, dok.GTU_13,
        ];
        // A GTU flag is set when either the document's own property or any item marks it; this
        // loop only sets flags to true and never clears them.
        for (int g = 1; g <= 13; g++)
            if (gtuDokumentu[g] || gtuZPozycji[g])
                model.SetFlag($"GTU_{g:00}", true);

        // Procedures
        var proceduryZPozycji = ProceduryJpkHelper.WyliczProceduryZPozycji(dok);
        // isUsedGoods excludes names containing "biura podróży", so a name with both substrings
        // yields MR_T only, not MR_UZ.
        bool isBiuro = sposob.Contains("biura podróży");
        bool isUsedGoods = sposob.Contains("marży") && !isBiuro;
        // "B_SPV" is a substring of "B_SPV_DOSTAWA", so a cross-border match is used below to keep
        // the name-based B_SPV flag from also being set.
        bool isCrossBorderB2B = sposob.Contains("B_SPV_DOSTAWA") || proceduryZPozycji.Contains("B_SPV_DOSTAWA");

        // The "oss" test ignores case; the other Contains tests in this method are case-sensitive.
        if (dok.OznWSTO_EE || dok.OznOSS || dok.OznSW || sposob.Contains("SW -")
            || sposob.Contains("WSTO_EE")
            || sposob.IndexOf("oss", System.StringComparison.OrdinalIgnoreCase) >= 0
            || proceduryZPozycji.Contains("WSTO_EE"))
            model.SetFlag("WSTO_EE", true);

        if (dok.OznIED || dok.OznEE || sposob.Contains("EE -") || sposob.Contains("IED")
            || proceduryZPozycji.Contains("IED"))
            model.SetFlag("IED", true);

        if (dok.OznTP || sposob.Contains("TP -")) model.SetFlag("TP", true);
        if (dok.OznTT_WNT || sposob.Contains("TT_WNT")) model.SetFlag("TT_WNT", true);
        if (dok.OznTT_D || sposob.Contains("TT_D") || proceduryZPozycji.Contains("TT_D"))
            model.SetFlag("TT_D", true);

        if (dok.OznMarza || isBiuro) model.SetFlag("MR_T", true);
        if (dok.OznMR_UZ || isUsedGoods) model.SetFlag("MR_UZ", true);

        if (dok.OznI_42 || sposob.Contains("I_42") || proceduryZPozycji.Contains("I_42"))
            model.SetFlag("I_42", true);

        if (dok.OznI_63 || sposob.Contains("I_63") || proceduryZPozycji.Contains("I_63"))
            model.SetFlag("I_63", true);

        if (dok.OznB_SPV || proceduryZPozycji.Contains("B_SPV")
            || (sposob.Contains("B_SPV") && !isCrossBorderB2B))
            model.SetFlag("B_SPV", true);

        if (dok.OznB_SPV_DOSTAWA || isCrossBorderB2B) model.SetFlag("B_SPV_DOSTAWA", true);

        if (dok.OznB_MPV_PROWIZJA || sposob.Contains("B_MPV_PROWIZJA") || proceduryZPozycji.Contains("B_MPV_PROWIZJA"))
            model.SetFlag("B_MPV_PROWIZJA", true);

        if (dok.OznKorektaPodstawy) model.SetFlag("KorektaPodstawyOpodt", true);

        // Money fields
        bool isNabywcaZagraniczny = JpkV7MExportService.IsNabywcaZagraniczny(dok);

        // Branches are exclusive and the first match wins: WNT (K_23/K_24), WDT (K_21), export of
        // goods (K_22); receipts, bills and corrections take the per-rate split below.
        if (typ == TypyDokumentowEnum.FWNT)
        {
            model.DodajKwote("K_23", netto);
            model.DodajKwote("K_24", vat);
            // With a foreign counterparty the WNT VAT goes to K_35 as well as K_24.
            if (isNabywcaZagraniczny) model.DodajKwote("K_35", vat);
        }
        else if (typ == TypyDokumentowEnum.FWDT)
        {
            model.DodajKwote("K_21", netto);
        }
        else if (typ == TypyDokumentowEnum.Feksportowa)
        {
            model.DodajKwote("K_22", netto);
            if (false)
            {
                model.DodajKwote("K_31", netto);
                model.DodajKwote("K_32", vat);
            }
        }
        else if (false)
        {
            model.DodajKwote("K_27", netto);
            model.DodajKwote("K_28", vat);
        }
        else if (JpkV7MExportService.IsOdwrotneObciazenie(dok))
        {
            model.DodajKwote("K_29", netto);
            model.DodajKwote("K_30", vat);
        }
        else if (isNabywcaZagraniczny)
        {
            model.DodajKwote("K_11", netto);
            model.DodajKwote("K_12", netto);
        }
        else
        {
            // Only the zw, 0, 5, 8 and 23 groups from GroupByVatRate are written on this path; the
            // document totals netto and vat are not used here.
            var g = JpkV7MExportService.GroupByVatRate(pozycje);
            model.DodajKwote("K_10", g.NettoZw);
            model.DodajKwote("K_13", g.Netto0);
            model.DodajKwote("K_15", g.Netto5);
            model.DodajKwote("K_16", g.Vat5);
            model.DodajKwote("K_17", g.Netto8);
            model.DodajKwote("K_18", g.Vat8);
            model.DodajKwote("K_19", g.Netto23);
            model.DodajKwote("K_20", g.Vat23);

            // Korekta 68/69: corrections for rates 5/8/23 on correcting invoices
            if (typ == TypyDokumentowEnum.FKorekta)
            {
                // Only items linked to an original and taxed at 5, 8 or 23 percent count. Each
                // new-minus-original difference is rounded to two places, half away from zero, and
                // accumulated: netto 120.00 against an original of 100.00 adds 20.00 to
                // Korekta68Netto.
                foreach (var poz in pozycje)
                {
                    if (poz.OryginalnaPozycja == null) continue;
                    decimal proc = JpkV7MExportService.GetVatPercent(poz.StawkaVAT);
                    if (proc is 5m or 8m or 23m)
                    {
                        model.Korekta68Netto += System.Math.Round(poz.WartoscNetto - poz.OryginalnaPozycja.WartoscNetto, 2, System.MidpointRounding.AwayFromZero);
                        model.Korekta69Vat += System.Math.Round(poz.KwotaVAT - poz.OryginalnaPozycja.KwotaVAT, 2, System.MidpointRounding.AwayFromZero);
                    }
                }
            }
        }

        // The margin amount is the gross (netto + vat). It is added regardless of which money
        // branch ran above, so it can sit alongside K_10–K_20 or K_23/K_24.
        if (typ == TypyDokumentowEnum.Fmarza || dok.OznMarza || dok.OznMR_UZ || isBiuro || isUsedGoods)
            model.DodajKwote("SprzedazVAT_Marza", netto + vat);

        return model;
    }

    private static JpkV7Wiersz3Model BuildZakupRow(Dokument dok, int lp, bool wgDatyWystawienia)
    {
        var pozycje = (dok.PozycjeDokumentu ?? []).ToList();
        decimal netto = pozycje.Sum(p => p.WartoscNetto);
        decimal vat   = pozycje.Sum(p => p.KwotaVAT);

        // A negative gross forces both sums negative: netto 100 and VAT 23 on a document with
        // WartoscBrutto −123 become −100 and −23. A positive gross leaves the summed signs
        // unchanged.
        if (dok.WartoscBrutto < 0)
        {
            netto = -System.Math.Abs(netto);
            vat   = -System.Math.Abs(vat);
        }

        // Halving comes after the sign fix and before the model is filled, so Vat, Brutto,
        // K_41/K_43 and the margin amount all use the halved VAT. For example, 23.45 / 2 = 11.725
        // rounds to 11.73.
        if (dok.Odliczenie50VAT)
            vat = System.Math.Round(vat / 2m, 2, System.MidpointRounding.AwayFromZero);

        var model = new JpkV7Wiersz3Model
        {
            Dokument = dok,
            IsZakup = true,
            Lp = lp,
            NumerFaktury = dok.NumerDokumentu,
            TypFaktury = dok.TypDokumentu?.Name ?? "",
            Netto = netto, Vat = vat, Brutto = netto + vat,
            MiesiacOkresu = MiesiacOkresu(dok, wgDatyWystawienia),
        };

        string sposob = dok.SposobRozliczenia?.Name ?? string.Empty;
        // In the chain below, the first match wins: an internal type or a "WEW" name beats VAT_RR,
        // which beats MK. If none matches, DokumentZakupu stays null.
        var typ = dok.TypDokumentu?.TypyDokumentowEnum;

        // Zakup: Typ dokumentu
        if (typ == TypyDokumentowEnum.Fwewnetrzna || sposob.StartsWith("WEW"))
            model.DokumentZakupu = "WEW";
        else if (typ == TypyDokumentowEnum.FRR || sposob.StartsWith("VAT_RR"))
            model.DokumentZakupu = "VAT_RR";
        else if (sposob.StartsWith("MK"))
            model.DokumentZakupu = "MK";

        // Zakup: IMP flag
        if (sposob.StartsWith("IMP")) model.SetFlag("IMP", true);

        // Fixed-asset documents go to K_40/K_41 and all others to K_42/K_43; DodajKwote flags each
        // field only when its amount is non-zero.
        if (JpkV7MExportService.IsSrodekTrwaly(dok))
        {
            model.DodajKwote("K_40", netto);
            model.DodajKwote("K_41", vat);
        }
        else
        {
            model.DodajKwote("K_42", netto);
            model.DodajKwote("K_43", vat);
        }

        if (typ == TypyDokumentowEnum.Fmarza || dok.OznMarza || sposob.Contains("marży"))
            model.DodajKwote("ZakupVAT_Marza", netto + vat);

        return model;
    }
}
