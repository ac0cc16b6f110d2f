/*
 * Code-behind that only loads the control's XAML markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class LoginView : UserControl
  {
    public LoginView()
      {
      InitializeComponent();
      }
  }
