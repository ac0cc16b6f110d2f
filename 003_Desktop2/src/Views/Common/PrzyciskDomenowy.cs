using System.Windows;

namespace Desktop2.Views.Common;

/// <summary>
/// Opis przycisku domenowego: nazwa, tekst i nazwa komendy w VM.
/// </summary>
public sealed class PrzyciskDomenowy : DependencyObject
{
    /// <summary>
    /// These are plain CLR properties, so changes raise no binding notification.
    /// </summary>
    public string Nazwa { get; set; }
    public string Tekst { get; set; }
    public string KomendaVM { get; set; }
}
