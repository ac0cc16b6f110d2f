using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace Desktop2.Common.ViewModel {
    /// <summary>
    /// Which document service (tab of the main window or separate window) a view model opens
    /// editors in. "windowedService" and "tabbedService" are the services of the main view.
    /// </summary>
    public static class DocumentServices {
        /// <summary>An entity's editor opened from another view: in a window when there is the windowed service.</summary>
        public static IDocumentManagerService DlaEdytora(this object viewModel) {
            return viewModel.GetService<IDocumentManagerService>("windowedService") ?? Glowna(viewModel);
        }

        /// <summary>
        /// A sales or purchase document: inside the main window when the OtwierajDokumentWewnatrz
        /// setting is on (or there is no windowed service), otherwise in a window.
        /// </summary>
        public static IDocumentManagerService DlaDokumentu(this object viewModel) {
            IDocumentManagerService okna = viewModel.GetService<IDocumentManagerService>("windowedService");
            if(Properties.Settings.Default.OtwierajDokumentWewnatrz || okna == null)
                return Glowna(viewModel);
            return okna;
        }

        static IDocumentManagerService Glowna(object viewModel) {
            return viewModel.GetService<IDocumentManagerService>("tabbedService") ?? viewModel.GetService<IDocumentManagerService>();
        }
    }
}
