/*
 * Prints address labels for contractors picked elsewhere in the program, using the contractor list
 * loaded by the base collection view model. A SelectKotrahenciMessage stores only the contractor
 * IDs in the static Wybrane. When the entities are later assigned, OnEntitiesAssigned matches
 * those IDs against the loaded rows and fills SelectedEntities. The selection is rebuilt only
 * there, so a message that arrives after loading takes effect at the next assignment. Drukuj
 * checks that something is selected, then previews the report that UtworzRaport builds from the
 * layout properties.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Etykiety adresowe zaznaczonych kontrahentów na arkuszu (EtykietyReport), jak adresowanie
    /// kopert. Jednostki jak w raporcie: wymiary etykiety i odstęp poziomy w dziesiątych mm,
    /// marginesy i odstęp pionowy w mm; domyślnie arkusz A4 3 x 8 etykiet 70 x 37 mm. Miejsca
    /// przed ZacznijOd zostają puste.
    /// </summary>
    public class EtykietyViewModel : CollectionViewModel<Kotrahent, int, IFakturaDBContextUnitOfWork>
    {
        public static EtykietyViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // Creating the instance through ViewModelSource gives the POCO runtime type, which
            // supplies services such as MessageBoxService used in Drukuj.
            return ViewModelSource.Create(() => new EtykietyViewModel(unitOfWorkFactory));
        }

        protected EtykietyViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci)
        {
            // Starts empty, so Drukuj reports that nothing is selected until a message has been
            // matched.
            SelectedEntities = new ObservableCollection<Kotrahent>();
            // Jak w AdresowanieKopertViewModel: komunikat zapisuje ID, wiersze zaznacza OnEntitiesAssigned.
            Messenger.Default.Register<SelectKotrahenciMessage>(this, x => onExternalShow(x));

            HorizontalNumber = 3;
            VerticalNumber = 8;
            WidthEtykieta = 700F;
            HeightEtykieta = 370F;
            MarginesTopBottom = 0.5F;
            FontSize = 10F;
            ZacznijOd = 1;
        }

        private void onExternalShow(SelectKotrahenciMessage sel)
        {
            // Replaces the whole previous ID list rather than adding to it.
            Wybrane = new ObservableCollection<int>(sel.Kotrahenci.Select(x => x.KotrahentID));
        }

        protected override void OnEntitiesAssigned(Func<Kotrahent> getSelectedEntityCallback)
        {
            base.OnEntitiesAssigned(getSelectedEntityCallback);
            // A null Wybrane means no message has arrived yet, so the current selection is left
            // untouched.
            if (Wybrane != null)
            {
                SelectedEntities.Clear();
                // Selection order follows the message order, and a repeated ID adds the same
                // contractor again, so it prints twice.
                foreach (var kontrID in Wybrane)
                {
                    // IDs with no matching loaded contractor are skipped without notice.
                    var kontrahent = Entities.Where(x => x.KotrahentID == kontrID).FirstOrDefault();
                    if (kontrahent != null)
                        SelectedEntities.Add(kontrahent);
                }
            }
        }

        /// <summary>Wspólne dla wszystkich instancji, jak w AdresowanieKopertViewModel: wygrywa ostatni komunikat.</summary>
        public static ObservableCollection<int> Wybrane { get; set; }

        public ObservableCollection<Kotrahent> SelectedEntities { get; set; }

        public int HorizontalNumber { get; set; }
        public int VerticalNumber { get; set; }
        public float WidthEtykieta { get; set; }
        public float HeightEtykieta { get; set; }
        public float MarginesLeftRight { get; set; }
        public float MarginesTopBottom { get; set; }
        public float HorizontalSpace { get; set; }
        public float VerticalSpace { get; set; }
        public float FontSize { get; set; }

        /// <summary>Numer pierwszego miejsca na arkuszu (od 1, wierszami), na którym drukować.</summary>
        public int ZacznijOd { get; set; }

        public void Drukuj()
        {
            if (SelectedEntities == null || SelectedEntities.Count == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.AdresowanieKopert_ZaznaczAdresatow, Properties.Resources.Etykiety, MessageButton.OK, MessageIcon.Information);
                return;
            }
            // The preview window is owned by the application's main window.
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, UtworzRaport());
        }

        internal EtykietyReport UtworzRaport()
        {
            // For example, ZacznijOd 5 puts four empty Kotrahent objects ahead of the selection,
            // so the first address lands on place 5, while 0 or 1 adds none. With the defaults,
            // NumberRow is 3 * 8 = 24 labels per page.
            var report = new EtykietyReport();
            // Puste etykiety na miejscach przed ZacznijOd, potem zaznaczeni kontrahenci.
            var etykiety = Enumerable.Range(0, Math.Max(0, ZacznijOd - 1)).Select(x => new Kotrahent()).Concat(SelectedEntities).ToList();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = etykiety;
            report.VerticalNumber = VerticalNumber;
            report.HorizontalNumber = HorizontalNumber;
            report.WidthEtykieta = WidthEtykieta;
            report.HeightEtykieta = HeightEtykieta;
            report.MarginesLeftRight = MarginesLeftRight;
            report.MarginesTopBottom = MarginesTopBottom;
            report.HorizontalSpace = HorizontalSpace;
            report.VerticalSpace = VerticalSpace;
            report.FontSize = FontSize;
            // Nowa strona co NumberRow etykiet (reguła formatowania podziału strony raportu).
            report.Parameters["NumberRow"].Value = Math.Max(1, HorizontalNumber * VerticalNumber);
            return report;
        }
    }
}
