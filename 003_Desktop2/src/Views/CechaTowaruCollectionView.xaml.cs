using System.Windows.Controls;

namespace Desktop2.Views
{
    /// <summary>
    /// Lista cech towarów (moduł "Zarządzaj cechami").
    /// </summary>
    public partial class CechaTowaruCollectionView : UserControl
    {
        public CechaTowaruCollectionView()
        {
            InitializeComponent();
        }
    }
}
