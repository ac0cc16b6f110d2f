using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PozycjaUmowyView : UserControl
    {
        /// <summary>
        /// The layout is an empty grid, so construction only loads XAML.
        /// </summary>
        public PozycjaUmowyView()
        {
            InitializeComponent();
        }
    }
}
