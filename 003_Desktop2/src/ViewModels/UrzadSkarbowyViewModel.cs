/*
 * Edits one tax office record, described by its Name, and exposes the taxpayers assigned to it as
 * a nested collection. The details property asks the base for a child collection drawn from
 * Podatnicy and matched on UrzadskarbowyID. The last lambda writes this office's key into
 * UrzadskarbowyID, so taxpayers added through that collection are linked to the office being
 * edited.
 */
using Desktop2.Common.ViewModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using System.Linq.Expressions;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
     public class UrzadSkarbowyViewModel : SingleObjectViewModel<UrzadSkarbowy, int, IFakturaDBContextUnitOfWork>
     {
          public static UrzadSkarbowyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
          {
               return ViewModelSource.Create(() => new UrzadSkarbowyViewModel(unitOfWorkFactory));
          }
          protected UrzadSkarbowyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
               : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UrzedySkarbowe, x => x.Name)
          {
          }
          public CollectionViewModel<Podatnik, int, IFakturaDBContextUnitOfWork> UrzadSkarbowyPodatnicyDetails
          {
               get
               {
                    return GetDetailsCollectionViewModel<UrzadSkarbowyViewModel, Podatnik, int, int?>(x => x.UrzadSkarbowyPodatnicyDetails, x => x.Podatnicy, x => x.UrzadskarbowyID, (x, key) => x.UrzadskarbowyID = key);
               }
          }
     }
}
