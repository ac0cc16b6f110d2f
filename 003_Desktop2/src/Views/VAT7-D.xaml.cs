/*
 * Underlines accelerator letters on three labels. While the control is loaded, it also binds
 * Alt+P, Alt+N and Alt+D to run the commands of the matching buttons.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Desktop2.Views.Common;

namespace Desktop2.Views;

public partial class VAT7DView : UserControl
  {
  /// <summary>
  /// Zarejestruj runs on every Loaded and Wyczysc on every Unloaded, so the shortcuts follow the
  /// control's time in the visual tree.
  /// </summary>
  readonly AkceleratorRejestr _akc = new();

  public VAT7DView()
    {
    InitializeComponent();
    AkceleratorHelper.PodkreslLitere(txtPoprzednia, "_Poprzednia");
    AkceleratorHelper.PodkreslLitere(txtNastepna, "_Następna");
    AkceleratorHelper.PodkreslLitere(txtDrukuj, "_Drukuj");
    Loaded += (s, e) =>
      {
      // The null-conditional call means a button with no bound command ignores its shortcut.
      _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => btnPoprzednia.Command?.Execute(null));
      _akc.Zarejestruj(this, Key.N, ModifierKeys.Alt, () => btnNastepna.Command?.Execute(null));
      _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => btnDrukuj.Command?.Execute(null));
      };
    Unloaded += (s, e) => _akc.Wyczysc();
    }
  }
