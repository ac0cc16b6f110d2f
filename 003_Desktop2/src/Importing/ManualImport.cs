/*
 * Holds one row of a manual file import and the summary of the whole run. ManualImportRecord maps
 * column names to values, ignoring letter case. ManualImportReport collects error texts and
 * imported and skipped counts, then turns them into one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.Importing
{
    /// <summary>
    /// Rekord recznego importu z pliku: wartosci kolumn wg nazwy (bez rozrozniania wielkosci liter).
    /// </summary>
    public sealed class ManualImportRecord
    {
        private readonly Dictionary<string, string> _values = new(StringComparer.OrdinalIgnoreCase);
        public IEnumerable<string> Keys => _values.Keys;
        public string? this[string key]
        {
            // An unknown column reads as null instead of throwing; the setter overwrites any
            // existing value.
            get => _values.TryGetValue(key, out var v) ? v : null;
            set => _values[key] = value;
        }
        /// <summary>
        /// A key already present is kept, even when its value is blank.
        /// </summary>
        public void SetIfMissing(string key, string value)
        {
            if (!_values.ContainsKey(key)) _values[key] = value;
        }
        // Czy jakakolwiek kolumna niesie wartosc.
        public bool HasAnyValue => _values.Values.Any(x => !string.IsNullOrWhiteSpace(x));

    }

    public sealed class ManualImportReport
    {
        public List<string> Errors { get; } = new();
        public int ImportedCount { get; set; }
        public int SkippedCount { get; set; }
        public bool HasErrors => Errors.Count > 0;

        /// <summary>
        /// Lists at most the first 12 errors, and adds the skipped line only when something was
        /// skipped.
        /// </summary>
        public string ToMessage(string successNoun)
        {
            string msg = $"Zaimportowano: {ImportedCount} {successNoun}.";
            if (SkippedCount > 0) msg += $"{Environment.NewLine}Pominięto: {SkippedCount}.";
            if (HasErrors)
                msg += $"{Environment.NewLine}{Environment.NewLine}Błędy:" +
                       $"{Environment.NewLine}- {string.Join(Environment.NewLine + "- ", Errors.Take(12))}";
            return msg;
        }
    }
}
