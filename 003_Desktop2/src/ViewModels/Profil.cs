/*
 * Plain data holder for three string values, with no logic.
 */
namespace Desktop2.ViewModels
{
    public class Profil
    {
        public string Nazwa { get; set; }
        public string Lokalizacja { get; set; }
        public string Status { get; set; }
    }
}
