using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Wybór źródła importu listy firm w oknie ImportFirmView (plik CSV, plik tekstowy, baza
    /// programu Faktura VAT, schowek); KotrahentCollectionViewModel czyta CurrentOption po
    /// zamknięciu okna przyciskiem importu.
    /// </summary>
    [POCOViewModel]
    public class ImportFirmViewModel : ViewModelBase
    {
        public ManualImportOption CurrentOption { get; set; } = ManualImportOption.CSV;
    }
}
