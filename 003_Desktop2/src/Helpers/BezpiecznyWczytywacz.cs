namespace Desktop2.Helpers
{
    /// <summary>
    /// Odczyt zaszyfrowanych plików konfiguracji z katalogu extern (np. config/edycje.zip dla
    /// <see cref="FeatureGate"/>). Zawartość tych plików jest celowo ukryta i nie jest tu
    /// odszyfrowywana: wynik jest zawsze pusty (null), a wywołujący korzystają ze swojego
    /// zachowania domyślnego.
    /// </summary>
    public static class BezpiecznyWczytywacz
    {
        public static string OdszyfrujStringZExterna(string sciezkaWzgledna)
        {
            return null;
        }
    }
}
