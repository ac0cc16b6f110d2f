/*
 * Code-behind for KwotyPobraniaView; it has no logic of its own and only loads the XAML-defined
 * content in its constructor.
 */
using Desktop2.ViewModels;


using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using FakturaData;
using DevExpress.Xpf.NavBar;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for KwotyPobraniaView.xaml
    /// </summary>
    public partial class KwotyPobraniaView : UserControl
    {
        public KwotyPobraniaView()
        {
            InitializeComponent();
        }
    }
}
