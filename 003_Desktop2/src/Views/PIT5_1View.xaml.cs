/*
 * Code-behind for PIT5_1View; the constructor only loads the XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class PIT5_1View
    {
        public PIT5_1View()
        {
            this.InitializeComponent();
        }
    }
}
