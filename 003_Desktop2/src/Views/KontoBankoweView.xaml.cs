/*
 * Code-behind that only loads the markup defined for KontoBankoweView.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class KontoBankoweView: UserControl
    {
        public KontoBankoweView()
        {
            InitializeComponent();
        }
    }
}
