/*
 * User control whose code-behind only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PrzelewUSView : UserControl
    {
        public PrzelewUSView()
        {
            InitializeComponent();
        }
    }
}
