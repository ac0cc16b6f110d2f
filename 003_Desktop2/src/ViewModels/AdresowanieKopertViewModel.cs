/*
 * Prints address envelopes for the selected contractors through DevExpress reports. A
 * SelectKotrahenciMessage on the default messenger stores contractor IDs in the static Wybrane
 * list. Each time the base class assigns Entities, those IDs are matched back into
 * SelectedEntities. Drukuj builds one KopertaReport per selected contractor via UtworzKoperte,
 * merges the pages into the first report and opens a print preview. The layout options are loaded
 * from application settings in the constructor and written back on each print that has recipients.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.XtraReports.UI;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop2.ViewModels
{
    public class AdresowanieKopertViewModel : CollectionViewModel<Kotrahent, int, IFakturaDBContextUnitOfWork>
    {
        public static AdresowanieKopertViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new AdresowanieKopertViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource.GetUnitOfWorkFactory(). Settings are
        /// loaded last, after SelectedEntities exists.
        /// </summary>
        protected AdresowanieKopertViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci)
        {
            SelectedEntities = new ObservableCollection<Kotrahent>();
            Messenger.Default.Register<SelectKotrahenciMessage>(this, x => onExternalShow(x));
            WczytajUstawienia();
        }

        /// <summary>
        /// Replaces Wybrane with a new list holding each message contractor's KotrahentID in
        /// message order; duplicates are kept. SelectedEntities is only rebuilt on the next
        /// OnEntitiesAssigned.
        /// </summary>
        private void onExternalShow(SelectKotrahenciMessage sel)
        {
            Wybrane = new ObservableCollection<int>();
            foreach(var kont in sel.Kotrahenci)
            {
                int kotrID = kont.KotrahentID;
                Wybrane.Add(kotrID);
            }
        }

        /// <summary>
        /// Rebuilds SelectedEntities from the stored IDs and skips IDs with no loaded entity. For
        /// example, IDs 4 and 9 with only 4 loaded select one contractor. A null Wybrane leaves the
        /// selection untouched.
        /// </summary>
        protected override void OnEntitiesAssigned(Func<Kotrahent> getSelectedEntityCallback)
        {
            base.OnEntitiesAssigned(getSelectedEntityCallback);
            if (Wybrane != null)
            {
                SelectedEntities.Clear();
                foreach (var kontrID in Wybrane)
                {
                    var kontrahent = Entities.Where(x => x.KotrahentID == kontrID).FirstOrDefault();
                    if (kontrahent != null)
                    {
                        SelectedEntities.Add(kontrahent);
                    }
                }
            }
        }

        /// <summary>
        /// Static, so the IDs are shared by every instance of this class and persist until the next
        /// message replaces them.
        /// </summary>
        public static ObservableCollection<int> Wybrane
        {
            get; 
            set;
        }

        public List<Koperta> Koperty
        {
            get
            {
                return CreateUnitOfWork().Koperty.ToList();
            }
        }

        /// <summary>
        /// Holds a KopertaID that UtworzKoperte matches against the envelope rows.
        /// </summary>
        public int SelectedKoperta
        {
            get; 
            set;
        }

        public List<RozmiarCzcionki> RozmiaryCzcionek
        {
            get
            {
                return CreateUnitOfWork().RozmiaryCzcionek.ToList();
            }
        }

        public int SelectedRozmiar
        {
            get; 
            set;
        }

        public bool DrukujSprzedawce
        {
            get; set;
        }

        public bool Priorytet
        {
            get; set;
        }

        public float PozycjaX
        {
            get; 
            set;
        }

        public float PozycjaY
        {
            get; set;
        }


        public ObservableCollection<Kotrahent> SelectedEntities
        {
            get;
            set;
        }

        public void Drukuj()
        {
            // Nothing is printed and no settings are saved when no contractor is selected.
            if (SelectedEntities == null || SelectedEntities.Count == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.AdresowanieKopert_ZaznaczAdresatow, Properties.Resources.AdresowanieKopert_AdresowanieKopert, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // The sender is the first Podatnik row, loaded once and shared by all envelopes. It is
            // null when the option is off or the table is empty.
            var nadawca = DrukujSprzedawce ? CreateUnitOfWork().Podatnicy.FirstOrDefault() : null;

            // Tworzymy pierwszy raport
            KopertaReport report = UtworzKoperte(SelectedEntities[0], nadawca);
            // CreateDocument has to run before Pages is read, here and for each following report.
            report.CreateDocument();

            // Dodajemy resztę stron
            for (int i = 1; i < SelectedEntities.Count; i++)
            {
                var kolejnyRaport = UtworzKoperte(SelectedEntities[i], nadawca);
                kolejnyRaport.CreateDocument();
                // Pages of each later report are appended to the first, so one preview holds all
                // envelopes in SelectedEntities order.
                report.Pages.AddRange(kolejnyRaport.Pages);
            }

            // Zapis ustawień do Settings
            ZapiszUstawienia();

            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }

        private KopertaReport UtworzKoperte(Kotrahent kontrahent, Podatnik nadawca)
        {
            var report = new KopertaReport();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = kontrahent;

            // The envelope row is re-queried with a new unit of work for every contractor. When no
            // row matches SelectedKoperta, PaperKind keeps the report's default.
            var koperta = CreateUnitOfWork().Koperty.Where(x => x.KopertaID == SelectedKoperta).FirstOrDefault();
            if (koperta != null)
            {
                switch (koperta.KopertaTypEnum)
                {
                    case KopertaTypEnum.C5:    
                        report.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.C5Envelope;
                        break;                        
                    case KopertaTypEnum.C6:   
                        report.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.C6Envelope;
                        break;                                              
                    case KopertaTypEnum.DL:    
                        report.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.DLEnvelope;
                        break;                        
                    case KopertaTypEnum.B5:    
                        report.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.B5Envelope;
                        break;
                    default:    
                        report.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.B5Envelope;
                        break;
                }
            }

            report.Landscape = true; 

            // FirstOrDefault yields 0 when no row has the ID SelectedRozmiar, and 0 is replaced by
            // 10. For example, SelectedRozmiar 7 with no row 7 gives size 10.
            var rozm = RozmiaryCzcionek.Where(x => x.RozmiarCzcionkiID == SelectedRozmiar).Select(x => x.Rozmiar).FirstOrDefault();
            report.Rozmiar = rozm != 0 ? rozm : 10;
            report.PozycjaX = PozycjaX;
            report.PozycjaY = PozycjaY;
            report.Priorytet = Priorytet;
            // The sender block is requested only when the option is on and a sender row exists.
            report.DrukujSprzedawce = DrukujSprzedawce && nadawca != null;

            if (nadawca != null)
            {
                report.NadawcaNazwa = nadawca.Name;
                report.NadawcaAdres = nadawca.Adress;
                // Trim drops the separating space when one part is empty, so Code "00-950" with an
                // empty City gives "00-950".
                report.NadawcaKodMiasto = (nadawca.Code + " " + nadawca.City)?.Trim();
            }

            return report;
        }

        private void WczytajUstawienia()
        {
            var settings = Properties.Settings.Default;

            PozycjaX = settings.AdrKopertaPozX;
            PozycjaY = settings.AdrKopertaPozY;

            // Saved IDs of 0 are not applied.
            if (settings.AdrKopertaTypID != 0)
                SelectedKoperta = settings.AdrKopertaTypID;

            if (settings.AdrKopertaRozmiarID != 0)
                SelectedRozmiar = settings.AdrKopertaRozmiarID;

            DrukujSprzedawce = settings.AdrKopertaSprzedawca;
            Priorytet = settings.AdrKopertaPriorytet;
        }

        private void ZapiszUstawienia()
        {
            var settings = Properties.Settings.Default;

            settings.AdrKopertaPozX = PozycjaX;
            settings.AdrKopertaPozY = PozycjaY;
            settings.AdrKopertaTypID = SelectedKoperta;
            settings.AdrKopertaRozmiarID = SelectedRozmiar;
            settings.AdrKopertaSprzedawca = DrukujSprzedawce;
            settings.AdrKopertaPriorytet = Priorytet;

            settings.Save();
        }
    }
}
