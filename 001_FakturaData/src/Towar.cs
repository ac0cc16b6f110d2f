/*
 * Defines product groups and the product/service entity. A Towar carries identifiers, purchase
 * prices, three tiers of net and gross sale prices, optional links to a group, unit and VAT rate,
 * and its per-warehouse stock rows. Three read-only views derive from those stock rows: quantity
 * as text, warehouse names and net stock value. All three are filtered by the static
 * AktywnyMagazynID, which every Towar instance shares. Validation requires a name and a positive
 * unit key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;


namespace FakturaData
{
    public class GrupaTowarow : IDataErrorInfo
    {
        public GrupaTowarow()
        {
            Towary = new HashSet<Towar>();
        }

        public int GrupaTowarowID { get; set; }
        public string Name { get; set; }

        public virtual ICollection<Towar> Towary { get; set; }

        #region IDataErrorInfo Members

        /// <summary>
        /// Non-null only when the group name is blank.
        /// </summary>
        public string Error
        {
            get
            {
                if (this["Name"] != null)
                {
                    return "Correct values";
                }

                return null;
            }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    if (string.IsNullOrWhiteSpace(Name))
                    {
                        return "Proszę podać nazwę grupy towarów.";
                    }
                }


                return null;
            }
        }


        #endregion
    }

    public class Towar : IDataErrorInfo
    {

        /// <summary>
        /// Every collection starts empty, so the stock-based properties below can count and sum a
        /// new instance without loading anything.
        /// </summary>
        public Towar()
        {
            PozycjeDokumentu = new HashSet<PozycjaDokumentu>();
            PozycjeDokumentuMag = new HashSet<PozycjaDokumentuMag>();
            StanyMagazynowe = new HashSet<StanMagazynowy>();
            Towary = new HashSet<Towar>();
            CechyTowarowRelacja = new HashSet<CechaTowaru>();
        }

        public int TowarID { get; set; }

        [MaxLength]
        public byte[] Photo { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public string KodEAN { get; set; }
        public string PKWiU { get; set; }

        public TypTowaruEnum TypTowaruEnum { get; set; }
        public bool isTowar { get; set; }

        public bool EwidencjaStanu { get; set; }
        public bool SpozaCennika { get; set; }
        public string CechyTowaru { get; set; }
        public string CN { get; set; }
        public string WszystkieTag { get; set; }
        public string NrFakturyZakupu { get; set; }
        public string Dostawca { get; set; }
        public DateTime? DataPrzyjscia { get; set; }
        public DateTime? DataWyjscia { get; set; }
        public string LinkZdjecia { get; set; }

        public decimal? CenaZakupu { get; set; }
        public decimal? CenaZakupuBrutto { get; set; }

        public decimal? OdliczVATProcent { get; set; }

        /// <summary>
        /// True = nazwa towaru / usługi jest sprawdzana pod kątem pisowni.
        /// </summary>
        public bool SprawdzajPisownie { get; set; }

        /// <summary>
        /// True = towar traktowany jako środek trwały.
        /// </summary>
        public bool KsiegowacJakoSrodekTrwaly { get; set; }


        /// <summary>
        /// Marked as database-computed and given an empty private setter: the getter works the
        /// value out from StanyMagazynowe on every read, and assignments are discarded.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string IloscTowaru
        {
            get
            {
                // Without stock tracking the text is "---", whatever stock rows exist.
                if (EwidencjaStanu == false)
                {
                    // Towary bez ewidencji nie mają stanu
                    return "---";
                }
                else
                {
                    decimal ilosc = 0;
                    // No stock rows gives "0" directly; rows that all miss the active warehouse
                    // also end at "0" through the loop.
                    if (StanyMagazynowe.Count() == 0)
                        return "0";
                    // Sums the quantities of rows in the active warehouse, or of all rows when
                    // none is set. For example, rows of 5 in warehouse 1 and 3 in warehouse 2 give
                    // "5" with AktywnyMagazynID = 1 and "8" with it null.
                    foreach (var item in StanyMagazynowe)
                    {
                        if (AktywnyMagazynID != null)
                        {
                            if (item.MagazynID == AktywnyMagazynID.Value)
                            {
                                ilosc = ilosc + item.Ilosc;
                            }
                        }
                        else
                        {
                            ilosc = ilosc + item.Ilosc;
                        }

                    }
                    // decimal.ToString() uses the current culture, so the decimal separator
                    // follows it.
                    return ilosc.ToString();
                }
            }
            private set { }
        }

        /// <summary>
        /// Static, so one selection applies to every Towar at once; changing it changes what
        /// IloscTowaru, NazwaMagazynu and WartoscNettoStanu report for all instances on their next
        /// read.
        /// </summary>
        public static int? AktywnyMagazynID { get; set; }

        [NotMapped]
        public string NazwaMagazynu
        {
            get
            {
                if (StanyMagazynowe == null || StanyMagazynowe.Count() == 0)
                    return "";

                // Keeps rows of the active warehouse (or all rows), drops rows whose Magazyn is
                // not loaded or has a blank name, and lists each name once, joined by ", ". For
                // example, two rows in warehouse A and one in B give "A, B".
                var nazwy = StanyMagazynowe
                    .Where(st => AktywnyMagazynID == null || st.MagazynID == AktywnyMagazynID.Value)
                    .Where(st => st.Magazyn != null && !string.IsNullOrWhiteSpace(st.Magazyn.Name))
                    .Select(st => st.Magazyn.Name)
                    .Distinct();

                return string.Join(", ", nazwy);
            }
        }

        [NotMapped]
        public decimal WartoscNettoStanu
        {
            get
            {
                if (StanyMagazynowe == null || StanyMagazynowe.Count() == 0)
                    return 0;

                // Uses the same warehouse filter as the other views, and the summed quantity is
                // priced at CenaNettoA only; for example, 8 units at 2.50 give 20.00.
                decimal ilosc = StanyMagazynowe
                    .Where(st => AktywnyMagazynID == null || st.MagazynID == AktywnyMagazynID.Value)
                    .Sum(st => st.Ilosc);

                return ilosc * CenaNettoA;
            }
        }

        public decimal CenaNettoA { get; set; }
        public decimal CenaNettoB { get; set; }
        public decimal CenaNettoC { get; set; }

        public decimal CenaBruttoA { get; set; }
        public decimal CenaBruttoB { get; set; }
        public decimal CenaBruttoC { get; set; }

        public int? GrupaTowarowID { get; set; }
        public virtual GrupaTowarow GrupaTowarow { get; set; }

        public int? JednostkaMiaryID { get; set; }
        public virtual JednostkaMiary JednostkaMiary { get; set; }

        public int? StawkaVATID { get; set; }
        public virtual StawkaVAT StawkaVAT { get; set; }

        public virtual ICollection<PozycjaDokumentu> PozycjeDokumentu { get; set; }
        public virtual ICollection<PozycjaDokumentuMag> PozycjeDokumentuMag { get; set; }
        public virtual ICollection<StanMagazynowy> StanyMagazynowe { get; set; }
        public virtual ICollection<Towar> Towary { get; set; }
        public virtual ICollection<CechaTowaru> CechyTowarowRelacja { get; set; }

        #region IDataErrorInfo Members

        public string Error
        {
            get
            {
                // Checks both the name and the unit; either failure makes Error non-null.
                if (this["Name"] != null || this["JednostkaMiaryID"] != null)
                {
                    return "Correct values";
                }

                return null;
            }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    if (string.IsNullOrWhiteSpace(Name))
                    {
                        return "Proszę podać nazwę towaru lub usługi.";
                    }
                }
                if(columnName == "JednostkaMiaryID")
                {
                    // A null unit key is treated as 0, so null, zero and negative keys all give
                    // the message.
                    if ((JednostkaMiaryID ?? 0) <= 0)
                    {
                        return "Proszę podać jednostkę miary.";
                    } 
                }
                return null;
            }
        }


        #endregion
    }
}
