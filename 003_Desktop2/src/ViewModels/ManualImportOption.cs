/*
 * Lists manual import choices, numbered from zero in order; TXT is the default.
 */
namespace Desktop2.ViewModels;

public enum ManualImportOption
{
    TXT,
    CSV,
    Faktura,
    Schowek,
    XML,
    XMLCSV,
    XLSX
}
