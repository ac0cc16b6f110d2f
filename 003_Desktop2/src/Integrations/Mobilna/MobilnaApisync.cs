/*
 * Sends requests to a sync API and turns every reply into a MobilnaApiResult holding the status
 * code, the body text and a success flag. A single shared HttpClient sends JSON POST bodies, or
 * GET requests with the credentials placed in the query string. MobilnaConfig supplies the base
 * URL, which comes from application settings, falls back to a constant and always ends with a
 * slash. Callers build request bodies in one of two ways: as strings around AuthJsonFragment, or
 * by serializing the DTO classes through MobilnaSerializacja, which keeps null properties in the
 * output. Exceptions raised while sending or reading are caught inside Wykonaj, so they come back
 * as status 0 with an empty body and a log line.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Desktop2.Integrations.Mobilna
{
    /// <summary>Wspolny wynik wywolania endpointu mobilna-faktura.</summary>
    public class MobilnaApiResult
    {
        /// <summary>
        /// Numeric HTTP status code, or 0 when the request or the body read threw.
        /// </summary>
        public int HttpStatus { get; set; }
        /// <summary>Pelna prawda, jesli HTTP 200 i body zawiera "success":true.</summary>
        public bool Success { get; set; }
        /// <summary>
        /// Defaults to an empty string and is reset to one on failure, so Body.Length in the log
        /// line never hits null.
        /// </summary>
        public string Body { get; set; } = "";
    }

    /// <summary>Cienki klient HTTP: auth body-based + POST/GET JSON.</summary>
    public class MobilnaApiClient
    {
        /// <summary>
        /// Shared by every client instance so connections are reused. The 180-second timeout
        /// applies to all calls, and a timeout surfaces as an exception that Wykonaj catches.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(180) };
        private readonly string _login;
        private readonly string _haslo;

        /// <summary>
        /// Null credentials become empty strings, so AuthJsonFragment and AuthQuery always have a
        /// value to serialize or encode.
        /// </summary>
        public MobilnaApiClient(string login, string haslo)
        {
            _login = login ?? "";
            _haslo = haslo ?? "";
        }

        public string Login => _login;
        public string Haslo => _haslo;

        /// <summary>Fragment JSON auth (do skladania recznym stringiem bez zaleznosci od DTO publicznych).</summary>
        public string AuthJsonFragment()
        {
            // Serializing each string gives a quoted, escaped JSON literal, so quotes or
            // backslashes in the credentials keep the body valid. The result has no braces, so the
            // caller must wrap it. For example, login a and password b yield
            // "login":"a","password":"b","desktop_id":1.
            return "\"login\":" + JsonSerializer.Serialize(_login) +
                   ",\"password\":" + JsonSerializer.Serialize(_haslo) +
                   ",\"desktop_id\":" + MobilnaConfig.DesktopId;
        }

        public string AuthQuery()
        {
            // UrlEncode escapes reserved characters, so a password such as a&b is sent as a%26b
            // and cannot split the query into extra parameters.
            return "login=" + WebUtility.UrlEncode(_login) + "&password=" + WebUtility.UrlEncode(_haslo);
        }

        /// <summary>
        /// Adds no credentials itself, so jsonBody must already contain them, either through
        /// AuthJsonFragment or a request DTO. The call blocks the calling thread until the response
        /// arrives.
        /// </summary>
        public MobilnaApiResult Post(string endpoint, string jsonBody)
        {
            return Wykonaj(endpoint, () =>
            {
                // The body is sent as UTF-8 with an application/json content type. The endpoint is
                // appended directly to ApiUrl, which is why ApiUrl must end with a slash.
                var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
                return _http.PostAsync(MobilnaConfig.ApiUrl + endpoint, content).GetAwaiter().GetResult();
            }, "POST");
        }

        public MobilnaApiResult Get(string endpoint, string queryExtra)
        {
            // Credentials always come first in the query. queryExtra is appended unencoded, so the
            // caller must escape its values. For example, endpoint x with queryExtra limit=5 gives
            // ApiUrl + x?login=…&password=…&limit=5.
            string url = MobilnaConfig.ApiUrl + endpoint + "?" + AuthQuery();
            if (!string.IsNullOrEmpty(queryExtra)) url += "&" + queryExtra;
            return Wykonaj(endpoint, () => _http.GetAsync(url).GetAwaiter().GetResult(), "GET");
        }

        /// <summary>
        /// Runs the delegate synchronously and copies the status and body before the response is
        /// disposed. The endpoint and metoda arguments are used only in the log line.
        /// </summary>
        private MobilnaApiResult Wykonaj(string endpoint, Func<HttpResponseMessage> call, string metoda)
        {
            var res = new MobilnaApiResult();
            try
            {
                using (var resp = call())
                {
                    res.HttpStatus = (int)resp.StatusCode;
                    res.Body = resp.Content.ReadAsStringAsync().GetAwaiter().GetResult() ?? "";
                }
                // A 200 reply whose body lacks a truthy success field still counts as a failure. A
                // non-200 reply never succeeds, whatever its body says.
                res.Success = res.HttpStatus == 200 && MaSuccessTrue(res.Body);
                // Only the body length is logged, not its contents.
                MobilnaLog.Zapisz("HTTP " + metoda + " " + endpoint + " -> " + res.HttpStatus + " (" + res.Body.Length + " zn.)");
            }
            catch (Exception ex)
            {
                res.HttpStatus = 0;
                res.Body = "";
                res.Success = false;
                MobilnaLog.Zapisz("HTTP " + metoda + " " + endpoint + " -> ERROR: " + ex.Message);
            }
            return res;
        }

        /// <summary>Tolerancyjne sprawdzenie "success" dla JSON-ow pol-typowanych (true/"true"/1).</summary>
        private static bool MaSuccessTrue(string body)
        {
            // A null, empty or whitespace body counts as not successful and is never parsed.
            if (string.IsNullOrWhiteSpace(body)) return false;
            try
            {
                // Malformed JSON makes Parse throw. The catch then falls back to a literal
                // substring search, which matches only when there is no space after the colon.
                using (JsonDocument doc = JsonDocument.Parse(body))
                {
                    JsonElement root = doc.RootElement;
                    // TryGetProperty throws when the root is not an object, for example an array.
                    // That exception also lands in the substring fallback.
                    if (!root.TryGetProperty("success", out JsonElement s)) return false;
                    if (s.ValueKind == JsonValueKind.True) return true;
                    // The strings "true" (in any letter case) and "1" count as success; any other
                    // string, such as "yes", does not.
                    if (s.ValueKind == JsonValueKind.String) return string.Equals(s.GetString(), "true", StringComparison.OrdinalIgnoreCase) || s.GetString() == "1";
                    // A number that is not a 32-bit integer, such as 1.5, makes GetInt32 throw,
                    // which sends control to the substring fallback.
                    if (s.ValueKind == JsonValueKind.Number) return s.GetInt32() == 1;
                    return false;
                }
            }
            catch { return body.Contains("\"success\":true"); }
        }
    }

    public static class MobilnaConfig
    {
        public const string DefaultApiUrl = "https://mobilna-faktura.pl/panel/api/sync/";
        /// <summary>
        /// Sent as desktop_id; the request DTOs default their DesktopId to it.
        /// </summary>
        public const int DesktopId = 1;
        public const int BatchSize = 50;
        public const int ImportLimitFirmy = 500;
        public const int ImportLimitDokumenty = 500;
        public const int ImportLimitCennik = 1000;

        /// <summary>
        /// The setting is read on every access, so a changed URL applies to the next request. A
        /// blank setting gives DefaultApiUrl. A missing trailing slash is added, so a URL ending in
        /// api becomes api/ before endpoint names are concatenated.
        /// </summary>
        public static string ApiUrl
        {
            get
            {
                string u = Desktop2.Properties.Settings.Default.MobilnaApiUrl;
                if (string.IsNullOrWhiteSpace(u)) return DefaultApiUrl;
                if (!u.EndsWith("/")) u += "/";
                return u;
            }
        }
    }

    /// <summary>Opcje serializacji JSON do pol-typowanego body.</summary>
    public static class MobilnaSerializacja
    {
        /// <summary>
        /// Shared options instance. System.Text.Json locks an options object once it has been used,
        /// so changing it later throws.
        /// </summary>
        public static readonly JsonSerializerOptions Opcje = new JsonSerializerOptions
        {
            // Wazne: NIE ignorujemy null -> pole zawsze obecne
            DefaultIgnoreCondition = JsonIgnoreCondition.Never
        };

        /// <summary>
        /// Serializes using the static type T, so an object passed as a base type writes only the
        /// base type's properties.
        /// </summary>
        public static string Json<T>(T obj) => JsonSerializer.Serialize(obj, Opcje);
    }

    // ---------------- DTO auth ----------------
    public class MobilnaAuthRequest
    {
        /// <summary>
        /// Uses the same three keys as AuthJsonFragment, so a serialized DTO and a hand-built body
        /// send credentials in the same shape.
        /// </summary>
        [JsonPropertyName("login")]      public string Login { get; set; } = "";
        [JsonPropertyName("password")]   public string Password { get; set; } = "";
        [JsonPropertyName("desktop_id")] public int DesktopId { get; set; } = MobilnaConfig.DesktopId;
    }

    // ---------------- DTO export firm ----------------
    public class FirmaExportDto
    {
        /// <summary>
        /// The string properties default to empty strings, so they serialize as "". They serialize
        /// as null only when explicitly set to null, because null is never omitted.
        /// </summary>
        [JsonPropertyName("jst")]               public int Jst { get; set; }
        [JsonPropertyName("symbol")]            public string Symbol { get; set; } = "";
        [JsonPropertyName("nazwa_firmy")]       public string NazwaFirmy { get; set; } = "";
        [JsonPropertyName("adres_firmy")]       public string AdresFirmy { get; set; } = "";
        [JsonPropertyName("kod")]               public string Kod { get; set; } = "";
        [JsonPropertyName("miejscowosc")]       public string Miejscowosc { get; set; } = "";
        [JsonPropertyName("panstwo")]           public string Panstwo { get; set; } = "";
        [JsonPropertyName("osoba_kontaktowa")]  public string OsobaKontaktowa { get; set; } = "";
        [JsonPropertyName("nip")]               public string Nip { get; set; } = "";
        [JsonPropertyName("regon")]             public string Regon { get; set; } = "";
        [JsonPropertyName("fax")]               public string Fax { get; set; } = "";
        [JsonPropertyName("telefon")]           public string Telefon { get; set; } = "";
        [JsonPropertyName("bank")]              public string Bank { get; set; } = "";
        [JsonPropertyName("nr_rachunku")]       public string NrRachunku { get; set; } = "";
        /// <summary>
        /// Sent as a string, unlike the decimal Rabat in PozycjaExportDto.
        /// </summary>
        [JsonPropertyName("rabat")]             public string Rabat { get; set; } = "";
        [JsonPropertyName("email")]             public string Email { get; set; } = "";
        [JsonPropertyName("strona_www")]        public string StronaWww { get; set; } = "";
        [JsonPropertyName("dodatkowe")]         public string Dodatkowe { get; set; } = "";
        [JsonPropertyName("kores_imie")]        public string KoresImie { get; set; } = "";
        [JsonPropertyName("kores_kod")]         public string KoresKod { get; set; } = "";
        [JsonPropertyName("kores_miasto")]      public string KoresMiasto { get; set; } = "";
        [JsonPropertyName("kores_ulica")]       public string KoresUlica { get; set; } = "";
        [JsonPropertyName("kores_panstwo")]     public string KoresPanstwo { get; set; } = "";
        [JsonPropertyName("grupa_nazwa")]       public string GrupaNazwa { get; set; } = "";
    }

    public class FirmyExportRequest
    {
        [JsonPropertyName("login")]      public string Login { get; set; } = "";
        [JsonPropertyName("password")]   public string Password { get; set; } = "";
        [JsonPropertyName("desktop_id")] public int DesktopId { get; set; } = MobilnaConfig.DesktopId;
        [JsonPropertyName("append")]     public bool Append { get; set; }
        /// <summary>
        /// Initialized to an empty list, so a request with no companies serializes as an empty
        /// array rather than null.
        /// </summary>
        [JsonPropertyName("firmy")]      public List<FirmaExportDto> Firmy { get; set; } = new List<FirmaExportDto>();
    }

    // ---------------- DTO odp synca (oznacz sync) ----------------
    public class FirmaMarkSyncedDto
    {
        /// <summary>
        /// Each entry pairs an Id with a Jst value, so the request identifies every company by both
        /// numbers.
        /// </summary>
        [JsonPropertyName("id")]  public int Id { get; set; }
        [JsonPropertyName("jst")] public int Jst { get; set; }
    }

    public class FirmyMarkSyncedRequest
    {
        [JsonPropertyName("login")]      public string Login { get; set; } = "";
        [JsonPropertyName("password")]   public string Password { get; set; } = "";
        [JsonPropertyName("desktop_id")] public int DesktopId { get; set; } = MobilnaConfig.DesktopId;
        /// <summary>
        /// Starts empty and serializes as an empty array when no entries are added.
        /// </summary>
        [JsonPropertyName("firmy")]      public List<FirmaMarkSyncedDto> Firmy { get; set; } = new List<FirmaMarkSyncedDto>();
    }

    // ---------------- DTO export pozycji dokumentow ----------------
    /// <summary>Pozycja dokumentu do eksportu.</summary>
    public class PozycjaExportDto
    {
        [JsonPropertyName("id_produktu")]  public int IdProduktu { get; set; }
        [JsonPropertyName("kod")]          public string Kod { get; set; } = "";
        [JsonPropertyName("pkwiu")]        public string Pkwiu { get; set; } = "";
        /// <summary>
        /// The decimal fields Ilosc, Cena, CenaBrutto and Rabat are written as JSON numbers, not
        /// strings.
        /// </summary>
        [JsonPropertyName("ilosc")]        public decimal Ilosc { get; set; }
        [JsonPropertyName("jednostki")]    public string Jednostki { get; set; } = "";
        [JsonPropertyName("cena")]         public decimal Cena { get; set; }
        [JsonPropertyName("stawka_vat")]   public string StawkaVat { get; set; } = "";
        [JsonPropertyName("cena_brutto")]  public decimal CenaBrutto { get; set; }
        [JsonPropertyName("gtu")]          public int Gtu { get; set; }
        [JsonPropertyName("rabat")]        public decimal Rabat { get; set; }
        [JsonPropertyName("nazwa")]        public string Nazwa { get; set; } = "";
        /// <summary>
        /// Sent as whatever text the caller supplies; this class applies no date format.
        /// </summary>
        [JsonPropertyName("data_wydania")] public string DataWydania { get; set; } = "";
    }
}
