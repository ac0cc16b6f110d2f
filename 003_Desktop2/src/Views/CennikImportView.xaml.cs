using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Widok CennikImportView - import cenników towarów.
    /// </summary>
    public partial class CennikImportView : UserControl
    {
        public CennikImportView()
        {
            // Loads the matching XAML, and the constructor does nothing else.
            InitializeComponent();
        }
    }
}
