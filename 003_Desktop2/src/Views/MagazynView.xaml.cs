/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class MagazynView : UserControl
    {
        public MagazynView() => InitializeComponent();
    }
}
