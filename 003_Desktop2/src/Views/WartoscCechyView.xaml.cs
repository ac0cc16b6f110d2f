using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Edytor wartości cechy towaru.
    /// </summary>
    public partial class WartoscCechyView : UserControl
    {
        public WartoscCechyView()
        {
            InitializeComponent();
        }
    }
}
