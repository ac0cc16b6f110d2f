/*
 * Lists period choices, numbered from zero in declaration order; Wszystkie is the default value.
 */
namespace Desktop2.ViewModels;

public enum OkresEwidencji
{
    Wszystkie,
    Dzisiaj,
    BiezacyTydzien,
    BiezacyMiesiac,
    BiezacyRok,
    PoprzedniMiesiac,
    BiezacyKwartal,
    PoprzedniKwartal,
    ZaDanyMiesiac,
    ZaDanyRok
}
