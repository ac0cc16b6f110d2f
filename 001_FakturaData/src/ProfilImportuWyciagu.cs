using System.ComponentModel;

namespace FakturaData
{
    // Profil importu wyciagu bankowego: ktora kolumna pliku to czego w platnosci.
    public class ProfilImportuWyciagu : IDataErrorInfo
    {
        public int ProfilImportuWyciaguId { get; set; }
        public string Name { get; set; }
        public FormatWyciagu Format { get; set; }

        // Parametry dla formatu CSV: separator pol, kodowanie, ile wierszy naglowka, znak cytowania,
        // format daty i sposob zapisu liczb dziesietnych.
        public string Separator { get; set; }
        public string Kodowanie { get; set; }
        public int LiczbaWierszyNaglowka { get; set; }
        public bool PierwszyWierszToNaglowki { get; set; }
        public string ZnakCytowania { get; set; }
        public string FormatDaty { get; set; }
        public string SeparatorDziesietny { get; set; }
        public string SeparatorTysiecy { get; set; }

        // -1 znaczy ze kolumna nie dotyczy tego banku.
        public int KolDataKsiegowania { get; set; } = -1;
        public int KolDataOperacji { get; set; } = -1;
        public int KolOpis { get; set; } = -1;
        public int KolTytul { get; set; } = -1;
        public int KolKontrahent { get; set; } = -1;
        public int KolRachunekKontrahenta { get; set; } = -1;
        public int KolKwota { get; set; } = -1;
        public int KolWinien { get; set; } = -1;
        public int KolMa { get; set; } = -1;
        public int KolSaldo { get; set; } = -1;
        public int KolWaluta { get; set; } = -1;
        public int KolReferencja { get; set; } = -1;
        /// <summary>
        /// Bank moze uzywac samego znaku kwoty (dodatnia/ujemna), a nie oddzielnych kolumn Winien/Ma.
        /// </summary>
        public bool KierunekZeZnakuKwoty { get; set; } = true;
        /// <summary>
        /// Profil wbudowany dostarczany razem z programem.
        /// </summary>
        public bool Wbudowany { get; set; }

        /// <summary>
        /// A profile is valid only with a name, an amount source and a booking date column.
        /// Example: KolKwota -1, KolWinien 3 and KolMa 4 pass.
        /// </summary>
        public string Error => (this[nameof(Name)] ?? this[nameof(KolKwota)] ?? this[nameof(KolDataKsiegowania)]) == null ? null : "Correct values";
        public string this[string columnName] =>
            columnName switch
            {
                nameof(Name) => string.IsNullOrWhiteSpace(Name) ? "Proszę podać nazwę profilu." : null,
                nameof(KolKwota) or nameof(KolWinien) or nameof(KolMa) => KolKwota >= 0 || (KolWinien >= 0 && KolMa >= 0) ? null : "Wskaż kolumnę kwoty albo parę kolumn Winien/Ma.",
                nameof(KolDataKsiegowania) => KolDataKsiegowania >= 0 ? null : "Wskaż kolumnę z datą księgowania.",
                _ => null
            };
    }
}
