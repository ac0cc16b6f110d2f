using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Desktop2.Helpers;

namespace Desktop2.ViewModels
{
	/// <summary>
	/// Wiersz listy do importu JPK_V7. Opakowuje <see cref="JpkV7WierszImport"/> i wystawia
	/// prosty stan zaznaczenia (checkbox) dla grida.
	/// </summary>
	public sealed class JpkV7WierszRow : INotifyPropertyChanged
	{
		/// <summary>
		/// Rows start selected, so every register row is imported unless the user unticks it.
		/// </summary>
		private bool _zaznaczona = true;

		/// <summary>
		/// Dane źródłowe wiersza z pliku JPK_V7.
		/// </summary>
		public JpkV7WierszImport Zrodlo { get; set; }

		/// <summary>
		/// Czy wiersz ma zostać zaimportowany (zaznaczony do importu).
		/// </summary>
		public bool Zaznaczona
		{
			get
			{
				return _zaznaczona;
			}
			
			set
			{
				// Equal values raise no event, so selecting all notifies only rows whose state
				// actually changes.
				if (_zaznaczona == value)
				{
					return;
				}
				_zaznaczona = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Zaznaczona)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A null source gives an empty string, unlike the other columns that give null, and any
		/// type other than Sprzedaz shows as Zakup.
		/// </summary>
		public string Typ => Zrodlo == null ? string.Empty : (Zrodlo.Typ == JpkV7TypWiersza.Sprzedaz ? "Sprzedaz" : "Zakup");

		public string NumerDokumentu => Zrodlo?.NumerDokumentu;

		public DateTime? DataWystawienia => Zrodlo?.DataWystawienia;

		public string Kontrahent => Zrodlo?.KontrahentNazwa;

		public string NIP => Zrodlo?.KontrahentNIP;

		/// <summary>
		/// Both amounts show 0 rather than blank when there is no source.
		/// </summary>
		public decimal Netto => Zrodlo?.SumaNetto ?? 0m;

		public decimal Vat => Zrodlo?.SumaVat ?? 0m;
	}

	/// <summary>
	/// Wynik importu JPK_V7 — liczby prób i zebrane komunikaty o błędach.
	/// </summary>
	public sealed class JpkV7ImportResult
	{
		public int Imported { get; set; }

		public int Total { get; set; }

		public Collection<string> Errors { get; } = new Collection<string>();
	}

	/// <summary>
	/// ViewModel panelu importu JPK_V7 (ewidencja dla VAT-7) — analogiczny do
	/// <see cref="ImportJpkFaViewModel"/>, ale tabela wyświetla wiersze ewidencji
	/// (sprzedaż/zakup), a nie faktury.
	/// </summary>
	public class ImportJpkV7ViewModel : INotifyPropertyChanged
	{
		private string _filePath;
		private bool _isBusy;
		private string _statusText = "Wybierz plik JPK_V7M i kliknij Wczytaj.";

		public ImportJpkV7ViewModel()
		{
			Wiersze = new ObservableCollection<JpkV7WierszRow>();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ObservableCollection<JpkV7WierszRow> Wiersze { get; }

		/// <summary>
		/// Callback uruchamiający właściwy import.
		/// </summary>
		public Func<IEnumerable<JpkV7WierszImport>, JpkV7ImportResult> ImportExecutor { get; set; }

		public string FilePath
		{
			get { return _filePath; }
			set { SetProperty(ref _filePath, value); }
		}

		public bool IsBusy
		{
			get { return _isBusy; }
			set { SetProperty(ref _isBusy, value); }
		}

		public string StatusText
		{
			get { return _statusText; }
			set { SetProperty(ref _statusText, value); }
		}

		/// <summary>
		/// Czy lista zawiera co najmniej jeden wiersz — używane do włączenia przycisku Importuj.
		/// </summary>
		public bool HasWiersze => Wiersze.Count > 0;

		/// <summary>
		/// Zaznacza/odznacza wszystkie wiersze na liście naraz.
		/// </summary>
		public void ZaznaczWszystkie(bool zaznacz)
		{
			foreach (var wiersz in Wiersze)
			{
				wiersz.Zaznaczona = zaznacz;
			}
		}

		public void UstawWiersze(IEnumerable<JpkV7WierszImport> wiersze)
		{
			// Clearing first means a null or empty argument leaves an empty list instead of the
			// previous file's rows.
			Wiersze.Clear();
			if (wiersze != null)
			{
				foreach (var wiersz in wiersze)
				{
					Wiersze.Add(new JpkV7WierszRow { Zrodlo = wiersz });
				}
			}
			// HasWiersze is computed, so this is the only place its change is raised; without it
			// the Importuj button keeps its old state.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasWiersze)));
		}

		private bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			// Equals(object, object) handles nulls, and an unchanged value returns false and
			// raises no event.
			if (Equals(storage, value))
			{
				return false;
			}
			storage = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			return true;
		}
	}
}
