using System.IO;
using System.Windows.Controls;
using Desktop2.ViewModels;
using DevExpress.Mvvm;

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

            // ZaznaczWszystko modelu wysyła ten znacznik; treść komunikatu nie ma znaczenia.
            Messenger.Default.Register<string>(this, "TowarCollectionSelectAll", false, _ => gridControl.SelectAll());
        }

        /// <summary>Cennik wysyłany mailem to siatka listy zapisana do pliku XLSX w katalogu tymczasowym.</summary>
        private void WyslijCennik_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            string plik = Path.Combine(Path.GetTempPath(), "Cennik.xlsx");
            tableView.ExportToXlsx(plik);
            ((TowarCollectionViewModel)DataContext).WyslijCennikMail(plik);
        }
    }
}
