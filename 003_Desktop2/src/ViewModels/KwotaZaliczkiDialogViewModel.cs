namespace Desktop2.ViewModels
{
    /// <summary>
    /// ViewModel for Kwota Zaliczki Dialog
    /// </summary>
    public class KwotaZaliczkiDialogViewModel
    {
        /// <summary>
        /// Any decimal is accepted here, including zero or negative values.
        /// </summary>
        public decimal Kwota { get; set; } // Aktualna kwota do rozliczenia (np. 1000 zł)
    }
}
