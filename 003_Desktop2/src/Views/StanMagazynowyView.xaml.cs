using System.Runtime.CompilerServices;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class StanMagazynowyView : UserControl
    {
        /// <summary>
        /// The markup of this view holds only an empty Grid, so the constructor has nothing to do
        /// beyond loading it.
        /// </summary>
        public StanMagazynowyView()
        {
            InitializeComponent();
        }
    }
}
