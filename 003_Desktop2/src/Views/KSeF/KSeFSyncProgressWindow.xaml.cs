/*
 * A progress window for a KSeF sync that shows a caption, a progress bar and a log list.
 * UpdateFromProgressLine parses lines of the form "label:percent|text", sets the bar, and either
 * appends the text or overwrites the last log entry. Until Finish is called, closing only hides
 * the window, so the same instance can be shown again. The window size is restored from and saved
 * to settings as invariant "width;height".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views.KSeF
{
    public partial class KSeFSyncProgressWindow : DevExpress.Xpf.Core.ThemedWindow
    {
        /// <summary>
        /// Set only by Finish. Until then OnClosing cancels the close and hides the window.
        /// </summary>
        private bool _finished = false;
        /// <summary>
        /// True when the last log entry came from progress text without "do ksef". The next such
        /// text then replaces that entry instead of adding a new one.
        /// </summary>
        private bool _lastLineOverwritable = false;

        public KSeFSyncProgressWindow()
        {
            InitializeComponent();


            try
            {
                // The size is applied only if both parts parse and fit between the minimum size
                // and the work area. Any exception leaves the XAML size in place.
                var r = (Properties.Settings.Default.KSeFSyncOknoRozmiar ?? "").Split(';');
                if (r.Length == 2
                    && double.TryParse(r[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var szer)
                    && double.TryParse(r[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var wys)
                    && szer >= MinWidth && wys >= MinHeight
                    && szer <= SystemParameters.WorkArea.Width && wys <= SystemParameters.WorkArea.Height)
                {
                    Width = szer;
                    Height = wys;
                }
            }
            catch { }
        }

        public void SetCaption(string caption)
        {
            txtCaption.Text = caption ?? "";
        }

        public void AddLine(string line)
        {
            // A direct line pins the previous entry, so later progress text cannot overwrite it.
            _lastLineOverwritable = false;
            lstLog.Items.Add(line ?? "");
            if (lstLog.Items.Count > 0)
            {
                lstLog.ScrollIntoView(lstLog.Items[lstLog.Items.Count - 1]);
            }
        }

        public void UpdateFromProgressLine(string progressLine)
        {
            if (string.IsNullOrWhiteSpace(progressLine))
                return;

            string line = progressLine;
            // Only the text after the last newline is parsed. For example, "a\nb: 40|x" becomes
            // "b: 40|x".
            int last = line.LastIndexOf('\n');
            if (last >= 0)
            {
                line = line.Substring(last + 1).Trim();
            }

            int p1 = line.IndexOf(':');
            int p2 = line.IndexOf('|');
            // This needs a non-empty label before the colon and a pipe after it. For example,
            // "Pobieranie: 40 | Faktura 3" gives percent 40 and text "Faktura 3".
            if (p1 > 0 && p2 > p1)
            {
                string percentStr = line.Substring(p1 + 1, p2 - p1 - 1).Trim();
                string txt = line.Substring(p2 + 1).Trim();
                if (int.TryParse(percentStr, out int percent))
                {
                    // Out-of-range values are clamped to 0..100, so 150 shows as 100.
                    pbProgress.Value = Math.Max(0, Math.Min(100, percent));
                    // Empty text, or text identical to the last entry, leaves the log unchanged.
                    if (!string.IsNullOrEmpty(txt) && (lstLog.Items.Count == 0 || !string.Equals(lstLog.Items[lstLog.Items.Count - 1] as string, txt, StringComparison.Ordinal)))
                    {
                        // Text containing "do ksef" in any letter case is always appended and
                        // clears the overwrite flag, so each such step stays in the log.
                        bool isImporting = txt.ToLowerInvariant().Contains("do ksef");
                        if (!isImporting && _lastLineOverwritable && lstLog.Items.Count > 0)
                        {

                            lstLog.Items[lstLog.Items.Count - 1] = txt;
                            lstLog.ScrollIntoView(lstLog.Items[lstLog.Items.Count - 1]);
                        }
                        else
                        {
                            AddLine(txt);
                            _lastLineOverwritable = !isImporting;
                        }
                    }
                    // Parsed progress lines never reach the raw append below, even when the log
                    // was left unchanged.
                    return;
                }
            }


            // Lines without the format, or with a non-integer percent, are appended whole unless
            // they repeat the last entry.
            if (lstLog.Items.Count == 0 || !string.Equals(lstLog.Items[lstLog.Items.Count - 1] as string, line, StringComparison.Ordinal))
            {
                AddLine(line);
            }
        }

        public void Finish()
        {
            _finished = true;
            // The bar is filled and the close button enabled. After this, closing really closes
            // the window.
            pbProgress.Value = pbProgress.Maximum;
            btnClose.IsEnabled = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MenuKopiujZaznaczone_Click(object sender, RoutedEventArgs e) => CopyLines(true);
        private void MenuKopiujWszystko_Click(object sender, RoutedEventArgs e) => CopyLines(false);
        private void MenuZaznaczWszystko_Click(object sender, RoutedEventArgs e) => lstLog.SelectAll();

        private void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CopyLines(lstLog.SelectedItems.Count > 0);
        }

        private void CopyLines(bool selectedOnly)
        {
            try
            {
                // If selectedOnly is set but nothing is selected, all items are copied instead.
                IList source = (selectedOnly && lstLog.SelectedItems.Count > 0)
                    ? lstLog.SelectedItems
                    : lstLog.Items;

                var sb = new StringBuilder();
                foreach (var item in source)
                    sb.AppendLine(item?.ToString() ?? "");

                // Any non-empty source adds at least a newline, so the clipboard is set whenever
                // there are items. Clipboard errors are ignored.
                if (sb.Length > 0)
                    Clipboard.SetText(sb.ToString());
            }
            catch { }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // The size is saved only in the normal window state, so maximized dimensions are
                // never stored. It is saved even when the close is then cancelled.
                if (WindowState == WindowState.Normal && Width >= MinWidth && Height >= MinHeight)
                {
                    Properties.Settings.Default.KSeFSyncOknoRozmiar = Width.ToString("F0", System.Globalization.CultureInfo.InvariantCulture) + ";" + Height.ToString("F0", System.Globalization.CultureInfo.InvariantCulture);
                    Properties.Settings.Default.Save();
                }
            }
            catch { }

            // Before Finish the close is cancelled and the window hidden, so the instance stays
            // usable.
            if (!_finished)
            {
                e.Cancel = true;
                this.Hide();
            }
            else
            {
                base.OnClosing(e);
            }
        }
    }
}
