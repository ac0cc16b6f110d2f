/*
 * Identifies a store platform by fixed number; zero, the default value, is Unknown.
 */
namespace Desktop2.Integrations.Stores;

internal enum StorePlatformType
{
    Unknown = 0,
    PrestaShop = 1,
    WooCommerce = 2,
    Allegro = 3,
    BaseLinker = 4
}
