/*
 * Code-behind that only loads the view's XAML content.
 */
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.XtraEditors.DXErrorProvider;
using FakturaData;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for DokumentKasowyView.xaml
    /// </summary>
    public partial class DokumentKasowyView : UserControl
    {
        public DokumentKasowyView()
        {
            InitializeComponent();
            
        }
    }
}
