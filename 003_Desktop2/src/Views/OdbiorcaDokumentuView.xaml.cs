/*
 * Code-behind that only loads the view's XAML-defined layout.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class OdbiorcaDokumentuView
    {
        public OdbiorcaDokumentuView()
        {
            InitializeComponent();
        }
    }
}
