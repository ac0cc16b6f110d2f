/*
 * A trip record for one Samochod with route, date, distance, rate, cost and purpose, validated
 * through IDataErrorInfo. Error checks car, date, distance, rate and purpose in that order and
 * returns "Correct values" once any check fails. Koszt and the text fields other than Cel are not
 * checked.
 */
using System;
using System.ComponentModel;

namespace FakturaData
{
    public class Przejazd : IDataErrorInfo
    {
        public int PrzejazdId { get; set; }

        public int SamochodId { get; set; }
        public virtual Samochod Samochod { get; set; }

        public string Trasa { get; set; }
        public DateTime? Data { get; set; }
        public string Wyjazd { get; set; }
        public string MiejsceDocelowe { get; set; }
        public int Dystans { get; set; }
        public decimal Stawka { get; set; }
        public decimal Koszt { get; set; }
        public string Cel { get; set; }
        public string OpisDodatkowy { get; set; }
        public string Uwagi { get; set; }

        public string Error => (this[nameof(SamochodId)] ?? this[nameof(Data)] ?? this[nameof(Dystans)] ?? this[nameof(Stawka)] ?? this[nameof(Cel)]) == null ? null : "Correct values";
        /// <summary>
        /// A null Data or DateTime.MinValue asks for a date, and a day later than today is
        /// rejected. Any time today passes because only the date parts are compared. A SamochodId
        /// of 0, the unset default, fails the car check.
        /// </summary>
        public string this[string columnName] =>
            columnName switch
            {
                nameof(SamochodId) => SamochodId > 0 ? null : "Proszę wybrać samochód.",
                nameof(Data) => !Data.HasValue || Data.Value == DateTime.MinValue ? "Proszę podać datę przejazdu." :
                    Data.Value.Date > DateTime.Today ? "Data przejazdu nie może być z przyszłości." : null,
                nameof(Dystans) => Dystans > 0 ? null : "Dystans musi być większy od zera.",
                nameof(Stawka) => Stawka > 0 ? null : "Stawka musi być większa od zera.",
                nameof(Cel) => string.IsNullOrWhiteSpace(Cel) ? "Proszę podać cel przejazdu." : null,
                _ => null
            };
    }
}
