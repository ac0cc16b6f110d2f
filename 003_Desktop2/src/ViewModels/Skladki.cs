/*
 * Plain data holder for one contribution entry: an ID, the month as text and as a number, and
 * social, health and fund amounts, with no logic.
 */
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class Skladki
    {
        public int SkladkiID { get; set; }
        public string Miesiac { get; set; }
        public int MiesiacInt { get; set; }
        public decimal Spoleczne { get; set; }
        public decimal Zdrowotne { get; set; }
        public decimal Fundusz { get; set; }
    }
}
