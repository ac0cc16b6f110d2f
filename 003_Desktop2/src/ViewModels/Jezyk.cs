/*
 * Simple language item with an ID, a name and a flag image URI. GetJezyki returns a new fixed list
 * of three languages, and FlagaDlaJezyka maps a Polish language name to a flag image under
 * images/Flagi.
 */
using System.Collections.ObjectModel;

namespace Desktop2.ViewModels
{
    public class Jezyk
    {
        public int JezykID { get; set; }
        public string Name { get; set; }
        public string Flaga { get; set; }

        public static ObservableCollection<Jezyk> GetJezyki()
        {
            return new ObservableCollection<Jezyk>
            {
                new Jezyk { JezykID = 1, Name = "polski", Flaga = FlagaDlaJezyka("polski") },
                new Jezyk { JezykID = 2, Name = "angielski", Flaga = FlagaDlaJezyka("angielski") },
                new Jezyk { JezykID = 3, Name = "niemiecki", Flaga = FlagaDlaJezyka("niemiecki") }
            };
        }

        /// <summary>
        /// Any unmatched name, including "polski", other names and null, falls to "pl". For
        /// example, "niemiecki" gives kod "de" and the file de.png.
        /// </summary>
        public static string FlagaDlaJezyka(string nazwa)
        {
            string kod;
            switch (nazwa)
            {
                case "angielski": kod = "en"; break;
                case "niemiecki": kod = "de"; break;
                case "francuski": kod = "fr"; break;
                case "czeski": kod = "cz"; break;
                case "hiszpanski": kod = "es"; break;
                case "ukrainski": kod = "ua"; break;
                default: kod = "pl"; break;
            }
            return $"pack://application:,,,/images/Flagi/{kod}.png";
        }
    }
}
