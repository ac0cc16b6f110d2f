/*
 * Holds no behaviour besides the generated InitializeComponent call.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class VAT7K_2View : UserControl
  {
  public VAT7K_2View()
    {
    InitializeComponent();
    }
  }
