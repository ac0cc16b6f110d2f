/*
 * Edits a warehouse document line and keeps stock rows in step with it. SaveCore accepts only new
 * lines. It copies the unit, net price and VAT from the chosen goods. For goods with stock
 * tracking, it then adjusts StanMagazynowy rows through a separate FakturaDBContext, according to
 * the document type, before the base save writes the line. Each stock change is announced through
 * Messenger, and the owning DokumentMag is sent after saving. The two New…CollectionViewModel
 * classes let a goods list open its editors through a document manager service passed in by the
 * caller.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Windows.Input;
using System;

namespace Desktop2.ViewModels
{
    public class PozycjaDokumentuMagViewModel : SingleObjectViewModel<PozycjaDokumentuMag, int, IFakturaDBContextUnitOfWork>
    {
        public static PozycjaDokumentuMagViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new PozycjaDokumentuMagViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Besides the PozycjeDokumentuMag set, the base constructor receives x =&gt; x.Uwagi. With
        /// no factory passed, UnitOfWorkSource supplies one.
        /// </summary>
        protected PozycjaDokumentuMagViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PozycjeDokumentuMag, x => x.Uwagi)
        {
        }

        #region LookupViewModels

        /// <summary>
        /// Lookup lists of documents and goods, taken from the DokumentyMag and Towary sets. The
        /// first lambda identifies the property itself to GetLookUpEntitiesViewModel.
        /// </summary>
        public IEntitiesViewModel<DokumentMag> LookUpDokumentyMag
        {
            get { return GetLookUpEntitiesViewModel((PozycjaDokumentuMagViewModel x) => x.LookUpDokumentyMag, y => y.DokumentyMag); }
        }

        public IEntitiesViewModel<Towar> LookUpTowary
        {
            get { return GetLookUpEntitiesViewModel((PozycjaDokumentuMagViewModel x) => x.LookUpTowary, y => y.Towary); }
        }
        #endregion

        protected override bool SaveCore()
        {
            // A line that already exists is refused with a message and false, before any stock row
            // or the line is touched. Stock is adjusted only on a line's first save.
            if (IsNew() == false)
            {
                MessageBoxService.ShowMessage(Resources.PozycjaDokumentuMag_ZmianaNieMozliwa);
                return false;
            }
            // A new line takes the unit, net price and VAT rate from its goods.
            Entity.JM = Entity.Towar.JednostkaMiary?.Name;
            Entity.CenaNettoA = Entity.Towar.CenaNettoA;
            Entity.StawkaVATNazwa = Entity.Towar.StawkaVAT?.Name;
            // Goods with no VAT rate leave the rate name null and the rate value at 0.
            Entity.StawkaVATWartosc = Entity.Towar.StawkaVAT?.Wartosc ?? 0;
            if (Entity.Towar.EwidencjaStanu == true)
            {
                // Stock is handled in its own context, not in the unit of work behind Entity. Each
                // branch calls SaveChanges on that context, so stock rows are written before
                // base.SaveCore saves the line.
                FakturaDBContext fdb = new FakturaDBContext();
                // Loads the rows for this goods item in the document's destination warehouse
                // (MagazynDocelowyID) and in its source warehouse (MagazynZrodlowyID). Each branch
                // below uses only the first row of a set.
                StanMagazynowy[] stanyMagazynoweDest = fdb.StanyMagazynowe.Where(w => w.MagazynID == Entity.DokumentMag.MagazynDocelowyID && w.TowarID == Entity.TowarID).ToArray();
                StanMagazynowy[] stanyMagazynoweZrod = fdb.StanyMagazynowe.Where(w => w.MagazynID == Entity.DokumentMag.MagazynZrodlowyID && w.TowarID == Entity.TowarID).ToArray();
                // The three type checks are independent. A document type matches at most one of
                // them. An internal issue (RW) lowers the stock like WZ, an internal receipt (PW)
                // raises it like PZ.
                if (Entity.DokumentMag.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ || Entity.DokumentMag.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RW)
                {
                    // WZ and RW take the quantity from the destination warehouse's row. Example:
                    // with 10 in stock, a line of 3 leaves 7. A line of 12, or no row at all,
                    // shows a message and returns false with no stock written.
                    if(stanyMagazynoweDest.Count() == 0) { MessageBoxService.ShowMessage(Resources.PozycjaDokumentuMag_BrakTowaruNaMagazynie); return false; }
                    decimal iloscPoWydaniu = stanyMagazynoweDest[0].Ilosc;
                    if (iloscPoWydaniu < Entity.Ilosc) { MessageBoxService.ShowMessage(Resources.PozycjaDokumentuMag_BrakWystarczajacejIlosci); return false; }
                    stanyMagazynoweDest[0].Ilosc = iloscPoWydaniu - Entity.Ilosc;
                    fdb.SaveChanges();
                    // Sends a Changed message with the stock row's key, so receivers registered
                    // for StanMagazynowy can react.
                    Messenger.Default.Send(new EntityMessage<StanMagazynowy, int>(stanyMagazynoweDest[0].StanMagazynowyID, EntityMessageType.Changed));
                }
                if (Entity.DokumentMag.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ || Entity.DokumentMag.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PW)
                {
                    // With no stock row yet, PZ and PW create one holding the line's quantity.
                    // Otherwise the quantity is added, e.g. 7 in stock plus 5 received gives 12.
                    if (stanyMagazynoweDest.Count() == 0)
                    {
                        StanMagazynowy sm = new StanMagazynowy { TowarID = (int)Entity.TowarID, MagazynID = (int)Entity.DokumentMag.MagazynDocelowyID, Ilosc = Entity.Ilosc };
                        fdb.StanyMagazynowe.Add(sm);
                        fdb.SaveChanges();
                        // The key is read after SaveChanges, once the new row has been written.
                        Messenger.Default.Send(new EntityMessage<StanMagazynowy, int>(sm.StanMagazynowyID, EntityMessageType.Added));
                    }
                    else
                    {
                        decimal iloscPoPrzyjeciu = stanyMagazynoweDest[0].Ilosc;
                        stanyMagazynoweDest[0].Ilosc = iloscPoPrzyjeciu + Entity.Ilosc;
                        fdb.SaveChanges();
                        Messenger.Default.Send(new EntityMessage<StanMagazynowy, int>(stanyMagazynoweDest[0].StanMagazynowyID, EntityMessageType.Changed));
                    }
                }
                // MM moves stock. It first takes the quantity off the source row, with the same
                // checks as WZ, and saves that, then adds it to the destination. Example: source
                // 5, no destination row, move 2 gives source 3 and a new destination row of 2.
                if (Entity.DokumentMag.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.MM)
                {
                    if (stanyMagazynoweZrod.Count() == 0) { MessageBoxService.ShowMessage(Resources.PozycjaDokumentuMag_BrakTowaruNaMagazynie); return false; }
                    decimal iloscPrzesun = stanyMagazynoweZrod[0].Ilosc;
                    if (iloscPrzesun < Entity.Ilosc) { MessageBoxService.ShowMessage(Resources.PozycjaDokumentuMag_BrakWystarczajacejIlosci); return false; }
                    stanyMagazynoweZrod[0].Ilosc = iloscPrzesun - Entity.Ilosc;
                    fdb.SaveChanges();
                    Messenger.Default.Send(new EntityMessage<StanMagazynowy, int>(stanyMagazynoweZrod[0].StanMagazynowyID, EntityMessageType.Changed));
                    if (stanyMagazynoweDest.Count() == 0)
                    {
                        StanMagazynowy sm = new StanMagazynowy { TowarID = (int)Entity.TowarID, MagazynID = (int)Entity.DokumentMag.MagazynDocelowyID, Ilosc = Entity.Ilosc };
                        fdb.StanyMagazynowe.Add(sm);
                        fdb.SaveChanges();
                        Messenger.Default.Send(new EntityMessage<StanMagazynowy, int>(sm.StanMagazynowyID, EntityMessageType.Added));
                    }
                    else
                    {
                        decimal iloscPrzesunDlaDest = stanyMagazynoweDest[0].Ilosc;

                        stanyMagazynoweDest[0].Ilosc = iloscPrzesunDlaDest + Entity.Ilosc;
                        fdb.SaveChanges();
                        Messenger.Default.Send(new EntityMessage<StanMagazynowy, int>(stanyMagazynoweDest[0].StanMagazynowyID, EntityMessageType.Changed));
                    }
                }


            }

            // The base save runs only after any stock change. The DokumentMag is then sent through
            // Messenger whatever the result, and the base result is returned.
            var result = base.SaveCore();
            Messenger.Default.Send(Entity.DokumentMag);
            return result;
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        ICommand _AddNewTowarCommand;
        public ICommand AddNewTowarCommand
        {
            get
            {
                if (_AddNewTowarCommand == null)
                    _AddNewTowarCommand = new DelegateCommand(_AddNewTowar);
                return _AddNewTowarCommand;
            }
        }
        private void _AddNewTowar()
        {
            // Opens a goods list whose editors go through the service from
            // DocumentServices.DlaEdytora(this), then calls New on it.
            NewTowarCollectionViewModel NewTowarCollectionViewModel = NewTowarCollectionViewModel.Create(DocumentServices.DlaEdytora(this));
            NewTowarCollectionViewModel.New();
        }
    }
    /// <summary>
    /// Goods list whose document manager service is the one passed to Create, in place of the base
    /// class's own.
    /// </summary>
    public class NewTowarCollectionViewModel : TowarCollectionViewModel
    {
        IDocumentManagerService Serice { get; set; }
        public static NewTowarCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewTowarCollectionViewModel(service, unitOfWorkFactory));
        }

        protected NewTowarCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory)
        {
            Serice = service;
        }

        /// <summary>
        /// Overrides the base lookup with the service stored from Create.
        /// </summary>
        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return this.Serice;
        }
              
    }
    public class NewUslugaCollectionViewModel : TowarCollectionViewModel
    {
        IDocumentManagerService Serice { get; set; }
        public static NewUslugaCollectionViewModel Create(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NewUslugaCollectionViewModel(service, unitOfWorkFactory));
        }

        /// <summary>
        /// Works like NewTowarCollectionViewModel, but also hands InicjujUsluge to the base
        /// constructor as a Towar initialiser.
        /// </summary>
        protected NewUslugaCollectionViewModel(IDocumentManagerService service, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory, InicjujUsluge)
        {
            Serice = service;
        }

        protected override IDocumentManagerService GetDocumentManagerService()
        {
            return this.Serice;
        }

        /// <summary>
        /// Static, so it can be passed to the base constructor before this instance exists. It
        /// marks the given Towar as a service rather than goods.
        /// </summary>
        private static void InicjujUsluge(Towar t)
        {
            t.isTowar = false;
            t.TypTowaruEnum = TypTowaruEnum.Usluga;
        }

    }
}
