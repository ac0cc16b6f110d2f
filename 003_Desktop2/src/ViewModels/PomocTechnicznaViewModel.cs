/*
 * Holds the state of a technical-support form (sender, message, log attachment flag, status and
 * progress) for binding. It provides its own service container, so ZamknijDialog can fetch the
 * current dialog service and close the window hosting the form.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class PomocTechnicznaViewModel : DevExpress.Mvvm.ISupportServices
    {
        private DevExpress.Mvvm.IServiceContainer _serviceContainer;

        DevExpress.Mvvm.IServiceContainer DevExpress.Mvvm.ISupportServices.ServiceContainer
        {
            // Created on first access and then reused, so registered services stay available.
            get { return _serviceContainer ?? (_serviceContainer = new DevExpress.Mvvm.ServiceContainer(this)); }
        }

        public virtual string ImieINazwisko { get; set; }
        public virtual string EMail { get; set; }
        public virtual string Tresc { get; set; }
        /// <summary>
        /// Logs are attached unless the user clears the option.
        /// </summary>
        public virtual bool DolaczLogi { get; set; } = true;
        public virtual string Status { get; set; }
        public virtual bool WysylkaWToku { get; set; }
        public virtual double PostepProcent { get; set; }

        public void ZamknijDialog()
        {
            try
            {
                // The dialog service is used directly. Any failure here is ignored.
                var win = ((DevExpress.Mvvm.ISupportServices)this).ServiceContainer
                    .GetService<DevExpress.Mvvm.ICurrentDialogService>();
                // Does nothing when no dialog service is registered.
                win?.Close();
            }
            catch { /* best-effort - okno mogło już zostać zamknięte */ }
        }
    }
}
