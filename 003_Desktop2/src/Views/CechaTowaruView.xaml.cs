using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Edytor cechy towaru: nazwa i lista jej wartości.
    /// </summary>
    public partial class CechaTowaruView : UserControl
    {
        public CechaTowaruView()
        {
            InitializeComponent();
        }
    }
}
