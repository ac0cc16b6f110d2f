using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Przypięty podgląd listy modułu; model widoku (PeekCollectionViewModel) daje mu moduł.
    /// </summary>
    public partial class PeekCollectionView : UserControl
    {
        public PeekCollectionView()
        {
            InitializeComponent();
        }
    }
}
