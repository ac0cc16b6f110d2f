/*
 * Code-behind for a WPF user control whose constructor only builds the XAML-defined layout, adding
 * no state or behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Threading;

namespace Desktop2
{
    /// <summary>
    /// Interaction logic for LongOperation.xaml
    /// </summary>
    public partial class LongOperation : UserControl
    {
        public LongOperation()
        {
            this.InitializeComponent();
        }
    }
}
