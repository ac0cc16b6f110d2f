/*
 * Plain data class pairing a display name with a key string.
 */
namespace Desktop2.Views
{

        public class SlownikWezel
    {
        public string Name { get; set; }
        public string Klucz { get; set; }
    }
}
