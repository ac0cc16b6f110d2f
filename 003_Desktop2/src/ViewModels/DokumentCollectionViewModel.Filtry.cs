/*
 * Partial part of the document list view model that builds the grid's filter, starts new sales,
 * purchase and order documents, prepares a bank transfer from the selected document and clones the
 * selected document. FiltryChange first picks one base predicate, from the multi-type selection,
 * the selected tree node or the category held in GlobalVar.KategoriaDok. It then joins that
 * predicate with AND to extra conditions taken from user settings and view model fields, and
 * assigns the result to FilterExpression. The Check commands set GlobalVar.KategoriaDok, which
 * FiltryChange later reads as its fallback. Each command object is created on first access and
 * cached in its backing field.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Builds a text key from type ID, trimmed upper-case number, issue date as yyyyMMdd,
        /// contractor ID and gross value, joined by pipes. For type 3, number " fv 12 ", contractor
        /// 7 and gross 123.50m the parts are 3, FV 12, the date, 7 and 123.5. A null document or
        /// null fields fall back to empty text, DateTime.MinValue's date and zeros.
        /// </summary>
        private static string BuildDokumentImportKey(Dokument dokument)
        {
            var numer = (dokument?.NumerDokumentu ?? string.Empty).Trim().ToUpperInvariant();
            var data = (dokument?.DataWystawienia ?? DateTime.MinValue).Date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            var typId = (dokument?.TypDokumentuID ?? 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            // When the contractor foreign key is null, the ID of the loaded Kotrahent navigation
            // object is used instead, and 0 when both are missing.
            var kontrahentId = (dokument?.KotrahentID ?? dokument?.Kotrahent?.KotrahentID ?? 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The "0.####" format drops trailing zeros and keeps at most four decimals, so 100.00m
            // becomes "100" and 99.90m becomes "99.9".
            var brutto = (dokument?.WartoscBrutto ?? 0m).ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);

            return $"{typId}|{numer}|{data}|{kontrahentId}|{brutto}";
        }

        public virtual void NewSprzedaz()
        {
            // The three New methods differ only in the category passed, which decides the document
            // type used as default.
            StartNowyDokumentDomyslnyTyp(GetDocumentServiceForNewDoc(), KategorieDokumentowEnum.DokumentySprzedazowe);

        }
        public virtual void NewZakup()
        {
            StartNowyDokumentDomyslnyTyp(GetDocumentServiceForNewDoc(), KategorieDokumentowEnum.DokumentyZakupowe);
        }

        public virtual void NewZamowienie()
        {
            StartNowyDokumentDomyslnyTyp(GetDocumentServiceForNewDoc(), KategorieDokumentowEnum.DokumentyZamowienia);
        }

        public ICommand ChangeKategoriaCommand
        {
            get
            {
                // Lazily created and cached, so bindings get the same command instance on every
                // read.
                if (_ChangeKategoriaCommand == null)
                    _ChangeKategoriaCommand = new DelegateCommand(ChangeKategoria);
                return _ChangeKategoriaCommand;
            }
        }
        public ICommand SprzedazCheckCommand
        {
            get
            {
                if (_SprzedazCheckCommand == null)
                    _SprzedazCheckCommand = new DelegateCommand(SprzedazCheck);
                return _SprzedazCheckCommand;
            }
        }

        private void SprzedazCheck()
        {
            //Ustawiam widoczne wszystkie kategorie sprzedaży
            GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;

            // The predefined filter is found by comparing its DisplayName with the localized
            // resource text, so the filter's name and the resource must match exactly.
            FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Sprzedaz).FirstOrDefault().Expression;

        }
        public ICommand ZakupCheckCommand
        {
            get
            {
                if (_ZakupCheckCommand == null)
                    _ZakupCheckCommand = new DelegateCommand(ZakupCheck);
                return _ZakupCheckCommand;
            }
        }

        private void ZakupCheck()
        {
            //Ustawiam widoczne wszystkie kategorie zakupu

            GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentyZakupowe;

            FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zakup).FirstOrDefault().Expression;

        }
        public ICommand ZamowieniaCheckCommand
        {
            get
            {
                if (_ZamowieniaCheckCommand == null)
                    _ZamowieniaCheckCommand = new DelegateCommand(ZamowieniaCheck);
                return _ZamowieniaCheckCommand;
            }
        }

        private void ZamowieniaCheck()
        {
            //Ustawiam widoczne wszystkie kategorie zamówień

            GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentyZamowienia;

            FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zamowienia).FirstOrDefault().Expression;
        }
        public ICommand FiltryChangeCommand
        {
            get
            {
                if (_FiltryChangeCommand == null)
                    _FiltryChangeCommand = new DelegateCommand(FiltryChange);
                return _FiltryChangeCommand;
            }
        }

        private void FiltryChange()
        {
            // In multi-select mode the checked document types decide the base filter. Otherwise
            // the selected tree node decides it. Both modes fall back to the global category, and
            // to a pass-all predicate when that category matches none of the three.
            if (TrybWyboruWielu)
            {
                if (WybraneTypy.Count > 0)
                {
                    // Copying to a new list makes the lambda capture a snapshot, so later changes
                    // to WybraneTypy do not alter a filter already built.
                    var typy = WybraneTypy.ToList();
                    FilterExpression = new FilterExpressionInfo<Dokument>("TreeMulti", x => typy.Contains(x.TypDokumentu.TypyDokumentowEnum)).Expression;
                }
                else if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentySprzedazowe)
                {
                    FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Sprzedaz).FirstOrDefault().Expression;
                }
                else if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZakupowe)
                {
                    FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zakup).FirstOrDefault().Expression;
                }
                else if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZamowienia)
                {
                    FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zamowienia).FirstOrDefault().Expression;
                }
                else
                {
                    FilterExpression = new FilterExpressionInfo<Dokument>("TreeMulti", x => true).Expression;
                }
            }
            else
            {
                // Node properties are checked in a fixed order: settlement flag first, then
                // document type, then category. A node with several set is filtered only by the
                // first one found.
                if (_selectedTreeNode != null && _selectedTreeNode.FilterRozliczone != null)
                {
                    var rozliczone = (bool)_selectedTreeNode.FilterRozliczone;
                    // false keeps documents with an outstanding amount (Pozostalo != 0), true
                    // keeps fully settled ones (Pozostalo == 0).
                    if (rozliczone == false)
                        FilterExpression = new FilterExpressionInfo<Dokument>("Tree", x => x.Pozostalo != 0)
                            .Expression;
                    else
                        FilterExpression = new FilterExpressionInfo<Dokument>("Tree", x => x.Pozostalo == 0)
                            .Expression;
                }
                else if (_selectedTreeNode != null && _selectedTreeNode.TypEnum != null)
                {
                    // The enum is copied into a local so the lambda captures the value and not the
                    // tree node, which may change selection later.
                    var typenum = (TypyDokumentowEnum)_selectedTreeNode.TypEnum;
                    FilterExpression = new FilterExpressionInfo<Dokument>("Tree", x => x.TypDokumentu.TypyDokumentowEnum == typenum)
                        .Expression;
                }
                else if (_selectedTreeNode != null && _selectedTreeNode.KategoriaEnum != null)
                {
                    var katnum = (KategorieDokumentowEnum)_selectedTreeNode.KategoriaEnum;
                    FilterExpression = new FilterExpressionInfo<Dokument>("Tree", x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == katnum)
                        .Expression;
                }
                else if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentySprzedazowe)
                {
                    FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Sprzedaz).FirstOrDefault().Expression;
                }
                else if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZakupowe)
                {
                    FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zakup).FirstOrDefault().Expression;
                }
                else if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZamowienia)
                {
                    FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zamowienia).FirstOrDefault().Expression;
                }
                else
                {
                    FilterExpression = new FilterExpressionInfo<Dokument>("Tree", x => true).Expression;
                }

            }

            // Extra conditions gathered here are each joined with AND onto the base filter below.
            // Enabling both Rozliczone and Nierozliczone therefore asks for Pozostalo == 0 and !=
            // 0 together, which matches no document.
            var NewList = new List<Expression<Func<Dokument, bool>>>();
            if (Desktop2.Properties.Settings.Default.Rozliczone == true)
            {
                var add = new FilterExpressionInfo<Dokument>("Nazwa", x => x.Pozostalo == 0).Expression;
                NewList.Add(add);
            }
            if (Desktop2.Properties.Settings.Default.Nierozliczone == true)
            {
                var add = new FilterExpressionInfo<Dokument>("Nazwa", x => x.Pozostalo != 0).Expression;
                NewList.Add(add);
            }
            if (Desktop2.Properties.Settings.Default.Gotowkowe == true)
            {
                FilterExpressionInfo<Dokument> add = new FilterExpressionInfo<Dokument>("Nazwa", x => x.FormaPlatnosci.Name == "Gotówka");
                NewList.Add(add.Expression);
            }
            if (Desktop2.Properties.Settings.Default.PlatnePrzelewem == true)
                NewList.Add(new FilterExpressionInfo<Dokument>("Nazwa", x => x.FormaPlatnosci.Name == "Przelew").Expression);
            // Other payment methods means any name other than the two literal names used by the
            // cash and transfer filters.
            if (_isInneSposZaplaty == true)
                NewList.Add(new FilterExpressionInfo<Dokument>("InneSpos", x => x.FormaPlatnosci.Name != "Gotówka" && x.FormaPlatnosci.Name != "Przelew").Expression);
            if (_isSplitPayment == true)
            {
                NewList.Add(new FilterExpressionInfo<Dokument>("SplitPay", x => x.SplitPayment == true).Expression);
            }
            // Applied only when both bounds are set, with both ends inclusive. _wgDatyZakonczenia
            // selects the completion date, otherwise DataDokumentu is used, and either one falls
            // back to DataWystawienia when null. DataOd and DataDo are read through this view
            // model when the expression is evaluated, not copied now.
            if (DataOd != null && DataDo != null)
            {
                var add = _wgDatyZakonczenia
                    ? new FilterExpressionInfo<Dokument>("Nazwa", x => x.DataZakonczenia != null ? (x.DataZakonczenia <= DataDo) && (x.DataZakonczenia >= DataOd) : (x.DataWystawienia <= DataDo) && (x.DataWystawienia >= DataOd)).Expression
                    : new FilterExpressionInfo<Dokument>("Nazwa", x => x.DataDokumentu != null ? (x.DataDokumentu <= DataDo) && (x.DataDokumentu >= DataOd) : (x.DataWystawienia <= DataDo) && (x.DataWystawienia >= DataOd)).Expression;
                NewList.Add(add);
            }

            // SelectedTyp is nullable: both null and 0 mean no type restriction.
            if (SelectedTyp != 0)
            {
                if (SelectedTyp != null)
                {
                    var add = new FilterExpressionInfo<Dokument>("Nazwa", x => x.TypDokumentuID == SelectedTyp).Expression;
                    NewList.Add(add);
                }
            }
            // The role is compared with localized text. The recipient role keeps only documents
            // whose OdbiorcaDokumentu is neither null nor empty.
            if (_kontrahentRole == Desktop2.Properties.Resources.DokumentCollection_KontrahentRoleOdbiorca)
            {
                FilterExpressionInfo<Dokument> add = new FilterExpressionInfo<Dokument>("Rola", x => x.OdbiorcaDokumentu != null && x.OdbiorcaDokumentu != "");
                NewList.Add(add.Expression);
            }
            // The time filter is looked up by the name saved in settings. When no filter has that
            // name, the setting is reset to the first time filter and saved, and no time condition
            // is added on this run.
            if (FiltersTime.FirstOrDefault(x => x.DisplayName == Desktop2.Properties.Settings.Default.FilterTime) != null)
            {
                var add = FiltersTime.Where(x => x.DisplayName == Desktop2.Properties.Settings.Default.FilterTime).FirstOrDefault().Expression;
                if (add != null)
                    NewList.Add(add);
            }
            else
            {
                Desktop2.Properties.Settings.Default.FilterTime = FiltersTime.First().DisplayName;
                Desktop2.Properties.Settings.Default.Save();
            }

            var result = FilterExpression;


            // Each pass wraps the accumulated predicate: SwapVisitor is given the accumulated
            // lambda's parameter and the new one's, and the new lambda declares NewList[i]'s
            // parameter. Example: a category filter with Rozliczone and split payment on yields
            // (category AND Pozostalo == 0) AND SplitPayment == true.
            for (int i = 0; i < NewList.Count; i++)
                result = Expression.Lambda<Func<Dokument, bool>>(
                        Expression.AndAlso(
                            new SwapVisitor(result.Parameters[0], NewList[i].Parameters[0]).Visit(result.Body),
                                    NewList[i].Body), NewList[i].Parameters);

            FilterExpression = result;
            // Called without names, so bindings are told that every property may have changed,
            // FilterExpression included.
            this.RaisePropertiesChanged();
        }


        private void ChangeKategoria()
        {

        }

        public ICommand DrukujPrzelewCommand
        {
            get
            {
                if (_DrukujPrzelewCommand == null)
                    _DrukujPrzelewCommand = new DelegateCommand(DrukujPrzelew);
                return _DrukujPrzelewCommand;
            }
        }

        private void DrukujPrzelew()
        {
            var documentManager = GetDocumentManagerService();
            var newModel = PrzelewUSCollectionViewModel.Create();
            // The two global flags are set before the view opens so it is prepared as an ordinary
            // transfer and not a tax office one. InitZwykly then fills the new PrzelewUS from the
            // selected document.
            GlobalVar.isZwyklyPrzelew = true;
            GlobalVar.isUSPrzelew = false;
            documentManager.ShowNewEntityDocument(newModel,(przelew)=> InitZwykly(przelew));
        }
        private void InitZwykly(PrzelewUS przelew)
        {
            var unitofwork = CreateUnitOfWork();
            // The transfer kind ID is looked up by enum value in a separate unit of work, not
            // fixed in code.
            przelew.RodzajPrzelewuID = CreateUnitOfWork().RodzajePrzelewow.Where(x => x.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly).FirstOrDefault().RodzajPrzelewuID;      // id numer powinien być stały

            // The document's Podatnik becomes the transfer recipient and its Kotrahent the
            // ordering party, each address built as "street, postcode city".
            przelew.NazwaOdbiorcy = SelectedEntity.Podatnik.Name;
            przelew.AdresOdbiorcy = SelectedEntity.Podatnik.Adress + ", " + SelectedEntity.Podatnik.Code + " " + SelectedEntity.Podatnik.City;

            // The default bank account is preferred, otherwise the first account. With no accounts
            // the recipient bank fields stay unset.
            var konto = unitofwork.KontaBankowe.FirstOrDefault(k => k.Domyslne) ?? unitofwork.KontaBankowe.FirstOrDefault();
            if (konto != null)
            {
                // A non-blank account number is formatted, otherwise the combined name-and-number
                // text is used as it is.
                przelew.NumerRachunkuOdbiorcy = !string.IsNullOrWhiteSpace(konto.NumerKonta) ? KontoBankoweFormat.Sformatuj(konto.NumerKonta) : konto.NazwaiNumerKonta;
                przelew.BankOdbiorcy = konto.NazwaBanku;
            }

            przelew.NazwaZleceniodawcy = SelectedEntity.Kotrahent.Name;
            przelew.AdresZleceniodawcy = SelectedEntity.Kotrahent.Adress + ", " + SelectedEntity.Kotrahent.Code + " " + SelectedEntity.Kotrahent.City;
            przelew.NumerRachunkuZleceniodawcy = KontoBankoweFormat.Sformatuj(SelectedEntity.NumerKontaZFaktury());
            var kwota = SelectedEntity.WartoscBrutto;
            // The user is asked only for a partly paid document. With gross 1000 and Pozostalo 400
            // they choose: Yes gives 400, No keeps 1000. When Pozostalo is zero, negative or equal
            // to gross, the gross amount is used without a prompt.
            if (SelectedEntity.Pozostalo > 0 && SelectedEntity.Pozostalo != SelectedEntity.WartoscBrutto)
            {
                if (MessageBoxService.ShowMessage(string.Format(Desktop2.Properties.Resources.DokumentCollection_SkadPobracKwotePrzelewu, SelectedEntity.Pozostalo, SelectedEntity.WartoscBrutto), Desktop2.Properties.Resources.DokumentCollection_SkadPobracCeneTytul, MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes)
                    kwota = SelectedEntity.Pozostalo;
            }
            przelew.Kwota = kwota;
            przelew.DataPrzelewu = DateTime.Now;
            // The title is the localized invoice prefix followed by the document number.
            przelew.Tytulem = Desktop2.Properties.Resources.DokumentCollection_FakturaNr + SelectedEntity.NumerDokumentu;
        }

        public ICommand KlonujCommand
        {
            get
            {
                if (_KlonujCommand == null)
                    _KlonujCommand = new DelegateCommand(Klonuj);
                return _KlonujCommand;
            }
        }

        private void Klonuj()
        {
            // Permission is checked only when the document type is loaded. A user not allowed to
            // issue that type gets a message and nothing is created.
            if (SelectedEntity?.TypDokumentu != null && !SesjaUzytkownika.MoznaWystawic(SelectedEntity.TypDokumentu.TypyDokumentowEnum))
            {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.Msg_BrakUprawnienDokumentyGrupy);
                return;
            }

            var unitofwork = CreateUnitOfWork();
            // The clone, its items and the numbering change all use this one unit of work, so the
            // single SaveChanges below stores them together.
            var newentity = unitofwork.Dokumenty.Create(true);

            //przepisuje definicje nagłówka
            newentity.TypDokumentuID = SelectedEntity.TypDokumentuID;
            // The source issue date is kept, so the new number is calculated for that date's
            // period and not for today.
            newentity.DataWystawienia = SelectedEntity.DataWystawienia;
            newentity.KotrahentID = SelectedEntity.KotrahentID;
            newentity.MagazynID = SelectedEntity.MagazynID;
            newentity.WalutaID = SelectedEntity.WalutaID;
            newentity.WersjaJezykowaID = SelectedEntity.WersjaJezykowaID;


            int numermiesiaca = 0;
            int numerrocznie = 0;
            int numeracjaod = 0;

            // The ref arguments start at zero and receive the numbering counters, which are copied
            // onto the new document below.
            newentity.NumerDokumentu = Calculations.CalculateDokumentNumber(SelectedEntity.DataWystawienia, newentity.TypDokumentuID,
                SelectedEntity.TypDokumentu.TypyDokumentowEnum, ref numerrocznie, ref numermiesiaca, ref numeracjaod);

            newentity.NumerAsInt = numeracjaod;
            newentity.NumerMiesiaca = numermiesiaca;
            newentity.NumerRoku = numerrocznie;

            //przepisuje pozycje
            foreach (var item in SelectedEntity.PozycjeDokumentu)
            {
                // Only the listed fields are copied into each new item. Anything else on the
                // source items is not carried over.
                var clone = unitofwork.PozycjeDokumentu.Create(true);
                //properties
                clone.CenaBrutto = item.CenaBrutto;
                clone.CenaNetto = item.CenaNetto;
                clone.Ilosc = item.Ilosc;
                clone.JednostkaMiaryID = item.JednostkaMiaryID;
                clone.KwotaVAT = item.KwotaVAT;
                clone.Rabat = item.Rabat;
                clone.StawkaVATID = item.StawkaVATID;
                clone.TowarID = item.TowarID;
                clone.NazwaPozycji = item.NazwaPozycji;
                clone.Uwagi = item.Uwagi;
                clone.WartoscBrutto = item.WartoscBrutto;
                clone.WartoscNetto = item.WartoscNetto;

                newentity.PozycjeDokumentu.Add(clone);
            }
            // Remaining and gross are both set to the sum of the copied items' gross values, so
            // the clone starts fully unpaid whatever the source's payment state.
            newentity.Pozostalo = newentity.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            newentity.WartoscBrutto = newentity.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            newentity.FormaPlatnosciID = SelectedEntity.FormaPlatnosciID;
            newentity.WystawcaDokumentu = SelectedEntity.WystawcaDokumentu;
            newentity.SkopiujKontoZ(SelectedEntity);

            //odbiorca
            newentity.PodatnikID = 1;

            // The numbering record for this document type is moved to the number just used plus
            // one. ToList loads every numbering row and filters them in memory. The change is
            // saved in the same SaveChanges as the document.
            unitofwork.Numeracje
                .ToList()
                .Where(x => x.TypDokumentuID == newentity.TypDokumentuID)
                .FirstOrDefault().NumeracjaOD = numeracjaod + 1;

            unitofwork.Dokumenty.Add(newentity);
            unitofwork.SaveChanges();

            // The saved clone is opened for editing by its DokumentID, read only after SaveChanges
            // has run.
            GetDocumentManagerService()
                .ShowExistingEntityDocument<Dokument, int>(this, newentity.DokumentID);
        }
    }
}
