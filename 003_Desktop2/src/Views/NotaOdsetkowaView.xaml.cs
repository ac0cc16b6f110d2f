/*
 * Code-behind whose only job is loading the XAML-defined content.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class NotaOdsetkowaView : UserControl
    {
        public NotaOdsetkowaView()
        {
            InitializeComponent();
        }
    }
}
