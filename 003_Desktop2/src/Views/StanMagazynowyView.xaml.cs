using System.Runtime.CompilerServices;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class StanMagazynowyView : UserControl
    {
        /// <summary>
        /// The constructor has nothing to do beyond loading the markup.
        /// </summary>
        public StanMagazynowyView()
        {
            InitializeComponent();
        }
    }
}
