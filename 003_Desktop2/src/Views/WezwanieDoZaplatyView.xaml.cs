using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// The editor of a payment demand (WezwanieDoZaplaty), which the lists open by the entity's
    /// name; its view model comes from the XAML.
    /// </summary>
    public partial class WezwanieDoZaplatyView : UserControl
    {
        public WezwanieDoZaplatyView()
        {
            InitializeComponent();
        }
    }
}
