/*
 * Code-behind for DeklaracjaVIUDPozycjaView that only builds its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for DeklaracjaVIUDPozycjaView.xaml
    /// </summary>
    public partial class DeklaracjaVIUDPozycjaView : UserControl
    {
        public DeklaracjaVIUDPozycjaView()
        {
            InitializeComponent();
        }
    }
}
