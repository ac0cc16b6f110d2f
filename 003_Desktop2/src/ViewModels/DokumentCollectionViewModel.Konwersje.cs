/*
 * Guards editing and deleting of documents against their KSeF state, records the deletion of
 * documents that carry a KSeF number, and exposes commands that convert, mark, re-status, search
 * and group-process the selected documents. Each conversion method checks the type returned by
 * TypZaznaczonegoDokumentu and then calls KonwertujDokument with a target type and flags, so a
 * wrong selection does nothing. Commands are created on first read and cached in backing fields.
 * The search path runs the criteria dialog in OnShowDialogCommandExecute.
 * ZastosujFiltrWyszukiwania then resets FilterExpression to the current category's base filter and
 * ANDs each active criterion onto it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using System.ComponentModel.DataAnnotations;
using Desktop2.Views;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.EntityFrameworkCore;
using System.Globalization;
using System.Windows;
using FakturaData;
using Desktop2.Views.Common;
using DevExpress.XtraPrinting;
using Desktop2.Importing;
using System.Collections.Concurrent;
using DevExpress.Xpf.Grid;

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {

        #region messages

        /// <summary>
        /// Only acts when the entity is non-null and KSeF is enabled. A document with a non-blank
        /// KSeF number, or with a status that CzyPrzetwarzana reports as in processing, gets an
        /// information box and returns before base.Edit. When KSeF is disabled, editing goes ahead
        /// whatever the document's number or status.
        /// </summary>
        public override void Edit(Dokument projectionEntity)
        {
            // === KSeF: blokada edycji dokumentów już wysłanych/przyjętych ===
            if (projectionEntity != null && Integrations.KSeF.KSeFService.Instance.IsEnabled)
            {
                // The number check comes first, so a document that has a number and is also in
                // processing gets the message that names its number.
                if (!string.IsNullOrWhiteSpace(projectionEntity.NumerKSeF))
                {
                    MessageBoxService.ShowMessage(
                        string.Format(Desktop2.Properties.Resources.DokumentCollection_KSeFNieMoznaEdytowac,
                            projectionEntity.NumerKSeF),
                        Desktop2.Properties.Resources.FakturaDBContext_KSeF,
                        MessageButton.OK, MessageIcon.Information);
                    return;
                }
                // W trakcie przetwarzania w KSeF - zablokuj, zeby nie zmienic tresci przed analiza statusu
                if (Integrations.KSeF.KSeFStatusy.CzyPrzetwarzana(projectionEntity.StatusKSeF))
                {
                    MessageBoxService.ShowMessage(
                        Desktop2.Properties.Resources.DokumentCollection_KSeFFakturaPrzetwarzana,
                        Desktop2.Properties.Resources.FakturaDBContext_KSeF,
                        MessageButton.OK, MessageIcon.Information);
                    return;
                }
            }

            // Reached only when neither KSeF guard fired, or when KSeF is disabled.
            base.Edit(projectionEntity);
        }

        /// <summary>
        /// Applies three rules in order. With KSeF enabled, a non-blank number blocks deletion;
        /// with KSeF enabled and no number, a processing status blocks it. With KSeF disabled and a
        /// number present, the user must confirm. Example: KSeF off and a number present means Yes
        /// deletes and No keeps the document. KSeF off and no number deletes with no prompt.
        /// </summary>
        public override void Delete(Dokument projectionEntity)
        {
            // === KSeF: blokada usuwania dokumentów wysłanych/przyjętych ===
            if (projectionEntity != null)
            {
                // Both flags are read once so that all three checks below see the same values.
                var ksefWlaczone = Integrations.KSeF.KSeFService.Instance.IsEnabled;
                var maNumerKsef = !string.IsNullOrWhiteSpace(projectionEntity.NumerKSeF);

                // KSeF wlaczony i faktura wyslana -> twarda blokada
                if (ksefWlaczone && maNumerKsef)
                {
                    MessageBoxService.ShowMessage(
                        string.Format(Desktop2.Properties.Resources.DokumentCollection_KSeFNieMoznaUsunac,
                            projectionEntity.NumerKSeF),
                        Desktop2.Properties.Resources.FakturaDBContext_KSeF,
                        MessageButton.OK, MessageIcon.Information);
                    return;
                }
                // KSeF wlaczony i faktura W TRAKCIE przetwarzania przez MF -> blokada
                if (ksefWlaczone && Integrations.KSeF.KSeFStatusy.CzyPrzetwarzana(projectionEntity.StatusKSeF))
                {
                    MessageBoxService.ShowMessage(
                        Desktop2.Properties.Resources.DokumentCollection_KSeFFakturaPrzetwarzana,
                        Desktop2.Properties.Resources.FakturaDBContext_KSeF,
                        MessageButton.OK, MessageIcon.Information);
                    return;
                }

                // KSeF wylaczony, ale dokument mial numer KSeF -> miekkie ostrzezenie
                if (!ksefWlaczone && maNumerKsef)
                {
                    // A null document number is passed to the format as an empty string.
                    var odp = MessageBoxService.ShowMessage(
                        string.Format(Desktop2.Properties.Resources.DokumentCollection_KSeFUsunOstrzezenie,
                            projectionEntity.NumerDokumentu ?? "",
                            projectionEntity.NumerKSeF),
                        Desktop2.Properties.Resources.FakturaDBContext_KSeF,
                        MessageButton.YesNo, MessageIcon.Warning);
                    // Any answer other than Yes, including closing the box, cancels the deletion.
                    if (odp != MessageResult.Yes) return;
                }
            }

            base.Delete(projectionEntity);
        }

        /// <summary>
        /// Runs after the base deletion, so the document is already gone when the FKT cleanup and
        /// the KSeF bookkeeping happen. The KSeF part runs whenever the entity had a non-blank
        /// number, even with KSeF disabled. Any failure in it is swallowed, so the deletion stands
        /// even if the status row or the archive file is not updated.
        /// </summary>
        protected override void OnEntityDeleted(int primaryKey, Dokument entity)
        {
            base.OnEntityDeleted(primaryKey, entity);

            // LINK FKT: po usunieciu - skasuj z paczki FKT, jesli wlaczony tryb FKT.
            Desktop2.Importing.FktSyncService.UsunFktJesliTrybFkt(entity);

            // KSeF: zanotuj usuniecie (jesli dokument mial nr KSeF) jako DELETED w KSeFInvoices
            if (entity != null && !string.IsNullOrWhiteSpace(entity.NumerKSeF))
            {
                // The outer catch covers the database upsert and the path building, so a failure
                // here cannot undo or block the deletion that has already happened.
                try
                {
                    // Uses its own short-lived context and saves it on its own, apart from the
                    // view model's unit of work.
                    using (var fdb = new FakturaDBContext())
                    {
                        // The trimmed number is used for both the lookup and the insert, so " X "
                        // and "X" map to the same row.
                        var nr = entity.NumerKSeF.Trim();
                        // If several rows share the number, only the first one found is marked as
                        // deleted.
                        var inv = fdb.KSeFInvoices.FirstOrDefault(k => k.KSeFNumber == nr);
                        if (inv == null)
                        {
                            // No row yet, so a new one is created already in the DELETED state,
                            // with both timestamps set to local time.
                            fdb.KSeFInvoices.Add(new FakturaData.KSeFInvoice
                            {
                                KSeFNumber = nr,
                                KSeFStatus = "DELETED",
                                InvoiceNumber = entity.NumerDokumentu,
                                InvoiceType = "ZAKUP", // dokument mial nr KSeF = zawsze zakup (sprzedaz wysylamy automatem)
                                CreatedAt = DateTime.Now,
                                UpdatedAt = DateTime.Now,
                            });
                        }
                        else
                        {
                            // An existing row keeps its other fields; only the status and
                            // UpdatedAt change.
                            inv.KSeFStatus = "DELETED";
                            inv.UpdatedAt = DateTime.Now;
                        }
                        // Saves before the file is touched, so a failed file delete still leaves
                        // the status recorded.
                        fdb.SaveChanges();
                    }
                    // Usun plik XML z inArchive - inaczej rekord reanimowalby sie przy nastepnym downloadzie.
                    var xmlOdArchiwum = System.IO.Path.Combine(
                        Desktop2.Integrations.KSeF.KSeFService.Instance.InArchivePath,
                        entity.NumerKSeF.Trim().Replace("/", "_").Replace("\\", "_").Replace(":", "_") + ".xml");
                    // The file name built above is the trimmed number with '/', '\' and ':' turned
                    // into '_', plus ".xml". For example, "AB/12:3" becomes "AB_12_3.xml" inside
                    // InArchivePath.
                    if (System.IO.File.Exists(xmlOdArchiwum))
                    {
                        // A failed file delete is ignored on its own, so it does not reach the
                        // outer catch.
                        try { System.IO.File.Delete(xmlOdArchiwum); } catch { }
                    }
                }
                catch { /* nie blokuj usuwania przez niedsozyskana zmiane statusu */ }
            }
        }

        #endregion
        /// <summary>
        /// Runs the base handling first so the new selection is in place before dependent
        /// properties are raised.
        /// </summary>
        protected override void OnSelectedEntityChanged()
        {




            base.OnSelectedEntityChanged();
            
            // Bindings that depend on whether a document is selected re-read the value after each
            // change of selection.
            this.RaisePropertyChanged(x => x.CzyZaznaczonyDokument);
            
            // Menu visibility is refreshed here only when there is no selected tree node or the
            // node has no type; otherwise this handler leaves it alone.
            if (_selectedTreeNode == null || _selectedTreeNode.TypEnum == null)
                RaiseMenuVisibilityChanged();
           
        }


        #region ProFormaFakturaVAT?
        /// <summary>
        /// Lazily created on the first get and then cached, so every binding receives the same
        /// command instance; the commands below follow the same pattern.
        /// </summary>
        public ICommand ProformaFakturaVATCommand
        {
            get
            {
                if (_ProformaFakturaVATCommand == null) { _ProformaFakturaVATCommand = new DelegateCommand(() => ProformaFakturaVAT()); }
                return _ProformaFakturaVATCommand;
            }
        }

        /// <summary>
        /// Acts only on a selected pro forma. The user's answer to the order-number question
        /// becomes the second argument of the conversion to a sales invoice.
        /// </summary>
        public void ProformaFakturaVAT()
        {
            if (TypZaznaczonegoDokumentu() != TypyDokumentowEnum.FVProforma)
            {
                return;
            }

           // Yes gives true, while No or closing the box gives false; the conversion runs in both
           // cases.
           bool tak = MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentCollection_UstawNrProformyJakoZamowienia, Desktop2.Properties.Resources.DokumentCollection_KonwersjaTytul, MessageButton.YesNo, MessageIcon.Question) == MessageResult.Yes;
            KonwertujDokument(TypyDokumentowEnum.FVSprzedaz, tak);

        }
        #endregion

        #region OfertaFakturaVAT
        public ICommand OfertaFakturaVATCommand
        {
            get
            {
                if (_OfertaFakturaVATCommand == null) { _OfertaFakturaVATCommand = new DelegateCommand(() => OfertaFakturaVAT()); }
                return _OfertaFakturaVATCommand;
            }
        }

        /// <summary>
        /// Converts a selected offer to a sales invoice with the flag set to true and
        /// zapewnijNrOferty requested.
        /// </summary>
        public void OfertaFakturaVAT()
        {
            if (TypZaznaczonegoDokumentu() != TypyDokumentowEnum.Oferta)
            {
                return;
            }
            KonwertujDokument(TypyDokumentowEnum.FVSprzedaz, true, zapewnijNrOferty: true);
        }
        #endregion


        #region OfertaFakturaPro
        public ICommand OfertaFakturaProCommand
        {
            get
            {
                if (_OfertaFakturaProCommand == null) { _OfertaFakturaProCommand = new DelegateCommand(() => OfertaFakturaPro()); }
                return _OfertaFakturaProCommand;
            }
        }

        /// <summary>
        /// Converts a selected offer to a pro forma, passing only klonzInfoOZap and leaving the
        /// other parameters at their defaults.
        /// </summary>
        public void OfertaFakturaPro()
        {
            if (TypZaznaczonegoDokumentu() != TypyDokumentowEnum.Oferta)
            {
                return;
            }
            KonwertujDokument(TypyDokumentowEnum.FVProforma, klonzInfoOZap: true);
        }
        #endregion


        #region ParagonFakturaVAT
        public ICommand ParagonFakturaVATCommand
        {
            get
            {
                if (_ParagonFakturaVATCommand == null) { _ParagonFakturaVATCommand = new DelegateCommand(() => ParagonFakturaVAT()); }
                return _ParagonFakturaVATCommand;
            }
        }

        /// <summary>
        /// Converts a selected receipt to a sales invoice and passes a title that carries the
        /// receipt's number.
        /// </summary>
        public void ParagonFakturaVAT()
        {
            if (TypZaznaczonegoDokumentu() != TypyDokumentowEnum.Paragon)
            {
                return;
            }

            // The title text is built from SelectedEntity at call time; for receipt number "P/7"
            // it reads "FP - Faktura do Paragonu nr: P/7".
            KonwertujDokument(TypyDokumentowEnum.FVSprzedaz, true, zapewnijNrOferty: true, doklejTytul: "FP - Faktura do Paragonu nr: " + this.SelectedEntity.NumerDokumentu);
        }
        #endregion

        #region ZamowienieParagon
        public ICommand ZamowienieParagonCommand
        {
            get
            {
                if (_ZamowienieParagonCommand == null) { _ZamowienieParagonCommand = new DelegateCommand(() => ZamowienieParagon()); }
                return _ZamowienieParagonCommand;
            }
        }

        /// <summary>
        /// A customer order or a WZ becomes a receipt; any other type returns without action.
        /// </summary>
        public void ZamowienieParagon()
        {
            var typ = TypZaznaczonegoDokumentu();
            if (typ != TypyDokumentowEnum.ZamowienieOdKlienta && typ != TypyDokumentowEnum.WZ)
            {
                return;
            }                    

            KonwertujDokument(TypyDokumentowEnum.Paragon, true);
        }
        #endregion

        #region ZamowienieFakturaProForma
        public ICommand ZamowienieProFormaCommand
        {
            get
            {
                if (_ZamowienieProFormaCommand == null) { _ZamowienieProFormaCommand = new DelegateCommand(() => ZamowienieProForma()); }
                return _ZamowienieProFormaCommand;
            }
        }

        /// <summary>
        /// A customer order or a WZ becomes a pro forma; any other type returns without action.
        /// </summary>
        public void ZamowienieProForma()
        {
            var typ = TypZaznaczonegoDokumentu();
            if (typ != TypyDokumentowEnum.ZamowienieOdKlienta && typ != TypyDokumentowEnum.WZ)
            {
                return;
            }

            KonwertujDokument(TypyDokumentowEnum.FVProforma, true);
        }
        #endregion

        #region ZamowienieFakturaVAT
        public ICommand ZamowienieFakturaVATCommand
        {
            get
            {
                if (_ZamowienieFakturaVATCommand == null) { _ZamowienieFakturaVATCommand = new DelegateCommand(() => ZamowienieFakturaVAT()); }
                return _ZamowienieFakturaVATCommand;
            }
        }

        /// <summary>
        /// A customer order or a WZ becomes a sales invoice, with zapewnijNrOferty requested as in
        /// the offer conversion.
        /// </summary>
        public void ZamowienieFakturaVAT()
        {
            var typ = TypZaznaczonegoDokumentu();
            if (typ != TypyDokumentowEnum.ZamowienieOdKlienta && typ != TypyDokumentowEnum.WZ)
            {
                return;
            }

            KonwertujDokument(TypyDokumentowEnum.FVSprzedaz, true, zapewnijNrOferty: true);
        }
        #endregion

        #region ZamowienieFakturaZakupu

        public ICommand ZamowienieFakturaZakupuCommand
        {
            get
            {
                if (_ZamowienieFakturaZakupuCommand == null) { _ZamowienieFakturaZakupuCommand = new DelegateCommand(() => ZamowienieFakturaZakupu()); }
                return _ZamowienieFakturaZakupuCommand;
            }
        }

        /// <summary>
        /// Only a PZ qualifies, and it becomes a purchase invoice.
        /// </summary>
        public void ZamowienieFakturaZakupu()
        {
            var typ = TypZaznaczonegoDokumentu();
            if (typ != TypyDokumentowEnum.PZ)
            {
                return;
            }

            KonwertujDokument(TypyDokumentowEnum.FVZakup, true);
        }


        #endregion

        #region ZamowienieFakturaZaliczkowa

        public ICommand ZamowienieFakturaZaliczkowaCommand
        {
            get
            {
                if (_ZamowienieFakturaZaliczkowaCommand == null) { _ZamowienieFakturaZaliczkowaCommand = new DelegateCommand(() => ZamowienieFakturaZaliczkowa()); }
                return _ZamowienieFakturaZaliczkowaCommand;
            }
        }

        /// <summary>
        /// Okno dialogowe do podania kwoty zaliczki dla akcji Faktura zaliczkowa.
        /// </summary>
        protected IDialogService KwotaZaliczkiDialogService => this.GetRequiredService<IDialogService>("KwotaZaliczkiDialogService");

        /// <summary>
        /// For a customer order or a WZ, asks for an advance amount starting at 0. Cancelling the
        /// dialog stops the action; OK passes the entered amount on as stawkaStalaVATZaliczki.
        /// </summary>
        public void ZamowienieFakturaZaliczkowa()
        {
        

            var typ = TypZaznaczonegoDokumentu();
            if (typ != TypyDokumentowEnum.ZamowienieOdKlienta && typ != TypyDokumentowEnum.WZ)
            {
                return;
            }

            var kVM = new KwotaZaliczkiDialogViewModel() { Kwota = 0 };
            // Anything other than OK, including closing the window, aborts before any conversion.
            if (KwotaZaliczkiDialogService.ShowDialog(MessageButton.OKCancel, "Zamówienie", kVM) != MessageResult.OK)
            {
                return;
            }

            // The three positional arguments are true, false and null, and the amount is passed by
            // name.
            KonwertujDokument(TypyDokumentowEnum.Fzaliczkowa, true, false, null, stawkaStalaVATZaliczki: kVM.Kwota);

        }


        #endregion

        #region ZaznaczJako
        public ICommand ZaznaczJakoCommand
        {
            get
            {
                if (_ZaznaczJakoCommand == null) { _ZaznaczJakoCommand = new DelegateCommand<object>((x) => ZaznaczJako(x)); }
                return _ZaznaczJakoCommand;
            }
        }

        /// <summary>
        /// Writes one marker to every selected document. A null parameter or an empty selection
        /// returns with no change. All documents are updated in one unit of work, saved once and
        /// then the list is refreshed.
        /// </summary>
        public void ZaznaczJako(object parameter)
        {

            if (parameter == null)
            {
                return;
            }

            if (SelectedEntities == null || SelectedEntities.Count == 0)
            { return; }            

            // The parameter is parsed with invariant culture, so "3" gives 3 and a non-numeric
            // string makes Convert throw.
            int tag = Convert.ToInt32(parameter, System.Globalization.CultureInfo.InvariantCulture);

            // "Wyczysc" (tag 6) jest w UI jednym z elementow [1;6], ale w bazie = "0 - czysty".
            // Inne wartosci (1..5) zostaja 1:1 jak wybral operator.
            int oznaczenie = (tag == 6) ? 0 : tag;


            IFakturaDBContextUnitOfWork dataSet = CreateUnitOfWork();

            // Iterates a copy of the selection, so changes to SelectedEntities during the loop do
            // not disturb it.
            foreach (var sel in SelectedEntities.ToList())
            {
                // Each document is reloaded by its ID through the new unit of work, so the change
                // is tracked and saved there.
                Dokument dok = dataSet.Dokumenty.Where(x => x.DokumentID == sel.DokumentID).FirstOrDefault();
                // Documents no longer found in the database are skipped silently.
                if (dok != null)
                {
                    // The stored value is the number as text, for example tag 6 gives "0" and tag
                    // 2 gives "2". The in-memory item is updated too, so it matches before the
                    // refresh.
                    dok.Oznaczenie = oznaczenie.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    sel.Oznaczenie = oznaczenie.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // One SaveChanges covers all selected documents.
            dataSet.SaveChanges();
            Refresh();
        }

        /// <summary>
        /// The multi-selection read by ZaznaczJako and by the group actions; only this class can
        /// replace the collection.
        /// </summary>
        public ObservableCollection<Dokument> SelectedEntities { get; private set; }
        #endregion

        #region ZmienStatusZamowienia
        public ICommand ZmienStatusZamowieniaCommand
        {
            get
            {
                if (_ZmienStatusZamowieniaCommand == null) { _ZmienStatusZamowieniaCommand = new DelegateCommand<object>((x) => ZmienStatusZamowienia(x)); }
                return _ZmienStatusZamowieniaCommand;
            }
        }


        /// <summary>
        /// Sets the order status of the single selected WZ, customer order or PZ to the parameter
        /// minus one. For example, parameter 1 stores 0 and parameter 3 stores 2. It then saves,
        /// mirrors the value on the selected item, broadcasts a Changed message, refreshes and
        /// confirms with a message box.
        /// </summary>
        public void ZmienStatusZamowienia(object parameter)
        {

            if (SelectedEntity == null)
            {
                return;
            }

            if (parameter == null)
            {
                return;
            }

            var typ = TypZaznaczonegoDokumentu();
            if (typ != TypyDokumentowEnum.WZ && typ != TypyDokumentowEnum.ZamowienieOdKlienta && typ != TypyDokumentowEnum.PZ)
            {
                return;
            }

            // The parameter must be convertible to an integer; the offset of one is subtracted
            // before both the database and the in-memory item are updated.
            int czystatus = Convert.ToInt32(parameter, System.Globalization.CultureInfo.InvariantCulture) - 1;

            IFakturaDBContextUnitOfWork dataSet = CreateUnitOfWork();
            Dokument dok = dataSet.Dokumenty.Where(x => x.DokumentID == this.SelectedEntity.DokumentID).FirstOrDefault();
            if (dok == null) { return; }
            dok.StatusZamowienia = czystatus;
            dataSet.SaveChanges();
            this.SelectedEntity.StatusZamowienia = czystatus;
            // The Changed message carries the saved document's ID, so other listeners can reload
            // that entity.
            var currentMessage = new EntityMessage<Dokument, int>(dok.DokumentID, EntityMessageType.Changed);
            Messenger.Default.Send(currentMessage);
            Refresh();
            MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentCollection_ZmianaStatusuZamowienia, Desktop2.Properties.Resources.Zamowienie, MessageButton.OK, MessageIcon.Information);
        }
        #endregion


        void InitNewKorekta(Dokument dok)
        {
        }

       #region Wyszukiwarka/Filtr

        /// <summary>
        /// Resolved by key on each access.
        /// </summary>
        protected IDialogService WyszukiwarkaDialogService => this.GetRequiredService<IDialogService>("WyszukiwarkaDialogService");

        public ICommand WyszukajCommand { get; private set; }

         public WyszukiwarkaDokViewModel WyszukiwarkaDokViewModel { get; private set; }
       
        /// <summary>
        /// The criteria view model is created once and reused, so earlier criteria appear again the
        /// next time the dialog opens. The loop reopens the dialog when no criterion is active, or
        /// after a search when NieChowajOkna is set. It ends on cancel, or after a search when
        /// NieChowajOkna is not set.
        /// </summary>
        public void OnShowDialogCommandExecute(SelectKotrahentMessage msg)
        {

           
            if (this.WyszukiwarkaDokViewModel == null)
            {
                this.WyszukiwarkaDokViewModel = new WyszukiwarkaDokViewModel();
            }
            while (true)
            {
                // The search button's command does nothing and can always run; the choice is
                // detected by comparing the returned UICommand with this instance.
                UICommand yesCommand = new UICommand()
                {
                    Caption = AkceleratorHelper.CaptionAkceptacji("Szukaj"),
                    IsCancel = false,
                    IsDefault = true,
                    Command = new DelegateCommand<CancelEventArgs>((x) => { }, (x) => true)
                };
                UICommand cancelCommand = new UICommand()
                {
                    Id = MessageBoxResult.Cancel,
                    Caption = Desktop2.Properties.Resources.Anuluj,
                    IsCancel = true,
                    IsDefault = false,
                };

          
                // Reference comparison: Cancel or closing the dialog returns anything other than
                // yesCommand and ends the method.
                if (WyszukiwarkaDialogService.ShowDialog(new List<UICommand>() { yesCommand, cancelCommand }, "Szukaj", this.WyszukiwarkaDokViewModel) != yesCommand) { return; }

                //Moja modyfikacja - jeżeli kryteria nie dokonano wyboru żadnego kryterium, to niech nie szuka!
               if (this.WyszukiwarkaDokViewModel.MaAktywneKryterium() == false)
                {
                    MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentCollection_BrakKryterium);
                }
                else
                {
                    // The filter is applied even if the dialog then opens again, so each pass
                    // replaces the previous search.
                    ZastosujFiltrWyszukiwania(this.WyszukiwarkaDokViewModel);
                    if (!WyszukiwarkaDokViewModel.NieChowajOkna)
                        break;
                }
                
            }
        }

        /// <summary>
        /// Builds one predicate for each enabled criterion that has a value and then ANDs them onto
        /// the category's base filter. Names, the document number, the description and the product
        /// name match by substring; the date, NIP and type match exactly. The lambdas capture the
        /// criteria object, so the predicates read its properties whenever the expression is
        /// evaluated.
        /// </summary>
        public void ZastosujFiltrWyszukiwania(WyszukiwarkaDokViewModel kryteria)
        {

            if (kryteria == null)
            {
                return;
            }

       
            List<Expression<Func<Dokument, bool>>> przeszukiwania = new List<Expression<Func<Dokument, bool>>>();

            if (kryteria.WgNazwyOdbiorcy == true && !string.IsNullOrWhiteSpace(kryteria.NazwaFirmyOdbiorca))
            {
                var znajdzOdbiorce = new FilterExpressionInfo<Dokument>("Nazwa", (x) => x.Kotrahent.Name.Contains(kryteria.NazwaFirmyOdbiorca)); przeszukiwania.Add(znajdzOdbiorce.Expression);

             
            }

          

            if (kryteria.WgNumeruDokumentu == true && !string.IsNullOrWhiteSpace(kryteria.NumerDokumentu))
            { var znajdzNrDok = new FilterExpressionInfo<Dokument>("Nazwa2", (x) => x.NumerDokumentu.Contains(kryteria.NumerDokumentu)); przeszukiwania.Add(znajdzNrDok.Expression); }


            // With the date criterion ticked but no date set, nothing is added for it.
            if (kryteria.WgDatySprzedazy == true)
            {
                if (kryteria.DataSprzedazy != null)
                { var znajdzDataSpr = new FilterExpressionInfo<Dokument>("Nazwa3", (x) => x.DataWystawienia == kryteria.DataSprzedazy); przeszukiwania.Add(znajdzDataSpr.Expression); }
              
            }
            
            
            
            if (kryteria.WgNIP == true && !string.IsNullOrWhiteSpace(kryteria.NIP))
            {var znajdzNip = new FilterExpressionInfo<Dokument>("Nazwa4", (x) => x.Kotrahent.NIP == kryteria.NIP); przeszukiwania.Add(znajdzNip.Expression); }


            if (kryteria.WgOpisu == true && !string.IsNullOrWhiteSpace(kryteria.Opis))
            { var znajdzNp = new FilterExpressionInfo<Dokument>("Nazwa5", (x) => x.Opis.Contains(kryteria.Opis)); przeszukiwania.Add(znajdzNp.Expression); }


            // A document matches when at least one of its items has a product name that contains
            // the text.
            if (kryteria.WgNazwyTowaru == true && !string.IsNullOrWhiteSpace(kryteria.NazwaTowaru))
            { var znajdzNaT = new FilterExpressionInfo<Dokument>("Nazwa6", (x) => x.PozycjeDokumentu.Any(p => p.Towar.Name.Contains(kryteria.NazwaTowaru))); przeszukiwania.Add(znajdzNaT.Expression); }


            // A SelectedTyp of 0 means no type restriction.
            if (kryteria.SelectedTyp != 0)
            { var znajdzNaTyp = new FilterExpressionInfo<Dokument>("Nazwa7", (x) => x.TypDokumentuID == kryteria.SelectedTyp); przeszukiwania.Add(znajdzNaTyp.Expression); }


            //jeżeli kryterium jest sprzedaż wtedy ustaw na domyślne filtrowanie równe sprzedaż
           



            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentySprzedazowe)
            {
                // A filter with this display name must exist in Filters, because Expression is
                // read straight from the FirstOrDefault result. For a category other than the
                // three handled here, FilterExpression keeps its current value and the criteria
                // are added onto it.
                FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Sprzedaz).FirstOrDefault().Expression;
            }
            //jeżeli kryterium jest przyjęcie wtedy ustaw na domyślne filtrowanie równe przyjęcie
            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZakupowe)
            {
                FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zakup).FirstOrDefault().Expression;
            }
            //jeżeli kryterium jest zamówienie wtedy ustaw na domyślne filtrowanie równe zamówienia
            if (GlobalVar.KategoriaDok == KategorieDokumentowEnum.DokumentyZamowienia)
            {
                FilterExpression = Filters.Where(x => x.DisplayName == Desktop2.Properties.Resources.DokumentCollection_Zamowienia).FirstOrDefault().Expression;
            }


            // Starts from the base filter. With no criteria the loop does not run and the base
            // filter alone is applied.
            var czyWiele = FilterExpression;
            for (var iter = 0; iter < przeszukiwania.Count; iter++)
            {
                // SwapVisitor is given the accumulated parameter and the current predicate's
                // parameter and rewrites the accumulated body. The result is joined with the
                // predicate's body by AndAlso, under the predicate's parameter list. For example,
                // the base plus NIP plus type gives base && NIP == n && TypDokumentuID == t. A
                // criterion present with a null FilterExpression would fail on Parameters.
                czyWiele = System.Linq.Expressions.Expression.Lambda<Func<Dokument, bool>>(System.Linq.Expressions.Expression.AndAlso(new SwapVisitor((czyWiele).Parameters[0], przeszukiwania[iter].Parameters[0]).Visit((czyWiele).Body), przeszukiwania[iter].Body), przeszukiwania[iter].Parameters);
            }

            // Assigning the combined expression replaces whatever filter was active before this
            // call.
            FilterExpression = czyWiele;

        }

        #endregion

        #region Akcje grupowe 

        /// <summary>
        /// Collects the contractor of each selected document, one entry per document, so a
        /// contractor shared by two documents appears twice. It sends the show token first and the
        /// selection message second.
        /// </summary>
        public void Listy()
        {

            ObservableCollection<Kotrahent> czyZaznaczoneKotrahenci = new ObservableCollection<Kotrahent>();

            foreach (Dokument dokument in this.SelectedEntities)
            {
                czyZaznaczoneKotrahenci.Add(dokument.Kotrahent);
            }

            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowListy");
            var message = new SelectKotrahenciMessage(czyZaznaczoneKotrahenci);
            Messenger.Default.Send(message);
        }

        /// <summary>
        /// Same collection and send order as Listy, with the envelope token.
        /// </summary>
        public void Koperty()
        {

            ObservableCollection<Kotrahent> czyZaznaczoneKotrahenci = new ObservableCollection<Kotrahent>();

            foreach (Dokument dokument in this.SelectedEntities)
            {
                czyZaznaczoneKotrahenci.Add(dokument.Kotrahent);
            }

            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowKoperty");
            var message = new SelectKotrahenciMessage(czyZaznaczoneKotrahenci);
            Messenger.Default.Send(message);
        }

        /// <summary>
        /// Same collection and send order as Listy, with the label token.
        /// </summary>
        public void Etykiety()
        {

            ObservableCollection<Kotrahent> czyZaznaczoneKotrahenci = new ObservableCollection<Kotrahent>();

            foreach (Dokument dokument in this.SelectedEntities)
            {
                czyZaznaczoneKotrahenci.Add(dokument.Kotrahent);
            }

            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowEtykiety");
            var message = new SelectKotrahenciMessage(czyZaznaczoneKotrahenci);
            Messenger.Default.Send(message);
        }

        /// <summary>
        /// Same collection and send order as Listy, with the postal-slip token.
        /// </summary>
        public void Nadanie()
        {

            ObservableCollection<Kotrahent> czyZaznaczoneKotrahenci = new ObservableCollection<Kotrahent>();

            foreach (Dokument dokument in this.SelectedEntities)
            {
                czyZaznaczoneKotrahenci.Add(dokument.Kotrahent);
            }

            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowDruczekNadania");
            var message = new SelectKotrahenciMessage(czyZaznaczoneKotrahenci);
            Messenger.Default.Send(message);
        }

        #endregion


        /// <summary>
        /// Resolved by key each time it is read.
        /// </summary>
        protected IDialogService RozliczDialogService => this.GetRequiredService<IDialogService>("RozliczDialogService");

    }
}
