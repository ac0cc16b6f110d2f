/*
 * Extends the document view model with a payment-link action that picks an amount, asks a payment
 * service for a link, and stores the link on the document before saving. It also has a report
 * helper. Nested subclasses of several collection view models keep a document manager service
 * passed in at creation and return it in place of the one their base would use. The file also
 * declares two small data holders, one for a VAT-rate breakdown row and one for a print-style menu
 * entry, and an import view model with an option, a flag and a command.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.ComponentModel;
using DevExpress.Xpf.LayoutControl;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using DevExpress.XtraReports.UI;
using System.IO;
using DevExpress.Xpf.Core;
using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.ViewModel;
using DevExpress.Xpf.Printing;
using Desktop2.Helpers;
using Desktop2.Reports;
using System.Windows.Controls.Primitives;
using Desktop2.Properties;
using System.Windows.Input;
using Desktop2.Exporting;

namespace Desktop2.ViewModels
{
    public partial class DokumentViewModel : Desktop2.Common.ViewModel.SingleObjectViewModel<FakturaData.Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Generuje link PayU na podstawie pozostałej do zapłaty kwoty lub wartości brutto dokumentu.
        /// </summary>
        public virtual void GenerujLinkPayU()
        {
            // With no loaded document the method returns without showing any message.
            if (Entity == null)
                return;

            // Any exception below, including one thrown by the payment call, ends in the error
            // message in the catch block instead of propagating.
            try
            {
                Desktop2.Helpers.PayUService payuService = new();

                // Configuration is checked before any amount is computed, so an unconfigured
                // service produces only a warning.
                if (!payuService.IsConfigured)
                {
                    Komunikaty.Ostrzezenie(Resources.DokumentExt_PayUNieSkonfigurowane, "PayU");
                    return;
                }

                // The outstanding amount is used when it is positive, otherwise the gross value.
                // For example, Pozostalo 0 with WartoscBrutto 120.00 gives 120.00, while Pozostalo
                // 45.50 gives 45.50 whatever the gross value is.
                decimal amount = Entity.Pozostalo > 0 ? Entity.Pozostalo : Entity.WartoscBrutto;

                // This branch is reached when the chosen amount is zero or negative, so no request
                // is sent.
                if (amount <= 0)
                {
                    Komunikaty.Ostrzezenie(Resources.DokumentExt_PayUKwotaWieksza, "PayU");
                    return;
                }

                // An earlier link is recognised only when DodatkowyTekst starts with "http" in any
                // case and Opis mentions "PayU". The user must then confirm, and declining leaves
                // the document unchanged.
                if (!string.IsNullOrWhiteSpace(Entity.DodatkowyTekst) &&
                    Entity.DodatkowyTekst.StartsWith("http", StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrWhiteSpace(Entity.Opis) &&
                    Entity.Opis.Contains("PayU", StringComparison.OrdinalIgnoreCase))
                {
                    if (!Komunikaty.Pytanie(Resources.DokumentExt_PayUJuzIstnieje, "PayU"))
                        return;
                }

                // A missing or blank currency name falls back to "PLN". A name with surrounding
                // spaces is trimmed.
                string currency = string.IsNullOrWhiteSpace(Entity.Waluta?.Name) ? "PLN" : Entity.Waluta.Name.Trim();
                // Type name and number are read through DokumentBase. With no type the text is
                // just the number, because Trim removes the leading space.
                string description = $"{((DokumentBase)Entity).TypDokumentu?.Name} {((DokumentBase)Entity).NumerDokumentu}".Trim();
                // The "N" format gives 32 hex digits with no hyphens. The same value goes into the
                // request and into the text stored in Opis.
                string txnId = Guid.NewGuid().ToString("N");

                // The async call runs on a thread-pool thread and the caller blocks until it
                // finishes. GetResult rethrows the task's own exception rather than an
                // AggregateException, and the catch block shows its message.
                string paymentLink = System.Threading.Tasks.Task.Run(() =>
                        payuService.CreatePaymentLinkAsync(description, amount, currency, txnId))
                    .GetAwaiter()
                    .GetResult();

                // An empty or whitespace result counts as failure, and nothing is written to the
                // document.
                if (string.IsNullOrWhiteSpace(paymentLink))
                {
                    Komunikaty.Blad(Resources.DokumentExt_PayUNieUdaloSie, "PayU");
                    return;
                }

                // Both fields are overwritten. The stored link is what the "http" test above
                // checks on a later call.
                Entity.DodatkowyTekst = paymentLink;
                Entity.Opis = Resources.DokumentExt_PayUIdTransakcji + txnId;

                // Bound views are notified of the changed entity before Save persists it through
                // the base view model.
                this.RaisePropertyChanged(x => x.Entity);
                base.Save();

                // The saved link is shown below the success text, separated by a blank line.
                Komunikaty.Informacja(Resources.DokumentExt_PayUWygenerowany + "\n\n" + paymentLink, "PayU");
            }
            catch (Exception ex)
            {
                Komunikaty.Blad(Resources.DokumentExt_PayUBlad + ex.Message, "PayU");
            }
        }

        /// <summary>
        /// The report is built by DokumentReportFactory from the current entity, the print style in
        /// application settings and the given text.
        /// </summary>
        private XtraReport ZALD(string adn)
        {
            return DokumentReportFactory.CreateZAdnotacja(Entity, Properties.Settings.Default.StylWydruku, adn);
        }

        /// <summary>
        /// Each nested class below follows one pattern. The service passed to Create is stored and
        /// returned by GetDocumentManagerService, so documents opened from the collection go
        /// through the caller's service instead of the base class's choice. The constructor is
        /// protected, so instances come from Create through ViewModelSource, which builds the
        /// DevExpress POCO proxy.
        /// </summary>
        public class NewDokumentKasowyCollectionViewModel : DokumentKasowyCollectionViewModel
        {
            IDocumentManagerService Serice { get; set; }
            public static NewDokumentKasowyCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            {
                return ViewModelSource.Create(() => new NewDokumentKasowyCollectionViewModel(service, unitOfWorkFactory));
            }
            protected NewDokumentKasowyCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory) { Serice = service; }
            protected override IDocumentManagerService GetDocumentManagerService()
            {
                return Serice;
            }
        }

        /// <summary>
        /// Same pattern as above, over the warehouse document collection.
        /// </summary>
        public class NewDokumentMagazynowyCollectionViewModel : DokumentMagCollectionViewModel
        {
            IDocumentManagerService Serice { get; set; }
            public static NewDokumentMagazynowyCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            {
                return ViewModelSource.Create(() => new NewDokumentMagazynowyCollectionViewModel(service, unitOfWorkFactory));
            }
            protected NewDokumentMagazynowyCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory) { Serice = service; }
            protected override IDocumentManagerService GetDocumentManagerService()
            {
                return Serice;
            }
        }

        /// <summary>
        /// Same pattern as above, over the Uwagi collection.
        /// </summary>
        public class NewUwagiCollectionViewModel : UwagiCollectionViewModel
        {
            IDocumentManagerService Serice { get; set; }
            public static NewUwagiCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            {
                return ViewModelSource.Create(() => new NewUwagiCollectionViewModel(service, unitOfWorkFactory));
            }
            protected NewUwagiCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory) { Serice = service; }
            protected override IDocumentManagerService GetDocumentManagerService()
            {
                return Serice;
            }
        }

        /// <summary>
        /// Same pattern as above, over the additional texts collection.
        /// </summary>
        public class NewDodatkoweTekstyCollectionViewModel : DodatkoweTekstyCollectionViewModel
        {
            IDocumentManagerService Serice { get; set; }
            public static NewDodatkoweTekstyCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            {
                return ViewModelSource.Create(() => new NewDodatkoweTekstyCollectionViewModel(service, unitOfWorkFactory));
            }
            protected NewDodatkoweTekstyCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory) { Serice = service; }
            protected override IDocumentManagerService GetDocumentManagerService()
            {
                return Serice;
            }
        }

        /// <summary>
        /// Same pattern as above, over the document recipient collection.
        /// </summary>
        public class NewOdbiorcaCollectionViewModel : OdbiorcaDokumentuCollectionViewModel
        {
            IDocumentManagerService Serice { get; set; }
            public static NewOdbiorcaCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            {
                return ViewModelSource.Create(() => new NewOdbiorcaCollectionViewModel(service, unitOfWorkFactory));
            }
            protected NewOdbiorcaCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory) { Serice = service; }
            protected override IDocumentManagerService GetDocumentManagerService()
            {
                return Serice;
            }
        }
    }

    /// <summary>
    /// One row of a breakdown by VAT rate. The rate is held as text and the amounts as decimals.
    /// </summary>
    public class StawkaVATRozbicie
    {
        public int StawkaVATRozbicieID { get; set; }
        public decimal WartoscNetto { get; set; }
        public string StawkaVAT { get; set; }
        public decimal KwotaVAT { get; set; }
        public decimal WartoscBrutto { get; set; }
    }

    /// <summary>
    /// Menu entry that pairs a print-style identifier with the text shown for it.
    /// </summary>
    public class StylWydrukuMenuItem
    {
        public int StyleId { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// POCOViewModel marks the class for DevExpress POCO view model generation.
    /// </summary>
    [POCOViewModel]
    public class DokumentyImportViewModel : ViewModelBase
    {
        /// <summary>
        /// Import starts on the Faktura option, with supplementary files included by default.
        /// </summary>
        public ManualImportOption CurrentOption { get; set; } = ManualImportOption.Faktura;

        public bool ImportSupplementaryFiles { get; set; } = true;

        private ICommand _ChangeCommand;
        public ICommand ChangeCommand
        {
            get
            {
                // The command is created on first access, and the same instance is returned
                // afterwards, so all bindings share one object.
                if (_ChangeCommand == null)
                {
                    _ChangeCommand = new DelegateCommand(Change);
                }
                return _ChangeCommand;
            }
        }

        private void Change()
        {
            // The parameterless call raises a change notification through the base class; no state
            // changes here.
            RaisePropertyChanged();
        }
    }
}
