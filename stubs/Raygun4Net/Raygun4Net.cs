// Stand-in for the Raygun crash-reporting client (Mindscape.Raygun4Net): Send builds a crash
// report from the exception, the user and the machine, and posts it as JSON to the endpoint in
// RaygunSettings.Settings.ApiEndpoint with the API key in the X-ApiKey header.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Mindscape.Raygun4Net.Builders;
using Mindscape.Raygun4Net.Messages;

namespace Mindscape.Raygun4Net
{
    public class RaygunSettings
    {
        public static RaygunSettings Settings { get; } = new RaygunSettings();

        /// <summary>Adres przyjmujący raporty.</summary>
        public Uri ApiEndpoint { get; set; } = new Uri("https://api.raygun.com/entries");
    }

    public class RaygunClient
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly string _apiKey;

        public RaygunClient(string apiKey)
        {
            _apiKey = apiKey;
        }

        public string User { get; set; }
        public RaygunIdentifierMessage UserInfo { get; set; }
        public string ApplicationVersion { get; set; }

        /// <summary>Wysyła raport o wyjątku; zwraca kod HTTP odpowiedzi.</summary>
        public int Send(Exception exception)
        {
            RaygunMessage raport = RaygunMessageBuilder.New
                .SetExceptionDetails(exception)
                .SetUser(UserInfo ?? (User != null ? new RaygunIdentifierMessage(User) : null))
                .SetVersion(ApplicationVersion)
                .Build();
            var zadanie = new HttpRequestMessage(HttpMethod.Post, RaygunSettings.Settings.ApiEndpoint)
            {
                Content = new StringContent(JsonSerializer.Serialize(raport, new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase }), Encoding.UTF8, "application/json")
            };
            zadanie.Headers.Add("X-ApiKey", _apiKey ?? "");
            using (var odp = Http.Send(zadanie))
                return (int)odp.StatusCode;
        }
    }
}

namespace Mindscape.Raygun4Net.Messages
{
    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }
        public bool IsAnonymous { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
    }

    public class RaygunErrorStackTraceLineMessage
    {
        public string ClassName { get; set; }
        public string MethodName { get; set; }
        public string FileName { get; set; }
        public int LineNumber { get; set; }
    }

    public class RaygunErrorMessage
    {
        public string ClassName { get; set; }
        public string Message { get; set; }
        public List<RaygunErrorStackTraceLineMessage> StackTrace { get; set; } = new List<RaygunErrorStackTraceLineMessage>();
        public RaygunErrorMessage InnerError { get; set; }
    }

    public class RaygunMessageDetails
    {
        public string MachineName { get; set; }
        public string Version { get; set; }
        public RaygunErrorMessage Error { get; set; }
        public RaygunIdentifierMessage User { get; set; }
        public Dictionary<string, string> Environment { get; set; }
    }

    public class RaygunMessage
    {
        public DateTime OccurredOn { get; set; }
        public RaygunMessageDetails Details { get; set; } = new RaygunMessageDetails();
    }
}

namespace Mindscape.Raygun4Net.Builders
{
    /// <summary>Składa raport z wyjątku, użytkownika i danych maszyny.</summary>
    public class RaygunMessageBuilder
    {
        private readonly RaygunMessage _raport = new RaygunMessage { OccurredOn = DateTime.UtcNow };

        public static RaygunMessageBuilder New => new RaygunMessageBuilder();

        public RaygunMessageBuilder SetExceptionDetails(Exception exception)
        {
            _raport.Details.Error = Blad(exception);
            return this;
        }

        public RaygunMessageBuilder SetUser(RaygunIdentifierMessage user)
        {
            _raport.Details.User = user;
            return this;
        }

        public RaygunMessageBuilder SetVersion(string version)
        {
            _raport.Details.Version = version;
            return this;
        }

        public RaygunMessage Build()
        {
            _raport.Details.MachineName = Environment.MachineName;
            // Environment here is a dictionary of three values, while Raygun4Net sends an
            // environment object with many more fields, and its reports also carry request
            // details, tags and custom data, which this builder never sets.
            _raport.Details.Environment = new Dictionary<string, string>
            {
                ["osVersion"] = Environment.OSVersion.ToString(),
                ["processorCount"] = Environment.ProcessorCount.ToString(),
                ["runtime"] = Environment.Version.ToString()
            };
            return _raport;
        }

        private static RaygunErrorMessage Blad(Exception ex)
        {
            if (ex == null)
                return null;
            var blad = new RaygunErrorMessage { ClassName = ex.GetType().FullName, Message = ex.Message, InnerError = Blad(ex.InnerException) };
            foreach (StackFrame ramka in new StackTrace(ex, true).GetFrames())
            {
                var metoda = ramka.GetMethod();
                blad.StackTrace.Add(new RaygunErrorStackTraceLineMessage
                {
                    ClassName = metoda?.DeclaringType?.FullName,
                    MethodName = metoda?.Name,
                    FileName = ramka.GetFileName(),
                    LineNumber = ramka.GetFileLineNumber()
                });
            }
            return blad;
        }
    }
}
