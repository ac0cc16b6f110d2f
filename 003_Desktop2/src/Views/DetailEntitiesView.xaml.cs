/*
 * Supplies values for the unbound columns of a Dokument grid. The handler reads the row's Dokument
 * from the grid's ItemsSource. It fills the due-date column with the issue date plus the
 * payment-term days, or with the term's name. It fills the overdue-days column from that same due
 * date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using FakturaData;

namespace Desktop2.Views
{
    public partial class DetailEntitiesView : UserControl
    {
        public DetailEntitiesView()
        {
            InitializeComponent();
        }

        #region GridControl_CustomUnboundColumnData - odsetki od zaległości
        private void GridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            decimal odsetki = 0;

            if (e.Column.FieldName == "TerminPlatnosci" && e.IsGetData)
            {
                // The cast requires ItemsSource to be a HashSet<Dokument>, and ElementAt walks the
                // set up to the row's list-source index.
                Dokument dokument = ((HashSet<Dokument>)((GridControl)sender).ItemsSource).ElementAt(e.ListSourceRowIndex);

                if (dokument.TerminZaplaty != null)
                {
                    // A term with zero or fewer days shows its name instead of a computed date.
                    if (dokument.TerminZaplaty.IloscDni > 0)
                        e.Value = dokument.DataWystawienia.AddDays(dokument.TerminZaplaty.IloscDni).ToShortDateString();
                    else
                        e.Value = dokument.TerminZaplaty.Name;
                }
            }

            // Dni zwłoki: dni od terminu płatności do dziś (lub do daty zapłaty)
            // 0 gdy faktura bieżąca (zapłacona w terminie)
            if (e.Column.FieldName == "DniZwloki" && e.IsGetData)
            {
                Dokument dokument = ((HashSet<Dokument>)((GridControl)sender).ItemsSource).ElementAt(e.ListSourceRowIndex);

                if (dokument.TerminZaplaty != null && dokument.TerminZaplaty.IloscDni > 0)
                {
                    DateTime terminPlatnosci = dokument.DataWystawienia.AddDays(dokument.TerminZaplaty.IloscDni);
                    DateTime dataPorownania = dokument.DataZaplaty ?? DateTime.Now;
                    TimeSpan roznica = dataPorownania - terminPlatnosci;
                    // TimeSpan.Days drops the fractional part. A document issued on day 1 with a
                    // 14-day term is due on day 15, so paying on day 20 gives 5, while paying on
                    // day 10 gives -5 and shows 0.
                    odsetki = roznica.Days;
                    if (odsetki >= 0)
                        e.Value = odsetki;
                    else
                        e.Value = 0; // faktura jeszcze nie po terminie - bieżąca
                }
            }

            if (e.Column.FieldName == "Odsetki" && e.IsGetData)
            {
                Dokument dokument = ((HashSet<Dokument>)((GridControl)sender).ItemsSource).ElementAt(e.ListSourceRowIndex);
            }
        }
        #endregion
    }
}
