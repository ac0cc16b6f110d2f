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
    }
}
