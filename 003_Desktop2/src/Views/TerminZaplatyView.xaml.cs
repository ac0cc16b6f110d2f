/*
 * Code-behind for a detail view; the constructor only loads the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Szczegóły terminu zapłaty.
    /// </summary>
    public partial class TerminZaplatyView : UserControl // TerminZaplatyView.xaml
    {
        public TerminZaplatyView()
        {
            InitializeComponent();
        }
    }
}
