/*
 * Bare code-behind; all content comes from the XAML via InitializeComponent.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class Vat72 : UserControl
  {

  public Vat72()
    {
    InitializeComponent();
    }

  }
