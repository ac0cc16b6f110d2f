/*
 * Holds default dictionary values for invoices and the StawkaVAT entity. SlownikiDomyslne exposes
 * fixed read-only lists: units of measure, payment forms, currency symbols paired with culture
 * names for number formatting, VAT rate names with numeric values and descriptions, and payment
 * terms in days, where 0 marks terms with no fixed day count. Three rate entries share the value
 * 0.0 and differ only by name. StawkaVAT is the stored rate row; it belongs to one RodzajStawkiVAT
 * and is referenced by goods and document lines.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FakturaData
{
    /// <summary>
    /// Wartości domyślne słowników faktury.
    /// </summary>
    public static class SlownikiDomyslne
    {
        /// <summary>Jednostki miary.</summary>
        public static IReadOnlyList<string> JednostkiMiary { get; } = new[]
        {
            "ar", "box", "but", "cm3", "dm3", "doba", "egz", "godz", "ha",
            "hl", "keg", "kg.", "km", "kpl", "kW", "kWh", "l", "ltr", "m",
            "m2", "m3", "mb", "op", "qw", "rbg", "szt.", "ząb"
        };

        /// <summary>Formy płatności.</summary>
        public static IReadOnlyList<string> FormyPlatnosci { get; } = new[]
        {
            "Gotówka",
            "Gotówka za pobraniem",
            "Przelew",
            "Czek",
            "Raty",
            "Akredytowy",
            "Karta kredytowa",
            "Karta VISA",
            "Wekslem",
            "Zapłacono przelewem",
            "Płatność online PayU"
        };

        /// <summary>Waluty + kultura do formatowania liczb.</summary>
        public static IReadOnlyList<(string Symbol, string Kultura)> Waluty { get; } = new[]
        {
            ("PLN", "pl-PL"), ("EUR", "fr-FR"), ("USD", "en-US"),
            ("GBP", "en-GB"), ("CZK", "cs-CZ"), ("DKK", "da-DK"),
            ("SEK", "sv-SE")
        };

        /// <summary>Stawki VAT.</summary>
        public static IReadOnlyList<(string Nazwa, double Wartosc, string Opis)> StawkiVAT { get; } = new[]
        {
            ("23%", 23.0, "Stawka podstawowa"),
            ("8%", 8.0, "Stawka preferencyjna"),
            ("5%", 5.0, "Stawka VAT preferencyjna"),
            ("3%", 3.0, "Stawka obniżona"),
            ("0%", 0.0, "Stawka zerowa"),
            ("zw.", 0.0, "Stawka zwolniona"),
            ("np.", 0.0, "Stawka VAT nie podlegające opodatkowanie")
        };

        /// <summary>Domyślne terminy zapłaty (0 = bez określonej liczby dni).</summary>
        public static IReadOnlyList<(string Nazwa, int Dni)> TerminyZaplaty { get; } = new[]
        {
            ("7 dni", 7), ("14 dni", 14), ("21 dni", 21), ("30 dni", 30),
            ("45 dni", 45), ("Zgodnie z umową", 0), ("30 dni (od daty wpływu)", 0),
            ("30 dni (od daty dostarczenia)", 0)
        };
    }

    public class StawkaVAT : IDataErrorInfo
    {
        /// <summary>
        /// Starts both reverse collections empty so a new rate can be attached to goods and
        /// document lines straight away.
        /// </summary>
        public StawkaVAT()
        {
            Towary = new HashSet<Towar>();
            PozycjeDokumentow = new HashSet<PozycjaDokumentu>();
        }

        public int StawkaVATID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Wartosc is a double like the values in the default StawkiVAT list; Name carries the
        /// label, so zero, exempt and non-taxable rates can share 0.0 and still stay distinct.
        /// </summary>
        public double Wartosc { get; set; }
        public int Kolejnosc { get; set; }
        public bool Domyslna { get; set; }

        /// <summary>
        /// Link to the rate kind through a non-nullable int key, unlike the nullable StawkaVATID on
        /// Towar.
        /// </summary>
        public int RodzajStawkiVATID { get; set; }
        public virtual RodzajStawkiVAT RodzajStawki { get; set; }

        public virtual ICollection<Towar> Towary { get; set; }
        public virtual ICollection<PozycjaDokumentu> PozycjeDokumentow { get; set; }

        #region IDataErrorInfo Members

        /// <summary>
        /// Non-null only when Name is blank; the indexer holds the single check.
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
                        return "Proszę podać nazwę stawki VAT.";
                    }
                }


                return null;
            }
        }


        #endregion
    }
}
