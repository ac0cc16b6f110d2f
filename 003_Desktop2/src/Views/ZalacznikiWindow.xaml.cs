/*
 * Dialog for editing one document's attachment list. The list is a text file with one file path
 * per line, named after the document id and kept in the application's attachments folder. The file
 * is read into an observable collection shown in the list box. Add and remove change only that
 * collection: OK writes it back, and Cancel drops the changes. Alt-key accelerators that trigger
 * the button handlers are registered when the window loads and cleared when it unloads.
 */
using Desktop2.Helpers;
using Desktop2.Views.Common;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ListBox = System.Windows.Controls.ListBox;

namespace Desktop2.Views;

public partial class ZalacznikiWindow : ThemedWindow
{
    private readonly ObservableCollection<string> _files = new();
    private readonly AkceleratorRejestr _akc = new();
    private readonly string _attachmentsFilePath;

    public ZalacznikiWindow(int dokumentId)
    {
        InitializeComponent();
        // The path must be set before LoadFiles, which reads it.
        _attachmentsFilePath = GetAttachmentsFilePath(dokumentId);
        LoadFiles();
        // The collection is observable, so later adds and removes show in the list at once.
        filesList.ItemsSource = _files;

        // Podkreślenia akceleratorów
        AkceleratorHelper.PodkreslLitere(txtDodaj, "➕ _Dodaj plik...");
        // Each accelerator key registered below matches the letter after the underscore in its
        // label.
        AkceleratorHelper.PodkreslLitere(txtOtworz, "📂 Ot_wórz");
        AkceleratorHelper.PodkreslLitere(txtUsun, "🗑 _Usuń");
        AkceleratorHelper.PodkreslLitere(txtOtworzFolder, "📁 Otwórz _folder");
        AkceleratorHelper.PodkreslLitere(txtOk, "_OK");
        AkceleratorHelper.PodkreslLitere(txtAnuluj, "_Anuluj");

        // Akceleratory
        Loaded += (s, e) =>
        {
            // Handlers are invoked with a null event argument, which none of them read.
            _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => AddFile_Click(this, null));
            _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt, () => OpenFile_Click(this, null));
            _akc.Zarejestruj(this, Key.U, ModifierKeys.Alt, () => RemoveFile_Click(this, null));
            _akc.Zarejestruj(this, Key.F, ModifierKeys.Alt, () => OpenFolder_Click(this, null));
            _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () => OkButton_Click(this, null));
            _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => CancelButton_Click(this, null));
        };
        Unloaded += (s, e) => { _akc.Wyczysc(); };
    }

    private static string GetAttachmentsFilePath(int dokumentId)
    {
        // For example, document id 42 gives dok_42.txt.
        return Path.Combine(AppDataPaths.Attachments, $"dok_{dokumentId}.txt");
    }

    private void LoadFiles()
    {
        // Clearing first keeps repeated loads from duplicating entries.
        _files.Clear();
        // A missing file means no attachments yet and gives no warning.
        if (!File.Exists(_attachmentsFilePath)) return;

        try
        {
            var lines = File.ReadAllLines(_attachmentsFilePath);
            foreach (var l in lines)
            {
                // Lines are trimmed and blank lines skipped.
                var trimmed = l?.Trim();
                if (!string.IsNullOrWhiteSpace(trimmed))
                    _files.Add(trimmed);
            }
        }
        catch (Exception ex)
        {
            // ReadAllLines reads the whole file before any line is added, so a failed read leaves
            // the list empty.
            Komunikaty.Ostrzezenie("Nie udało się wczytać listy załączników: " + ex.Message, "Załączniki");
        }
    }

    private bool SaveFiles()
    {
        try
        {
            // Creates the attachments folder on first save; this has no effect if it already
            // exists.
            Directory.CreateDirectory(AppDataPaths.Attachments);
            // Overwrites the whole file with the current list.
            File.WriteAllLines(_attachmentsFilePath, _files);
            return true;
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się zapisać listy załączników: " + ex.Message, "Błąd");
            return false;
        }
    }

    private void AddFile_Click(object sender, RoutedEventArgs e)
    {
        var dlg = new OpenFileDialog
        {
            Title = "Wybierz plik do załączenia",
            Multiselect = true,
            Filter = "Wszystkie pliki (*.*)|*.*"
        };

        if (dlg.ShowDialog() == true)
        {
            foreach (var fileName in dlg.FileNames)
            {
                // Paths already listed are skipped by case-sensitive string equality, so a path
                // differing only in letter case is added again.
                if (!_files.Contains(fileName))
                    _files.Add(fileName);
            }
        }
    }

    private void OpenFile_Click(object sender, RoutedEventArgs e)
    {
        if (filesList.SelectedItem is not string selected || string.IsNullOrEmpty(selected))
            return;

        // Existence is checked first so a missing file gets a clear warning instead of a shell
        // error.
        if (!File.Exists(selected))
        {
            Komunikaty.Ostrzezenie("Plik nie istnieje:\n" + selected, "Brak pliku");
            return;
        }

        try
        {
            // UseShellExecute opens the file with the application associated with its type.
            Process.Start(new ProcessStartInfo(selected) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się otworzyć pliku: " + ex.Message, "Błąd");
        }
    }

    private void RemoveFile_Click(object sender, RoutedEventArgs e)
    {
        if (filesList.SelectedItem is not string selected || string.IsNullOrEmpty(selected))
            return;

        _files.Remove(selected);
    }

    private void OpenFolder_Click(object sender, RoutedEventArgs e)
    {
        if (filesList.SelectedItem is not string selected || string.IsNullOrEmpty(selected))
            return;

        var dir = Path.GetDirectoryName(selected);
        // Only the containing folder must exist; the file itself may be gone.
        if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return;

        try
        {
            // The /select switch opens Explorer with the file highlighted; the quotes keep paths
            // with spaces whole.
            Process.Start(new ProcessStartInfo("explorer.exe", "/select,\"" + selected + "\"") { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Komunikaty.Ostrzezenie("Nie udało się otworzyć folderu załącznika: " + ex.Message, "Błąd");
        }
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        // If saving fails the window stays open and the edits are kept.
        if (!SaveFiles()) return;

        DialogResult = true;
        Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        // Nothing is written, so the next opening reloads the list from the file as last saved.
        DialogResult = false;
        Close();
    }
}
