/*
 * Maps each TypyDokumentowEnum value to its properties through plain switch statements, without
 * touching the database. CzyDokumentZakupu decides purchase versus sale, and KlasyfikujGrupe uses
 * it as the fallback that splits the remaining types into Zakupy and Faktury.
 * FakturaDBContext.EnsureDocumentTypes turns those groups into stored categories and takes each
 * new type's name from NazwaTypu. CzyDokumentBezVat works either on raw values or on a loaded
 * Dokument.
 */
namespace FakturaData
{
    /// <summary>
    /// Cechy typów dokumentów: zakup czy sprzedaż, nazwa na wydruku, grupa uprawnień, brak VAT
    /// i kolumny tabeli pozycji.
    /// </summary>
    public static class DokumentTypy
    {
        /// <summary>
        /// Widoczność kolumn tabeli pozycji dla typu dokumentu.
        /// </summary>
        public class KolumnyPozycjiConfig
        {
            /// <summary>
            /// Three flags default to true and ShowWartoscPrzedRabatem to false, so a plain new
            /// instance is the layout for every type except the two commercial invoice types.
            /// </summary>
            public bool ShowPkwiu { get; set; } = true;
            public bool ShowJm { get; set; } = true;
            public bool ShowKwotaVat { get; set; } = true;
            public bool ShowWartoscPrzedRabatem { get; set; }
        }

