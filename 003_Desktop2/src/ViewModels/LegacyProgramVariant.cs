namespace Desktop2.ViewModels;

/// <summary>
/// wariant programu
/// </summary>
public enum LegacyProgramVariant
{
    /// <summary>
    /// podstawowa wersja
    /// </summary>
    Start,
    /// <summary>
    /// Standard — średnia
    /// </summary>
    Standard,
    /// <summary>
    /// Pro — pełna wersja
    /// </summary>
    Pro
}
