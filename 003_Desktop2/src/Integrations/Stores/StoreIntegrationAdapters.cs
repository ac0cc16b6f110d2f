/*
 * Chooses the store adapter for a shop connection. ResolvePlatform first looks for known
 * substrings in the data source's name and then falls back to its enum value. Create maps the
 * resolved platform to a new adapter instance. A null connection, or a source that matches
 * nothing, gets an UnsupportedStoreIntegrationAdapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Xpf.Core;
using FakturaData;

namespace Desktop2.Integrations.Stores;

internal static class StoreIntegrationAdapterFactory
{
    public static IStoreIntegrationAdapter Create(PolaczenieSklepu? connection)
    {
        return ResolvePlatform(connection) switch
        {
            StorePlatformType.PrestaShop => new PrestaShopStoreIntegrationAdapter(),
            StorePlatformType.WooCommerce => new WooCommerceStoreIntegrationAdapter(),
            StorePlatformType.Allegro => new AllegroStoreIntegrationAdapter(),
            StorePlatformType.BaseLinker => new BaseLinkerStoreIntegrationAdapter(),
            _ => new UnsupportedStoreIntegrationAdapter("Nieznany typ sklepu")
        };
    }

    /// <summary>
    /// Builds a whole new adapter only to read its name.
    /// </summary>
    public static string GetProviderName(PolaczenieSklepu? connection)
    {
        return Create(connection).ProviderName;
    }

    private static StorePlatformType ResolvePlatform(PolaczenieSklepu? connection)
    {
        var sourceName = connection?.ZrodloDanych?.Name;
        if (!string.IsNullOrWhiteSpace(sourceName))
        {
            // Name matches win over the enum, and the order of the checks matters: a name
            // containing both "presta" and "woo" resolves to PrestaShop.
            if (sourceName.Contains("presta", StringComparison.OrdinalIgnoreCase)) return StorePlatformType.PrestaShop;
            if (sourceName.Contains("woo", StringComparison.OrdinalIgnoreCase)) return StorePlatformType.WooCommerce;
            if (sourceName.Contains("allegro", StringComparison.OrdinalIgnoreCase)) return StorePlatformType.Allegro;
            if (sourceName.Contains("baselinker", StringComparison.OrdinalIgnoreCase)) return StorePlatformType.BaseLinker;
        }

        var zrodlo = connection?.ZrodloDanych?.ZrodloDanychEnum;
        if (zrodlo.HasValue)
        {
            switch (zrodlo.Value)
            {
                case ZrodloDanychEnum.PrestaShop:
                // Both enum spellings map to PrestaShop.
                case ZrodloDanychEnum.PretaShop:
                    return StorePlatformType.PrestaShop;
                case ZrodloDanychEnum.WooCommerce:
                    return StorePlatformType.WooCommerce;
                case ZrodloDanychEnum.Allegro:
                    return StorePlatformType.Allegro;
                case ZrodloDanychEnum.BaseLinker:
                    return StorePlatformType.BaseLinker;
            }
        }

        return StorePlatformType.Unknown;
    }
}

/// <summary>
/// Every operation throws NotSupportedException carrying AvailabilityMessage, so callers can check
/// IsImplemented before calling any of them.
/// </summary>
internal sealed class UnsupportedStoreIntegrationAdapter : IStoreIntegrationAdapter
{
    public UnsupportedStoreIntegrationAdapter(string providerName)
    {
        ProviderName = providerName;
    }

    public string ProviderName { get; }
    public bool IsImplemented => false;
    public string AvailabilityMessage => $"Integracja {ProviderName} nie jest jeszcze wdrożona w etapie 7.";

    public void TestConnection(PolaczenieSklepu connection)
        => throw new NotSupportedException(AvailabilityMessage);

    public ObservableCollection<ViewModels.Zamowienie> LoadOrders(PolaczenieSklepu connection)
        => throw new NotSupportedException(AvailabilityMessage);

    public ObservableCollection<ViewModels.Zamowienie> LoadOrders(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo)
        => throw new NotSupportedException(AvailabilityMessage);

    public ObservableCollection<Towar> LoadProducts(PolaczenieSklepu connection, Func<long, Towar> productFactory)
        => throw new NotSupportedException(AvailabilityMessage);

    public void PushProducts(PolaczenieSklepu connection, IEnumerable<Towar> products)
        => throw new NotSupportedException(AvailabilityMessage);
}
