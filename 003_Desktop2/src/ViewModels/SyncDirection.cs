/*
 * Lists synchronisation directions, numbered from zero; Both is the default value.
 */
namespace Desktop2.ViewModels;

public enum SyncDirection
{
    Both,
    ExportOnly,
    ImportOnly
}
