/*
 * Code-behind for KreatorView: it saves application settings when KreatorPrzyStarcie changes, and
 * it widens the gaps in the step progress bar so the steps fill the bar's width.
 */
using Desktop2.ViewModels;
using System;
using System.Linq;


using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using FakturaData;
using DevExpress.Xpf.NavBar;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for KreatorView.xaml
    /// </summary>
    public partial class KreatorView : UserControl
    {
        public KreatorView()
        {
            InitializeComponent();
        }

        private void KreatorPrzyStarcie_Changed(object sender, RoutedEventArgs e)
        {
            // Saves Settings.Default at once, so the changed setting outlives the session.
            Desktop2.Properties.Settings.Default.Save();

        }

        private void PasekKrokow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With fewer than two steps there is no gap to size, and the formula below would
            // divide by zero.
            if (sender is not DevExpress.Xpf.Controls.StepProgressBar pasek || pasek.Items == null || pasek.Items.Count < 2)
                return;

            int iloscKrokow = pasek.Items.Count;
            double szerokosc = e.NewSize.Width;

            if (szerokosc <= 0)
                return;

            // Rozmiar kroku z wysokości paska, domyślnie 28
            double rozmiarKroku = e.NewSize.Height;
            if (rozmiarKroku <= 0)
                rozmiarKroku = 28;

            // Offset = (szerokość - liczba_kroków × szerokość_kroku - 2 rogi) / (liczba_kroków - 1)
            double offset = (szerokosc - iloscKrokow * rozmiarKroku - 2) / (iloscKrokow - 1);

            if (offset < 0)
                offset = 0;

            pasek.Offset = offset;
        }
    }

}
