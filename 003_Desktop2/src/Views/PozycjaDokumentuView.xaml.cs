/*
 * Code-behind for a document-line editor view built on DevExpress editors. Construction only loads
 * the XAML. The handlers for lookup and text value changes and for new lookup values add no
 * behaviour of their own.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid.LookUp;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PozycjaDokumentuView : UserControl
    {
        public PozycjaDokumentuView()
        {
            InitializeComponent();
        }

        private void LookUpEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
        }

        private void TextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
        }

        private void LookUpEdit_ProcessNewValue(
    System.Windows.DependencyObject sender,
    ProcessNewValueEventArgs e)
        {

        }
    }
}
