/*
 * Looks up a company by NIP through the REGON SOAP service. Login posts a hand-built SOAP envelope
 * and cuts a session id out of the reply with a regex. SearchByNip sends that id as a "sid" header
 * through CreateRequest, then picks single fields out of the escaped result XML with GetValue.
 * Login must therefore run first, and its non-null result must be passed to SearchByNip. Failures
 * surface as null rather than exceptions, except where noted below.
 */
using System;
using System.Security;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;

namespace Desktop2
{
    /// <summary>
    /// Plain data holder filled by SearchByNip. Any field other than Name may be an empty string
    /// when the result lacks it.
    /// </summary>
    public class GusCompanyData
    {
        public string Name { get; set; }
        public string City { get; set; }
        public string Code { get; set; }
        public string Adress { get; set; }
        public string Regon { get; set; }
    }

    /// <summary>
    /// Klient SOAP API wyszukiwarki REGON GUS (BIR1).
    /// </summary>
    public static class GusService
    {
        // Adres usługi z ustawienia SerwerGusUrl (domyślnie adres GUS).
        private static string GUS_URL => Properties.Settings.Default.SerwerGusUrl;
        private const string CLIENT_ID = "YOUR_GUS_API_KEY";

        public static string Login()
        {
            string LoginMessage = "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:ns=\"http://CIS/BIR/PUBL/2014/07\"><soap:Header xmlns:wsa=\"http://www.w3.org/2005/08/addressing\"><wsa:Action>http://CIS/BIR/PUBL/2014/07/IUslugaBIRzewnPubl/Zaloguj</wsa:Action><wsa:To>" + GUS_URL + "</wsa:To></soap:Header><soap:Body><ns:Zaloguj><ns:pKluczUzytkownika>" + CLIENT_ID + "</ns:pKluczUzytkownika></ns:Zaloguj></soap:Body></soap:Envelope>";

            // A null sid means no "sid" header, which is what login needs.
            HttpWebRequest HttpRequest = CreateRequest(sid: null);

            try
            {
                using (Stream HttpStream = HttpRequest.GetRequestStream())
                {
                    using (StreamWriter HttpWriter = new StreamWriter(HttpStream))
                    {
                        HttpWriter.Write(LoginMessage);
                    }
                }
            }
            catch
            {
                return null;
            }

            HttpWebResponse HttpResponse;
            try 
            { 
                HttpResponse = (HttpWebResponse)HttpRequest.GetResponse(); 
            }
            catch 
            { 
                return null; 
            }

            // Reads the reply without checking its status code or disposing it.
            string LoginResult = new StreamReader(HttpResponse.GetResponseStream()).ReadToEnd();

            Regex LocationReg = new Regex(@"<ZalogujResult[^>]*>(.*?)</ZalogujResult>", RegexOptions.Singleline);
            string ResultNode = LocationReg.Match(LoginResult).Value;

            // Without attributes, the opening tag "<ZalogujResult>" is 15 characters long.
            // Substring(15, 20) takes the 20 characters right after it, and a node shorter than 35
            // characters cannot hold them, so null is returned.
            if (ResultNode.Length < 35) return null;
            return ResultNode.Substring(15, 20);
        }

