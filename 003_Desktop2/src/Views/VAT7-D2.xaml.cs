/*
 * Only calls InitializeComponent; there is no other logic here.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class VAT7D2View : UserControl
  {

  public VAT7D2View()
    {
    InitializeComponent();
    }

  }
