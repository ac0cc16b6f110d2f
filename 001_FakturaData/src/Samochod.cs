/*
 * Entity for one vehicle, holding registration and technical data, owner contact fields,
 * mileage-rate, insurance and service-interval values, and links to its expense and trip records.
 * Validation through IDataErrorInfo covers only the registration number; every other property may
 * be blank or zero. IDataErrorInfo callers ask the indexer for each property name and read Error
 * for the object as a whole.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FakturaData
{
    public class Samochod : IDataErrorInfo
    {
        /// <summary>
        /// Both navigation collections start empty, so code can add expenses or trips to a new
        /// vehicle without null checks.
        /// </summary>
        public Samochod()
        {
            Wydatki = new HashSet<KilometrowkaWydatek>();
            Przejazdy = new HashSet<Przejazd>();
        }

        public int SamochodId { get; set; }
        public string Name { get; set; }
        public string NumerRejestracyjny { get; set; }
        public DateTime? DataRejestracji { get; set; }
        public string MarkaiModel { get; set; }
        public string VIN { get; set; }
        public string NumerSilnika { get; set; }
        public string Firma { get; set; }
        public string ImieINazwisko { get; set; }
        public string Adres { get; set; }
        public string Kod { get; set; }
        public string Miejscowosc { get; set; }
        public string Telefon { get; set; }
        public string Email { get; set; }
        public string TelKomorkowy { get; set; }
        public string Fax { get; set; }
        public string PojemnoscSilnika { get; set; }
        public bool isCiezarowy { get; set; }
        public decimal StawkaKilometrowki { get; set; }
        public int IloscOsob { get; set; }
        public int Ladownosc { get; set; }
        public DateTime? BadanieTechniczne { get; set; }
        public DateTime? Ubezpieczenie { get; set; }
        public bool isACOC { get; set; }
        public decimal SumaPolisyAC { get; set; }
        public int StanLicznika { get; set; }
        public DateTime? StanData { get; set; }
        public int PrzegladCoKM { get; set; }
        public int PrzegladCoMSC { get; set; }
        public DateTime? OstatniPrzeglad { get; set; }
        public DateTime? NastepnyPrzegladDo { get; set; }

        public virtual ICollection<KilometrowkaWydatek> Wydatki { get; set; }
        public virtual ICollection<Przejazd> Przejazdy { get; set; }

        /// <summary>
        /// Returns the fixed text whenever the registration-number check fails and null otherwise,
        /// so the object counts as valid exactly when that one field is filled.
        /// </summary>
        public string Error
        {
            get
            {
                if (this["NumerRejestracyjny"] != null)
                {
                    return "Correct values";
                }

                return null;
            }
        }

        /// <summary>
        /// Only "NumerRejestracyjny" is checked: a null, empty or whitespace-only value gives the
        /// message, and any other column name returns null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "NumerRejestracyjny")
                {
                    if (string.IsNullOrWhiteSpace(NumerRejestracyjny))
                    {
                        return "Proszę podać numer rejestracyjny.";
                    }
                }


                return null;
            }
        }
    }
}
