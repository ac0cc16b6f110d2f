/*
 * Fills a list with TerminPodatkowy items and shows the panel through Pokaz; Ukryj or the close
 * button hides it again, and the button also raises Zamkniety.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Desktop2.Helpers;

namespace Desktop2.Views
{
    public partial class PanelTerminow : UserControl
    {
        public PanelTerminow()
        {
            InitializeComponent();
        }

        public void Pokaz(IEnumerable<TerminPodatkowy> terminy)
        {
            // A null sequence becomes an empty list, so txtPusto is shown; copying into a List
            // fixes the items and gives a Count to test.
            var lista = terminy == null ? new List<TerminPodatkowy>() : new List<TerminPodatkowy>(terminy);
            listaTerminow.ItemsSource = lista;
            txtPusto.Visibility = lista.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            Visibility = Visibility.Visible;
        }

        public void Ukryj()
        {
            Visibility = Visibility.Collapsed;
        }

        public event EventHandler Zamkniety;

        private void btnZamknij_Click(object sender, RoutedEventArgs e)
        {
            Ukryj();
            // Raised after Ukryj, so handlers find the panel already collapsed.
            Zamkniety?.Invoke(this, EventArgs.Empty);
        }
    }
}
