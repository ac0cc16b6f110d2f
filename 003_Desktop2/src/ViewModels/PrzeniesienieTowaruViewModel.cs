/*
 * Supplies pick lists of product groups and of the two kinds "Towary" and "Usługi", and holds the
 * group and kind the user chose.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop2.ViewModels
{
    [POCOViewModel()]
    public class PrzeniesienieTowaruViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read opens a new context, loads all groups, disposes the context and returns a new
        /// collection, so every read from a binding queries the database again.
        /// </summary>
        public ObservableCollection<GrupaTowarow> Grupy
        {
            get
            {
                var grupy = new List<GrupaTowarow>();
                using (FakturaDBContext db = new FakturaDBContext())
                {
                    grupy = db.GrupyTowarow.ToList();
                }
                return new ObservableCollection<GrupaTowarow>(grupy);
            }
        }
        public ObservableCollection<string> Rodzaje
        {
            get
            {
                return new ObservableCollection<String>(new List<string>() { "Towary", "Usługi" });
            }
        }
        /// <summary>
        /// These are not virtual, so POCO generation adds no change notification to them.
        /// </summary>
        public GrupaTowarow SelectedGrupa { get; set; }
        public string SelectedRodzaj { get; set; }

        public PrzeniesienieTowaruViewModel()
        {

        }
    }
}
