using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Desktop2.Views
{
    /// <summary>
    /// Logika interakcji dla klasy SamochodView.xaml
    /// </summary>
    public partial class SamochodView : UserControl
    {

        /// <summary>
        /// The constructor only loads the XAML.
        /// </summary>
        public SamochodView()
        {
            InitializeComponent();

        }

    }
}
