/*
 * Code-behind for a user control whose constructor loads its XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PolaczenieSklepuView : UserControl
    {
        public PolaczenieSklepuView()
        {
            InitializeComponent();
        }
    }
}
