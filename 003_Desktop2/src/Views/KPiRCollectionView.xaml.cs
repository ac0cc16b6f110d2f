/*
 * Code-behind for a grid of KPiR entries that wires keyboard shortcuts and handles printing,
 * summing, JPK_PKPIR export and grid export. Shortcuts are registered when the control loads and
 * cleared when it unloads. Most actions share the same fallback: they read year and month from the
 * ZdarzenieCollectionViewModel in DataContext and use the current date when those are unset.
 * Whole-year printing and JPK_PKPIR export each open their own unit of work and query entries by
 * year themselves. Single-period printing and the button commands are left to the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Editors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Desktop2.ViewModels;
using Desktop2.Reports;
using Desktop2.Helpers;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Exporting;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using Desktop2.Views.Common;
using DevExpress.Mvvm;
using ZdarzenieGospodarcze = FakturaData.ZdarzenieGospodarcze;

namespace Desktop2.Views
{
    public partial class KPiRCollectionView : UserControl
    {
        /// <summary>
        /// Chooses the dialog filter, the default extension and the TableView export call in
        /// ExportToFile.
        /// </summary>
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }

        /// <summary>
        /// Shortcuts are registered on every Loaded and cleared on every Unloaded, so each load
        /// cycle starts from an empty set.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public KPiRCollectionView()
        {
            InitializeComponent();
            // The underscore marks the access letter, and each one matches the Ctrl key registered
            // for that button in Loaded, e.g. "D_rukuj" and Ctrl+R.
            AkceleratorHelper.PodkreslLitere(txtDodaj, "_Dodaj");
            AkceleratorHelper.PodkreslLitere(txtEdytuj, "_Edytuj");
            AkceleratorHelper.PodkreslLitere(txtUsun, "_Usuń");
            AkceleratorHelper.PodkreslLitere(txtUsunZazn, "Usuń _zaznaczone");
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "D_rukuj");
            AkceleratorHelper.PodkreslLitere(txtSumowanie, "_Sumowanie");
            AkceleratorHelper.PodkreslLitere(txtWczytaj, "_Wczytaj z faktur");
            AkceleratorHelper.PodkreslLitere(txtSchowek, "S_chowek");
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Zam_knij");

            // Edit and delete pass the button's CommandParameter, so the shortcut acts on the same
            // item as a click. The other commands get null. Print and sum call the click handlers
            // directly with null arguments, which those handlers do not read.
            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Control, () => btnDodaj.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.E, ModifierKeys.Control, () => btnEdytuj.Command?.Execute(btnEdytuj.CommandParameter));
                _akc.Zarejestruj(this, Key.U, ModifierKeys.Control, () => btnUsun.Command?.Execute(btnUsun.CommandParameter));
                _akc.Zarejestruj(this, Key.Z, ModifierKeys.Control, () => btnUsunZazn.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.R, ModifierKeys.Control, () => DrukujKPiR_Click(this, null));
                _akc.Zarejestruj(this, Key.S, ModifierKeys.Control, () => Sumowanie_Click(this, null));
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Control, () => btnWczytaj.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.C, ModifierKeys.Control, () => btnSchowek.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.M, ModifierKeys.Control, () => btnStatus.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.K, ModifierKeys.Control, () => btnZamknij.Command?.Execute(null));
                // Does nothing when DataContext is not a ZdarzenieCollectionViewModel.
                _akc.Zarejestruj(this, Key.Escape, ModifierKeys.None,
                    () => (DataContext as ZdarzenieCollectionViewModel)?.Close());
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void DrukujKPiR_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrukujZPytaniemORok();
        }

        private void DrukujKPiR_Click(object sender, RoutedEventArgs e)
        {
            DrukujZPytaniemORok();
        }

        /// <summary>
        /// Shared by the toolbar item, the button and Ctrl+R. Without a view model it returns
        /// before asking. Answering yes prints the whole year from the database; answering no
        /// leaves printing of the current view to vm.Drukuj.
        /// </summary>
        private void DrukujZPytaniemORok()
        {
            var vm = DataContext as ZdarzenieCollectionViewModel;
            if (vm == null)
                return;

            var drukowaćCałyRok = Komunikaty.Pytanie(
                "Czy drukować KPiR z całego roku?",
                "KPiR",
                Window.GetWindow(this),
                false);

            if (drukowaćCałyRok)
            {
                DrukujCalyRok(vm);
                return;
            }

            vm.Drukuj();
        }

        private void DrukujCalyRok(ZdarzenieCollectionViewModel vm)
        {
            // A year of 0 or below falls back to the current calendar year.
            int rok = vm.OkresRok > 0 ? vm.OkresRok : System.DateTime.Now.Year;
            var unitOfWorkFactory = UnitOfWorkSource.GetUnitOfWorkFactory();
            var uow = unitOfWorkFactory.CreateUnitOfWork();
            // Entries with the same date keep their LP order because of ThenBy.
            var wszystkie = uow.KPiR
                .Where(x => x.DataZdarzenia.Year == rok)
                .OrderBy(x => x.DataZdarzenia)
                .ThenBy(x => x.LP)
                .ToList();

            // The report's DataSource is cast to ObjectDataSource, and its object is replaced with
            // the wrapper below. The month is passed as the text "wszystkie" in place of a month
            // number.
            var report = new KPiRReport();
            (report.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = new KPiRRocznyZrodloWydruku()
            {
                Entities = wszystkie,
                OkresRok = rok,
                OkresMiesiac = "wszystkie"
            };
            // The preview is owned by the window that contains this control.
            PrintHelper.ShowPrintPreview(Window.GetWindow(this), report);
        }

        private void Sumowanie_ItemClick(object sender, ItemClickEventArgs e)
        {
            OtworzSumowanie();
        }

        private void Sumowanie_Click(object sender, RoutedEventArgs e)
        {
            OtworzSumowanie();
        }

        /// <summary>
        /// The month is used only when it is in 1..12; otherwise the current month is taken. For
        /// example, OkresMiesiac 0 in March gives 3. With no view model, both year and month come
        /// from today.
        /// </summary>
        private void OtworzSumowanie()
        {
            var vm = DataContext as ZdarzenieCollectionViewModel;
            int rok = vm != null && vm.OkresRok > 0 ? vm.OkresRok : System.DateTime.Now.Year;
            int miesiac = vm != null && vm.OkresMiesiac >= 1 && vm.OkresMiesiac <= 12 ? vm.OkresMiesiac : System.DateTime.Now.Month;
            // Shown modally and owned by the containing window, so the grid waits until the dialog
            // closes.
            var win = new SumowanieKPiRView(rok, miesiac);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
        }

        private void ZUS_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Sends the string "KPiR" with the token "ShowZUS" through the default messenger, so
            // only recipients registered for that token react.
            DevExpress.Mvvm.MessengerExtensions.Send(DevExpress.Mvvm.Messenger.Default, "KPiR", "ShowZUS");
        }

        private void EksportJpkPkpir_ItemClick(object sender, ItemClickEventArgs e)
        {
            EksportujJpkPkpir();
        }

        private void EksportJpkPkpir_Click(object sender, RoutedEventArgs e)
        {
            EksportujJpkPkpir();
        }

        /// <summary>
        /// Exports one whole year of entries. Nothing is asked of the user until at least one entry
        /// exists for that year.
        /// </summary>
        private void EksportujJpkPkpir()
        {
            var vm = DataContext as ZdarzenieCollectionViewModel;
            int rok = vm != null && vm.OkresRok > 0 ? vm.OkresRok : System.DateTime.Now.Year;

            var uow = UnitOfWorkSource.GetUnitOfWorkFactory().CreateUnitOfWork();
            // Only the first taxpayer row is used; it may be null, and it is passed to the service
            // unchanged.
            Podatnik podatnik = uow.Podatnicy.FirstOrDefault();
            var zdarzenia = uow.KPiR.Where(z => z.DataZdarzenia.Year == rok).ToList();

            // An empty year stops here with a notice, before any file dialog opens.
            if (zdarzenia.Count == 0)
            {
                Komunikaty.Informacja(
                    $"Brak zdarzeń gospodarczych w KPiR za rok {rok}.",
                    "Eksport JPK_PKPIR",
                    Window.GetWindow(this));
                return;
            }

            // When there is no tax office or its code is blank, an empty string is passed instead.
            string kodUrzedu = (podatnik?.UrzadSkarbowy != null && !string.IsNullOrWhiteSpace(podatnik.UrzadSkarbowy.Code))
                ? podatnik.UrzadSkarbowy.Code
                : "";

            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Title = "Zapisz plik JPK_PKPIR",
                AddExtension = true,
                Filter = "Plik XML (*.xml)|*.xml",
                DefaultExt = ".xml",
                FileName = $"JPK_PKPIR_{rok}.xml",
                RestoreDirectory = true
            };

            // Cancelling the dialog ends the export without writing anything.
            if (dlg.ShowDialog() != true)
                return;

            try
            {
                // The file is always a first filing (purpose 1) and covers the whole chosen year.
                bool ok = JpkPkpirExportService.Export(
                    zdarzenia: zdarzenia,
                    podatnik: podatnik,
                    rok: rok,
                    celZlozenia: 1,
                    kodUrzedu: kodUrzedu,
                    sciezkaPliku: dlg.FileName);

                // A false result shows no message. Only thrown exceptions reach the error dialog
                // below.
                if (ok)
                    Komunikaty.Informacja(
                        $"Wygenerowano plik JPK_PKPIR za rok {rok}. Wierszy: {zdarzenia.Count}.",
                        "Eksport JPK_PKPIR",
                        Window.GetWindow(this));
            }
            catch (Exception ex)
            {
                Komunikaty.Blad(
                    "Błąd podczas generowania JPK_PKPIR:\n" + ex.Message,
                    "Eksport JPK_PKPIR",
                    Window.GetWindow(this));
            }
        }

        // Jednolity eksport (Excel / PDF / CSV)
        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Xlsx);
        }

        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Pdf);
        }

        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Csv);
        }

        private void ExportToFile(ExportFormat format)
        {
            // The grid view is looked up by its XAML name; if it is not found, the export silently
            // does nothing.
            var view = FindName("tableView") as DevExpress.Xpf.Grid.TableView;
            if (view == null)
                return;

            var saveDialog = new Microsoft.Win32.SaveFileDialog
            {
                AddExtension = true,
                Filter = format switch
                {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                    _ => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                DefaultExt = format switch
                {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf => ".pdf",
                    _ => ".csv"
                }
            };

            if (saveDialog.ShowDialog() != true)
                return;

            // The same enum value that chose the filter picks the writer, so the extension and the
            // content stay matched.
            switch (format)
            {
                case ExportFormat.Xlsx:
                    view.ExportToXlsx(saveDialog.FileName);
                    break;
                case ExportFormat.Pdf:
                    view.ExportToPdf(saveDialog.FileName);
                    break;
                case ExportFormat.Csv:
                    view.ExportToCsv(saveDialog.FileName);
                    break;
            }
        }
    }
    /// <summary>
    /// Object handed to KPiRReport through its ObjectDataSource for the whole-year printout.
    /// OkresMiesiac is typed object so it can hold the text "wszystkie" set in DrukujCalyRok.
    /// </summary>
    public class KPiRRocznyZrodloWydruku
    {
        public List<ZdarzenieGospodarcze> Entities { get; set; }
        public int OkresRok { get; set; }
        public object OkresMiesiac { get; set; }
    }
}
