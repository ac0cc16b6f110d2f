/*
 * Holds one offer built by UpdateService.SprawdzAsync: fields read from version.json, plus the
 * local version cut to three parts.
 */
namespace Desktop2.Helpers
{
    /// <summary>Dane dostępnej aktualizacji odczytane z version.json.</summary>
    public sealed class InfoOAktualizacji
    {
        public string? Wersja;
        public string? Data;
        public string? Url;
        public string? Sha256;
        public string? UrlChangelog;
        public string? WersjaLokalna;
    }
}
