/*
 * Lets the user pick goods from the Towary set and set a label layout, then builds a barcode label
 * report from them and opens it in print preview over the main window. The constructor binds the
 * collection to the unit of work and seeds the defaults. The UI then fills the public layout
 * fields and the selection. Drukuj copies those plain values onto a new report each time it runs,
 * so later edits only affect the next print.
 */
using System.Collections.ObjectModel;

using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;

using FakturaData;

namespace Desktop2.ViewModels;

public class KodyKreskoweViewModel : CollectionViewModel<Towar, int, IFakturaDBContextUnitOfWork>
{
    public static KodyKreskoweViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
    {
        // ViewModelSource builds the runtime POCO proxy around the protected constructor, so
        // instances should come from this method rather than from new.
        return ViewModelSource.Create(() => new KodyKreskoweViewModel(unitOfWorkFactory));
    }

    /// <summary>
    /// A null factory falls back to the shared UnitOfWorkSource factory, which lets the view create
    /// this without arguments.
    /// </summary>
    protected KodyKreskoweViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : base(
            unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
            x => x.Towary)
    {
        // Starts empty rather than null, so Drukuj always has a collection to hand to the report
        // even when nothing is selected.
        SelectedEntities = [];

        // Wartości domyślne
        Width = 270F;
        Height = 150F;
        HorizontalNumber = 3;

        DrukNazwy = true;
        DrukCeny = true;
        Centrowanie = true;
    }

    public ObservableCollection<Towar> SelectedEntities { get; set; }

    // dynamiczne pola z UI
    public int VerticalNumber { get; set; }
    public int HorizontalNumber { get; set; }
    public float Width { get; set; }
    public float Height { get; set; }
    public float MarginesLeftRight { get; set; }
    public float MarginesTopBottom { get; set; }
    public float HorizontalSpace { get; set; }
    public float VerticalSpace { get; set; }
    public float FontSize { get; set; }

    public bool Centrowanie { get; set; }
    public bool DrukCeny { get; set; }
    public bool DrukNazwy { get; set; }

    public void Drukuj()
    {
        // A fresh report is built on every call. Its data source is cast to ObjectDataSource, and
        // the selected goods become its data, so the report must be designed with that kind of
        // data source.
        var report = new KodyKreskowe(); 

        (report.DataSource as ObjectDataSource).DataSource = SelectedEntities;

        report.VerticalNumber = VerticalNumber;
        report.HorizontalNumber = HorizontalNumber;
        report.WidthEtykieta = Width;
        report.HeightEtykieta = Height;
        report.MarginesLeftRight = MarginesLeftRight;
        report.MarginesTopBottom = MarginesTopBottom;
        report.HorizontalSpace = HorizontalSpace;
        report.VerticalSpace = VerticalSpace;
        report.Centrowanie = Centrowanie;

        report.DrukCeny = DrukCeny;
        report.DrukNazwy = DrukNazwy;
        
        // The main window owns the preview window.
        PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
    }
}
