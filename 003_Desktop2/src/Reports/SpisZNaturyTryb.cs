namespace Desktop2.Reports;

/// <summary>
/// tryb drukowania spisu z natury
/// </summary>
public enum SpisZNaturyTryb
{
    /// <summary>
    /// pusty, ale z nazwami kolumn
    /// </summary>
    PustyZNazwami,
    /// <summary>
    /// całkowicie pusty arkusz
    /// </summary>
    PustyArkusz,
    /// <summary>
    /// wypełniony danymi
    /// </summary>
    Wypelniony
}
