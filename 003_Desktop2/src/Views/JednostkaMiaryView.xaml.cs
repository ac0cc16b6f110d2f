/*
 * Code-behind that only loads its XAML through InitializeComponent and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for JednostkaMiaryView.xaml
    /// </summary>
    public partial class JednostkaMiaryView : UserControl
    {
        public JednostkaMiaryView()
        {
            InitializeComponent();
        }
    }
}
