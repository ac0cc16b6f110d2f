/*
 * Code-behind limited to loading its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class VAT7K_1View : UserControl
  {
  public VAT7K_1View()
    {
    InitializeComponent();
    }
  }
