/*
 * Holds the shared money and numbering arithmetic: VAT net/gross conversion, grosz rounding,
 * amounts in words, per-line invoice values, document-number formatting and image/byte conversion.
 * Line values come from CalculatePositionValuesLikeVb6, which relies on the conversion helpers and
 * the ZaokraglanieKwotVAT setting. A document number is built from the type's numbering definition
 * and the highest stored number for the same year (and month on monthly reset). The candidate is
 * then passed through NumeracjaRezerwacje, and the format's tokens are filled in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using FakturaData;
using Desktop2.Properties;
using Desktop2.Helpers;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.ViewModels
{
	public static class Calculations
	{
		/// <summary>
		/// Numbers each CalculateDokumentNumber call so that its ENTER and EXIT log lines can be
		/// paired.
		/// </summary>
		private static int _perfCallCounter;

		public static string KwotaSlownie(decimal kwota, string kodWaluty)
		{
			// Both parts are truncated, not rounded: for 12.345, kwota*100 = 1234.5 gives 1234 and
			// 1234 % 100 = 34 minor units. The minor-unit currency word is looked up with a dot
			// before the code.
			int jednostki = (int)kwota;
			int drobne = (int)(kwota*100) % 100;

			return string.Format("{0} {1}, {2} {3}", Formatowanie.LiczbaSlownie(jednostki), Formatowanie.WalutaSlownie(jednostki, kodWaluty), Formatowanie.LiczbaSlownie(drobne), Formatowanie.WalutaSlownie(drobne, "."+ kodWaluty));
		}

		public static decimal WyliczBrutto(decimal netto, double stawka)
		{
			// The rate is a percentage: 100 at 23 gives 100 + 23 = 123, and WyliczNetto reverses
			// it with 12300 / 123 = 100, unrounded.
			return netto + (netto * Convert.ToDecimal(stawka / 100));
		}

		// stawka przyjmowana jest w %
		public static decimal WyliczNetto(decimal brutto, double stawka)
		{
			return (100 * brutto / (100 + Convert.ToDecimal(stawka)));
		}

		public static decimal WyliczKwoteVAT(decimal kwota, double stawka, bool isFromNetto)
		{
			if (isFromNetto)
			{
				return kwota * Convert.ToDecimal(stawka / 100);
			}

			return kwota - WyliczNetto(kwota, stawka);
		}

		public static decimal RoundCurrency(decimal value)
		{
			// Midpoints go away from zero: 2.345 gives 2.35 and -2.345 gives -2.35.
			return Math.Round(value, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Zaokrąglenie kwot VAT pozycji.
		/// Zaokrąglenia włączone (domyślnie) → kwota do grosza (AwayFromZero).
		/// Zaokrąglenia wyłączone → kwota surowa.
		/// </summary>
		public static decimal RoundVatPozycji(decimal value)
		{
			bool zaokraglaj;
			// If the setting cannot be read, rounding stays on.
			try { zaokraglaj = Settings.Default.ZaokraglanieKwotVAT; } catch { zaokraglaj = true; }
			return zaokraglaj ? RoundCurrency(value) : value;
		}

		/// <summary>
		/// Sprawdza czy stawka VAT jest zwolniona (zw.) lub niepodlegajaca (np.).
		/// </summary>
		public static bool CzyStawkaZwolniona(string nazwaStawki, double wartoscStawki)
		{
			// Any zero or negative rate counts as exempt whatever its name; a positive rate counts
			// only if its name contains "zw." or "np." (case-sensitive).
			if (wartoscStawki <= 0)
				return true;

			string nazwa = nazwaStawki ?? string.Empty;
			return nazwa.Contains("zw.") || nazwa.Contains("np.");
		}

		/// <summary>
		/// Zwraca ID stawki "zw." (zwolniona z VAT) z listy stawek, lub 0 jesli nie znaleziono.
		/// </summary>
		public static int ZnajdzStawkeZwolnionaId(System.Collections.Generic.IEnumerable<StawkaVAT> stawki)
		{
			if (stawki == null) return 0;
			return stawki.FirstOrDefault(x => (x.Name ?? string.Empty).Contains("zw."))?.StawkaVATID ?? 0;
		}

		/// <summary>
		/// Wspoldzielona metoda obliczeniowa wartosci pozycji faktury.
		/// </summary>
		public static void CalculatePositionValuesLikeVb6(
			decimal ilosc,
			decimal cena,
			int rabat,
			double stawkaVat,
			bool liczOdNetto,
			bool zeroVat,
			out decimal cenaNetto,
			out decimal cenaBrutto,
			out decimal wartoscNetto,
			out decimal kwotaVat,
			out decimal wartoscBrutto)
		{
			var dStawka = Convert.ToDecimal(stawkaVat);
			// The discount is a whole percent: 10 becomes 0.10.
			var dRabat = Convert.ToDecimal(rabat) / 100;

			// The unit price and each derived unit price are kept to four decimals.
			cena = Math.Round(cena, 4, MidpointRounding.AwayFromZero);

			if (liczOdNetto)
			{
				cenaNetto = cena;
				cenaBrutto = zeroVat ? cenaNetto : Math.Round(WyliczBrutto(cenaNetto, stawkaVat), 4, MidpointRounding.AwayFromZero);

				// With a discount, gross is built from the unrounded discounted net. For 3 ×
				// 10.005 = 30.015 less 10%: 27.0135, net 27.01, VAT 23% = 6.2123 → 6.21, gross
				// 27.0135 + 6.21 = 33.2235 → 33.22.
				if (rabat != 0)
				{
					decimal dWN = ilosc * cenaNetto;
					dWN = dWN - (dWN * dRabat);
					wartoscNetto = RoundCurrency(dWN);
					kwotaVat = zeroVat ? 0 : RoundVatPozycji(wartoscNetto * (dStawka / 100));
					wartoscBrutto = RoundCurrency(dWN + kwotaVat);
				}
				else
				{
					wartoscNetto = RoundCurrency(ilosc * cenaNetto);
					kwotaVat = zeroVat ? 0 : RoundVatPozycji(wartoscNetto * (dStawka / 100));
					// Without a discount, gross is net plus VAT with no further rounding.
					wartoscBrutto = wartoscNetto + kwotaVat;
				}
			}
			else
			{
				cenaBrutto = cena;
				cenaNetto = zeroVat ? cenaBrutto : Math.Round(WyliczNetto(cenaBrutto, stawkaVat), 4, MidpointRounding.AwayFromZero);

				if (rabat != 0)
				{
					// The discount amount is rounded before it is subtracted. Net is then backed
					// out of the discounted gross and VAT is the difference, so here VAT skips
					// RoundVatPozycji. Example: 2 × 61.50 = 123, 10% = 12.30, gross 110.70, net
					// 110.70 / 1.23 = 90.00, VAT 20.70.
					decimal wsum = ilosc * cenaBrutto;
					decimal dCenaPoRab = RoundCurrency(wsum * dRabat);
					dCenaPoRab = wsum - dCenaPoRab;

					wartoscBrutto = RoundCurrency(dCenaPoRab);
					wartoscNetto = zeroVat ? wartoscBrutto : RoundCurrency(dCenaPoRab / ((dStawka / 100) + 1));
					kwotaVat = RoundCurrency(wartoscBrutto) - wartoscNetto;
				}
				else
				{
					wartoscBrutto = RoundCurrency(cenaBrutto * ilosc);
					// VAT is taken from gross as rate / (rate + 100): 123 at 23 gives 123 × 23 /
					// 123 = 23, and net is the remainder.
					kwotaVat = zeroVat ? 0 : RoundVatPozycji(wartoscBrutto * (dStawka / (dStawka + 100)));
					wartoscNetto = RoundCurrency(wartoscBrutto - kwotaVat);
				}
			}
		}

		/// <summary>
		/// Order matters: MIESIĄC goes before MIES and ROK2 before ROK. Otherwise the shorter token
		/// would consume part of the longer one, and ROK2 would come out as the year followed by
		/// "2".
		/// </summary>
		private static string ReplaceFormatTokens(string format, int biezacyNumer, string miesiacLegacy, string miesiac2, string rok, string rok2, string symbol)
        {
            format = format.Replace("NR", biezacyNumer.ToString());
            format = format.Replace("MIESIĄC", miesiacLegacy);
            format = format.Replace("MIES", miesiac2);
            format = format.Replace("ROK2", rok2);
            format = format.Replace("ROK", rok);

            // Without a symbol, SYMBOL is removed together with one neighbouring slash:
            // "NR/SYMBOL/ROK" with number 7 and year 2024 becomes "7/2024".
            if (!string.IsNullOrEmpty(symbol))
                format = format.Replace("SYMBOL", symbol);
            else
                format = format.Replace("/SYMBOL", "").Replace("SYMBOL/", "").Replace("SYMBOL", "");

            return format;
        }

        public static string GetDokumentSymbol(TypyDokumentowEnum typ)
        {
            switch (typ)
            {
                case TypyDokumentowEnum.FVSprzedaz: return "FV";
                case TypyDokumentowEnum.Fmarza: return "FMP";
                case TypyDokumentowEnum.FVProforma: return "PF";
                case TypyDokumentowEnum.FKorekta: return "FK";
                case TypyDokumentowEnum.Fzaliczkowa: return "FZAL";
                case TypyDokumentowEnum.Fkoncowa: return "FKON";
                case TypyDokumentowEnum.Feksportowa: return "FE";
                case TypyDokumentowEnum.Rachunek: return "RA";
                case TypyDokumentowEnum.Paragon: return "PAR";
                case TypyDokumentowEnum.ParagonZakupu: return "PARZ";
                case TypyDokumentowEnum.Fwewnetrzna: return "FW";
                case TypyDokumentowEnum.Fzbiorcza: return "FZB";
                case TypyDokumentowEnum.FWDT: return "WDT";
                case TypyDokumentowEnum.FWNT: return "WNT";
                case TypyDokumentowEnum.ZamowienieOdKlienta: return "ZO";
                case TypyDokumentowEnum.ZamowienieDlaDostawcy: return "ZD";
                case TypyDokumentowEnum.ZlecenieWewnetrzne: return "ZW";
                case TypyDokumentowEnum.Oferta: return "OF";
                case TypyDokumentowEnum.DowodWewnetrzny: return "DW";
                case TypyDokumentowEnum.Refaktura: return "REF";
                default: return typ.ToString();
            }
        }

        public static string CalculateDokumentNumber(int biezacyNumer, string format, bool isYearShort, string symbol = null)
		{
			// Uses the current clock, not a document date. Both month tokens get the padded month,
			// and ROK2 is always two digits.
			string miesiac = DateTime.Now.ToString("MM");
			string rok = isYearShort ? DateTime.Now.ToString("yy") : DateTime.Now.ToString("yyyy");

			return ReplaceFormatTokens(format, biezacyNumer, miesiac, miesiac, rok, DateTime.Now.ToString("yy"), symbol);
		}

		public static string CalculateDokumentNumber(int biezacyNumer, string format, int year, int month, string symbol = null)
		{
			// MIESIĄC gets the month without padding (3) and MIES gets it padded (03). ROK2 is the
			// year mod 100, so 2024 and an already shortened 24 both give "24".
			return ReplaceFormatTokens(format, biezacyNumer, month.ToString(), month.ToString("00"), year.ToString(), (year % 100).ToString("00"), symbol);
		}

		public static BitmapImage BinaryToBitmap(object value)
		{
			if (value != null)
			{
				// The stream is not disposed, because with the default cache option the image may
				// still read StreamSource after EndInit.
				var byteStream = new MemoryStream((byte[])value);
				var bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = byteStream;
				bitmapImage.EndInit();
				return bitmapImage;
			}
			return null;
		}

		public static object BitmapToBinary(object value)
		{
			var stream = new MemoryStream();
			JpegBitmapEncoder encoder = new JpegBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create((BitmapImage)value));
			encoder.Save(stream);
			return stream.ToArray();
		}

		public static byte[] GetPhoto(String filePath)
		{
			FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(fs);
			byte[] imgbyte = br.ReadBytes((int)fs.Length);
			br.Close();
			fs.Close();
			return imgbyte;
		}

		public static string CalculateDokumentNumber(DateTime datawystawienia, int TypDokumentuID, TypyDokumentowEnum typ, ref int year, ref int month, ref int CurrentNumber, object rezerwacjaWlasciciel = null)
        {
			String ret = "";
			int maxNumber = 1;

			int dk = ++_perfCallCounter;
			var swTotal = System.Diagnostics.Stopwatch.StartNew();
			var swStep = System.Diagnostics.Stopwatch.StartNew();
			App.LogStartup($"PERF: CalculateDokumentNumber #{dk} ENTER (typ={typ}, TypDokumentuID={TypDokumentuID}, data={datawystawienia:yyyy-MM-dd}).");

			using (FakturaDBContext context = new FakturaDBContext())
			{
				DateTime data = datawystawienia;
				int miesiac = data.Month;
				int rok = data.Year;

				// Without a numbering definition for the type, the method returns an empty string
				// and leaves year, month and CurrentNumber unchanged.
				Numeracja numeracja = context.Numeracje.Include("TypNumeracji").FirstOrDefault(x => x.TypDokumentuID == TypDokumentuID);
				long msNumeracja = swStep.ElapsedMilliseconds; swStep.Restart();

				if (numeracja == null) return ret;
				bool resetMies = numeracja.ResetujMiesiecznie;
				// Stored years are compared in the form the numbering uses, so 2024 becomes 24
				// when short years are on.
				int rokZapisany = numeracja.TypNumeracji.isShortYear ? rok % 100 : rok;
				int? maxNumberOrNull;

                // Warehouse and cash/bank types keep their numbers in separate tables, so the
                // maximum is read from the table matching the type. On monthly reset only
                // documents of the issue month count.
                switch (typ)
                {
					case TypyDokumentowEnum.PZ:
					case TypyDokumentowEnum.WZ:
					case TypyDokumentowEnum.PW:
					case TypyDokumentowEnum.RW:
					case TypyDokumentowEnum.MM:
						maxNumberOrNull = context.DokumentyMag.Where(d => d.TypDokumentu.TypyDokumentowEnum == typ && d.NumerRoku == rokZapisany).Where(d => (resetMies == false || d.NumerMiesiaca == miesiac)).Max(d => (int?)d.NumerAsInt);
						break;
					case TypyDokumentowEnum.KP:
					case TypyDokumentowEnum.KW:
					case TypyDokumentowEnum.BP:
					case TypyDokumentowEnum.BW:
						maxNumberOrNull = context.DokumentyKasowe.Where(d => d.TypDokumentu.TypyDokumentowEnum == typ && d.NumerRoku == rokZapisany).Where(d => (resetMies == false || d.NumerMiesiaca == miesiac)).Max(d => (int?)d.NumerAsInt);
						break;
					default:
						maxNumberOrNull = context.Dokumenty.Where(d => d.TypDokumentu.TypyDokumentowEnum == typ && d.NumerRoku == rokZapisany).Where(d => (resetMies == false || d.NumerMiesiaca == miesiac)).Max(d => (int?)d.NumerAsInt);
						break;
				}
				long msMax = swStep.ElapsedMilliseconds; swStep.Restart();

				if (maxNumberOrNull != null)
                {
					maxNumber = (int)maxNumberOrNull+1;
                }
				long msOnly = swStep.ElapsedMilliseconds;

				int zakoN = numeracja.NumeracjaOD;

				CurrentNumber = zakoN;

				// NumeracjaOD acts as a floor and is also the start when no documents exist. With
				// NumeracjaOD 100 and highest stored 41 the next number is 100; with highest
				// stored 120 it is 121.
				if (maxNumber > zakoN)
				{
					CurrentNumber = maxNumber;
				}

				// The reservation group uses the full year and month 0 for yearly numbering. The
				// candidate becomes the number NastepnyWolny returns, and it is reserved only when
				// an owner is given.
				var resMiesiac = numeracja.ResetujMiesiecznie ? miesiac : 0;
                var resKoszyk = Common.Utils.NumeracjaRezerwacje.Koszyk(TypDokumentuID, datawystawienia.Year, resMiesiac);
                CurrentNumber = Common.Utils.NumeracjaRezerwacje.NastepnyWolny(rezerwacjaWlasciciel, resKoszyk, CurrentNumber);

                if (rezerwacjaWlasciciel != null)
                    Common.Utils.NumeracjaRezerwacje.Rezerwuj(rezerwacjaWlasciciel, resKoszyk, CurrentNumber);

				String format = numeracja.TypNumeracji.Format;
				if (numeracja.TypNumeracji.isShortYear)
				{
					// From here on, rok and the year output are two digits for short-year
					// numbering, as the lookup above used.
					rok = datawystawienia.Year % 100;
				}

				// The ref outputs receive the year as used in the number (two digits for short
				// years) and the issue month.
				year = rok;
				month = miesiac;

				ret = CalculateDokumentNumber(CurrentNumber, format, rok, miesiac, GetDokumentSymbol(typ));

				App.LogStartup($"PERF: CalculateDokumentNumber #{dk} EXIT - RAZEM {swTotal.ElapsedMilliseconds} ms " +
					$"(Numeracja={msNumeracja} ms, MAX z bazy={msMax} ms -> maxNumber={maxNumber}, reszta={msOnly} ms) " +
					$"=> NUMER=\"{ret}\" (CurrentNumber={CurrentNumber}).");

			}
			return ret;
		}
	}
}
