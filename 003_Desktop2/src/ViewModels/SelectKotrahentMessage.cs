/*
 * Three plain message classes that carry a Kotrahent or a collection of them as payload, each
 * filled only through its constructor.
 */
using FakturaData;
using System.Collections.ObjectModel;

namespace Desktop2.ViewModels
{
    public class SelectKotrahentMessage
    {
        public SelectKotrahentMessage( Kotrahent ktr, bool rozliczone, bool wszystkie)
        {
            Kotrahent = ktr;
            Rozliczone = rozliczone;
            Wszystkie = wszystkie;
        }

        public Kotrahent Kotrahent { get; private set; }
        /// <summary>
        /// Unlike Kotrahent, these two flags have public setters, so whoever holds the message can
        /// change them after it is built.
        /// </summary>
        public bool Rozliczone { get; set; }
        public bool Wszystkie { get; set; }
    }
    public class AddKotrahentMessage
    {
        public AddKotrahentMessage( Kotrahent ktr)
        {
            Kotrahent = ktr;
        }

        public Kotrahent Kotrahent { get; private set; }
       
    }
    public class SelectKotrahenciMessage
    {
        public SelectKotrahenciMessage(ObservableCollection<Kotrahent> ktr)
        {
            // Keeps the caller's collection reference, so later changes to that collection show
            // through Kotrahenci.
            Kotrahenci = ktr;
        }

        public ObservableCollection<Kotrahent> Kotrahenci { get; private set; }
    }
}
