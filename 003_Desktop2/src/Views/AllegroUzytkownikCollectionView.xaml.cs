/*
 * Code-behind for a DevExpress grid of AllegroUzytkownik entries that binds Alt+S to the
 * btnSprawdz command while the view is loaded and guards the grid's new-item row. ValidateRow
 * decides whether that row may be committed, and InvalidRowException then supplies the message and
 * caption the grid shows when it may not.
 */
using FakturaData;
using Desktop2.Views.Common;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class AllegroUzytkownikCollectionView : UserControl
    {
        // Akcelerator ALT+S rejestrowany przez AkceleratorRejestr.
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public AllegroUzytkownikCollectionView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtSprawdz, "_Sprawdz");
            // Registration waits for Loaded and Wyczysc runs on Unloaded, so each load pairs with
            // one clear when the view is removed and shown again.
            this.Loaded += (s, e) =>
            {
                // The shortcut passes the button's CommandParameter, so it runs the command with
                // the same argument as a click; with no command bound it does nothing.
                _akc.Zarejestruj(this, Key.S, ModifierKeys.Alt,
                    () => btnSprawdz.Command?.Execute(btnSprawdz.CommandParameter));
            };
            this.Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void tableView_ValidateRow(object sender, GridRowValidationEventArgs e)
        {
            if (e.Row == null)
            {
                return;
            }

            // Only the new-item row is checked here; edits to existing rows leave e.IsValid and
            // e.Handled untouched, so the grid applies its default validation.
            if (e.RowHandle == GridControl.NewItemRowHandle)
            {
                // All three fields must be non-empty: Name "a", Klucz "", Password "b" is
                // rejected. A value of spaces counts as filled because IsNullOrEmpty ignores
                // whitespace.
                if (!String.IsNullOrEmpty((e.Row as AllegroUzytkownik).Name) && !String.IsNullOrEmpty((e.Row as AllegroUzytkownik).Klucz) && 
                    !String.IsNullOrEmpty((e.Row as AllegroUzytkownik).Password))
                {
                    e.IsValid = true;
                }
                else
                {
                    e.IsValid = false;
                }

                e.Handled = true;
            }
        }

        private void tableView_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            // The custom text is limited to the new-item row, matching the only row ValidateRow
            // can mark invalid.
            if (e.RowHandle == GridControl.NewItemRowHandle)
            {
                e.ErrorText = "Proszę uzupełnić wszystkie pola ";
                e.WindowCaption = "Błąd wprowadzania";
            }
        }
    }
}
