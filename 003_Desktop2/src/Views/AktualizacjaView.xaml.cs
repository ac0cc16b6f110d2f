using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Logika interakcji dla AktualizacjaView.xaml
    /// </summary>
    public partial class AktualizacjaView : UserControl
    {
        /// <summary>
        /// The view holds only an empty Grid from its XAML.
        /// </summary>
        public AktualizacjaView()
        {
            InitializeComponent();
        }
    }
}
