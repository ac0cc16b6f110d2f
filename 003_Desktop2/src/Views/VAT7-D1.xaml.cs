/*
 * Minimal code-behind that only initializes the markup-defined components.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class VAT7D1View : UserControl
  {
  public VAT7D1View()
    {
    InitializeComponent();
    }
  }