        public static GusCompanyData SearchByNip(string nip, string sid)
        {
            string SearchMessage = "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:ns=\"http://CIS/BIR/PUBL/2014/07\" xmlns:dat=\"http://CIS/BIR/PUBL/2014/07/DataContract\"><soap:Header xmlns:wsa=\"http://www.w3.org/2005/08/addressing\"><wsa:Action>http://CIS/BIR/PUBL/2014/07/IUslugaBIRzewnPubl/DaneSzukaj</wsa:Action><wsa:To>" + GUS_URL + "</wsa:To></soap:Header><soap:Body><ns:DaneSzukaj><ns:pParametryWyszukiwania><dat:Krs></dat:Krs><dat:Krsy></dat:Krsy><dat:Nip>" + SecurityElement.Escape(nip) + "</dat:Nip><dat:Nipy></dat:Nipy><dat:Regon></dat:Regon><dat:Regony14zn></dat:Regony14zn><dat:Regony9zn></dat:Regony9zn></ns:pParametryWyszukiwania></ns:DaneSzukaj></soap:Body></soap:Envelope>";

            HttpWebRequest HttpRequest = CreateRequest(sid);

            // Unlike in Login, a failure while writing the request is not caught here and reaches
            // the caller.
            using (Stream HttpStream = HttpRequest.GetRequestStream())
            {
                using (StreamWriter HttpWriter = new StreamWriter(HttpStream))
                {
                    HttpWriter.Write(SearchMessage);
                }
            }

            HttpWebResponse HttpResponse;
            try 
            { 
                HttpResponse = (HttpWebResponse)HttpRequest.GetResponse(); 
            }
            catch 
            { 
                return null; 
            }

            string SearchResult = new StreamReader(HttpResponse.GetResponseStream()).ReadToEnd();

            Regex LocationReg = new Regex(@"<DaneSzukajResult[^>]*>(.*?)</DaneSzukajResult>", RegexOptions.Singleline);
            string ResultNode = LocationReg.Match(SearchResult).Value;

            // "<DaneSzukajResult>" is 18 characters, and Substring(18) drops it. A node of 20
            // characters or fewer is treated as no result.
            if (ResultNode.Length <= 20) return null; 

            ResultNode = ResultNode.Substring(18);

            string Name = GetValue("Nazwa", ResultNode);
            // A missing company name is taken to mean no company was found. Null is returned even
            // if other fields are present.
            if (string.IsNullOrEmpty(Name)) return null;

            return new GusCompanyData
            {
                Name = Name,
                City = GetValue("Miejscowosc", ResultNode),
                Code = GetValue("KodPocztowy", ResultNode),
                Adress = GetValue("Ulica", ResultNode),
                Regon = GetRegon9(ResultNode)
            };
        }

        // REGON 9-cyfrowy bierzemy jako 9-cyfrowy token z pola RegonLink, awaryjnie z pola <Regon>.
        private static string GetRegon9(string xml)
        {
            string link = GetValue("RegonLink", xml);
            if (!string.IsNullOrEmpty(link))
            {
                // The lookarounds require a run of exactly 9 digits. A 14-digit number inside the
                // link does not match, so the code falls back to the Regon field.
                var m = Regex.Match(link, @"(?<!\d)\d{9}(?!\d)");
                if (m.Success) return m.Value;
            }

            return GetValue("Regon", xml);
        }

        private static HttpWebRequest CreateRequest(string sid)
        {
            HttpWebRequest HttpRequest = (HttpWebRequest)WebRequest.Create(GUS_URL);
            HttpRequest.Host = new Uri(GUS_URL).Authority;
            HttpRequest.ContentType = "application/soap+xml;charset=UTF-8";
            HttpRequest.Accept = "gzip,deflate";
            HttpRequest.Method = "POST";
            HttpRequest.UserAgent = "Apache-HttpClient/4.1.1 (java 1.5)";
            // 8 seconds, used by both login and search.
            HttpRequest.Timeout = 8000;

            // Only requests after login carry the session id header.
            if (sid != null)
                HttpRequest.Headers.Add("sid", sid);

            return HttpRequest;
        }

        private static string GetValue(string field, string xml)
        {
            // The result data comes back as entity-escaped XML, so tags are matched as &lt; and
            // &gt;.
            Regex Reg = new Regex("&lt;" + field + "&gt;(.*?)&lt;/" + field + "&gt;", RegexOptions.Singleline);
            // When the field is absent, the unmatched group's Value is "", not null.
            return Reg.Match(xml).Groups[1].Value;
        }
    }
}
