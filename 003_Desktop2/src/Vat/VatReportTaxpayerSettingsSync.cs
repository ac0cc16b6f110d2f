/*
 * Copies the first taxpayer record in the database into form settings. These are the name, the tax
 * office name looked up by the taxpayer's office ID (empty when there is none) and the tax number
 * split into ten single-character settings. With no taxpayer nothing is written and earlier values
 * stay.
 */
using System.Linq;
using FakturaData;

namespace Desktop2.Vat
{
	internal static class VatReportTaxpayerSettingsSync
	{
		// Ustawia nazwę podatnika, urząd skarbowy oraz cyfry NIP w ustawieniach
		// dla formularzy (VAT-7, VAT-UE, JPK V7) na podstawie aktualnie wybranego podatnika.
		public static void ApplyCurrentTaxpayer()
		{
			Podatnik podatnik;
			using (var db = new FakturaDBContext())
			{
				podatnik = db.Podatnicy.FirstOrDefault();
				if (podatnik == null) return;

				string urzad = string.Empty;
				if (podatnik.UrzadskarbowyID.HasValue)
				{
					urzad = db.UrzedySkarbowe
						.Where(x => x.UrzadskarbowyID == podatnik.UrzadskarbowyID.Value)
						.Select(x => x.Name)
						.FirstOrDefault() ?? string.Empty;
				}

				Properties.Settings.Default.VAT7Nazwa = podatnik.Name ?? string.Empty;
				Properties.Settings.Default.VAT7Urzad = urzad;
				ApplyNipDigits(podatnik.NIP);
			}
		}

		private static void ApplyNipDigits(string nip)
		{
			// Keeps at most ten digits and pads with spaces: "123-456-78-90" gives "1234567890",
			// while "12345" gives five digits plus five spaces. GetDigit turns each padded
			// position into an empty string.
			string digits = new string((nip ?? string.Empty).Where(char.IsDigit).Take(10).ToArray()).PadRight(10);

			Properties.Settings.Default.NIP1 = GetDigit(digits, 0);
			Properties.Settings.Default.NIP2 = GetDigit(digits, 1);
			Properties.Settings.Default.NIP3 = GetDigit(digits, 2);
			Properties.Settings.Default.NIP4 = GetDigit(digits, 3);
			Properties.Settings.Default.NIP5 = GetDigit(digits, 4);
			Properties.Settings.Default.NIP6 = GetDigit(digits, 5);
			Properties.Settings.Default.NIP7 = GetDigit(digits, 6);
			Properties.Settings.Default.NIP8 = GetDigit(digits, 7);
			Properties.Settings.Default.NIP9 = GetDigit(digits, 8);
			Properties.Settings.Default.NIP10 = GetDigit(digits, 9);
		}

		private static string GetDigit(string digits, int index)
		{
			if (index < 0 || index >= digits.Length || digits[index] == ' ') return string.Empty;
			return digits[index].ToString();
		}
	}
}
