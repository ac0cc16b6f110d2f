/*
 * Code-behind for a document list view built around a DevExpress grid and a tree of document
 * types. On load it restores the saved grid layout, groups the grid by document type, adds
 * coloured status rules and applies date-column, number-format and amount-column settings read
 * from the DokumentCollectionViewModel in DataContext. Later string messages from the view model
 * re-apply those same settings. Alt-key shortcuts are registered on Loaded and cleared on
 * Unloaded. The grid layout is saved back to disk when the grid unloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Accordion;
using DevExpress.Xpf.Core;
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using Desktop2.Views.Common;
using Desktop2.Properties;
using FakturaData;
namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for DokumentCollectionView.xaml
    /// </summary>
    public partial class DokumentCollectionView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Keeps the keyboard shortcuts registered for this control so they can all be removed
        /// together in the Unloaded handler.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public DokumentCollectionView()
        {
            InitializeComponent();

            // Each label gets its caption with an underscore before the letter that matches the
            // Alt shortcut registered in the Loaded handler below.
            AkceleratorHelper.PodkreslLitere(txtPopraw, "_Popraw");
            AkceleratorHelper.PodkreslLitere(txtRozlicz, "_Rozlicz");
            AkceleratorHelper.PodkreslLitere(txtDrukujDol, "_Drukuj");
            AkceleratorHelper.PodkreslLitere(txtUsunDol, "_" + Properties.Resources.Usun);
            AkceleratorHelper.PodkreslLitere(txtOkDol, "_OK");

            Loaded += (s, e) =>
            {
                // IsDialogMode is static, so every instance of this view reads the same flag.
                // ClearValue returns the ribbon to its XAML or style value instead of forcing it
                // to Visible.
                if (ViewModels.DokumentCollectionViewModel.IsDialogMode)
                    ribbon.Visibility = Visibility.Collapsed;
                else
                    ribbon.ClearValue(UIElement.VisibilityProperty);

                // The shortcuts run the same commands as the buttons. Alt+P and Alt+U pass the
                // button's CommandParameter; the others pass null.
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt,
                    () => btnPopraw.Command?.Execute(btnPopraw.CommandParameter));
                _akc.Zarejestruj(this, Key.R, ModifierKeys.Alt,
                    () => btnRozlicz.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt,
                    () => btnDrukujDol.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.S, ModifierKeys.Alt,
                    () => btnSzukajDol.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt,
                    () => btnWyslijDol.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.U, ModifierKeys.Alt,
                    () => btnUsunDol.Command?.Execute(btnUsunDol.CommandParameter));
                // OK_Click is called directly with null event args; it ignores both arguments.
                _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt,
                    () => OK_Click(this, null));
                _akc.Zarejestruj(this, Key.Escape, ModifierKeys.None,
                    ZamknijNaEsc);
            };

            // Shortcuts are registered on every Loaded and cleared on every Unloaded, so their
            // lifetime matches the control's time in the visual tree.
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        /// <summary>
        /// The clip has a fixed size, so it is rebuilt on every resize to follow the panel's new
        /// width and height. The two 7s are the corner radii.
        /// </summary>
        private void PanelTresciDok_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Przycięcie treści do zaokrąglonych rogów.
            panelTresciDok.Clip = new System.Windows.Media.RectangleGeometry(
                new Rect(0, 0, e.NewSize.Width, e.NewSize.Height), 7, 7);
        }

        /// <summary>
        /// Supplies values for three unbound grid columns. The row's Dokument is read from
        /// ItemsSource by ListSourceRowIndex, so ItemsSource must be an IList of Dokument.
        /// </summary>
        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Termin płatności
            if (e.Column.FieldName == "TerminPlatnosci" && e.IsGetData == true)
            {
                var dataControl = (GridControl)sender;
                var wiadomosc = (FakturaData.Dokument)((System.Collections.IList)dataControl.ItemsSource)[
        e.ListSourceRowIndex];
                if (wiadomosc.TerminZaplaty != null)
                {

                    // Example: a 14-day term on a document issued on day X shows X plus 14 as a
                    // short date string. A term of zero or fewer days shows the term's name
                    // instead. When there is no term at all, the value is left unset.
                    if (wiadomosc.TerminZaplaty.IloscDni > 0)
                    {

                        e.Value = wiadomosc.DataWystawienia.AddDays(wiadomosc.TerminZaplaty.IloscDni).ToShortDateString();
                    }
                    else
                        e.Value = wiadomosc.TerminZaplaty.Name;
                }
            }
            if (e.Column.FieldName == "DataZaplatyCalc" && e.IsGetData == true)
            {
                var dataControl = (GridControl)sender;
                FakturaData.Dokument wiadomosc = (FakturaData.Dokument)((System.Collections.IList)dataControl.ItemsSource)[
        e.ListSourceRowIndex];
                // An unpaid document shows the current date and time, so this column is never
                // empty.
                if (wiadomosc.DataZaplaty != null)
                {
                    e.Value = wiadomosc.DataZaplaty;
                }
                else e.Value = System.DateTime.Now;
            }

            // Days of delay equal the payment date minus the due date, returned as text.
            if (e.Column.FieldName == "DniZwloki" && e.IsGetData)
            {
                var dataControl = (GridControl)sender;
                FakturaData.Dokument wiadomosc = (FakturaData.Dokument)((System.Collections.IList)dataControl.ItemsSource)[
                    e.ListSourceRowIndex];
                // Both dates default to the current time. If there is no positive term and no
                // payment date, the difference is about zero and the cell shows "0".
                DateTime terminPlatnosci = System.DateTime.Now;
                DateTime dataZaplaty = System.DateTime.Now;
                if (wiadomosc.TerminZaplaty != null)
                {
                    if (wiadomosc.TerminZaplaty.IloscDni > 0)
                    {
                        terminPlatnosci = wiadomosc.DataWystawienia.AddDays(wiadomosc.TerminZaplaty.IloscDni);
                    }
                }

                if (wiadomosc.DataZaplaty != null)
                {
                    dataZaplaty = wiadomosc.DataZaplaty != null ? (DateTime)wiadomosc.DataZaplaty : System.DateTime.Now;
                }


                var diff = dataZaplaty.Subtract(terminPlatnosci);
                // The int cast truncates toward zero. For example, 5.9 days gives 5, and -2.5 days
                // (paid early) gives -2.
                int ilIni = (int)diff.TotalDays;
                e.Value = ilIni.ToString();
            }
        }

        /// <summary>
        /// The layout file sits in the application's base directory, so all users of that
        /// installation share the same file.
        /// </summary>
        private string LayoutPath =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DokumentyLayout.xml");

        private void gridControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A restored layout may already contain grouping, columns and format conditions. The
            // steps below run after it and adjust the result.
            if (File.Exists(LayoutPath))
            {
                gridControlDokumenty.RestoreLayoutFromXml(LayoutPath);
            }

            // Kolumna "Typ" domyślnie grupowana (czytelne podziały faktura / oferta / paragon).
            var typCol = gridControlDokumenty.Columns["TypDokumentu.Name"];
            // Grouping is forced only when the restored layout has the type column ungrouped. A
            // layout that already groups by it keeps its own group index.
            if (typCol != null && typCol.GroupIndex < 0)
            {
                typCol.GroupIndex = 0;
                gridControlDokumenty.ExpandAllGroups();
            }

            // Ukryj panel wyszukiwania w nagłówku siatki
            tableView.HideSearchPanel();

            // This runs after the layout restore, so the status colour rules replace any that came
            // in from the saved XML.
            gridControl_Loaded_SetFormatConditions(sender, e);

            // Unregistering first prevents a repeated Loaded event from adding a second
            // subscription, which would deliver each message twice.
            Messenger.Default.Unregister(this);
            Messenger.Default.Register<string>(this, null, false, OnViewToggleMessage);

            // The three settings are applied once here, and after that only when
            // OnViewToggleMessage receives the matching message.
            if (DataContext is ViewModels.DokumentCollectionViewModel vm)
            {
                ApplyKolumnaDaty(vm);
                ApplySeparator(vm);
                ApplyPrzeliczenie(vm);
            }

            // Przycisk OK tylko dla okien ad-hoc (nie dla okna glownego).
            var _win = System.Windows.Window.GetWindow(this);
            // The OK button is hidden when the control has no window or sits in the main window.
            // It is shown only in other windows.
            if (btnOK != null)
                btnOK.Visibility = (_win == null || Helpers.OknaHelper.CzyOknoGlowne(_win))
                    ? Visibility.Collapsed : Visibility.Visible;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            var win = System.Windows.Window.GetWindow(this);
            // OK never closes the main window; there the click does nothing.
            if (win != null && !Helpers.OknaHelper.CzyOknoGlowne(win))
                win.Close();
        }

        private void ZamknijNaEsc()
        {
            // In a separate window, Escape closes that window. In the main window it asks the view
            // model to close instead.
            var win = System.Windows.Window.GetWindow(this);
            if (win != null && !Helpers.OknaHelper.CzyOknoGlowne(win))
            {
                win.Close();
                return;
            }

            if (DataContext is ViewModels.DokumentCollectionViewModel vm)
                vm.Close();
        }

        private void PokazOknoListaFaktur_Changed(object sender, RoutedEventArgs e)
        {
            // Saves the application settings, so the checkbox's bound setting persists without
            // further steps.
            Desktop2.Properties.Settings.Default.Save();
        }

        private void DrukujListeWszystkie_ItemClick(object sender, ItemClickEventArgs e)
        {
            tableView.PrintSelectedRowsOnly = false;
            tableView.ShowPrintPreviewDialog(System.Windows.Window.GetWindow(this));
        }

        private void DrukujListeZaznaczone_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The flag is turned off again once the preview call returns, so later printing from
            // the grid covers all rows by default.
            tableView.PrintSelectedRowsOnly = true;
            tableView.ShowPrintPreviewDialog(System.Windows.Window.GetWindow(this));
            tableView.PrintSelectedRowsOnly = false;
        }

        /// <summary>
        /// The message strings must match exactly. Any other string, or a DataContext that is not
        /// the expected view model, is ignored.
        /// </summary>
        private void OnViewToggleMessage(string msg)
        {
            if (!(DataContext is ViewModels.DokumentCollectionViewModel vm)) return;

            if (msg == "DokumentCollectionPrzelaczKolumneDaty")
            {
                ApplyKolumnaDaty(vm);
                return;
            }
            if (msg == "DokumentCollectionPrzelaczSeparator")
            {
                ApplySeparator(vm);
                return;
            }
            if (msg == "DokumentCollectionPrzelaczPrzeliczenie")
            {
                ApplyPrzeliczenie(vm);
                return;
            }
        }

        private void ApplyKolumnaDaty(ViewModels.DokumentCollectionViewModel vm)
        {
            // The same column object is rebound to a different field. Its header follows the
            // choice, using the resource text for the issue date.
            DataWys.FieldName = vm.WgDatyZakonczenia ? "DataZakonczenia" : "DataWystawienia";
            DataWys.Header = vm.WgDatyZakonczenia ? "Data zakończenia" : Properties.Resources.DataWystawienia;
        }

        private void ApplySeparator(ViewModels.DokumentCollectionViewModel vm)
        {
            // "c2" uses the current culture's currency format with group separators. "0.00 zł" has
            // no thousands grouping and always shows two decimals followed by the fixed suffix.
            string fmt = vm.BezSeparatora ? "0.00 zł" : "c2";
            if (WartBrutto.EditSettings is DevExpress.Xpf.Editors.Settings.TextEditSettings t1)
                t1.DisplayFormat = fmt;
            if (Pozostalo.EditSettings is DevExpress.Xpf.Editors.Settings.TextEditSettings t2)
                t2.DisplayFormat = fmt;
        }

        private void ApplyPrzeliczenie(ViewModels.DokumentCollectionViewModel vm)
        {
            // The two amount columns switch between bound fields and unbound Decimal fields
            // holding converted values. RefreshData at the end makes the grid re-read the cells
            // under the new settings.
            if (vm.Przeliczone)
            {
                WartBrutto.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                WartBrutto.FieldName = "WartoscBruttoPrzeliczona";
                Pozostalo.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                Pozostalo.FieldName = "PozostaloPrzeliczona";
            }
            else
            {
                WartBrutto.FieldName = "WartoscBrutto";
                WartBrutto.UnboundType = DevExpress.Data.UnboundColumnType.Bound;
                Pozostalo.FieldName = "Pozostalo";
                Pozostalo.UnboundType = DevExpress.Data.UnboundColumnType.Bound;
            }
            gridControlDokumenty.RefreshData();
        }

        private void gridControl_Initialized(object sender, EventArgs e)
        {
        }

        private void gridControlDokumenty_Unloaded(object sender, RoutedEventArgs e)
        {
            // If the base directory is not writable or the file is locked, these exceptions are
            // caught and the layout is simply not saved. Other exceptions still propagate.
            try { gridControlDokumenty.SaveLayoutToXml(LayoutPath); } catch (UnauthorizedAccessException) { } catch (IOException) { }
        }

        private void gridControlDokumenty_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
        {
            // A group whose document type name is null, empty or whitespace is labelled "Główna"
            // instead of showing a blank group header.
            if (e.Column != null && e.Column.FieldName == "TypDokumentu.Name"
                && string.IsNullOrWhiteSpace(Convert.ToString(e.Value)))
            {
                e.DisplayText = "Główna";
            }
        }

        private void treeViewDok_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is Desktop2.ViewModels.DokumentCollectionViewModel vm)
                vm.OnTreeNodeSelected(e.NewValue as Desktop2.ViewModels.DokumentTreeNode);
        }

        private void treeViewDok_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click toggles a node only in multi-select mode. Nodes whose TypEnum is null, such
            // as those that are not a concrete type, cannot be toggled.
            if (!(DataContext is Desktop2.ViewModels.DokumentCollectionViewModel vm) || !vm.TrybWyboruWielu) return;
            var item = GetTreeViewItemFromPoint(sender as TreeView, e.GetPosition(sender as TreeView));
            if (item?.Header is Desktop2.ViewModels.DokumentTreeNode n && n.TypEnum != null)
                vm.PrzelaczWybor(n);
        }

        private TreeViewItem GetTreeViewItemFromPoint(TreeView treeView, Point point)
        {
            // The hit test returns the innermost visual under the point. The loop then walks up
            // through its parents to the TreeViewItem that contains it, or returns null when the
            // click missed every item.
            var hit = System.Windows.Media.VisualTreeHelper.HitTest(treeView, point);
            if (hit?.VisualHit == null) return null;
            DependencyObject d = hit.VisualHit;
            while (d != null && !(d is TreeViewItem))
                d = System.Windows.Media.VisualTreeHelper.GetParent(d);
            return d as TreeViewItem;
        }

        private void gridControlDokumenty_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (Desktop2.ViewModels.DokumentCollectionViewModel.IsDialogMode)
            {
                // The static result list is replaced on each selection change, so it always holds
                // the grid's latest selection as Dokument objects.
                Desktop2.ViewModels.DokumentCollectionViewModel.DialogSelectionResults =
                    gridControlDokumenty.SelectedItems.OfType<FakturaData.Dokument>().ToList();
            }
        }

        private void gridControl_Loaded_SetFormatConditions(object sender, RoutedEventArgs e)
        {
            try
            {
                var tv = this.tableView;
                if (tv == null) return;
                // The loop walks backwards so that RemoveAt does not shift conditions that have
                // not been checked yet. Removing the old status rules first keeps repeated loads
                // or restored layouts from stacking duplicates.
                for (int i = tv.FormatConditions.Count - 1; i >= 0; i--)
                {
                    if (tv.FormatConditions[i] is FormatCondition fc && fc.FieldName == "StatusKSeF")
                        tv.FormatConditions.RemoveAt(i);
                }

                var greenBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 128, 0));
                var orangeBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 128, 0));
                var redBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));

                // Lower() makes each match case-insensitive, and both accented and unaccented
                // spellings are accepted. A status that matches none of the three rules keeps the
                // default text colour.
                tv.FormatConditions.Add(new FormatCondition
                {
                    FieldName = "StatusKSeF",
                    Expression = "Lower([StatusKSeF]) = 'wysłana' Or Lower([StatusKSeF]) = 'wyslana' Or Lower([StatusKSeF]) = 'online'",
                    Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Foreground = greenBrush }
                });

                tv.FormatConditions.Add(new FormatCondition
                {
                    FieldName = "StatusKSeF",
                    Expression = "Lower([StatusKSeF]) = 'przetwarzana' Or Lower([StatusKSeF]) = 'processing'",
                    Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Foreground = orangeBrush }
                });

                // Error statuses match by prefix, so any status text that begins with the error
                // word is shown in red.
                tv.FormatConditions.Add(new FormatCondition
                {
                    FieldName = "StatusKSeF",
                    Expression = "StartsWith(Lower([StatusKSeF]), 'błąd') Or StartsWith(Lower([StatusKSeF]), 'blad') Or Lower([StatusKSeF]) = 'error'",
                    Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Foreground = redBrush }
                });
            }
            catch
            {
            }
        }

        private enum ExportFormat { Xlsx, Pdf, Csv }

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Xlsx);
        }

        private void ExportToPdf_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Pdf);
        }

        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Csv);
        }

        private void ExportToFile(ExportFormat format)
        {
            // The view is looked up by name, and the export is skipped if no TableView with that
            // name is found.
            var tv = this.FindName("tableView") as TableView;
            if (tv == null) return;
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                AddExtension = true,
                Filter = format switch
                {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                    _ => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                DefaultExt = format switch
                {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf => ".pdf",
                    _ => ".csv"
                }
            };
            // ShowDialog returns null or false when the user cancels; in that case nothing is
            // written.
            if (saveFileDialog.ShowDialog() != true)
                return;
            // The dialog's filter and default extension were chosen from the same format value, so
            // the file name matches the exporter used here.
            switch (format)
            {
                case ExportFormat.Xlsx:
                    tv.ExportToXlsx(saveFileDialog.FileName);
                    break;
                case ExportFormat.Pdf:
                    tv.ExportToPdf(saveFileDialog.FileName);
                    break;
                case ExportFormat.Csv:
                    tv.ExportToCsv(saveFileDialog.FileName);
                    break;
            }
        }
    }
}
