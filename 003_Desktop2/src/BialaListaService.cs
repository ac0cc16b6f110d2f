/*
 * Checks a NIP and optionally a bank account against the VAT taxpayer list web service and returns
 * a BialaListaWynik. Each public check first strips both numbers to digits, then builds a GET URL
 * with the date as yyyy-MM-dd and calls TryHttpGet. TryHttpGet returns false only when no HTTP
 * response arrives. A response with any status other than 200 becomes a Blad message shortened by
 * SkrocOpisBledu. A 200 body is parsed with JsonDocument into Ok, Komunikat and the check-specific
 * fields. Ok stays false on every error path.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;

namespace Desktop2
{
    /// <summary>
    /// Klient API wykazu podatnikow VAT prowadzonego przez MF ("biala lista").
    /// </summary>
    public static class BialaListaService
    {
        // Adres serwisu z ustawienia SerwerBialejListyUrl (domyślnie adres MF).
        private static string BASE_URL => Properties.Settings.Default.SerwerBialejListyUrl.TrimEnd('/');

        /// <summary>
        /// Keeps only ASCII digits, so separators, spaces and letters vanish: "12-34 56" becomes
        /// "123456". Null or empty input gives "".
        /// </summary>
        private static string OnlyDigits(string s)
        {
            return string.IsNullOrEmpty(s) ? "" : new string(s.Where(c => c >= '0' && c <= '9').ToArray());
        }

        /// <summary>Czy rachunek widnieje na Bialej Liscie na dany dzien</summary>
        public static BialaListaWynik SprawdzRachunek(string nip, string rachunek, DateTime? data = null)
        {
            var wynik = new BialaListaWynik();

            string nipDigits = OnlyDigits(nip);
            string acct = OnlyDigits(rachunek);
            // A missing date means today's local date. The same text is used in the query string
            // and in the user messages.
            string dzien = (data ?? DateTime.Today).ToString("yyyy-MM-dd");

            // These checks only reject inputs with no digits at all. A short or wrong-length
            // number is still sent to the service.
            if (string.IsNullOrEmpty(nipDigits)) { wynik.Blad = "Brak numeru NIP"; return wynik; }
            if (string.IsNullOrEmpty(acct)) { wynik.Blad = "Brak numeru rachunku"; return wynik; }

            string url = BASE_URL + "/api/check/nip/" + nipDigits + "/bank-account/" + acct + "?date=" + dzien;
            if (!TryHttpGet(url, out string body, out int status, out string blad))
            {
                wynik.Blad = blad;
                return wynik;
            }

            // Only exactly 200 counts as success. Any other status, including other 2xx codes, is
            // reported as an error together with the shortened body.
            if (status != 200)
            {
                wynik.Blad = "Serwis MF zwrocil blad HTTP " + status
                           + (string.IsNullOrEmpty(body) ? "" : ": " + SkrocOpisBledu(body));
                return wynik;
            }

            try
            {
                using (var doc = JsonDocument.Parse(body))
                {
                    string accountAssigned = null;
                    if (doc.RootElement.TryGetProperty("result", out var res)
                        && res.TryGetProperty("accountAssigned", out var aa)
                        && aa.ValueKind == JsonValueKind.String)
                    {
                        accountAssigned = aa.GetString();
                    }

                    // Ok means the service answered with readable JSON. It does not mean the
                    // account is on the list, which is carried by RachunekPrzypisany.
                    wynik.Ok = true;
                    // The comparison ignores case, so "tak" and "TAK" both count. A missing,
                    // non-string or other value leaves RachunekPrzypisany null.
                    if (string.Equals(accountAssigned, "TAK", StringComparison.OrdinalIgnoreCase))
                    {
                        wynik.RachunekPrzypisany = true;
                        wynik.Komunikat = "Rachunek " + acct + " JEST przypisany do NIP " + nipDigits + " w wykazie na dzien " + dzien;
                    }
                    else if (string.Equals(accountAssigned, "NIE", StringComparison.OrdinalIgnoreCase))
                    {
                        wynik.RachunekPrzypisany = false;
                        wynik.Komunikat = "Rachunek " + acct + " NIE JEST przypisany do NIP " + nipDigits + " w wykazie na dzien " + dzien;
                    }
                    else
                    {
                        wynik.RachunekPrzypisany = null;
                        wynik.Komunikat = "Brak informacji o przypisaniu rachunku do NIP " + nipDigits;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the body is not valid JSON or its root is not an object.
                // TryGetProperty throws in that second case.
                wynik.Ok = false;
                wynik.Blad = "Nie mozna odczytac odpowiedzi serwisu MF: " + ex.Message;
            }

            return wynik;
        }

        /// <summary>Status VAT podmiotu na Bialej Liscie na dany dzien</summary>
        public static BialaListaWynik SprawdzStatusVat(string nip, DateTime? data = null)
        {
            var wynik = new BialaListaWynik();

            string nipDigits = OnlyDigits(nip);
            string dzien = (data ?? DateTime.Today).ToString("yyyy-MM-dd");

            if (string.IsNullOrEmpty(nipDigits)) { wynik.Blad = "Brak numeru NIP"; return wynik; }

            string url = BASE_URL + "/api/search/nip/" + nipDigits + "?date=" + dzien;
            if (!TryHttpGet(url, out string body, out int status, out string blad))
            {
                wynik.Blad = blad;
                return wynik;
            }

            if (status != 200)
            {
                wynik.Blad = "Serwis MF zwrocil blad HTTP " + status
                           + (string.IsNullOrEmpty(body) ? "" : ": " + SkrocOpisBledu(body));
                return wynik;
            }

            try
            {
                using (var doc = JsonDocument.Parse(body))
                {
                    // The subject counts as found only when it is a JSON object. A missing subject
                    // or a JSON null goes to the else branch.
                    if (doc.RootElement.TryGetProperty("result", out var res)
                        && res.TryGetProperty("subject", out var subject)
                        && subject.ValueKind == JsonValueKind.Object)
                    {
                        wynik.Ok = true;
                        wynik.StatusVat = GetStr(subject, "statusVat");
                        wynik.Nazwa = GetStr(subject, "name");

                        // When the service gives no statusVat, Komunikat still says so. The name
                        // line is added only when a name was returned.
                        string statusTxt = string.IsNullOrEmpty(wynik.StatusVat)
                            ? "brak informacji o statusie VAT"
                            : "Podatnik VAT " + wynik.StatusVat;

                        wynik.Komunikat = statusTxt
                                        + (string.IsNullOrEmpty(wynik.Nazwa) ? "" : Environment.NewLine + "Nazwa: " + wynik.Nazwa)
                                        + Environment.NewLine + "Wykaz na dzien " + dzien;
                    }
                    else
                    {
                        // brak "subject" => podmiot nie figuruje w wykazie
                        wynik.Ok = true;
                        // This branch is still a successful check (Ok true), with a fixed status
                        // text.
                        wynik.StatusVat = "Niezarejestrowany";
                        wynik.Komunikat = "Nie znaleziono podmiotu o NIP " + nipDigits
                                        + " w wykazie (status: Niezarejestrowany) na dzien " + dzien;
                    }
                }
            }
            catch (Exception ex)
            {
                wynik.Ok = false;
                wynik.Blad = "Nie mozna odczytac odpowiedzi serwisu MF: " + ex.Message;
            }

            return wynik;
        }

        /// <summary>
        /// Returns null both when the property is missing and when it is not a string, such as a
        /// number or JSON null.
        /// </summary>
        private static string GetStr(JsonElement obj, string prop)
        {
            return obj.TryGetProperty(prop, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        /// <summary>Pole "message" z odpowiedzi JSON, a w innym razie poczatek tresci (do 200 znakow)</summary>
        private static string SkrocOpisBledu(string body)
        {
            // Any parse failure is swallowed, including a root that is not an object (where
            // TryGetProperty throws). In that case the raw text is used.
            try
            {
                using (var doc = JsonDocument.Parse(body))
                {
                    if (doc.RootElement.TryGetProperty("message", out var msg) && msg.ValueKind == JsonValueKind.String)
                        return msg.GetString();
                }
            }
            catch { /* nie-JSON */ }

            // Also reached for valid JSON without a string "message". A 500-character body is cut
            // to its first 200 characters.
            return body.Length > 200 ? body.Substring(0, 200) : body;
        }

        /// <summary>GET odporny na kody bledow HTTP (odpowiedz z kodem bledu to nie awaria polaczenia).</summary>
        private static bool TryHttpGet(string url, out string body, out int status, out string blad)
        {
            body = "";
            status = 0;
            blad = null;

            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "GET";
                req.Accept = "application/json";
                // The connect/response and the stream read each get 15 seconds.
                req.Timeout = 15000;
                req.ReadWriteTimeout = 15000;

                using (var resp = (HttpWebResponse)req.GetResponse())
                {
                    status = (int)resp.StatusCode;
                    body = ReadBody(resp);
                }
                return true;
            }
            catch (WebException wex)
            {
                // An HTTP error status such as 404 or 500 still carries a response. Its status and
                // body are handed back as a normal result, so callers can show the service's
                // message.
                if (wex.Response is HttpWebResponse errResp)
                {
                    status = (int)errResp.StatusCode;
                    body = ReadBody(errResp);
                    return true;
                }
                // No response at all, such as a timeout, DNS failure or refused connection, is the
                // only case that returns false.
                blad = "Blad polaczenia z serwisem MF: " + wex.Message;
                return false;
            }
            catch (Exception ex)
            {
                blad = "Blad polaczenia z serwisem MF: " + ex.Message;
                return false;
            }
        }

        private static string ReadBody(HttpWebResponse resp)
        {
            using (var stream = resp.GetResponseStream())
            {
                // A missing stream is treated as an empty body rather than an error.
                if (stream == null) return "";
                using (var sr = new StreamReader(stream))
                    return sr.ReadToEnd();
            }
        }
    }
}
