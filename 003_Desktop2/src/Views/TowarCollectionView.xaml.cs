using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Cennik: lista towarów i usług (moduły "Cennik [F4]" i "Magazyn", komunikat ShowTowaryiUslugi).
    /// </summary>
    public partial class TowarCollectionView : UserControl
    {
        public TowarCollectionView()
        {
            InitializeComponent();
        }
    }
}
