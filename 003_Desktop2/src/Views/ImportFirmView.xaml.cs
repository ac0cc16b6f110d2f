/*
 * Sets up an Alt+W keyboard shortcut that exists only while the control is loaded. The shortcut
 * and its link both write a sample import CSV to the temp folder and open it in Notepad.
 */
using System.Windows;
using System.Windows.Controls;
using Desktop2.Views.Common;

namespace Desktop2.Views;

public partial class ImportFirmView : UserControl
{
    /// <summary>
    /// Holds the shortcut registration made on Loaded so that Unloaded can clear it.
    /// </summary>
    private readonly AkceleratorRejestr _akc = new();

    public ImportFirmView()
    {
        InitializeComponent();
        // The underscore comes before W, which matches the Alt+W key registered on Loaded.
        Common.AkceleratorHelper.PodkreslLitere(txtPrzykladowy, "_Wyświetl przykładowy plik");

        // Akcelerator tylko gdy ten widok jest rzeczywiście wyświetlony.
        Loaded += (s, e) => _akc.Zarejestruj(this, System.Windows.Input.Key.W, System.Windows.Input.ModifierKeys.Alt,
            () => PrzykladowyPlik_Click(this, null!));
        // Each Loaded registers again, so this clearing must stay paired with that registration.
        Unloaded += (s, e) => _akc.Wyczysc();
    }

    // Generuje przykładowy plik CSV ze schematem zgodnym z importem (nagłówek +
    // 3 wiersze z każdą obsługiwaną kolumną) i otwiera go w Notatniku.
    private void PrzykladowyPlik_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var csv = new System.Text.StringBuilder();
            csv.AppendLine("nazwa;adres;kod;miasto;nip;telefon;email;symbol;regon");
            for (int i = 1; i <= 3; i++)
            {
                csv.AppendLine($"Nazwa firmy {i};Adres firmy {i};00-00{i};Miejscowość {i};111111111{i};60000000{i};firma{i}@example.pl;SYM{i};14000000{i}");
            }

            // The file name is fixed, so each click overwrites the previous sample.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Przykladowy_plik_firm.csv");
            System.IO.File.WriteAllText(path, csv.ToString(), System.Text.Encoding.UTF8);

            // The path is quoted so that spaces in the temp folder path stay one argument.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("notepad.exe", $"\"{path}\"") { UseShellExecute = true });
        }
        catch { }
    }
}
