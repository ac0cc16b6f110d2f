/*
 * Code-behind for a user control whose content is defined entirely in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Desktop2.Views {
    public partial class DodatkowyTekstView : UserControl {
        public DodatkowyTekstView() {
            InitializeComponent();
        }
    }
}
