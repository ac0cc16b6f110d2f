namespace Desktop2
{
    /// <summary>
    /// Profil (firma) wybrany w oknie WyborProfili.
    /// </summary>
    public static class ProfilKlasa
    {
        public static object selectedItem { get; set; }
    }
}
