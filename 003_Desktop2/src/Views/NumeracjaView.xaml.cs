/*
 * Code-behind that only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class NumeracjaView : UserControl
    {
        public NumeracjaView()
        {
            InitializeComponent();
        }
    }
}
