/*
 * A plain data row of text fields (company, address, NIP, item codes, quantities, e-mail, issued
 * number), plus Lp and the Wybrana selection flag.
 */
namespace Desktop2.ViewModels
{
    public class DrukSeryjnyPozycja
    {
        public int Lp { get; set; }
        public string NazwaFirmy { get; set; } = null!;
        public string Adres { get; set; } = null!;
        public string KodMiejscowosc { get; set; } = null!;
        public string NIP { get; set; } = null!;
        public string KodyTowarow { get; set; } = null!;
        public string Ilosci { get; set; } = null!;
        public string Email { get; set; } = null!;
        public string NumerWystawiony { get; set; } = null!;
        /// <summary>
        /// New rows start selected.
        /// </summary>
        public bool Wybrana { get; set; } = true;
    }
}
