/*
 * Lists users from the Uzytkownicy set, supplies the list of profiles, and refuses to delete the
 * last administrator. ProfileLista queries the profiles on first read and caches them in a field.
 * CanDelete adds the administrator check before falling back to the base rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop2.Common.ViewModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    public class UzytkownikCollectionViewModel : CollectionViewModel<Uzytkownik, int, IFakturaDBContextUnitOfWork>
    {
        public static UzytkownikCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new UzytkownikCollectionViewModel(unitOfWorkFactory));
        }
        protected UzytkownikCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Uzytkownicy)
        {
        }

        /// <summary>
        /// Deterministyczna lista profili użytkownika (najpierw systemowe, potem wg identyfikatora), wczytywana raz.
        /// </summary>
        private System.Collections.Generic.List<FakturaData.Profil> _profileLista;
        public System.Collections.Generic.List<FakturaData.Profil> ProfileLista
        {
            get
            {
                // The list is filled only once; later reads return the same cached list, even if
                // profiles change in the database.
                if (_profileLista == null)
                {
                    try
                    {
                        // Descending order on the bool puts system profiles (true) first, then
                        // sorts by ProfilID, e.g. system 2, system 5, then 1, 3. If the query
                        // throws, an empty list is cached instead.
                        _profileLista = CreateUnitOfWork().Profile
                            .OrderByDescending(p => p.CzySystemowy)
                            .ThenBy(p => p.ProfilID)
                            .ToList();
                    }
                    catch
                    {
                        // Nie blokuj UI, gdyby zapytanie się wysypało.
                        _profileLista = new System.Collections.Generic.List<FakturaData.Profil>();
                    }
                }

                return _profileLista;
            }
        }

        /// <summary>
        /// The extra check runs only for users who are administrators by profile or by type, and
        /// only when there is more than one user in total; a sole user goes straight to the base
        /// rule.
        /// </summary>
        public override bool CanDelete(Uzytkownik projectionEntity)
        {
            // Nie pozwalaj skasować ostatniego administratora.
            if (projectionEntity != null && ((projectionEntity.Profil != null && projectionEntity.Profil.CzyAdministrator) || (projectionEntity.TypUzytkownika != null && projectionEntity.TypUzytkownika.TypUzytkownikaEnum == TypUzytkownikaEnum.Administrator)) && CreateUnitOfWork().Uzytkownicy.Count() > 1)
            {
                // This counts users with an administrator profile through a new unit of work; e.g.
                // three users with one admin profile give a count of 1, so the deletion is
                // refused.
                if (CreateUnitOfWork().Uzytkownicy.Where(x => x.Profil.CzyAdministrator).Count() <= 1)
                {
                    return false;
                }
            }

            return base.CanDelete(projectionEntity);
        }

    }
}
