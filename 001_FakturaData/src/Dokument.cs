/*
 * Represents a single sales document as a persistable record. It holds its own dates and a copy of
 * buyer, payer and bank-account details, along with totals, settlement, shipping and offer fields,
 * KSeF data and the JPK_V7 GTU and procedure flags. Related records are reached through nullable
 * ID columns, most of them paired with a virtual reference property, plus a collection of line
 * items. A few [NotMapped] getters only expose existing members under other names, so list filters
 * and validation can read them without adding columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    /// <summary>
    /// Derives from DokumentBase, which supplies NumerDokumentu; Nazwa reads that inherited member,
    /// so the filter name changes whenever the document number changes.
    /// </summary>
    public class Dokument : DokumentBase
    {
        public Dokument()
        {
            // Starts each new document with an empty item set, so items can be added straight away
            // without a null check; a HashSet holds an instance only once, so adding the same item
            // object twice has no effect.
            PozycjeDokumentu = new HashSet<PozycjaDokumentu>();
        }

        public int DokumentID { get; set; }

        /// <summary>
        /// All the date fields are nullable, so a null value means the date was never set rather
        /// than a default such as DateTime.MinValue.
        /// </summary>
        public DateTime? DataDokumentu { get; set; }
        public DateTime? DataRejestracji { get; set; }
        public DateTime? DataZakonczenia { get; set; }
        public DateTime? DataZamowienia { get; set; }
        public DateTime? DataWysylki { get; set; }
        public DateTime? TerminRealizacji { get; set; }
        public string MiejsceWystawienia { get; set; }
        public string WystawcaDokumentu { get; set; }
        public string OdbiorcaDokumentu { get; set; }
        public string Opis { get; set; }
        public string Uwagi { get; set; }
        public string DodatkowyTekst { get; set; }
        public string Oznaczenie { get; set; }
        public DateTime? DataOstatniegoPrzypomnienia { get; set; }
        /// <summary>
        /// True, gdy VAT dokumentu jest sumą kwot VAT pozycji (każda zaokrąglona do grosza);
        /// false, gdy liczony od sumy netto. Ustawiany przy dodaniu dokumentu wg
        /// FakturaDBContext.ZrodloMetodyVat.
        /// </summary>
        public bool VatSumaCzastkowych { get; set; }
        /// <summary>
        /// Nazwa filtra listy dokumentów; wartość to numer dokumentu.
        /// </summary>
        [NotMapped]
        public string Nazwa => NumerDokumentu;
        /// <summary>
        /// Stored as a nullable plain integer with no reference property, so nothing in this class
        /// ties the value to a category record.
        /// </summary>
        public int? KategoriaDokumentu { get; set; }
        public SposobSprzedazy SposobSprzedazy { get; set; }

        // Dane nabywcy zapisane w dokumencie.
        public string NazwaNabywcy { get; set; }
        /// <summary>
        /// These buyer fields are plain strings held in the document itself, so editing the
        /// Kotrahent record later does not change what an issued document shows.
        /// </summary>
        public string SymbolNabywcy { get; set; }
        public string AdresNabywcy { get; set; }
        public string KodNabywcy { get; set; }
        public string MiejscowoscNabywcy { get; set; }
        public string TelefonNabywcy { get; set; }
        public string FaksNabywcy { get; set; }
        public string EmailNabywcy { get; set; }
        public string WWWNabywcy { get; set; }
        public string NIPNabywcy { get; set; }
        public string RegonNabywcy { get; set; }

        /// <summary>
        /// Nazwa pola walidacji numeru NIP nabywcy; wartość to NIPNabywcy.
        /// </summary>
        [NotMapped]
        public string NIPFirmy => NIPNabywcy;

        // Płatnik, gdy inny niż nabywca.
        public string NazwaPlatnika { get; set; }
        /// <summary>
        /// The payer block keeps address, phone, fax and tax identifiers, but unlike the buyer
        /// block it has no symbol, e-mail or web field.
        /// </summary>
        public string AdresPlatnika { get; set; }
        public string KodPlatnika { get; set; }
        public string MiejscowoscPlatnika { get; set; }
        public string TelefonPlatnika { get; set; }
        public string FaksPlatnika { get; set; }
        public string NIPPlatnika { get; set; }
        public string RegonPlatnika { get; set; }

        // Rachunek bankowy zapisany w dokumencie (tekst i rozbity na części).
        public string KontoBankowe { get; set; }
        /// <summary>
        /// KontoBankowe holds the whole account as one text, while these fields keep the same
        /// account split into parts; nothing in this class keeps the two in step.
        /// </summary>
        public string KontoNazwaBanku { get; set; }
        public string KontoNumer { get; set; }
        public string KontoSwift { get; set; }
        public string KontoWaluta { get; set; }
        public string KontoOpis { get; set; }
        public bool KontoVAT { get; set; }

        // Wartości i rozliczenie.
        public decimal SumaNetto { get; set; }
        public decimal WartoscBrutto { get; set; }
        /// <summary>
        /// The discount is an int, so it cannot hold a fractional value; for example 2.5 would have
        /// to be stored as 2 or 3.
        /// </summary>
        public int Rabat { get; set; }
        /// <summary>
        /// Pola rozrachunkowe pochodne - utrzymuje je RozrachunkiService z tabeli Platnosci.
        /// </summary>
        public decimal Zaplacono { get; set; }
        public decimal Pozostalo { get; set; }
        public DateTime? DataZaplaty { get; set; }
        /// <summary>
        /// Because of [NotMapped], this value lives only in memory: it is lost when the document is
        /// saved and reloaded, and it must be filled in again by whatever code reads it.
        /// </summary>
        [NotMapped]
        public decimal WartoscKPiR { get; set; }
        public string SymbolWaluty { get; set; }
        /// <summary>
        /// The exchange rate is a decimal, so converted amounts avoid binary floating-point
        /// rounding; CzyPrzeliczycWalute records whether conversion is wanted at all.
        /// </summary>
        public decimal PrzelicznikWaluty { get; set; }
        public bool CzyPrzeliczycWalute { get; set; }

        public bool CzyCalyMiesiac { get; set; }
        public bool DrukujKwoteRabatu { get; set; }
        public bool FakturaUproszczona { get; set; }
        public bool TowarOtrzymano { get; set; }
        public bool Odliczenie50VAT { get; set; }
        public bool SplitPayment { get; set; }

        // Zamówienie i wysyłka.
        public string NrZamowienia { get; set; }
        /// <summary>
        /// The order status is a bare int; the class gives no list of valid values.
        /// </summary>
        public int StatusZamowienia { get; set; }
        public string NrPrzesylki { get; set; }
        public string FirmaSpedycyjna { get; set; }
        public decimal KosztyWysylki { get; set; }
        public string EmailWysylki { get; set; }
        public string MiejsceDostawy { get; set; }
        public string KrajPrzeznaczeniaNazwa { get; set; }
        public string KrajPrzeznaczeniaISO { get; set; }

        // Teksty oferty.
        public string OfertaOpis { get; set; }
        public string OfertaWarunkiPlatnosci { get; set; }
        public string OfertaTerminWykonania { get; set; }
        public string OfertaTekstStaly { get; set; }

        // KSeF i plik FKT.
        public string NumerKSeF { get; set; }
        /// <summary>
        /// The KSeF number and status are free strings, with no type here to restrict which
        /// statuses are allowed.
        /// </summary>
        public string StatusKSeF { get; set; }
        public string SciezkaPlikuFkt { get; set; }

        // Znaczniki GTU i procedur JPK_V7.
        public bool GTU_01 { get; set; }
        public bool GTU_02 { get; set; }
        public bool GTU_03 { get; set; }
        public bool GTU_04 { get; set; }
        public bool GTU_05 { get; set; }
        public bool GTU_06 { get; set; }
        public bool GTU_07 { get; set; }
        public bool GTU_08 { get; set; }
        public bool GTU_09 { get; set; }
        public bool GTU_10 { get; set; }
        public bool GTU_11 { get; set; }
        public bool GTU_12 { get; set; }
        public bool GTU_13 { get; set; }
        /// <summary>
        /// Each procedure flag, like each GTU flag above, is a separate bool; this class allows any
        /// combination, including flags that exclude each other.
        /// </summary>
        public bool OznSW { get; set; }
        public bool OznEE { get; set; }
        public bool OznTP { get; set; }
        public bool OznTT_WNT { get; set; }
        public bool OznTT_D { get; set; }
        public bool OznMR_UZ { get; set; }
        public bool OznI_42 { get; set; }
        public bool OznI_63 { get; set; }
        public bool OznB_SPV { get; set; }
        public bool OznB_SPV_DOSTAWA { get; set; }
        public bool OznB_MPV_PROWIZJA { get; set; }
        public bool OznMP { get; set; }
        public bool OznMarza { get; set; }
        public bool OznOSS { get; set; }
        public bool OznWSTO_EE { get; set; }
        public bool OznIED { get; set; }
        public bool OznFP { get; set; }
        public bool OznP_23 { get; set; }
        public bool OznSamofakturowanie { get; set; }
        public bool OznOdwrotneObciazenie { get; set; }
        public bool OznPodatekRozliczaNabywca { get; set; }
        public bool OznKorektaPodstawy { get; set; }
        public string PodstawaZwolnienia { get; set; }

        /// <summary>
        /// Each nullable ID here is paired with the reference property on the next line, except
        /// MagazynID and DokumentMagID, so a document can be saved without any of these links.
        /// </summary>
        public int? PodatnikID { get; set; }
        public virtual Podatnik Podatnik { get; set; }
        public int? KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
        public int? FormaPlatnosciID { get; set; }
        public virtual FormaPlatnosci FormaPlatnosci { get; set; }
        public int? TerminZaplatyID { get; set; }
        public virtual TerminZaplaty TerminZaplaty { get; set; }
        public int? SposobRozliczeniaID { get; set; }
        public virtual SposobRozliczenia SposobRozliczenia { get; set; }
        public int? WalutaID { get; set; }
        public virtual Waluta Waluta { get; set; }
        public int? WersjaJezykowaID { get; set; }
        public virtual WersjaJezykowa WersjaJezykowa { get; set; }
        public int? KrajPrzeznaczeniaID { get; set; }
        public virtual KrajPrzeznaczenia KrajPrzeznaczenia { get; set; }
        public int? WarunekDostawyID { get; set; }
        public virtual WarunekDostawy WarunekDostawy { get; set; }
        public int? RodzajTransportuID { get; set; }
        public virtual RodzajTransportu RodzajTransportu { get; set; }
        public int? RodzajTransakcjiID { get; set; }
        public virtual RodzajTransakcji RodzajTransakcji { get; set; }
        public int? MagazynID { get; set; }
        /// <summary>
        /// DokumentMagID is a plain ID with no reference property in this class, so code that needs
        /// the warehouse document has to load it separately.
        /// </summary>
        public int? DokumentMagID { get; set; }
        public int? UzytkownikID { get; set; }
        public virtual Uzytkownik Uzytkownik { get; set; }
        public int? FakturaCyklicznaID { get; set; }
        public virtual FakturaCykliczna FakturaCykliczna { get; set; }
        /// <summary>
        /// Dokument korygowany (dla korekty).
        /// </summary>
        public int? OryginalnyDokumentID { get; set; }
        /// <summary>
        /// This property points back to another Dokument, the corrected one; for a document that is
        /// not a correction, both the ID and the reference stay null.
        /// </summary>
        public virtual Dokument OryginalnyDokument { get; set; }

        /// <summary>
        /// The setter is public, so loading code or callers can replace the set created in the
        /// constructor, including with null.
        /// </summary>
        public virtual ICollection<PozycjaDokumentu> PozycjeDokumentu { get; set; }
        /// <summary>
        /// Nazwa pola walidacji listy pozycji; to samo co PozycjeDokumentu.
        /// </summary>
        [NotMapped]
        public ICollection<PozycjaDokumentu> Pozycje => PozycjeDokumentu;
    }
}
