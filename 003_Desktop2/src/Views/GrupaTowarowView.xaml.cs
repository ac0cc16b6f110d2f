/*
 * Code-behind for a view that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class GrupaTowarowView : UserControl
    {
        public GrupaTowarowView()
        {
            InitializeComponent();
        }
    }
}
