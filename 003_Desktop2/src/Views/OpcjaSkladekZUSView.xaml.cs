/*
 * Code-behind whose constructor only loads the view's XAML layout.
 */
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class OpcjaSkladekZUSView
    {
        public OpcjaSkladekZUSView()
        {
            InitializeComponent();
        }
    }
}
