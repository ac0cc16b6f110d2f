using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.FakturaDataTests;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.EntityFrameworkCore;

namespace Backend.Tests.Vat
{
    /// <summary>Jednostki pracy programu nad plikiem bazy testowej, z leniwie ładowanymi nawigacjami.</summary>
    public sealed class FabrykaVat : IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>
    {
        private readonly BazaTestowa baza;
        public FabrykaVat(BazaTestowa baza) { this.baza = baza; }

        public IFakturaDBContextUnitOfWork CreateUnitOfWork()
        {
            // The delegate builds a fresh FakturaDBContext each time it is invoked. The contexts
            // use lazy-loading proxies, so navigation properties load on access.
            return new FakturaDBContextUnitOfWork(() =>
            {
                var opcje = new DbContextOptionsBuilder<FakturaDBContext>();
                DataSourceConfig.ConfigureProvider(opcje, DatabaseProvider.Sqlite, "Data Source=" + baza.Sciezka, null);
                opcje.UseLazyLoadingProxies();
                return new FakturaDBContext(opcje.Options);
            });
        }
    }

    /// <summary>Zapamiętuje komunikaty; na pytania odpowiada „Tak”.</summary>
    public sealed class KomunikatyVat : IMessageBoxService
    {
        public List<string> Pokazane { get; } = new List<string>();

        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            Pokazane.Add(messageBoxText);
            // An OK-only box gets OK. Every other button set gets Yes, so confirmations such as
            // "really delete?" proceed.
            return button == MessageButton.OK ? MessageResult.OK : MessageResult.Yes;
        }
    }

    /// <summary>Okno dialogowe bez okna: daje modelowi widoku zrobić wybór i „naciska” przycisk domyślny.</summary>
    public sealed class DialogVat : IDialogService
    {
        private readonly Action<object> wybor;
        public DialogVat(Action<object> wybor) { this.wybor = wybor; }

        public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, object viewModel)
        {
            // The test's callback sees the dialog's view model first, as a user filling the window
            // would. First throws if no command is marked default.
            wybor(viewModel);
            return dialogCommands.First(c => c.IsDefault);
        }
    }
}
