using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Desktop2.Helpers;

namespace Desktop2.ViewModels
{
	/// <summary>
	/// Wiersz listy faktur do importu JPK_FA. Opakowuje <see cref="JpkFaFakturaImport"/> i wystawia
	/// prosty stan zaznaczenia (checkbox) dla grida.
	/// </summary>
	public sealed class JpkFaFakturaRow : INotifyPropertyChanged
	{
		/// <summary>
		/// Rows start selected, so a freshly loaded file imports every invoice unless the user
		/// unticks some.
		/// </summary>
		private bool _zaznaczona = true;

		/// <summary>
		/// Dane źródłowe faktury z pliku JPK_FA.
		/// </summary>
		public JpkFaFakturaImport Zrodlo { get; set; }

		/// <summary>
		/// Czy faktura ma zostać zaimportowana (zaznaczona do importu).
		/// </summary>
		public bool Zaznaczona
		{
			get
			{
				return _zaznaczona;
			}
			
			set
			{
				// Equal values raise no event, so selecting all rows does not notify rows that
				// were already selected.
				if (_zaznaczona == value)
				{
					return;
				}
				_zaznaczona = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Zaznaczona)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public string NumerDokumentu => Zrodlo?.NumerDokumentu;

		public DateTime? DataWystawienia => Zrodlo?.DataWystawienia;

		public string Nabywca => Zrodlo?.NabywcaNazwa;

		public string NIP => Zrodlo?.NabywcaNIP;

		/// <summary>
		/// Gives 0 with no source, but a set Zrodlo must have a non-null Wiersze or this getter
		/// throws.
		/// </summary>
		public int LiczbaPozycji => Zrodlo?.Wiersze.Count ?? 0;

		/// <summary>
		/// A missing source shows as 0 rather than blank.
		/// </summary>
		public decimal Brutto => Zrodlo?.BruttoZJpk ?? 0m;
	}

	/// <summary>
	/// Wynik importu JPK_FA — liczby prób i zebrane komunikaty o błędach.
	/// </summary>
	public sealed class JpkFaImportResult
	{
		public int Imported { get; set; }

		public int Total { get; set; }

		public Collection<string> Errors { get; } = new Collection<string>();
	}

	/// <summary>
	/// ViewModel do wczytywania plików JPK_FA(4).
	/// </summary>
	public class ImportJpkFaViewModel : INotifyPropertyChanged
	{
		private string _filePath;
		private bool _isBusy;
		private string _statusText = "Wybierz plik JPK_FA(4) i kliknij Wczytaj.";

		public ImportJpkFaViewModel()
		{
            Faktury = new ObservableCollection<JpkFaFakturaRow>();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public ObservableCollection<JpkFaFakturaRow> Faktury { get; }

		/// <summary>
		/// Callback uruchamiający właściwy import.
		/// </summary>
		public Func<IEnumerable<JpkFaFakturaImport>, JpkFaImportResult> ImportExecutor { get; set; }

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
		/// Czy lista zawiera co najmniej jedną fakturę — używane do włączenia przycisku Importuj.
		/// </summary>
		public bool HasFaktury => Faktury.Count > 0;

		/// <summary>
		/// Zaznacza/odznacza wszystkie faktury na liście naraz.
		/// </summary>
		public void ZaznaczWszystkie(bool zaznacz)
		{
			foreach (var wiersz in Faktury)
			{
				wiersz.Zaznaczona = zaznacz;
			}
		}

		public void UstawFaktury(IEnumerable<JpkFaFakturaImport> faktury)
		{
			// Clearing first means a null or empty argument leaves an empty list instead of the
			// previous file's rows.
			Faktury.Clear();
			if (faktury != null)
			{
				foreach (var faktura in faktury)
				{
					Faktury.Add(new JpkFaFakturaRow { Zrodlo = faktura });
				}
			}
			// HasFaktury is computed, so nothing raises its change on its own; this is the only
			// place it is raised, also after a null argument.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasFaktury)));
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
