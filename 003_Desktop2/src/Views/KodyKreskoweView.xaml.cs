using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Widok KodyKreskoweView - kody kreskowe towarów.
    /// </summary>
    public partial class KodyKreskoweView : UserControl
    {
        public KodyKreskoweView()
        {
            // Loads the XAML, which creates gridControl and tableView.
            InitializeComponent();
        }

        // The printout takes the rows marked in the grid (SelectedEntities of the view model).
        private void gridControl_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            if (DataContext is not Desktop2.ViewModels.KodyKreskoweViewModel vm) return;
            vm.SelectedEntities.Clear();
            foreach (var towar in gridControl.SelectedItems.OfType<FakturaData.Towar>())
                vm.SelectedEntities.Add(towar);
        }
    }
}
