/*
 * Holds an update dialog's values as bindable POCO properties: the new and current version,
 * release date, header, change history, status text, progress percentage and a busy flag. It also
 * closes the hosting dialog through a service container that it creates lazily.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
    [POCOViewModel()]
    public class AktualizacjaViewModel : ISupportServices
    {
        /// <summary>
        /// The container is created on first access and then reused, so services that the view
        /// attaches to it stay available for later lookups.
        /// </summary>
        IServiceContainer ISupportServices.ServiceContainer =>
            _serviceContainer ?? (_serviceContainer = new ServiceContainer(this));

        IServiceContainer _serviceContainer;

        public void ZamknijDialog()
        {
            try
            {
                // PreferLocal searches this view model's own container before falling back to
                // parent or default services.
                var dialogService = ((ISupportServices)this).ServiceContainer.GetService<ICurrentDialogService>(ServiceSearchMode.PreferLocal);
                // When no dialog service is found nothing happens, and any exception from the
                // lookup or the close is swallowed, so the method never throws.
                dialogService?.Close();
            }
            catch { }
        }

        public virtual string NowaWersja { get; set; }

        public virtual string ObecnaWersja { get; set; }

        public virtual string DataWydania { get; set; }

        public virtual string Naglowek { get; set; }

        public virtual string HistoriaZmian { get; set; }

        public virtual string Status { get; set; }

        public virtual double PostepProcent { get; set; }

        public virtual bool PobieranieWToku { get; set; }
    }
}