        /// <summary>
        /// Seven types count as purchases; any value not listed falls to default and counts as a
        /// sale.
        /// </summary>
        public static bool CzyDokumentZakupu(TypyDokumentowEnum typ)
        {
            switch (typ)
            {
                case TypyDokumentowEnum.PZ:
                case TypyDokumentowEnum.FVZakup:
                case TypyDokumentowEnum.FRR:
                case TypyDokumentowEnum.FWNT:
                case TypyDokumentowEnum.RachunekZakupu:
                case TypyDokumentowEnum.ParagonZakupu:
                case TypyDokumentowEnum.ZamowienieDlaDostawcy:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Also supplies the Name stored for each new TypDokumentu by EnsureDocumentTypes; a value
        /// without a case falls back to typ.ToString(), the enum member name.
        /// </summary>
        public static string NazwaTypu(TypyDokumentowEnum typ)
        {
            switch (typ)
            {
                case TypyDokumentowEnum.WZ: return "Wydanie zewnętrzne";
                case TypyDokumentowEnum.PZ: return "Przyjęcie zewnętrzne";
                case TypyDokumentowEnum.MM: return "Przesunięcie międzymagazynowe";
                case TypyDokumentowEnum.RW: return "Rozchód wewnętrzny";
                case TypyDokumentowEnum.PW: return "Przychód wewnętrzny";
                case TypyDokumentowEnum.KP: return "Kasa przyjmie";
                case TypyDokumentowEnum.KW: return "Kasa wypłaci";
                case TypyDokumentowEnum.FVSprzedaz: return "Faktura VAT";
                case TypyDokumentowEnum.FVZakup: return "Faktura zakupu";
                case TypyDokumentowEnum.FVMP: return "Faktura VAT MP";
                case TypyDokumentowEnum.FVProforma: return "Faktura pro forma";
                case TypyDokumentowEnum.FKorekta: return "Faktura korygująca";
                case TypyDokumentowEnum.Fzaliczkowa: return "Faktura zaliczkowa";
                case TypyDokumentowEnum.Fkoncowa: return "Faktura końcowa";
                case TypyDokumentowEnum.FRR: return "Faktura VAT RR";
                case TypyDokumentowEnum.Feksportowa: return "Faktura eksportowa";
                case TypyDokumentowEnum.Rachunek: return "Rachunek";
                case TypyDokumentowEnum.RachunekZakupu: return "Rachunek zakupu";
                case TypyDokumentowEnum.Paragon: return "Paragon";
                case TypyDokumentowEnum.ParagonZakupu: return "Paragon zakupu";
                case TypyDokumentowEnum.Fmarza: return "Faktura VAT marża";
                case TypyDokumentowEnum.Fwewnetrzna: return "Faktura wewnętrzna";
                case TypyDokumentowEnum.Fzbiorcza: return "Faktura zbiorcza";
                case TypyDokumentowEnum.FWDT: return "Faktura WDT";
                case TypyDokumentowEnum.FWNT: return "Faktura WNT";
                case TypyDokumentowEnum.ZamowienieOdKlienta: return "Zamówienie od klienta";
                case TypyDokumentowEnum.ZamowienieDlaDostawcy: return "Zamówienie dla dostawcy";
                case TypyDokumentowEnum.ZlecenieWewnetrzne: return "Zlecenie wewnętrzne";
                case TypyDokumentowEnum.Oferta: return "Oferta";
                case TypyDokumentowEnum.CommercialInvoice: return "Commercial Invoice";
                case TypyDokumentowEnum.CommercialInvoiceProforma: return "Commercial Invoice Proforma";
                case TypyDokumentowEnum.DowodWewnetrzny: return "Dowód wewnętrzny";
                case TypyDokumentowEnum.FakturaZlom: return "Faktura VAT (złom)";
                case TypyDokumentowEnum.Refaktura: return "Refaktura";
                case TypyDokumentowEnum.BW: return "Bank wypłaci";
                case TypyDokumentowEnum.BP: return "Bank przyjmie";
                default: return typ.ToString();
            }
        }

        /// <summary>
        /// Grupa uprawnień profilu, do której należy typ dokumentu.
        /// </summary>
        public static GrupaDokumentow KlasyfikujGrupe(TypyDokumentowEnum typ)
        {
            // Explicit groups win over the purchase test: PZ is a purchase per CzyDokumentZakupu
            // but lands in Magazynowe, and ZamowienieDlaDostawcy lands in OfertyZamowienia, so
            // neither reaches Zakupy.
            switch (typ)
            {
                case TypyDokumentowEnum.WZ:
                case TypyDokumentowEnum.PZ:
                case TypyDokumentowEnum.MM:
                case TypyDokumentowEnum.RW:
                case TypyDokumentowEnum.PW:
                    return GrupaDokumentow.Magazynowe;
                case TypyDokumentowEnum.KP:
                case TypyDokumentowEnum.KW:
                case TypyDokumentowEnum.BW:
                case TypyDokumentowEnum.BP:
                    return GrupaDokumentow.Kasowe;
                case TypyDokumentowEnum.Paragon:
                    return GrupaDokumentow.Paragon;
                case TypyDokumentowEnum.Rachunek:
                    return GrupaDokumentow.Rachunek;
                case TypyDokumentowEnum.ZamowienieOdKlienta:
                case TypyDokumentowEnum.ZamowienieDlaDostawcy:
                case TypyDokumentowEnum.ZlecenieWewnetrzne:
                case TypyDokumentowEnum.Oferta:
                    return GrupaDokumentow.OfertyZamowienia;
                default:
                    // Remaining types split on CzyDokumentZakupu: FVZakup, FRR, FWNT,
                    // RachunekZakupu and ParagonZakupu go to Zakupy, the rest, e.g. FVSprzedaz,
                    // Fmarza or CommercialInvoice, to Faktury.
                    return CzyDokumentZakupu(typ) ? GrupaDokumentow.Zakupy : GrupaDokumentow.Faktury;
            }
        }

        /// <summary>
        /// Dokument bez VAT: rachunek, dowód wewnętrzny, dokument podatnika zwolnionego albo korekta
        /// takiego dokumentu.
        /// </summary>
        public static bool CzyDokumentBezVat(TypyDokumentowEnum typ, bool podatnikZwolniony, TypyDokumentowEnum? typOryginalu)
        {
            // An exempt taxpayer makes a document of any type VAT-free before the type is looked
            // at.
            if (podatnikZwolniony)
                return true;
            // A correction is judged by the type it corrects, so a FKorekta of a Rachunek is
            // VAT-free, while a FKorekta with no known original stays FKorekta and returns false.
            if (typ == TypyDokumentowEnum.FKorekta && typOryginalu.HasValue)
                typ = typOryginalu.Value;
            // Apart from the exemption, only these three types are VAT-free; Paragon or
            // FVSprzedaz, for instance, return false.
            return typ == TypyDokumentowEnum.Rachunek
                || typ == TypyDokumentowEnum.RachunekZakupu
                || typ == TypyDokumentowEnum.DowodWewnetrzny;
        }

        /// <summary>
        /// Reads the three inputs off a Dokument: a null document or one without TypDokumentu
        /// returns false, a missing Podatnik counts as not exempt, and a missing original leaves
        /// the type unchanged. The navigations are lazy proxies, so they must be reachable while
        /// the document's context is open, otherwise they read as null and change the answer.
        /// </summary>
        public static bool CzyDokumentBezVat(Dokument dok)
        {
            if (dok?.TypDokumentu == null)
                return false;
            return CzyDokumentBezVat(dok.TypDokumentu.TypyDokumentowEnum,
                dok.Podatnik?.PodatnikZwolniony ?? false,
                dok.OryginalnyDokument?.TypDokumentu?.TypyDokumentowEnum);
        }

        /// <summary>
        /// Commercial invoice nie ma kolumn PKWiU i kwoty VAT; pokazuje wartość przed rabatem.
        /// </summary>
        public static KolumnyPozycjiConfig GetKolumnyPozycjiConfig(TypyDokumentowEnum typ)
        {
            // Both commercial invoice variants get the same reduced layout; ShowJm keeps its
            // default true.
            if (typ == TypyDokumentowEnum.CommercialInvoice || typ == TypyDokumentowEnum.CommercialInvoiceProforma)
                return new KolumnyPozycjiConfig { ShowPkwiu = false, ShowKwotaVat = false, ShowWartoscPrzedRabatem = true };
            // A new instance on each call, so a caller may change the flags without affecting
            // other documents.
            return new KolumnyPozycjiConfig();
        }
    }
}
