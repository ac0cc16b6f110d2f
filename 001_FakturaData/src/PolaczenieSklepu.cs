/*
 * Stores settings for one shop connection (server, port, database, prefix, credentials, API key,
 * order status), tied to a required ZrodloDanych, with IDataErrorInfo validation of Name only.
 */
using System.ComponentModel;

namespace FakturaData
{
    public class PolaczenieSklepu : IDataErrorInfo
    {
        public int PolaczenieSklepuID { get; set; }
        public string Name { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string BazaDanychName { get; set; }
        public string Prefix { get; set; }
        public string Uzytkownik { get; set; }
        public string Haslo { get; set; }
        public string HostName { get; set; }
        public string KluczAPI { get; set; }
        public string StatusZamowien { get; set; }

        public int ZrodloDanychID { get; set; }
        public virtual ZrodloDanych ZrodloDanych { get; set; }

        /// <summary>
        /// Error is null when Name passes and "Correct values" when it is blank.
        /// </summary>
        public string Error => this[nameof(Name)] == null ? null : "Correct values";
        public string this[string columnName] =>
            columnName == nameof(Name) && string.IsNullOrWhiteSpace(Name) ? "Proszę podać nazwę połączenia." : null;
    }
}
