// Stand-in for the SMSAPI client library (SMSApi): sends text messages and reads their status
// through the service's HTTP API (sms.do, answers in JSON) at the address of a ProxyAddress;
// without one, at ProxyAddress.Domyslny.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using SMSApi.Api.Action;

namespace SMSApi.Api
{
    /// <summary>Adres HTTP API serwisu SMS.</summary>
    public class ProxyAddress
    {
        public ProxyAddress(string adres)
        {
            Adres = adres.EndsWith("/") ? adres : adres + "/";
        }

        public string Adres { get; }

        /// <summary>Adres używany, gdy fabryka nie dostała własnego.</summary>
        public static ProxyAddress Domyslny { get; set; } = new ProxyAddress("https://api.smsapi.pl/");
    }

    /// <summary>Dane logowania do konta SMS (hasło jako skrót MD5).</summary>
    public class Client
    {
        public Client(string username)
        {
            Username = username;
        }

        public string Username { get; }
        public string PasswordHash { get; private set; }

        public void SetPasswordHash(string passwordHash)
        {
            PasswordHash = passwordHash;
        }
    }

    public class SMSFactory
    {
        private readonly Client _client;
        private readonly ProxyAddress _adres;

        public SMSFactory(Client client, ProxyAddress proxyAddress = null)
        {
            _client = client ?? throw new ClientException("Brak danych klienta SMS.");
            _adres = proxyAddress ?? ProxyAddress.Domyslny;
        }

        public Send ActionSend() => new Send(_client, _adres);

        public Get ActionGet() => new Get(_client, _adres);
    }

    /// <summary>Serwis odrzucił żądanie (np. błędny numer, pusta treść).</summary>
    public class ActionException : Exception
    {
        public ActionException(string message) : base(message) { }
    }

    /// <summary>Błąd konta: logowanie, hasło, brak środków.</summary>
    public class ClientException : Exception
    {
        public ClientException(string message) : base(message) { }
    }

    /// <summary>Błąd po stronie serwisu.</summary>
    public class HostException : Exception
    {
        public HostException(string message) : base(message) { }
    }

    /// <summary>Brak połączenia z serwisem.</summary>
    public class ProxyException : Exception
    {
        public ProxyException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace SMSApi.Api.Response
{
    public class MessageStatus
    {
        public string ID { get; set; }
        public string Number { get; set; }
        public string Status { get; set; }
        public double Points { get; set; }

        private static readonly string[] Koncowe = { "DELIVERED", "UNDELIVERED", "EXPIRED", "FAILED", "REJECTED", "UNKNOWN", "STOP", "NOT_FOUND", "ERROR" };
        private static readonly string[] Bledne = { "UNDELIVERED", "EXPIRED", "FAILED", "REJECTED", "NOT_FOUND", "ERROR" };

        public bool isFinal() => Koncowe.Contains((Status ?? "").ToUpperInvariant());

        public bool isError() => Bledne.Contains((Status ?? "").ToUpperInvariant());
    }

    public class Status
    {
        public int Count { get; set; }
        public List<MessageStatus> List { get; set; } = new List<MessageStatus>();
    }
}

namespace SMSApi.Api.Action
{
    using SMSApi.Api.Response;

    public abstract class BaseAction
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private readonly Client _client;
        private readonly ProxyAddress _adres;

        protected BaseAction(Client client, ProxyAddress adres)
        {
            _client = client;
            _adres = adres;
        }

        protected abstract IEnumerable<KeyValuePair<string, string>> Parametry();

        public Status Execute()
        {
            var pola = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("username", _client.Username ?? ""),
                new KeyValuePair<string, string>("password", _client.PasswordHash ?? ""),
                new KeyValuePair<string, string>("format", "json")
            };
            pola.AddRange(Parametry());

            string tresc;
            try
            {
                using (var odp = Http.PostAsync(_adres.Adres + "sms.do", new FormUrlEncodedContent(pola)).GetAwaiter().GetResult())
                    tresc = odp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw new ProxyException("Brak połączenia z serwisem SMS: " + ex.Message, ex);
            }
            return Odczytaj(tresc);
        }

        private static Status Odczytaj(string tresc)
        {
            JsonElement root;
            try
            {
                root = JsonDocument.Parse(tresc).RootElement;
            }
            catch (JsonException)
            {
                throw new HostException("Nieczytelna odpowiedź serwisu SMS.");
            }

            if (root.TryGetProperty("error", out var kod))
            {
                int nr = kod.ValueKind == JsonValueKind.Number ? kod.GetInt32() : int.Parse(kod.GetString());
                string opis = root.TryGetProperty("message", out var m) ? m.GetString() : "Błąd " + nr;
                // 101-103: logowanie i uprawnienia konta, 8 i 999+: awaria serwisu, reszta: treść żądania.
                if (nr >= 101 && nr <= 103)
                    throw new ClientException(opis);
                if (nr == 8 || nr >= 999)
                    throw new HostException(opis);
                throw new ActionException(opis);
            }

            var status = new Status();
            if (root.TryGetProperty("list", out var lista))
            {
                foreach (var e in lista.EnumerateArray())
                {
                    status.List.Add(new MessageStatus
                    {
                        ID = e.TryGetProperty("id", out var id) ? id.ToString() : null,
                        Number = e.TryGetProperty("number", out var n) ? n.ToString() : null,
                        Status = e.TryGetProperty("status", out var s) ? s.GetString() : null,
                        Points = e.TryGetProperty("points", out var p) && p.ValueKind == JsonValueKind.Number ? p.GetDouble() : 0
                    });
                }
            }
            status.Count = root.TryGetProperty("count", out var c) && c.ValueKind == JsonValueKind.Number ? c.GetInt32() : status.List.Count;
            return status;
        }
    }

    /// <summary>Wysłanie wiadomości.</summary>
    public class Send : BaseAction
    {
        private string _tekst, _do, _nadawca;

        public Send(Client client, ProxyAddress adres) : base(client, adres) { }

        public Send SetText(string text) { _tekst = text; return this; }
        public Send SetTo(string to) { _do = to; return this; }
        public Send SetSender(string sender) { _nadawca = sender; return this; }

        protected override IEnumerable<KeyValuePair<string, string>> Parametry()
        {
            yield return new KeyValuePair<string, string>("to", _do ?? "");
            yield return new KeyValuePair<string, string>("message", _tekst ?? "");
            if (!string.IsNullOrEmpty(_nadawca))
                yield return new KeyValuePair<string, string>("from", _nadawca);
        }
    }

    /// <summary>Odczyt statusu wysłanych wiadomości.</summary>
    public class Get : BaseAction
    {
        private string[] _ids = new string[0];

        public Get(Client client, ProxyAddress adres) : base(client, adres) { }

        public Get Ids(string[] ids) { _ids = ids ?? new string[0]; return this; }

        protected override IEnumerable<KeyValuePair<string, string>> Parametry()
        {
            yield return new KeyValuePair<string, string>("status", string.Join("|", _ids.Where(i => !string.IsNullOrEmpty(i))));
        }
    }
}
