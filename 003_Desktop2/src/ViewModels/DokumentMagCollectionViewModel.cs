/*
 * Lists warehouse documents and allows creating, editing or deleting them only when the user's
 * session holds the matching right for the Magazynowe group. It exposes two flags saying whether
 * the selected document is a WZ or a PZ, and raises them again on every selection change.
 * WZNaFakture and PZNaFakture share one routine. It reloads the selected document in a fresh unit
 * of work, builds a numbered invoice whose lines are priced from the product records, saves it and
 * opens it in an editor. Other commands show the warehouse list through the messenger or start a
 * new warehouse.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using FakturaData;
using System;
using System.Linq;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class DokumentMagCollectionViewModel : CollectionViewModel<DokumentMag, int, IFakturaDBContextUnitOfWork>
    {
        public override void New()
        {
            // The group right is checked here because the base New would open the editor without
            // it.
            if (!SesjaUzytkownika.MoznaWystawic(GrupaDokumentow.Magazynowe))
            {
                MessageBoxService.ShowMessage(Resources.Msg_BrakUprawnienDokumentyGrupy);
                return;
            }
            base.New(GetDocumentServiceForNewDoc());
        }

        public override bool CanEdit(DokumentMag projectionEntity)
        {
            // The session right is tested first, so the base rule is consulted only when the user
            // may edit at all.
            return SesjaUzytkownika.MoznaEdytowac(GrupaDokumentow.Magazynowe) && base.CanEdit(projectionEntity);
        }

        public override bool CanDelete(DokumentMag projectionEntity)
        {
            return SesjaUzytkownika.MoznaUsunac(GrupaDokumentow.Magazynowe) && base.CanDelete(projectionEntity);
        }

        protected IMessageBoxService MessageBoxService
        {
            get { return this.GetRequiredService<IMessageBoxService>(); }
        }
        public bool WidocznoscWZnaFakture
        {
            // The null checks keep the binding from throwing while nothing is selected or the
            // document's type is not loaded.
            get { return SelectedEntity != null && SelectedEntity.TypDokumentu !=null && SelectedEntity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ; }
        }

        public bool WidocznoscPZnaFakture
        {
            get { return SelectedEntity != null && SelectedEntity.TypDokumentu != null && SelectedEntity.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ; }
        }

        protected override void OnSelectedEntityChanged()
        {
            base.OnSelectedEntityChanged();
            // Both flags depend on SelectedEntity, so without these notifications the bound UI
            // would keep the previous selection's state.
            this.RaisePropertyChanged(x => x.WidocznoscWZnaFakture);
            this.RaisePropertyChanged(x => x.WidocznoscPZnaFakture);
        }

        public void WZNaFakture()
        {
            KonwertujMagNaFakture(TypyDokumentowEnum.FVSprzedaz, KategorieDokumentowEnum.DokumentySprzedazowe);
        }

        public void PZNaFakture()
        {
            KonwertujMagNaFakture(TypyDokumentowEnum.FVZakup, KategorieDokumentowEnum.DokumentyZakupowe);
        }

        private void KonwertujMagNaFakture(TypyDokumentowEnum typDocelowy, KategorieDokumentowEnum kategoria)
        {
            if (SelectedEntity == null) return;

            // The right is checked against the target invoice type, not the warehouse group.
            if (!SesjaUzytkownika.MoznaWystawic(typDocelowy))
            {
                MessageBoxService.ShowMessage(Resources.Msg_BrakUprawnienDokumentyGrupy);
                return;
            }
            // The document is reloaded by ID in a new unit of work, so the invoice, its lines and
            // the numbering change are all saved together in that context.
            var unitOfWork = CreateUnitOfWork();
            var dokMag = unitOfWork.DokumentyMag.Where(x => x.DokumentMagID == SelectedEntity.DokumentMagID).FirstOrDefault();
            if(dokMag == null) return;
            // The types are loaded with ToList before filtering, so the enum comparison runs in
            // memory.
            var typyDok= unitOfWork.TypyDokumentow.ToList().FirstOrDefault(x => x.TypyDokumentowEnum == typDocelowy);
            if (typyDok == null)
            {
                MessageBoxService.ShowMessage(Resources.DokumentMagCollection_BrakTypuDokumentuDocelowego, Resources.DokumentCollection_KonwersjaTytul, MessageButton.OK, MessageIcon.Error);
                return;
            }
            var dokument = unitOfWork.Dokumenty.Create(true);
            dokument.DataWystawienia = DateTime.Now;
            dokument.DataZakonczenia = DateTime.Now;
            dokument.TypDokumentuID = typyDok.TypDokumentuID;
            dokument.KotrahentID = dokMag.KotrahentID;
            dokument.PodatnikID = dokMag.PodatnikID;
            dokument.MagazynID = dokMag.MagazynZrodlowyID;
            // CalculateDokumentNumber fills rok, miesiac and numer through ref, and they are then
            // copied onto the invoice.
            int rok = 0, miesiac = 0, numer = 0;
            dokument.NumerDokumentu = Calculations.CalculateDokumentNumber(dokument.DataWystawienia, dokument.TypDokumentuID, typDocelowy, ref rok, ref miesiac, ref numer, null);
            dokument.NumerAsInt = numer;
            dokument.NumerMiesiaca = miesiac;
            dokument.NumerRoku = rok;
            var numeracja = unitOfWork.Numeracje.ToList().FirstOrDefault(x=>x.TypDokumentuID == dokument.TypDokumentuID);
            // The numbering record for this type is moved past the number just used; if no record
            // exists for the type, nothing is advanced.
            if(numeracja != null) numeracja.NumeracjaOD = numer + 1;
            foreach (var pmag in dokMag.PozycjeDokumentuMag)
            {
                // If the product is not found, the name stays null and the unit, VAT rate and
                // prices fall back to zero.
                var towar = unitOfWork.Towary.Where(x => x.TowarID == pmag.TowarID).FirstOrDefault();
                var poz = unitOfWork.PozycjeDokumentu.Create(true);
                poz.TowarID = pmag.TowarID;
                poz.NazwaPozycji = towar?.Name;
                poz.Ilosc = pmag.Ilosc;
                poz.Rabat = 0;
                poz.JednostkaMiaryID = towar?.JednostkaMiaryID ?? 0;
                poz.StawkaVATID = towar?.StawkaVATID ?? 0;
                var cnetto = towar?.CenaNettoA ?? 0;
                var vat = (decimal)(towar?.StawkaVAT?.Wartosc ?? 0);
                poz.CenaNetto = cnetto;
                // Example: net 100.00 at a 23 percent rate gives a gross price of 123.00; for
                // quantity 3 the net value is 300.00, the gross value 369.00 and the VAT 69.00.
                poz.CenaBrutto = cnetto * (1.0M + vat / 100.0M);
                poz.CenaBrutto = Math.Round(poz.CenaBrutto, 2);
                poz.WartoscNetto = Math.Round(cnetto * pmag.Ilosc, 2);
                poz.WartoscBrutto = Math.Round(poz.CenaBrutto * pmag.Ilosc, 2);
                // VAT is taken as the difference of the two rounded values, so net plus VAT equals
                // gross on every line.
                poz.KwotaVAT = poz.WartoscBrutto - poz.WartoscNetto;
                dokument.PozycjeDokumentu.Add(poz);
            }
            // The line gross values are already rounded, so their sum needs no further rounding.
            dokument.WartoscBrutto = dokument.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            dokument.Pozostalo = dokument.WartoscBrutto;
            unitOfWork.Dokumenty.Add(dokument);
            // Saving first lets the editor opened next load the invoice from the database by its
            // DokumentID.
            unitOfWork.SaveChanges();
            this.GetDocumentManagerService().ShowExistingEntityDocument<Dokument, int>(this, dokument.DokumentID);
        }

        public static DokumentMagCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // ViewModelSource.Create builds the POCO proxy that supplies services and generated
            // commands, which is why the constructor is protected.
            return ViewModelSource.Create(() => new DokumentMagCollectionViewModel(unitOfWorkFactory));
        }

        protected DokumentMagCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DokumentyMag) { }

        public void Magazyny()
        {
            // The message is sent on the default messenger under a token, and whichever recipient
            // is registered for that token does the showing.
            Messenger.Default.Send<string>("MagazynCollectionView", "ShowMagazynCollection");
        }

        public void NowyMagazyn()
        {
            // Passing this view model's document manager service makes the new warehouse editor
            // open in the same host as this collection.
            NewMagazynCollectionViewModel.Create(GetDocumentManagerService()).New();
        }
    }
}
