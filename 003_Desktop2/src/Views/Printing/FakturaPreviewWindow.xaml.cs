/*
 * Shows an invoice preview in a hosted control and lets the user choose its print style from a
 * list whose item tags carry the style ids. The constructor decides which style items are offered
 * and preselects one while selection events are suppressed. Window_Loaded then marks the window
 * loaded and hands the style and document to the control. Later list changes only forward the new
 * style, and the control is told to clean up on both closing and closed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FakturaData;
using Desktop2.Integrations.KSeF;
using Desktop2.Reports;

namespace Desktop2.Views.Printing
{
    public partial class FakturaPreviewWindow : DevExpress.Xpf.Core.ThemedWindow
    {
        private readonly Dokument _dokument;
        /// <summary>
        /// Set while the code changes the selection itself, so StyleMenu_SelectionChanged ignores
        /// those changes.
        /// </summary>
        private bool _updatingSelection;
        private bool _isLoaded;
        private const string KsefStyleTag = "ksef";

        public FakturaPreviewWindow(Dokument dokument, int initialStyle)
        {
            InitializeComponent();

            _dokument = dokument ?? throw new ArgumentNullException(nameof(dokument));
            CustomInvoiceTemplateService.EnsureTemplateExists();

            style8Item.IsEnabled = StylWydrukuFactory.IsStyleAvailable(8);
            ksefStyleItem.Visibility = KSeFEligibility.IsEligible(_dokument) ? Visibility.Visible : Visibility.Collapsed;

            podglad.ZamknijHosta = Close;

            // A requested KSeF style is kept only when its item is visible; otherwise the id goes
            // through NormalizeStyleId.
            int selected = initialStyle == FakturaPreviewControl.StylKSeF && ksefStyleItem.Visibility == Visibility.Visible
                ? FakturaPreviewControl.StylKSeF
                : StylWydrukuFactory.NormalizeStyleId(initialStyle);

            SetSelectedStyle(selected);
            UpdateCustomTemplateEditButtonState();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.LogStartup($"FakturaPreviewWindow.Window_Loaded: enter. styl={AktualnyStyl()}.");
            // Set before the control gets its style and document, so earlier selection changes are
            // never forwarded.
            _isLoaded = true;
            podglad.PodepnijMenuPodgladu();
            podglad.StylId = AktualnyStyl();
            podglad.Dokument = _dokument;
            App.LogStartup("FakturaPreviewWindow.Window_Loaded: exit.");
        }

        private int AktualnyStyl()
        {
            // The "ksef" tag maps to the KSeF id, a numeric tag is parsed, and anything else,
            // including no selection, gives style 1.
            string tag = Convert.ToString((styleMenu.SelectedItem as ListBoxItem)?.Tag);
            if (tag == KsefStyleTag)
                return FakturaPreviewControl.StylKSeF;

            return int.TryParse(tag, out int id) ? id : 1;
        }

        private void StyleMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_updatingSelection || !_isLoaded) return;

            UpdateCustomTemplateEditButtonState();
            podglad.StylId = AktualnyStyl();
        }

        private void SetSelectedStyle(int styleId)
        {
            _updatingSelection = true;
            string szukanyTag = styleId == FakturaPreviewControl.StylKSeF ? KsefStyleTag : styleId.ToString();
            styleMenu.SelectedItem = styleMenu.Items.OfType<ListBoxItem>().FirstOrDefault(x => Convert.ToString(x.Tag) == szukanyTag);

            // When no item has the wanted tag, the first item is selected instead.
            if (styleMenu.SelectedItem is null && styleMenu.Items.Count > 0)
                styleMenu.SelectedIndex = 0;

            _updatingSelection = false;
        }

        private void UpdateCustomTemplateEditButtonState()
        {
            bool isAvailable = style8Item.IsEnabled;
            style8EditButton.Visibility = isAvailable ? Visibility.Visible : Visibility.Collapsed;
            style8EditButton.IsEnabled = isAvailable;
        }

        private void EditCustomTemplateButton_Click(object sender, RoutedEventArgs e)
        {
            // Selection events are suppressed inside SetSelectedStyle, so the control's style is
            // set directly here.
            if (AktualnyStyl() != 8)
            {
                SetSelectedStyle(8);
                UpdateCustomTemplateEditButtonState();
                podglad.StylId = 8;
            }

            // The preview is refreshed only when the designer returns true and style 8 is still
            // selected.
            if (CustomTemplateDesigner.Edytuj(this) && AktualnyStyl() == 8)
                podglad.Odswiez(zapiszStyl: false);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
                return;
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            podglad.Posprzataj();
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            podglad.Posprzataj();
            base.OnClosed(e);
        }
    }
}
