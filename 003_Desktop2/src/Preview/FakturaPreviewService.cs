/*
 * Shows an invoice preview dialog and sends XtraReport reports either to a print-preview dialog or
 * straight to a printer. Direct printing takes copies, duplex and printer name from application
 * settings. Copies and duplex are applied in a StartPrint handler; the printer is chosen before
 * the print call. Print errors are shown to the user and reported as false.
 */
using System;
using System.Linq;
using System.Windows;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.Views.Printing;
using FakturaData;
using System.Drawing.Printing;

namespace Desktop2.Preview
{
	public static class FakturaPreviewService
	{
		public static void Show(System.Windows.Window owner, Dokument dokument, int initialStyle)
		{
			var window = new FakturaPreviewWindow(dokument, initialStyle);

			if (owner != null)
			{
				window.Owner = owner;
				window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			}
			else
			{
				window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
			}

			window.ShowDialog();
		}

		// Modalne okno "Drukowanie" DevExpress.
		public static void ShowPrintDialog(XtraReport report)
		{
			// Prefers the currently active window as dialog owner and falls back to the main
			// window; when Application.Current is null the owner stays null.
			var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive)
				?? Application.Current?.MainWindow;
			PrintHelper.ShowPrintPreviewDialog(owner, report);
		}

		/// <summary>
		/// Druk bezpośredni na drukarkę z ustawień (Settings.DrukDrukarka) lub domyślną,
		/// bez okna podglądu/wydruku. Jeden egz. do PDF (Settings.DrukJedenEgzPdf).
		/// </summary>
		public static bool DrukujBezposrednio(XtraReport report)
		{
			// Runs when output starts, so it sees the printer actually used. For example, with
			// DrukKopie = 3, DrukJedenEgzPdf on and a printer whose name contains "PDF", the copy
			// count is left as it is.
			report.PrintingSystem.StartPrint += (s, e) =>
			{
				bool jednEgzemplarz = Settings.Default.DrukJedenEgzPdf
					&& (e.PrintDocument.PrinterSettings.PrinterName ?? string.Empty).IndexOf("PDF", StringComparison.OrdinalIgnoreCase) >= 0;
				// Liczba kopii — tylko gdy nie jest to jeden-egz-do-PDF (wtedy kopie zbędne).
				if (Settings.Default.DrukKopie > 1 && !jednEgzemplarz)
				{
					e.PrintDocument.PrinterSettings.Copies = (short)Settings.Default.DrukKopie;
				}
				// Dwustronność — tylko gdy drukarka ją wspiera.
				if (e.PrintDocument.PrinterSettings.CanDuplex)
				{
					e.PrintDocument.PrinterSettings.Duplex = Settings.Default.DrukDwustronny
						? Duplex.Vertical
						: Duplex.Simplex;
				}
			};
			string nazwa = Settings.Default.DrukDrukarka;
			try
			{
				// The configured name is used only when it matches an installed printer, ignoring
				// case; an empty or unknown name falls back to the default printer.
				if (!string.IsNullOrEmpty(nazwa) && PrinterSettings.InstalledPrinters.Cast<string>()
					.Any(p => string.Equals(p, nazwa, StringComparison.OrdinalIgnoreCase)))
				{
					PrintHelper.PrintDirect(report, nazwa);
				}
				else
				{
					PrintHelper.PrintDirect(report);
				}
				return true;
			}
			catch (Exception ex)
			{
				Komunikaty.Blad("Błąd drukowania: " + ex.Message, "Wydruk");
				return false;
			}
		}
	}
}
