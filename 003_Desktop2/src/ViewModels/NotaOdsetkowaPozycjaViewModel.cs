/*
 * Edits one item of an interest note. When a source document is picked on a new item,
 * ChangeDokumentType copies the document's date, number and gross value into the item. It then
 * derives the due date and the payment date, and computes the days late and the interest from the
 * parent note's rate type. Lookups supply the documents and notes to choose from.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.LayoutControl;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using System;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class NotaOdsetkowaPozycjaViewModel : SingleObjectViewModel<NotaOdsetkowaPozycja, int, IFakturaDBContextUnitOfWork>
    {
        public static NotaOdsetkowaPozycjaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new NotaOdsetkowaPozycjaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// DataiNumer, the item's date-and-number text, is the selector handed to the base for this
        /// entity.
        /// </summary>
        protected NotaOdsetkowaPozycjaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PozycjeNotyOdsetkowej, x => x.DataiNumer) {
        }

        /// <summary>
        /// Gets the Dokumenty look up ViewModel.
        /// </summary>
        public IEntitiesViewModel<Dokument> LookUpDokumenty { get { return GetLookUpEntitiesViewModel(x => x.LookUpDokumenty, x => x.Dokumenty); } }
        /// <summary>
        /// Gets the NotyOdsetkowe look up ViewModel.
        /// </summary>
        public IEntitiesViewModel<NotaOdsetkowa> LookUpNotyOdsetkowe { get { return GetLookUpEntitiesViewModel(x => x.LookUpNotyOdsetkowe, x => x.NotyOdsetkowe); } }

        private ICommand _ChangeDokumentTypeCommand;
        /// <summary>
        /// Polecenie 'Change Dokument Type'
        /// </summary>
        public ICommand ChangeDokumentTypeCommand
        {
            get
            {
                if (_ChangeDokumentTypeCommand == null) _ChangeDokumentTypeCommand = new DelegateCommand(ChangeDokumentType);
                return _ChangeDokumentTypeCommand;
            }
        }
        private void ChangeDokumentType()
        {
            // Only new items with a chosen document are filled in, so existing items keep their
            // stored values. Entity.Dokument is read as the navigation for the selected
            // DokumentID.
            if (IsNew() && Entity != null && Entity.DokumentID != 0)
            {

                Entity.DataiNumer = Entity.Dokument.DataWystawienia.ToShortDateString() + " " + Entity.Dokument.NumerDokumentu;
                Entity.Suma = Entity.Dokument.WartoscBrutto;
                // The due date is the issue date plus IloscDni; for example, an issue date of 1
                // March with 14 days gives 15 March. Zero or negative days leave the due date
                // equal to the issue date.
                if (Entity.Dokument.TerminZaplaty.IloscDni > 0) {
                    Entity.TerminPlatnosci = Entity.Dokument.DataWystawienia.AddDays(Entity.Dokument.TerminZaplaty.IloscDni);
                }
                else {
                    Entity.TerminPlatnosci = Entity.Dokument.DataWystawienia;
                }
                if (Entity.Dokument.DataZaplaty != null) {
                    Entity.DataZaplaty = Entity.Dokument.DataZaplaty ?? DateTime.Now;
                } else {
                    // For an unpaid document the user may take today as the payment date;
                    // declining clears DokumentID and refreshes the view, so the item is left
                    // without a document.
                    var wyn = MessageBoxService.ShowMessage(Resources.NotaOdsetkowaPozycja_FakturaNiezaplaconaWstawDate, Resources.NotaOdsetkowa, MessageButton.YesNo, MessageIcon.Question);
                    if (wyn == MessageResult.Yes) {
                        Entity.DataZaplaty = DateTime.Now;
                    }
                    else {
                        MessageBoxService.ShowMessage(Resources.NotaOdsetkowaPozycja_NieMogeDodacNiezaplaconej, Resources.NotaOdsetkowa, MessageButton.OK, MessageIcon.Information);
                        Entity.DokumentID = 0;
                        this.RaisePropertyChanged(x => x.Entity);
                        return;
                    }
                }
                // If payment was on or before the due date, DniZwloki and Odsetki are set
                // to 0.
                if (Entity.DataZaplaty > Entity.TerminPlatnosci)  {
                    // The days late are whole days, because the cast drops any fraction; a due
                    // date of 15 March 00:00 paid on 17 March 10:00 is 2.42 days, giving 2.
                    var d = Entity.DataZaplaty.Subtract(Entity.TerminPlatnosci);
                    int ilosc = (int)d.TotalDays;
                    Entity.DniZwloki = ilosc ;
                    // A note with no rate type yields a rate of 0, and so zero interest even when
                    // payment is late.
                    var typ = Entity.NotaOdsetkowa.TypZobowiazania;
                    decimal wartTyp = 0;
                    if (typ != null) {
                        wartTyp = Convert.ToDecimal(typ.Wartosc);
                    }
                    // Simple interest on a 365-day year: a Suma of 1000 at a rate of 12 over 30
                    // days gives 1000 × 0.12 × 30 / 365 ≈ 9.86.
                    Entity.Odsetki = Entity.Suma * (wartTyp / 100) * Convert.ToDecimal(Entity.DniZwloki) / 365;
                }
                else {
                    Entity.DniZwloki = 0;
                    Entity.Odsetki = 0;
                }
                // The Entity change notification makes bound editors re-read all the fields set
                // above.
                this.RaisePropertyChanged(x => x.Entity);
            }
        }
    }
}
