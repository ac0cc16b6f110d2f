/*
 * Code-behind with nothing beyond the generated component initialization.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class UzytkownikView : UserControl
  {
public UzytkownikView()
      {
      InitializeComponent();
      }
  }
