/*
 * Holds the state of a document search form, pairing each text or date criterion with a Wg flag.
 * Setting a criterion turns its flag on when the new value is non-blank and off when it is
 * cleared. The flags can also be toggled on their own, so MaAktywneKryterium counts a criterion
 * only when its flag is on and its value is present, or when a type other than 0 is selected.
 * TypyDokumentow supplies the type choices, and entry 0 stands for any type.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class WyszukiwarkaDokViewModel : ViewModelBase
    {
        private string _nazwaFirmyOdbiorca;
        private string _numerDokumentu;
        private string _nip;
        private string _opis;
        private string _nazwaTowaru;
        private DateTime? _dataSprzedazy;

        public string NazwaFirmyOdbiorca
        {
            get => _nazwaFirmyOdbiorca;
            set
            {
                // SetProperty returns true only when the value actually changed, so reassigning
                // the same text does not touch a flag the user switched by hand.
                if (SetProperty(ref _nazwaFirmyOdbiorca, value, nameof(NazwaFirmyOdbiorca)))
                {
                    // automatyczna aktywacja checkboxa po wpisaniu tekstu
                    WgNazwyOdbiorcy = !string.IsNullOrWhiteSpace(value);
                }
            }
        }

        public string NumerDokumentu
        {
            get => _numerDokumentu;
            set
            {
                if (SetProperty(ref _numerDokumentu, value, nameof(NumerDokumentu)))
                    WgNumeruDokumentu = !string.IsNullOrWhiteSpace(value);
            }
        }

        public DateTime? DataSprzedazy
        {
            get => _dataSprzedazy;
            set
            {
                // A date counts as a criterion whenever it has a value; setting null turns
                // WgDatySprzedazy off.
                if (SetProperty(ref _dataSprzedazy, value, nameof(DataSprzedazy)))
                    WgDatySprzedazy = value.HasValue;
            }
        }

        public string NIP
        {
            get => _nip;
            set
            {
                // Whitespace-only input counts as empty and switches WgNIP off.
                if (SetProperty(ref _nip, value, nameof(NIP)))
                    WgNIP = !string.IsNullOrWhiteSpace(value);
            }
        }

        public string Opis
        {
            get => _opis;
            set
            {
                if (SetProperty(ref _opis, value, nameof(Opis)))
                    WgOpisu = !string.IsNullOrWhiteSpace(value);
            }
        }

        public string NazwaTowaru
        {
            get => _nazwaTowaru;
            set
            {
                if (SetProperty(ref _nazwaTowaru, value, nameof(NazwaTowaru)))
                    WgNazwyTowaru = !string.IsNullOrWhiteSpace(value);
            }
        }

        private bool _wgNazwyOdbiorcy;
        private bool _wgNumeruDokumentu;
        private bool _wgDatySprzedazy;
        private bool _wgNIP;
        private bool _wgOpisu;
        private bool _wgNazwyTowaru;

        public bool WgNazwyOdbiorcy
        {
            get => _wgNazwyOdbiorcy;
            set => SetProperty(ref _wgNazwyOdbiorcy, value, nameof(WgNazwyOdbiorcy));
        }

        public bool WgNumeruDokumentu
        {
            get => _wgNumeruDokumentu;
            set => SetProperty(ref _wgNumeruDokumentu, value, nameof(WgNumeruDokumentu));
        }

        public bool WgDatySprzedazy
        {
            get => _wgDatySprzedazy;
            set => SetProperty(ref _wgDatySprzedazy, value, nameof(WgDatySprzedazy));
        }

        public bool WgNIP
        {
            get => _wgNIP;
            set => SetProperty(ref _wgNIP, value, nameof(WgNIP));
        }

        public bool WgOpisu
        {
            get => _wgOpisu;
            set => SetProperty(ref _wgOpisu, value, nameof(WgOpisu));
        }

        public bool WgNazwyTowaru
        {
            get => _wgNazwyTowaru;
            set => SetProperty(ref _wgNazwyTowaru, value, nameof(WgNazwyTowaru));
        }

        public bool NieChowajOkna
        {
            get => _nieChowajOkna;
            set => SetProperty(ref _nieChowajOkna, value, nameof(NieChowajOkna));
        }

        /// <summary>
        /// Each read opens a new context, queries the types in the GlobalVar.KategoriaDok category
        /// and returns a fresh collection. The ObservableCollection constructor enumerates the
        /// query before the using block disposes the context. The prepended entry has ID 0, the
        /// SelectedTyp value that MaAktywneKryterium treats as no type chosen.
        /// </summary>
        public ObservableCollection<TypDokumentu> TypyDokumentow
        {
            get
            {
                using (FakturaDBContext context = new FakturaDBContext())
                {
                    var list = new ObservableCollection<TypDokumentu>(context.TypyDokumentow
                        .Where(x => x.KategoriaDokumentow.KategorieDokumentowEnum == GlobalVar.KategoriaDok));
                    list.Insert(0, new TypDokumentu { TypDokumentuID = 0, Name = "Dowolny" });
                    return list;
                }
            }
        }

        /// <summary>
        /// Defaults to 0, the prepended entry, so no document type is required until the user picks
        /// one.
        /// </summary>
        private int _selectedTyp;
        public int SelectedTyp
        {
            get => _selectedTyp;
            set => SetProperty(ref _selectedTyp, value, nameof(SelectedTyp));
        }

        // sprawdza czy w formularzu jest przynajmniej jedno wypełnione kryterium
        public bool MaAktywneKryterium()
        {
            // For example, WgNIP on with NIP blank and everything else empty gives false, while
            // selecting a type with ID 5 alone gives true.
            return (_wgNazwyOdbiorcy && !string.IsNullOrWhiteSpace(_nazwaFirmyOdbiorca)) ||
                   (_wgNumeruDokumentu && !string.IsNullOrWhiteSpace(_numerDokumentu)) ||
                   (_wgDatySprzedazy && _dataSprzedazy.HasValue) ||
                   (_wgNIP && !string.IsNullOrWhiteSpace(_nip)) ||
                   (_wgOpisu && !string.IsNullOrWhiteSpace(_opis)) ||
                   (_wgNazwyTowaru && !string.IsNullOrWhiteSpace(_nazwaTowaru)) ||
                   (_selectedTyp != 0);
        }

        /// <summary>
        /// Backing field for NieChowajOkna; false until set.
        /// </summary>
        private bool _nieChowajOkna;
    }
}
