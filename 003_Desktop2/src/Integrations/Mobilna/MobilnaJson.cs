/*
 * Reads loosely typed JSON fields. GetStr turns any property into a string, and the typed getters
 * parse that string, accepting either a dot or a Polish decimal comma. When a field is missing,
 * empty or cannot be parsed, they return their default.
 */
using System.Globalization;
using System.Text.Json;

namespace Desktop2.Integrations.Mobilna
{
    /// <summary>
    /// Pomocnicze metody do odczytu pól z elementów JsonElement.
    /// Liczby w JSON bywaja zapisane w formacie PL (z przecinkami),
    /// np. "netto":"29,00".
    /// </summary>
    public static class MobilnaJson
    {
        public static string GetStr(JsonElement obj, string klucz)
        {
            // A non-object element or a missing key gives "", which the numeric getters turn into
            // their default.
            if (obj.ValueKind != JsonValueKind.Object || !obj.TryGetProperty(klucz, out var el))
                return "";
            // Numbers keep their raw JSON text, so 29.00 stays "29.00"; booleans become "1" or "0"
            // so GetBool can read them; null, arrays and objects give "".
            return el.ValueKind switch
            {
                JsonValueKind.String => el.GetString() ?? "",
                JsonValueKind.Number => el.GetRawText(),
                JsonValueKind.True => "1",
                JsonValueKind.False => "0",
                _ => ""
            };
        }

        public static int GetInt(JsonElement obj, string klucz, int domyslna = 0)
        {
            var s = GetStr(obj, klucz);
            if (string.IsNullOrWhiteSpace(s)) return domyslna;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
            // Second attempt, for fractional text: "29,75" becomes 29.75 and the cast truncates it
            // to 29. A value outside the int range makes the decimal-to-int cast throw.
            if (decimal.TryParse(s.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture, out var d)) return (int)d;
            return domyslna;
        }

        public static decimal GetDec(JsonElement obj, string klucz, decimal domyslna = 0m)
        {
            var s = GetStr(obj, klucz);
            if (string.IsNullOrWhiteSpace(s)) return domyslna;
            s = s.Replace(",", ".");
            return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : domyslna;
        }

        /// <summary>
        /// "1" and true give true, and "1,9" is truncated to 1 and also gives true, while 2 or a
        /// missing field gives false.
        /// </summary>
        public static bool GetBool(JsonElement obj, string klucz) => GetInt(obj, klucz) == 1;

        /// <summary>Formatuje liczbe do zapytania (kropka) – w URL-u / JSON-ie nie uzywamy przecinkow.</summary>
        public static string Num(decimal d) => d.ToString(CultureInfo.InvariantCulture);
    }
}
