/*
 * Edits a single user, described by Name, and offers a lookup of profiles to choose from. New
 * users get a default profile: the system administrator profile when no users exist yet, otherwise
 * the system profile named Pracownik. CanDelete applies the same last-administrator rule as the
 * collection view, using the current Entity and this view model's UnitOfWork.
 */
using System;
using System.Linq;
using Desktop2.Common.ViewModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Properties;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class UzytkownikViewModel : SingleObjectViewModel<Uzytkownik, int, IFakturaDBContextUnitOfWork>
    {
        public static UzytkownikViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new UzytkownikViewModel(unitOfWorkFactory));
        }
        protected UzytkownikViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Uzytkownicy, x => x.Name)
        {
        }
        public IEntitiesViewModel<FakturaData.Profil> LookUpProfile
        {
            get
            {
                return GetLookUpEntitiesViewModel((UzytkownikViewModel x) => x.LookUpProfile, x => x.Profile);
            }
        }

        protected override Uzytkownik CreateEntity()
        {
            var model = base.CreateEntity();
            // For example, when Uzytkownicy is empty, the first user created gets the
            // administrator profile; every later user gets Pracownik.
            var profil = UnitOfWork.Uzytkownicy.Count() == 0 ? UnitOfWork.Profile.Where(p => p.CzyAdministrator && p.CzySystemowy).FirstOrDefault() : UnitOfWork.Profile.Where(p => p.Name == "Pracownik" && p.CzySystemowy).FirstOrDefault();
            // If no matching profile is found, ProfilID keeps whatever value the base entity had.
            if (profil != null)
                model.ProfilID = profil.ProfilID;

            return model;
        }

        public override bool CanDelete()
        {
            //Nie pozwól skasować ostatniego administratora
            var ret = base.CanDelete();
            // The base result is computed first and returned unchanged unless the entity is an
            // administrator, there is more than one user, and at most one user has an
            // administrator profile.
            if (((Entity.Profil != null && Entity.Profil.CzyAdministrator) || (Entity.TypUzytkownika != null && Entity.TypUzytkownika.TypUzytkownikaEnum == TypUzytkownikaEnum.Administrator)) && UnitOfWork.Uzytkownicy.Count() > 1)
            {
                if (UnitOfWork.Uzytkownicy.Where(x => x.Profil.CzyAdministrator).Count() <= 1)
                {
                    return false;
                }
            }
            return ret;
        }
    }
}
