namespace FakturaData
{
    /// <summary>
    /// Wyliczenia modułu kilometrówki (importowane przez using static).
    /// </summary>
    public static class Enums
    {
    }
}
