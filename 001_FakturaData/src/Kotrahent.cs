/*
 * Entity with text fields for address, tax ids, contact and bank details, several flags, optional
 * lookup keys and a required price level. The constructor gives a new object an empty document set
 * and price level 1. IDataErrorInfo reports a problem only for an empty or whitespace Name. The
 * indexer checks that one column, and Error reuses the indexer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FakturaData
{
    public class Kotrahent : IDataErrorInfo
    {
        public Kotrahent()
        {
            // Starts empty so callers can add to or count Dokumenty on a new object without a null
            // check.
            Dokumenty = new HashSet<Dokument>();
            // Kotrahents.PoziomCenowyID is non-null and has a foreign key, so this value must
            // match an existing PoziomCenowys row when the object is saved.
            PoziomCenowyID = 1; // nowy kontrahent dostaje poziom 1 (Cena A, FakturaDbBootstrap)
        }

        public int KotrahentID { get; set; }
        public string Symbol { get; set; }
        public string Name { get; set; }
        public string Adress { get; set; }
        public string Code { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string NIP { get; set; }
        public string Regon { get; set; }
        public string KRS { get; set; }
        public string BDO { get; set; }
        public string PeselOrNIP { get; set; }
        public string SeriaINrDowodu { get; set; }
        public string WydanyPrzez { get; set; }
        /// <summary>
        /// Held as text, not a date, so nothing here checks its format.
        /// </summary>
        public string wydanyDnia { get; set; }
        public string Phone { get; set; }
        public string Faks { get; set; }
        public string Email { get; set; }
        public string WWW { get; set; }
        public string ContactPerson { get; set; }
        public string Bank { get; set; }
        public string AccountNumber { get; set; }
        public string DodInfo { get; set; }
        public string MailingPerson { get; set; }
        public string MailingAdress { get; set; }
        public string MailingCode { get; set; }
        public string MailingCity { get; set; }
        public int Rabat { get; set; }
        public bool CzyJST { get; set; }
        /// <summary>
        /// Kontrahent objęty mechanizmem podzielonej płatności.
        /// </summary>
        public bool MPP { get; set; }
        public bool OsobaFizyczna { get; set; }
        public bool SpozaListyFirm { get; set; }
        public bool ZgodaNaEFaktury { get; set; }
        /// <summary>
        /// Rola podmiotu w KSeF (Podmiot3), np. 10 - członek grupy VAT odbiorca.
        /// </summary>
        public int RolaKSeF { get; set; }
        /// <summary>
        /// The nullable lookup keys below allow null for "none chosen". The database refuses to
        /// delete a lookup row while a Kotrahents row still names it.
        /// </summary>
        public int? KotrahentGrupaID { get; set; }
        public virtual KotrahentGrupa KotrahentGrupa { get; set; }
        public int? FormaPlatnosciID { get; set; }
        public virtual FormaPlatnosci FormaPlatnosci { get; set; }
        public int? TerminZaplatyID { get; set; }
        public virtual TerminZaplaty TerminZaplaty { get; set; }
        /// <summary>
        /// The only non-nullable lookup key. Its foreign key cascades, so deleting the price level
        /// deletes this Kotrahent.
        /// </summary>
        public int PoziomCenowyID { get; set; }
        public virtual PoziomCenowy PoziomCenowy { get; set; }
        public int? WojewodztwoID { get; set; }
        public virtual Wojewodztwo Wojewodztwo { get; set; }
        /// <summary>
        /// Użytkownik - opiekun kontrahenta.
        /// </summary>
        public int? OpiekunID { get; set; }
        public virtual Uzytkownik Opiekun { get; set; }
        /// <summary>
        /// Inverse of Dokuments.KotrahentID. That key has no cascade, so a Kotrahent that still has
        /// documents cannot be deleted in the database.
        /// </summary>
        public virtual ICollection<Dokument> Dokumenty { get; set; }

        #region IDataErrorInfo Members

        /// <summary>
        /// Returns the fixed "Correct values" text whenever the Name rule fails, otherwise null.
        /// Example: Name = "  " gives "Correct values" here, while this["Name"] gives the prompt
        /// text.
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

        /// <summary>
        /// Only "Name" is validated. Any other column name, including a misspelled one, returns
        /// null, so no other field shows an error through this interface.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    if (string.IsNullOrWhiteSpace(Name))
                    {
                        return "Proszę podać nazwę kontrahenta.";
                    }
                }
                return null;
            }
        }

        #endregion
    }
}
