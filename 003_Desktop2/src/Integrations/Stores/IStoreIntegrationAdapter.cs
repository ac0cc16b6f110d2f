/*
 * Defines what each store integration provides: a connection test, order and product loading,
 * product push, and optional invoice import.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FakturaData;
using Desktop2.ViewModels;

namespace Desktop2.Integrations.Stores
{
    internal interface IStoreIntegrationAdapter
    {
        string ProviderName { get; }

        bool IsImplemented { get; }

        string AvailabilityMessage { get; }

        void TestConnection(PolaczenieSklepu connection);

        ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection);

        ObservableCollection<Zamowienie> LoadOrders(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo);

        ObservableCollection<Towar> LoadProducts(
            PolaczenieSklepu connection,
            Func<long, Towar> productFactory);

        void PushProducts(PolaczenieSklepu connection, IEnumerable<Towar> products);

        /// <summary>
        /// Defaults to false for implementations that don't override it.
        /// </summary>
        bool SupportsInvoiceImport => false;

        /// <summary>
        /// The default always throws NotSupportedException naming the provider, so callers should
        /// check SupportsInvoiceImport before calling.
        /// </summary>
        ObservableCollection<Zamowienie> LoadInvoices(PolaczenieSklepu connection, DateTime? dateFrom, DateTime? dateTo)
            => throw new System.NotSupportedException($"Import faktur nie jest dostępny dla integracji {ProviderName}.");
    }
}
