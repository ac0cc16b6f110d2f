/*
 * Shows Dokument rows in a grid and fills its unbound TerminPlatnosci column. When a document has
 * a payment term with a positive day count, the column shows the due date. Otherwise it shows the
 * term's name.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using FakturaData;
using System.Collections.Generic;
using System.Windows.Controls;
using DevExpress.Xpf.Core;


namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for DokumentyDetailsView.xaml
    /// </summary>
    public partial class DokumentyDetailsView : UserControl
    {
        public DokumentyDetailsView()
        {
            InitializeComponent();
        }

        private void GridControl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "TerminPlatnosci" && e.IsGetData)
            {
                var grid = sender as GridControl;
                // Requires ItemsSource to be an IList of Dokument objects, since
                // ListSourceRowIndex indexes into that source list.
                var dokument = (Dokument)((System.Collections.IList)grid.ItemsSource)[e.ListSourceRowIndex];

                if (dokument.TerminZaplaty != null)
                {
                    // For example, an issue date of the 10th and IloscDni 14 give the 24th, shown
                    // as a short date in the current culture. With no TerminZaplaty the cell stays
                    // empty.
                    if (dokument.TerminZaplaty.IloscDni > 0)
                    {
                        e.Value =  dokument.DataWystawienia.AddDays(dokument.TerminZaplaty.IloscDni).ToShortDateString();
                    }
                    else
                    {
                        e.Value = dokument.TerminZaplaty.Name;
                    }
                }
            }
        }

    }
}
