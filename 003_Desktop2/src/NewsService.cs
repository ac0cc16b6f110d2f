/*
 * Downloads a news feed over HTTP and turns its JSON into NewsItem objects by scanning the string
 * by hand rather than using a JSON library. FetchNews sends a GET request, reads the body as UTF-8
 * and hands it to ParseNewsJson. ParseNewsJson cuts the "news" array into brace-delimited objects
 * and asks ExtractJsonValue for each field. Any exception during the request or the parsing leaves
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;

namespace Desktop2
{
    public class NewsService
    {
        // Adres kanalu z ustawienia AktualnosciUrl (domyslnie serwer producenta).
        private static string NEWS_URL => Desktop2.Properties.Settings.Default.AktualnosciUrl;
        private const int TIMEOUT_MS = 10000;

        public List<NewsItem> FetchNews()
        {
            var items = new List<NewsItem>();
            
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(NEWS_URL);
                request.Method = "GET";
                // The limit is 10000 ms, i.e. ten seconds, for the response.
                request.Timeout = TIMEOUT_MS;
                request.UserAgent = "FakturaVAT2027";

                using (var response = (HttpWebResponse)request.GetResponse())
                using (var stream = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    string json = stream.ReadToEnd();
                    // Parsing runs inside the try, so a parsing exception is also swallowed.
                    items = ParseNewsJson(json);
                }
            }
            catch
            {
                // Silently fail - return empty list if no connection
            }
            
            return items;
        }

        private List<NewsItem> ParseNewsJson(string json)
        {
            var items = new List<NewsItem>();
            
            // Simple JSON parsing without external library
            // Expected format: {"news": [{"title": "...", "date": "...", "description": "...", "url": "..."}, ...]}
            
            int newsIndex = json.IndexOf("\"news\"");
            if (newsIndex < 0) return items;

            int arrayStart = json.IndexOf('[', newsIndex);
            if (arrayStart < 0) return items;

            // The end bound is the last ']' anywhere in the text, not the bracket that matches
            // arrayStart.
            int arrayEnd = json.LastIndexOf(']');
            if (arrayEnd < 0) return items;

            int pos = arrayStart;
            while (pos < arrayEnd)
            {
                int objStart = json.IndexOf('{', pos);
                if (objStart < 0 || objStart > arrayEnd) break;

                // Each object runs to the first '}' after its '{', so objects are read as flat.
                int objEnd = json.IndexOf('}', objStart);
                if (objEnd < 0) break;

                string objStr = json.Substring(objStart, objEnd - objStart + 1);
                
                var item = new NewsItem
                {
                    Title = ExtractJsonValue(objStr, "title") ?? "",
                    Date = ExtractJsonValue(objStr, "date") ?? "",
                    Description = ExtractJsonValue(objStr, "description") ?? "",
                    Url = ExtractJsonValue(objStr, "url") ?? ""
                };

                // Entries without a title are dropped.
                if (!string.IsNullOrEmpty(item.Title))
                    items.Add(item);

                pos = objEnd + 1;
            }

            return items;
        }

        private string? ExtractJsonValue(string json, string key)
        {
            string keyPattern = "\"" + key + "\"";
            // The key match ignores case and takes the first occurrence in the object.
            int keyIndex = json.IndexOf(keyPattern, StringComparison.OrdinalIgnoreCase);
            if (keyIndex < 0) return null;

            int colonIndex = json.IndexOf(':', keyIndex + keyPattern.Length);
            if (colonIndex < 0) return null;

            int valueStart = json.IndexOf('"', colonIndex + 1);
            if (valueStart < 0) return null;

            int valueEnd = json.IndexOf('"', valueStart + 1);
            if (valueEnd < 0) return null;

            // Returns the raw text between the next two quotation marks, without unescaping, so
            // "title": "Nowe" yields Nowe.
            return json.Substring(valueStart + 1, valueEnd - valueStart - 1);
        }
    }
}
