// Stand-in for the PrestaSharp library (Bukimedia.PrestaSharp): the client side of the PrestaShop
// webservice. Requests go over HTTP to the base URL given to each factory (e.g.
// http://shop/api), with the webservice key as the Basic user; bodies are the webservice's XML
// (<prestashop><product>...</product></prestashop>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Exceptions;

namespace Bukimedia.PrestaSharp.Factories
{
    /// <summary>Wspólna część fabryk: żądania HTTP i zamiana encji na XML webservice'u i z powrotem.</summary>
    public abstract class WebserviceFactory
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

        private readonly string _baseUrl;
        private readonly string _autoryzacja;

        protected WebserviceFactory(string baseUrl, string account, string password)
        {
            _baseUrl = (baseUrl ?? "").Trim().TrimEnd('/');
            _autoryzacja = Convert.ToBase64String(Encoding.UTF8.GetBytes((account ?? "") + ":" + (password ?? "")));
        }

        protected T GetEntity<T>(string zasob, long id) where T : new()
        {
            XElement root = Wyslij(HttpMethod.Get, zasob + "/" + id.ToString(CultureInfo.InvariantCulture), null);
            XElement el = root.Element(typeof(T).Name);
            return el == null ? default(T) : WebserviceXml.Z<T>(el);
        }

        protected List<T> GetEntities<T>(string zasob, Dictionary<string, string> filtr, string sort, string limit) where T : new()
        {
            var zapytanie = new StringBuilder("display=full");
            if (filtr != null)
            {
                foreach (var f in filtr)
                    zapytanie.Append("&filter[").Append(Uri.EscapeDataString(f.Key)).Append("]=[").Append(Uri.EscapeDataString(f.Value ?? "")).Append(']');
            }
            if (!string.IsNullOrEmpty(sort))
                zapytanie.Append("&sort=").Append(Uri.EscapeDataString(sort));
            if (!string.IsNullOrEmpty(limit))
                zapytanie.Append("&limit=").Append(Uri.EscapeDataString(limit));

            XElement root = Wyslij(HttpMethod.Get, zasob + "?" + zapytanie, null);
            XElement lista = root.Element(zasob);
            if (lista == null)
                return new List<T>();
            return lista.Elements(typeof(T).Name).Select(WebserviceXml.Z<T>).ToList();
        }

        protected T AddEntity<T>(string zasob, T encja) where T : new()
        {
            XElement root = Wyslij(HttpMethod.Post, zasob, new XElement("prestashop", WebserviceXml.Do(encja)));
            XElement el = root.Element(typeof(T).Name);
            return el == null ? default(T) : WebserviceXml.Z<T>(el);
        }

        protected void UpdateEntity<T>(string zasob, long id, T encja)
        {
            Wyslij(HttpMethod.Put, zasob + "/" + id.ToString(CultureInfo.InvariantCulture), new XElement("prestashop", WebserviceXml.Do(encja)));
        }

        protected void PostFile(string sciezkaZasobu, string plik)
        {
            var tresc = new MultipartFormDataContent();
            var bajty = new ByteArrayContent(File.ReadAllBytes(plik));
            bajty.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            tresc.Add(bajty, "image", Path.GetFileName(plik));
            Wykonaj(new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/" + sciezkaZasobu) { Content = tresc });
        }

        private XElement Wyslij(HttpMethod metoda, string sciezka, XElement cialo)
        {
            var zadanie = new HttpRequestMessage(metoda, _baseUrl + "/" + sciezka);
            if (cialo != null)
                zadanie.Content = new StringContent(new XDocument(cialo).ToString(), Encoding.UTF8, "text/xml");
            string odp = Wykonaj(zadanie);
            if (string.IsNullOrWhiteSpace(odp))
                return new XElement("prestashop");
            return XDocument.Parse(odp).Root;
        }

        private string Wykonaj(HttpRequestMessage zadanie)
        {
            zadanie.Headers.Authorization = new AuthenticationHeaderValue("Basic", _autoryzacja);
            HttpResponseMessage odp;
            try
            {
                odp = Http.Send(zadanie);
            }
            catch (Exception ex)
            {
                throw new PrestaSharpException("Brak odpowiedzi webservice'u PrestaShop: " + ex.Message, 0, ex);
            }
            using (odp)
            {
                string tresc = odp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!odp.IsSuccessStatusCode)
                    throw new PrestaSharpException("PrestaShop: HTTP " + (int)odp.StatusCode + " " + tresc, (int)odp.StatusCode);
                return tresc;
            }
        }
    }

    /// <summary>
    /// Encja ⇄ element XML: pola proste jako elementy, pola wielojęzyczne jako language id=".."
    /// i listy w associations jako elementy nazwane typem pozycji.
    /// </summary>
    internal static class WebserviceXml
    {
        public static XElement Do(object encja)
        {
            var el = new XElement(encja.GetType().Name);
            foreach (PropertyInfo p in encja.GetType().GetProperties())
            {
                object v = p.GetValue(encja);
                if (v == null)
                    continue;
                if (v is List<language> jezyki)
                    el.Add(new XElement(p.Name, jezyki.Select(j => new XElement("language", new XAttribute("id", j.id), j.Value ?? ""))));
                else if (p.Name == "associations")
                    el.Add(new XElement(p.Name, p.PropertyType.GetProperties()
                        .Select(lp => new { lp.Name, Lista = lp.GetValue(v) as IEnumerable })
                        .Where(x => x.Lista != null)
                        .Select(x => new XElement(x.Name, x.Lista.Cast<object>().Select(Do)))));
                else
                    el.Add(new XElement(p.Name, Convert.ToString(v, CultureInfo.InvariantCulture)));
            }
            return el;
        }

        public static T Z<T>(XElement el) where T : new() => (T)Z(el, typeof(T));

        private static object Z(XElement el, Type typ)
        {
            object encja = Activator.CreateInstance(typ);
            foreach (PropertyInfo p in typ.GetProperties())
            {
                XElement pole = el.Element(p.Name);
                if (pole == null)
                    continue;
                if (p.PropertyType == typeof(List<language>))
                {
                    p.SetValue(encja, pole.Elements("language").Select(j => new language
                    {
                        id = (long?)j.Attribute("id") ?? 1,
                        Value = j.Value
                    }).ToList());
                }
                else if (p.Name == "associations")
                {
                    object assoc = Activator.CreateInstance(p.PropertyType);
                    foreach (PropertyInfo lp in p.PropertyType.GetProperties())
                    {
                        XElement listaEl = pole.Element(lp.Name);
                        if (listaEl == null)
                            continue;
                        Type typPozycji = lp.PropertyType.GetGenericArguments()[0];
                        var lista = (IList)Activator.CreateInstance(lp.PropertyType);
                        foreach (XElement poz in listaEl.Elements(typPozycji.Name))
                            lista.Add(Z(poz, typPozycji));
                        lp.SetValue(assoc, lista);
                    }
                    p.SetValue(encja, assoc);
                }
                else if (!string.IsNullOrEmpty(pole.Value) || p.PropertyType == typeof(string))
                {
                    Type cel = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(encja, cel == typeof(string) ? pole.Value : Convert.ChangeType(pole.Value, cel, CultureInfo.InvariantCulture));
                }
            }
            return encja;
        }
    }
}
