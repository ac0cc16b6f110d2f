using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PozycjaUmowyView : UserControl
    {
        /// <summary>
        /// Construction only loads the XAML.
        /// </summary>
        public PozycjaUmowyView()
        {
            InitializeComponent();
        }
    }
}
