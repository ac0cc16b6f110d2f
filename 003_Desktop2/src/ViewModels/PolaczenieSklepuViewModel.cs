/*
 * Edits one shop connection (PolaczenieSklepu) and exposes two commands that call store
 * integration adapters: a connection test for whatever adapter the factory creates, and an Allegro
 * device-flow authorization. Both commands first fill Entity.ZrodloDanych from the data-source
 * lookup, so the navigation property is set before the entity reaches the adapter code.
 * OdswiezPolaPlatformy derives field-visibility flags and hint texts from the selected source's
 * name. SaveCore broadcasts an Added entity message through Messenger.Default after each save
 * call.
 */
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System;
using System.Linq;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
	public class PolaczenieSklepuViewModel : SingleObjectViewModel<FakturaData.PolaczenieSklepu, int, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
	{
        /// <summary>
        /// Commands are created on first read and cached in these fields, so every binding gets the
        /// same instance.
        /// </summary>
        private ICommand _TestPolaczeniaCommand;
        private ICommand _AutoryzujAllegroCommand;
        /// <summary>
        /// Resolved on every access through GetRequiredService, so a missing IMessageBoxService
        /// fails only when a command tries to show a message.
        /// </summary>
        protected IMessageBoxService MessageBoxServiceSklep { get { return this.GetRequiredService<IMessageBoxService>(); } }

        public static PolaczenieSklepuViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new PolaczenieSklepuViewModel(unitOfWorkFactory));
        }
        protected PolaczenieSklepuViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PolaczeniaSklepow, x => x.Name)
        {
        }

        /// <summary>
        /// Data-source lookup; the selector expression identifies this lookup, and both
        /// OdswiezPolaPlatformy and the commands search its Entities by ZrodloDanychID.
        /// </summary>
        public Desktop2.Common.ViewModel.IEntitiesViewModel<FakturaData.ZrodloDanych> LookUpZrodlaDanych { get { return GetLookUpEntitiesViewModel((PolaczenieSklepuViewModel x) => x.LookUpZrodlaDanych, x => x.ZrodlaDanych); } }

		protected override bool SaveCore()
		{
            var ret = base.SaveCore();
            // The Added message is sent whenever Entity is non-null, whether base.SaveCore
            // returned true or false and also for an existing record; the base result is returned
            // unchanged.
            if (Entity!= null)
                Messenger.Default.Send(new EntityMessage<FakturaData.PolaczenieSklepu, int>(Entity.PolaczenieSklepuID, EntityMessageType.Added));
            return ret;


        }


		#region TestPolaczeniaAllegro

		/// <summary>
		/// Runs TestPolaczenia with no CanExecute condition.
		/// </summary>
		public ICommand TestPolaczeniaCommand
        {
            get
            {
                if (_TestPolaczeniaCommand == null)
                    _TestPolaczeniaCommand = new DelegateCommand(TestPolaczenia);
                return _TestPolaczeniaCommand;
            }

        }

        /// <summary>
        /// Flagi pól dynamiczne w zależności od wybranej platformy (provider per ZrodloDanych).
        /// Brak kontrolowanego wykrywania => domyślnie niewidoczne, pokazują się tylko pola pasujące do platformy.
        /// </summary>
        public virtual bool PokazUzytkownika { get; set; }
        /// <summary>Allegro-klucze i WooCommerce (consumer secret): secret.</summary>
        public virtual bool PokazSekret { get; set; }
        /// <summary>Tylko WooCommerce: rozbudowane statusy.</summary>
        public virtual bool PokazStatusyWoo { get; set; }
        /// <summary>Dynamiczne podpowiedzi pod pola (Klucz API i Host) per platforma.</summary>
        public virtual string PodpowiedzKluczApi { get; set; }
        /// <summary>
        /// Set together with PodpowiedzKluczApi by OdswiezPolaPlatformy; null when no known
        /// platform matches.
        /// </summary>
        public virtual string PodpowiedzHosta { get; set; }

        /// <summary>Dopasowuje pola konfiguracji do wybranego źródła (Allegro/WooCommerce/PrestaShop/BaseLinker).</summary>
        public void OdswiezPolaPlatformy()
        {
            // With no Entity, an ID missing from the lookup or a null Name, nazwa is empty, so
            // every flag below is false and both hints end up null.
            var nazwa = (Entity == null ? null : LookUpZrodlaDanych.Entities.FirstOrDefault(x => x.ZrodloDanychID == Entity.ZrodloDanychID)?.Name) ?? string.Empty;
            // Case-insensitive substring match, so "Allegro Sandbox" counts as Allegro; a name
            // with several keywords sets several flags, but the hint chain below takes the first
            // match in the order Allegro, Woo, Presta, BaseLinker.
            bool allegro = nazwa.IndexOf("allegro", StringComparison.OrdinalIgnoreCase) >= 0;
            bool woo     = nazwa.IndexOf("woo", StringComparison.OrdinalIgnoreCase) >= 0;
            bool presta  = nazwa.IndexOf("presta", StringComparison.OrdinalIgnoreCase) >= 0;
            bool baseLinker = nazwa.IndexOf("baselinker", StringComparison.OrdinalIgnoreCase) >= 0;

            // The user field shows only for Allegro, the secret for Allegro and WooCommerce, the
            // Woo statuses only for WooCommerce; PrestaShop and BaseLinker get none of the three.
            PokazUzytkownika = allegro;
            PokazSekret      = allegro || woo;
            PokazStatusyWoo  = woo;

            if (allegro)
            {
                PodpowiedzKluczApi = "wypełni się po kliknięciu \"Autoryzuj w Allegro\" (token)";
                PodpowiedzHosta    = "puste = api.allegro.pl (sandbox: wpisz adres sandboxa)";
            }
            else if (woo)
            {
                PodpowiedzKluczApi = "Consumer key (WooCommerce → Ustawienia → REST API)";
                PodpowiedzHosta    = "np. https://twoj-sklep.pl";
            }
            else if (presta)
            {
                PodpowiedzKluczApi = "Klucz webservice (WebKey)";
                PodpowiedzHosta    = "np. https://twoj-sklep.pl/api/";
            }
            else if (baseLinker)
            {
                PodpowiedzKluczApi = "Token API (BaseLinker → Moje konto → API)";
                PodpowiedzHosta    = "puste = api.baselinker.com";
            }
            else
            {
                PodpowiedzKluczApi = null;
                PodpowiedzHosta    = null;
            }
        }

        public ICommand AutoryzujAllegroCommand
        {
            get
            {
                if (_AutoryzujAllegroCommand == null)
                    _AutoryzujAllegroCommand = new DelegateCommand(AutoryzujAllegro);
                return _AutoryzujAllegroCommand;
            }
        }

        private void AutoryzujAllegro()
        {
            try
            {
                // Fills the navigation property from the lookup only when it is null; an ID
                // missing from the lookup leaves it null, and a null Entity throws here and is
                // reported by the catch below.
                Entity.ZrodloDanych = Entity.ZrodloDanych ?? LookUpZrodlaDanych.Entities.FirstOrDefault(x => x.ZrodloDanychID == Entity.ZrodloDanychID);
                // Only a provider name of exactly "Allegro" proceeds; any other gets an
                // explanatory message and no authorization.
                if (Integrations.Stores.StoreIntegrationAdapterFactory.GetProviderName(Entity) != "Allegro")
                {
                    this.MessageBoxServiceSklep.ShowMessage(Properties.Resources.PolaczenieSklepu_AutoryzacjaTylkoAllegro);
                    return;
                }
                // The adapter's boolean picks the success or failure message; any exception it
                // throws is formatted into the error resource with ex.Message.
                bool ok = Integrations.Stores.AllegroStoreIntegrationAdapter.AuthenticateWithDeviceFlow(Entity);
                this.MessageBoxServiceSklep.ShowMessage(ok
                    ? Properties.Resources.PolaczenieSklepu_AutoryzacjaAllegroOk
                    : Properties.Resources.PolaczenieSklepu_AutoryzacjaAllegroNiepowodzenie);
            }
            catch (Exception ex)
            {
                this.MessageBoxServiceSklep.ShowMessage(string.Format(Properties.Resources.PolaczenieSklepu_BladAutoryzacjiAllegro, ex.Message));
            }
        }

        private void TestPolaczenia()
        {
            try
            {
                Entity.ZrodloDanych = Entity.ZrodloDanych ?? LookUpZrodlaDanych.Entities.FirstOrDefault(x => x.ZrodloDanychID == Entity.ZrodloDanychID);
                // The success message appears only when TestConnection returns without throwing; a
                // NotSupportedException shows its own message, and any other exception, including
                // one from creating the adapter, shows the generic failure text.
                Integrations.Stores.StoreIntegrationAdapterFactory.Create(Entity).TestConnection(Entity);

                this.MessageBoxServiceSklep.ShowMessage(Properties.Resources.AllegroUzytkownikCollection_PolaczenieUdane);
            }
            catch (NotSupportedException nex)
            {
                this.MessageBoxServiceSklep.ShowMessage(nex.Message);
            }
            catch
            {
                this.MessageBoxServiceSklep.ShowMessage(Properties.Resources.PolaczenieSklepu_PolaczenieNieudane);
            }
        }

        /// <summary>
        /// True when x is the data source the entity references; needs a non-null Entity.
        /// </summary>
        private bool JestWybranymZrodlem(FakturaData.ZrodloDanych x)
        {
            return x.ZrodloDanychID == Entity.ZrodloDanychID;
        }
        #endregion
    }
}
