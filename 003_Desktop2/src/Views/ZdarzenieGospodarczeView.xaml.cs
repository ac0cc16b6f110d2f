/*
 * Loads the XAML layout for ZdarzenieGospodarczeView through InitializeComponent; the code-behind
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Desktop2.ViewModels;
using Desktop2.Views.Common;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for ZdarzenieGospodarczeView.xaml
/// </summary>
public partial class ZdarzenieGospodarczeView : UserControl
{
    public ZdarzenieGospodarczeView()
    {
        InitializeComponent();
    }

}
