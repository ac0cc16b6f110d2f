/*
 * Code-behind for KursyWalut: it gives btnPobierzKurs an Alt+P shortcut and underlines P in its
 * caption. The shortcut stays registered only between Loaded and Unloaded.
 */
using Desktop2.ViewModels;


using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using CheckBox = System.Windows.Controls.CheckBox;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Data;
using System.Windows.Media.Media3D;
namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for KursyWalut.xaml
    /// </summary>
    public partial class KursyWalut : UserControl
    {
        private readonly Desktop2.Views.Common.AkceleratorRejestr _akc = new Desktop2.Views.Common.AkceleratorRejestr();

        public KursyWalut()
        {
            InitializeComponent();
            Desktop2.Views.Common.AkceleratorHelper.PodkreslLitere(txtPobierzKurs, "_Pobierz kurs");
            Loaded += (s, e) =>
            {
                // Runs the button's command with a null parameter, so its CommandParameter is not
                // used; without a command, nothing happens.
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt,
                    () => btnPobierzKurs.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

    }
}
