/*
 * Turns a computed JPK V7 declaration into a VAT-7 or VAT-7K report by writing every value into
 * the shared Settings object, which the report's object data source then reads. PrzygotujRaport
 * fills field amounts, taxpayer data, year, period and purpose, then creates the report and points
 * its data source at Settings. ShowPreview opens that report over the main window. Any setting
 * this call does not overwrite keeps whatever an earlier call left in it, such as month digits on
 * a quarterly form.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using Desktop2.Exporting;
using Desktop2.Reports;
using FakturaData;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Desktop2.Vat
{
	internal static class JpkV7DeclarationPreviewService
	{
		// Mapowanie kodow pol Pxx -> klucz w Properties.Settings.Default.
		private static readonly Dictionary<string, string> PxxToSettingsKey = new Dictionary<string, string>
		{
			{ "P_10", "VAT7Pole10" }, { "P_11", "VAT7Pole11" }, { "P_12", "VAT7Pole12" }, { "P_13", "VAT7Pole13" },
			{ "P_14", "VAT7Pole14" }, { "P_15", "VAT7Pole15" }, { "P_16", "VAT7Pole16" }, { "P_17", "VAT7Pole17" },
			{ "P_18", "VAT7Pole18" }, { "P_19", "VAT7Pole19" }, { "P_20", "VAT7Pole20" }, { "P_21", "VAT7Pole21" },
			{ "P_22", "VAT7Pole22" }, { "P_23", "VAT7Pole23" }, { "P_24", "VAT7Pole24" }, { "P_25", "VAT7Pole25" },
			{ "P_26", "VAT7Pole26" }, { "P_27", "VAT7Pole27" }, { "P_28", "VAT7Pole28" }, { "P_29", "VAT7Pole29" },
			{ "P_30", "VAT7Pole30" }, { "P_31", "VAT7Pole31" }, { "P_32", "VAT7Pole32" }, { "P_33", "VAT7Pole33" },
			{ "P_34", "VAT7Pole34" }, { "P_35", "VAT7Pole35" }, { "P_36", "VAT7Pole36" }, { "P_37", "VAT7Pole37" },
			{ "P_38", "VAT7Pole38" }, { "P_39", "VAT7Pole39" }, { "P_40", "VAT7Pole40" }, { "P_41", "VAT7Pole41" },
			{ "P_42", "VAT7Pole42" }, { "P_43", "VAT7Pole43" }, { "P_44", "VAT7Pole44" }, { "P_45", "VAT7Pole45" },
			{ "P_46", "VAT7Pole46" }, { "P_47", "VAT7Pole47" }, { "P_48", "VAT7Pole48" }, { "P_49", "VAT7Pole49" },
			{ "P_50", "VAT7Pole50" }, { "P_51", "VAT7Pole51" }, { "P_52", "VAT7Pole52" }, { "P_53", "VAT7Pole53" },
			{ "P_54", "VAT7Pole54" }, { "P_58", "VAT7Pole58" }, { "P_68", "VAT7Pole68" }, { "P_69", "VAT7Pole69" }
		};

		public static void ShowPreview(JpkV7DeklaracjaWynik deklaracja, int rok, int miesiacLubKwartal, int celZlozenia, bool isKwartalny, Podatnik podatnik = null)
		{
			XtraReport report = PrzygotujRaport(deklaracja, rok, miesiacLubKwartal, celZlozenia, isKwartalny, podatnik);
			if (report == null) return;

			PrintHelper.ShowPrintPreview((Window)Application.Current.MainWindow, report);
		}

		/// <summary>
		/// Wpisuje deklarację do ustawień i zwraca raport VAT-7 / VAT-7K czytający te ustawienia;
		/// null, gdy deklaracji brak.
		/// </summary>
		internal static XtraReport PrzygotujRaport(JpkV7DeklaracjaWynik deklaracja, int rok, int miesiacLubKwartal, int celZlozenia, bool isKwartalny, Podatnik podatnik = null)
		{
			if (deklaracja == null) return null;

			// Wpisz wartosci do poli Pxx
			foreach (var poz in deklaracja.Pozycje)
			{
				string propKey;
				// Codes missing from the map are skipped. Amounts are stored as whole-number text,
				// so 1234.6 becomes "1235".
				if (PxxToSettingsKey.TryGetValue(poz.Key, out propKey))
				{
					((System.Configuration.SettingsBase)Properties.Settings.Default)[propKey] = poz.Value.ToString("0", CultureInfo.InvariantCulture);
				}
			}

			// Nazwa podatnika i urząd skarbowy rezydencji
			VatReportTaxpayerSettingsSync.ApplyCurrentTaxpayer();

			// Rok (4 cyfry)
			string rokStr = rok.ToString("0000", CultureInfo.InvariantCulture);
			// Each year digit goes to its own setting, one per form box: 2024 gives "2", "0", "2",
			// "4".
			Properties.Settings.Default.Rok1 = rokStr.Substring(0, 1);
			Properties.Settings.Default.Rok2 = rokStr.Substring(1, 1);
			Properties.Settings.Default.Rok3 = rokStr.Substring(2, 1);
			Properties.Settings.Default.Rok4 = rokStr.Substring(3, 1);

			// Miesiac / kwartal
			if (isKwartalny)
			{
				// Quarterly forms get only the quarter number. Monthly forms get the month split
				// into two padded digits: 3 becomes "0" and "3".
				Properties.Settings.Default.VAT7Kwartal = miesiacLubKwartal.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				string m = miesiacLubKwartal.ToString("00", CultureInfo.InvariantCulture);
				Properties.Settings.Default.Miesiac1 = m.Substring(0, 1);
				Properties.Settings.Default.Miesiac2 = m.Substring(1, 1);
			}

			// Cel założenia
			Properties.Settings.Default.VAT71 = (celZlozenia == 1);
			Properties.Settings.Default.VAT72 = (celZlozenia != 1);

			if (podatnik != null)
			{
				// These two flags change only when a taxpayer is passed; otherwise they keep their
				// earlier values.
				bool isOsoba = JpkV7MExportService.IsOsobaFizyczna(podatnik);
				Properties.Settings.Default.VAT81 = !isOsoba;
				Properties.Settings.Default.VAT82 = isOsoba;
			}

			XtraReport report = isKwartalny
				? (XtraReport)new VAT7KReport()
				: new VAT7Report();

			// Odswiez ObjectDataSource (zeby pokazal wlasnie ustawione pola)
			var oState = report.DataSource as ObjectDataSource;
			oState.DataSource = Properties.Settings.Default;
			return report;
		}
	}
}
