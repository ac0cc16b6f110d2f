using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Edytor wezwania do zapłaty (otwierany z listy dokumentów i z listy wezwań).
    /// </summary>
    public partial class WezwanieDoZaplatyView : UserControl
    {
        public WezwanieDoZaplatyView()
        {
            InitializeComponent();
        }
    }
}
