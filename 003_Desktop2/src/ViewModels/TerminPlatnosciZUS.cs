/*
 * Immutable pair of a payment day number and its description, used as a selectable choice.
 */
namespace Desktop2.ViewModels
{
    public class TerminPlatnosciZUS
    {
        public TerminPlatnosciZUS(int dzien, string opis)
        {
            Dzien = dzien;
            Opis = opis;
        }

        public int Dzien { get; }

        public string Opis { get; }
    }
}
