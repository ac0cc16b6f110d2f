/*
 * Constructor just runs InitializeComponent to build the XAML-declared content.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class Vat71 : UserControl
  {
  public Vat71()
    {
    InitializeComponent();
    }
  }
