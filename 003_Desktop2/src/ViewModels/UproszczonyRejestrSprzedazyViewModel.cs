/*
 * Edits one simplified sales register entry through the shared single-object base, reading from
 * the UproszczoneRejestrySprzedazy set of the unit of work and describing each entry by the text
 * of its sale date. Instances come from Create, which goes through ViewModelSource so DevExpress
 * can generate the bindable subclass.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;

namespace Desktop2.ViewModels
{
     public class UproszczonyRejestrSprzedazyViewModel : SingleObjectViewModel<UproszczonyRejestrSprzedazy, int, IFakturaDBContextUnitOfWork>
     {
          public static UproszczonyRejestrSprzedazyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
          {
               return ViewModelSource.Create(() => new UproszczonyRejestrSprzedazyViewModel(unitOfWorkFactory));
          }
          /// <summary>
          /// A null factory falls back to UnitOfWorkSource's default, so Create() with no argument
          /// still works.
          /// </summary>
          protected UproszczonyRejestrSprzedazyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UproszczoneRejestrySprzedazy, x => x.DataSprzedazy.ToString())
          {
          }

          protected override UproszczonyRejestrSprzedazy CreateEntity()
          {
               var projection = base.CreateEntity();
               // New entries start on DateTime.Today, which is the current date with no time part.
               projection.DataSprzedazy = DateTime.Today;
               return projection;
          }
     }
}
