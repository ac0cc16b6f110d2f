/*
 * Lists payment terms from the TerminyZaplaty set and offers a reset to the default list. At
 * runtime it listens for the "SlownikiZmienione" message and refreshes the list each time one
 * arrives. The reset works in a new unit of work, not the one behind the displayed list, and the
 * displayed list does not refresh by itself afterwards.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Linq;

namespace Desktop2.ViewModels;

public class TerminZaplatyCollectionViewModel : CollectionViewModel<TerminZaplaty, Int32, IFakturaDBContextUnitOfWork>
{
    protected override void OnInitializeInRuntime()
    {
        base.OnInitializeInRuntime();
        // The registration is tied to this instance, so any sender of a string message with that
        // token triggers a reload of the list.
        Messenger.Default.Register<string>(this, "SlownikiZmienione", x => Refresh());
    }

    /// <summary>
    /// Replaces every unused payment term with the standard set from SlownikiDomyslne (used ones
    /// are kept and counted as skipped); removals and additions are saved together by one
    /// SaveChanges call.
    /// </summary>
    public int WykonajResetDoDomyslnych()
    {
        var unitOfWork = CreateUnitOfWork();

        // Wyczyść nieużywane terminy płatności
        var existingTerminy = unitOfWork.TerminyZaplaty.ToList();
        var zachowane = new System.Collections.Generic.List<string>();
        // The terms were copied into a list first, so calling Remove inside the loop does not
        // change the sequence being walked.
        foreach (var termin in existingTerminy)
        {
            int id = termin.TerminZaplatyID;
            // A term stays if any document or any contractor refers to its ID. The ID is copied to
            // a local first so that the query compares against a plain int.
            if (unitOfWork.Dokumenty.Any(x => x.TerminZaplatyID == id) || unitOfWork.Kotrahenci.Any(x => x.TerminZaplatyID == id))
                zachowane.Add(termin.Name);
            else
                unitOfWork.TerminyZaplaty.Remove(termin);
        }

        // Dodaj domyślne terminy płatności
        foreach (var (nazwa, iloscDni) in SlownikiDomyslne.TerminyZaplaty)
        {
            // Matching is by name only. A kept term with a default name stays as it is, even if
            // its IloscDni differs, and no duplicate is added.
            if (zachowane.Contains(nazwa))
                continue;
            var termin = new TerminZaplaty
            {
                Name = nazwa,
                IloscDni = iloscDni
            };
            unitOfWork.TerminyZaplaty.Add(termin);
        }

        // Deletions and additions are committed together. If the save fails, neither set of
        // changes is applied.
        unitOfWork.SaveChanges();

        // The count includes kept terms whose names are not in the default list. For example, if
        // two terms are in use and one of them has a default name, the result is 2.
        return zachowane.Count;
    }

        public static TerminZaplatyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TerminZaplatyCollectionViewModel(unitOfWorkFactory));
        }

        protected TerminZaplatyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(
                unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), 
                x => x.TerminyZaplaty)
        {
        }
    
}
