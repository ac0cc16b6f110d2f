/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class DokumentyImportView : UserControl
    {
        public DokumentyImportView()
        {
            InitializeComponent();
        }
    }
}
