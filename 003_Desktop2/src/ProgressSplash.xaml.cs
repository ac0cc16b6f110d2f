/*
 * Backs the progress splash user control. Constructing it only loads its XAML visual tree, and the
 * class keeps no state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Threading;
using DevExpress.Xpf.Core;

namespace Desktop2
{
    /// <summary>
    /// Interaction logic for ProgressSplash.xaml
    /// </summary>
    public partial class ProgressSplash : UserControl
    {
        public ProgressSplash()
        {
            this.InitializeComponent();
        }
    }
}
