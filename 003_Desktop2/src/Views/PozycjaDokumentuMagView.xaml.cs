/*
 * Code-behind for a user control; the constructor loads its XAML content, and a lookup editor's
 * new-value event is wired here.
 */
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class PozycjaDokumentuMagView : UserControl
    {
        public PozycjaDokumentuMagView()
        {
            InitializeComponent();
        }

        private void LookUpEdit_ProcessNewValue(DependencyObject sender, ProcessNewValueEventArgs e)
        {
        }
    }
}
