/*
 * Adds a command that empties the log table after a yes/no confirmation and then reloads the list.
 */
using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.UI;
using System.Collections.Generic;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using FakturaData;
using System.Linq;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public partial class LogCollectionViewModel : CollectionViewModel<Log, int, IFakturaDBContextUnitOfWork>
    {
        public void Wyczysc()
        {
            if (MessageBoxService.ShowMessage(Resources.LogCollection_UsunRaportPytanie, Resources.DokumentView_Wyczysc, MessageButton.YesNo, MessageIcon.Warning) != MessageResult.Yes)
                return;

            var uow = CreateUnitOfWork();

            // ToList takes a snapshot first, so removing entries does not change the collection
            // being iterated.
            foreach (var logi in uow.Logi.ToList())
            {
                uow.Logi.Remove(logi);
            }

            // One SaveChanges commits all removals together; Refresh then reloads the grid.
            uow.SaveChanges();

            Refresh();
        }

        /// <summary>
        /// Always true, so the clear command is never disabled.
        /// </summary>
        public bool CanWyczysc()
        {
            return true;
        }
    }
}
