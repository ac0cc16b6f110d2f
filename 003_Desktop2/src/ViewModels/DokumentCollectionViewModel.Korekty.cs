/*
 * Adds the actions that start from the selected Dokument to the document list view model: printing
 * a copy or duplicate, opening a print preview, and creating a correction note, a full or zeroing
 * correction, or a converted document. Each creating action opens its own unit of work and builds
 * new entities from SelectedEntity. It gets a number from Calculations.CalculateDokumentNumber,
 * moves the matching Numeracja counter past that number, saves, and then announces the result
 * through the Messenger. The rest of the file works out ribbon-group visibility from the type of
 * the active list or selection. It also toggles three list display options kept in
 * Settings.Default.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using System;
using System.Linq;
using System.Windows.Input;
using Desktop2.Reports;

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// The command is built on first read and cached in its backing field, so every binding
        /// gets the same instance. It prints the selected document with a duplicate annotation.
        /// </summary>
        public ICommand DrukujDuplikatCommand => _DrukujDuplikatCommand ?? (_DrukujDuplikatCommand = new DelegateCommand(() => DrukujDokZAdnotacja("DUPLIKAT")));

        /// <summary>
        /// Same lazy pattern as the duplicate command, but the annotation passed on marks the print
        /// as a copy.
        /// </summary>
        public ICommand DrukujKopieCommand => _DrukujKopieCommand ?? (_DrukujKopieCommand = new DelegateCommand(() => DrukujDokZAdnotacja("KOPIA")));

        /// <summary>
        /// Shared by the duplicate and copy commands. The report is built from the selected
        /// document, the print style stored in settings and the annotation, then handed straight to
        /// the print dialog without a preview.
        /// </summary>
        void DrukujDokZAdnotacja(string adnotacja)
        {
            // With nothing selected the command returns silently and shows no message.
            if (SelectedEntity == null) return;
            Preview.FakturaPreviewService.ShowPrintDialog(DokumentReportFactory.CreateZAdnotacja(SelectedEntity, Settings.Default.StylWydruku, adnotacja));
        }

        /// <summary>
        /// Command otwiera podgląd wydruku dla ZAZNACZONEGO DOKUMENTU.
        /// </summary>
        public ICommand PodgladCommand => _PodgladCommand ?? (_PodgladCommand = new DelegateCommand(Podglad));
        void Podglad()
        {
            // Logs the selection and print style before anything else, so the log shows whether a
            // preview was requested with an empty selection.
            App.LogStartup($"Podglad: enter. SelectedEntity={(SelectedEntity == null ? "NULL" : SelectedEntity.DokumentID.ToString())}, StylWydruku={Settings.Default.StylWydruku}.");
            if (SelectedEntity == null)
            {
                App.LogStartup("Podglad: SelectedEntity == null - brak dokumentu do podgladu.");
                return;
            }

            // Any exception from the preview service is caught here. It is logged with its full
            // type name and stack trace and shown to the user over the main window, so a failing
            // report does not escape the command.
            try
            {
                Preview.FakturaPreviewService.Show(System.Windows.Application.Current.MainWindow, SelectedEntity, Settings.Default.StylWydruku);
                App.LogStartup("Podglad: FakturaPreviewService.Show zakonczony bez wyjatku.");
            }
            catch (Exception ex)
            {
                App.LogStartup($"Podglad: WYJATEK - {ex.GetType().FullName}: {ex.Message}\r\n{ex.StackTrace}");
                Helpers.Komunikaty.Blad("Nie mozna otworzyc podgladu wydruku.\r\n\r\n" + ex.Message, "Podglad wydruku - blad", System.Windows.Application.Current.MainWindow);
            }
        }

        public ICommand ZrobNoteCommand => _ZrobNoteCommand ?? (_ZrobNoteCommand = new DelegateCommand(ZrobNote));
        /// <summary>
        /// Creates a correction note tied to the selected document and saves it. Only then does it
        /// advance the note counter kept in user settings.
        /// </summary>
        void ZrobNote()
        {
            if (SelectedEntity == null) return;
            IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
            NotaKorygujaca nota = uow.NotyKorygujace.Create(true);
            nota.Datawystawienia = DateTime.Now;
            nota.DokumentId = SelectedEntity.DokumentID;
            nota.NumerFaktury = SelectedEntity.NumerDokumentu;
            // The texts before and after correction start from resource texts, not from the
            // content of the document.
            nota.TrescPoKorekcie = Resources.DokumentCollection_TrescPoKorekcie;
            nota.TrescPrzedKorekta = Resources.DokumentCollection_TrescPrzedKorekta;
            // The counter is read once and used both for the number and, after the save, for the
            // increment. For example, a stored value of 7 gives a note number built from 7 and the
            // current date, and the setting then becomes 8.
            int numer = Settings.Default.NotaKorygujacaNumer;
            nota.NumerNoty = NotaKorygujacaViewModel.GenerujNumerNoty(numer, DateTime.Now);
            uow.NotyKorygujace.Add(nota);
            // Because the save comes before the counter update, an exception from SaveChanges
            // leaves the setting unchanged and the same number is used next time.
            uow.SaveChanges();

            Settings.Default.NotaKorygujacaNumer = numer + 1;
            Settings.Default.Save();
            // The note is opened by its id, which is read only after SaveChanges.
            GetDocumentManagerService().ShowExistingEntityDocument<NotaKorygujaca, int>(this, nota.NotaKorygujacaId);
        }

        public ICommand ZrobKorekteCommand => _ZrobKorekteCommand ?? (_ZrobKorekteCommand = new DelegateCommand(ZrobKorekte));
        /// <summary>
        /// Builds a full correction of the selected document. It keeps the original issue date,
        /// contractor, warehouse, currency and language, and gets a new correction number. Each
        /// original line gets one matching line with the same quantities, prices and values, linked
        /// back through OryginalnaPozycjaID.
        /// </summary>
        public void ZrobKorekte()
        {
            if (SelectedEntity == null) return;
            // The permission checked is the right to issue corrections, not a right tied to the
            // selected document's type. A user without it gets a message and nothing is created.
            if (!SesjaUzytkownika.MoznaWystawic(TypyDokumentowEnum.FKorekta))
            {
                MessageBoxService.ShowMessage(Resources.Msg_BrakUprawnienDokumentyGrupy);
                return;
            }
            IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
            Dokument korekta = uow.Dokumenty.Create(true);
            // The correction type id is looked up by its enum value, because numbering and the
            // Numeracja row are keyed by that id.
            korekta.TypDokumentuID = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta).FirstOrDefault().TypDokumentuID;
            korekta.DataWystawienia = SelectedEntity.DataWystawienia;
            korekta.KotrahentID = SelectedEntity.KotrahentID;
            korekta.MagazynID = SelectedEntity.MagazynID;
            korekta.WalutaID = SelectedEntity.WalutaID;
            korekta.OryginalnyDokumentID = SelectedEntity.DokumentID;
            korekta.WersjaJezykowaID = SelectedEntity.WersjaJezykowaID;
            // CalculateDokumentNumber returns the formatted number and fills these three parts
            // through ref. The parts are stored on the document next to the text.
            int NumerMiesiaca = 0;
            int NumerRoku = 0;
            int NumerAsInt = 0;
            // The number is calculated for the original document's issue date, not today, matching
            // the date the correction keeps.
            korekta.NumerDokumentu = Calculations.CalculateDokumentNumber(SelectedEntity.DataWystawienia, korekta.TypDokumentuID, TypyDokumentowEnum.FKorekta,
                ref NumerRoku, ref NumerMiesiaca, ref NumerAsInt, null);
            korekta.NumerAsInt = NumerAsInt;
            korekta.NumerMiesiaca = NumerMiesiaca;
            korekta.NumerRoku = NumerRoku;
            foreach (PozycjaDokumentu poz in SelectedEntity.PozycjeDokumentu)
            {
                PozycjaDokumentu korekta_poz = uow.PozycjeDokumentu.Create(true);
                korekta_poz.OryginalnaPozycjaID = poz.PozycjaDokumentuID;
                korekta_poz.CenaBrutto = poz.CenaBrutto;
                korekta_poz.CenaNetto = poz.CenaNetto;
                korekta_poz.Ilosc = poz.Ilosc;
                korekta_poz.JednostkaMiaryID = poz.JednostkaMiaryID;
                korekta_poz.KwotaVAT = poz.KwotaVAT;
                korekta_poz.Rabat = poz.Rabat;
                korekta_poz.StawkaVATID = poz.StawkaVATID;
                korekta_poz.TowarID = poz.TowarID;
                korekta_poz.NazwaPozycji = poz.NazwaPozycji;
                korekta_poz.Uwagi = poz.Uwagi;
                korekta_poz.WartoscBrutto = poz.WartoscBrutto;
                korekta_poz.WartoscNetto = poz.WartoscNetto;
                korekta.PozycjeDokumentu.Add(korekta_poz);
            }
            // Pozostalo and WartoscBrutto both become the gross sum of the copied lines, so the
            // correction starts with its whole value outstanding. With no lines both are 0.
            korekta.Pozostalo = korekta.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            korekta.WartoscBrutto = korekta.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            korekta.FormaPlatnosciID = SelectedEntity.FormaPlatnosciID;
            korekta.WystawcaDokumentu = SelectedEntity.WystawcaDokumentu;
            korekta.SkopiujKontoZ(SelectedEntity);
            korekta.PodatnikID = 1;
            // The whole Numeracja table is loaded and filtered in memory. The counter for this
            // type is set to one past the number just used, so for example NumerAsInt 14 sets
            // NumeracjaOD to 15.
            Numeracja num = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == korekta.TypDokumentuID).FirstOrDefault();
            num.NumeracjaOD = (NumerAsInt + 1);
            // The counter change and the new document are written together by the single
            // SaveChanges below.
            uow.Dokumenty.Add(korekta);
            uow.SaveChanges();
            // The Added message is sent after the save, when DokumentID holds the stored key, so
            // listeners for Dokument entities learn of the new record.
            Messenger.Default.Send(new EntityMessage<Dokument, int>(korekta.DokumentID, EntityMessageType.Added));
            GetDocumentManagerService().ShowExistingEntityDocument<Dokument, int>(this, korekta.DokumentID);
        }

        public ICommand ZrobKorekteZerujacaCommand => _ZrobKorekteZerujacaCommand ?? (_ZrobKorekteZerujacaCommand = new DelegateCommand(ZrobKorekteZerujaca));
        /// <summary>
        /// Korekta zerujaca dokument. To samo co ZrobKorekte z tym, że w pozycjach jest ilość = 0 i ceny = 0
        /// </summary>
        public void ZrobKorekteZerujaca()
        {
            // Same checks and header copying as ZrobKorekte. They differ in the line values, the
            // totals, the KSeF fields and what happens at the end.
            if (SelectedEntity == null) return;
            if (!SesjaUzytkownika.MoznaWystawic(TypyDokumentowEnum.FKorekta))
            {
                MessageBoxService.ShowMessage(Resources.Msg_BrakUprawnienDokumentyGrupy);
                return;
            }
            IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
            Dokument korekta = uow.Dokumenty.Create(true);
            korekta.TypDokumentuID = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta).FirstOrDefault().TypDokumentuID;
            korekta.DataWystawienia = SelectedEntity.DataWystawienia;
            korekta.KotrahentID = SelectedEntity.KotrahentID;
            korekta.MagazynID = SelectedEntity.MagazynID;
            korekta.WalutaID = SelectedEntity.WalutaID;
            korekta.OryginalnyDokumentID = SelectedEntity.DokumentID;
            korekta.WersjaJezykowaID = SelectedEntity.WersjaJezykowaID;
            int NumerMiesiaca = 0;
            int NumerRoku = 0;
            int NumerAsInt = 0;
            korekta.NumerDokumentu = Calculations.CalculateDokumentNumber(SelectedEntity.DataWystawienia, korekta.TypDokumentuID,
                TypyDokumentowEnum.FKorekta, ref NumerRoku, ref NumerMiesiaca, ref NumerAsInt, null);
            korekta.NumerAsInt = NumerAsInt;
            korekta.NumerMiesiaca = NumerMiesiaca;
            korekta.NumerRoku = NumerRoku;
            // Lines keep the original product, unit, VAT rate, discount, name and notes. Quantity,
            // prices, VAT and values are set to zero, while OryginalnaPozycjaID still ties each
            // line to its source.
            foreach (PozycjaDokumentu poz in SelectedEntity.PozycjeDokumentu)
            {
                PozycjaDokumentu korekta_poz = uow.PozycjeDokumentu.Create(true);
                korekta_poz.OryginalnaPozycjaID = poz.PozycjaDokumentuID;
                korekta_poz.CenaBrutto = 0;
                korekta_poz.CenaNetto = 0;
                korekta_poz.Ilosc = 0;
                korekta_poz.JednostkaMiaryID = poz.JednostkaMiaryID;
                korekta_poz.KwotaVAT = 0;
                korekta_poz.Rabat = poz.Rabat;
                korekta_poz.StawkaVATID = poz.StawkaVATID;
                korekta_poz.TowarID = poz.TowarID;
                korekta_poz.NazwaPozycji = poz.NazwaPozycji;
                korekta_poz.Uwagi = poz.Uwagi;
                korekta_poz.WartoscBrutto = 0;
                korekta_poz.WartoscNetto = 0;
                korekta.PozycjeDokumentu.Add(korekta_poz);
            }
            // With every line value at zero, both totals are set to 0 directly instead of being
            // summed.
            korekta.Pozostalo = 0;
            korekta.WartoscBrutto = 0;
            korekta.FormaPlatnosciID = SelectedEntity.FormaPlatnosciID;
            korekta.WystawcaDokumentu = SelectedEntity.WystawcaDokumentu;
            korekta.SkopiujKontoZ(SelectedEntity);
            korekta.PodatnikID = 1;
            // Unlike ZrobKorekte, this method also sets the KSeF number and status of the new
            // correction to empty text.
            korekta.NumerKSeF = "";
            korekta.StatusKSeF = "";
            Numeracja num = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == korekta.TypDokumentuID).FirstOrDefault();
            num.NumeracjaOD = (NumerAsInt + 1);
            uow.Dokumenty.Add(korekta);
            uow.SaveChanges();
            Messenger.Default.Send(new EntityMessage<Dokument, int>(korekta.DokumentID, EntityMessageType.Added));
            // Unlike ZrobKorekte, the new correction is not opened; the user only gets a
            // confirmation message.
            MessageBoxService.ShowMessage(Resources.DokumentCollection_KorektaZerujacaUtworzona, Resources.DokumentCollection_KorektaZerujacaTytul, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Tworzy nowy dokument na podstawie zaznaczonego dokumentu (z oferty na zamowienie, etc)
        /// - generuje nowy numer
        /// - kopiuje pozycje i kontrahenta
        /// </summary>
        /// <param name="typDocelowy">Typ dokumentu ktory ma powstac</param>
        /// <param name="ustawNrZamowienia">
        /// Dla faktura->korekta, ustawiam w korekcie nr zamowienia na faktura.numer. 
        /// Dla faktura->faktura ustawiłoby nr zamowienia na nr nowej faktury - nie to 
        /// </param>        
        void KonwertujDokument(TypyDokumentowEnum typDocelowy, bool ustawNrZamowienia = false, bool resetRozliczenia = true, string dopisekDoUwag = null, decimal? stawkaStalaVATZaliczki = null,
            bool zapewnijNrOferty = false, bool klonzInfoOZap = false, string doklejTytul = null)
        {
            // Permission is checked for the target type. SelectedEntity is read below without a
            // null check, so a document must be selected before this is called.
            if (!SesjaUzytkownika.MoznaWystawic(typDocelowy))
            {
                MessageBoxService.ShowMessage(Resources.Msg_BrakUprawnienDokumentyGrupy);
                return;
            }
            IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
            Dokument nowyDokument = uow.Dokumenty.Create(true);
            // The target type row is kept because its Name appears in the final confirmation.
            var nowyTypDok = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == typDocelowy).FirstOrDefault();
            nowyDokument.TypDokumentuID = nowyTypDok.TypDokumentuID;
            // Unlike the corrections, the new document is dated and numbered for the current
            // moment.
            nowyDokument.DataWystawienia = DateTime.Now;
            nowyDokument.KotrahentID = SelectedEntity.KotrahentID;
            nowyDokument.MagazynID = SelectedEntity.MagazynID;
            nowyDokument.WalutaID = SelectedEntity.WalutaID;
            nowyDokument.WersjaJezykowaID = SelectedEntity.WersjaJezykowaID;
            // The source number goes into NrZamowienia when either flag asks for it; otherwise
            // this method leaves the field alone.
            if (ustawNrZamowienia || zapewnijNrOferty)
                nowyDokument.NrZamowienia = SelectedEntity.NumerDokumentu;
            int NumerMiesiaca = 0, NumerRoku = 0, NumerAsInt = 0;
            nowyDokument.NumerDokumentu = Calculations.CalculateDokumentNumber(DateTime.Now, nowyDokument.TypDokumentuID,
                typDocelowy, ref NumerRoku, ref NumerMiesiaca, ref NumerAsInt, null);
            nowyDokument.NumerAsInt = NumerAsInt;
            nowyDokument.NumerMiesiaca = NumerMiesiaca;
            nowyDokument.NumerRoku = NumerRoku;
            // Lines are copied with all quantities and amounts, but with no link to the original
            // line.
            foreach (PozycjaDokumentu poz in SelectedEntity.PozycjeDokumentu)
            {
                PozycjaDokumentu nowaPozycja = uow.PozycjeDokumentu.Create(true);
                nowaPozycja.CenaBrutto = poz.CenaBrutto;
                nowaPozycja.CenaNetto = poz.CenaNetto;
                nowaPozycja.Ilosc = poz.Ilosc;
                nowaPozycja.JednostkaMiaryID = poz.JednostkaMiaryID;
                nowaPozycja.KwotaVAT = poz.KwotaVAT;
                nowaPozycja.Rabat = poz.Rabat;
                nowaPozycja.StawkaVATID = poz.StawkaVATID;
                nowaPozycja.TowarID = poz.TowarID;
                nowaPozycja.NazwaPozycji = poz.NazwaPozycji;
                nowaPozycja.Uwagi = poz.Uwagi;
                nowaPozycja.WartoscBrutto = poz.WartoscBrutto;
                nowaPozycja.WartoscNetto = poz.WartoscNetto;
                nowyDokument.PozycjeDokumentu.Add(nowaPozycja);
            }
            nowyDokument.WartoscBrutto = nowyDokument.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            // Payment state is reset unless resetRozliczenia is false or klonzInfoOZap is true. A
            // reset marks nothing paid and the whole gross value as remaining, so a gross total of
            // 500 gives Zaplacono 0 and Pozostalo 500.
            if (resetRozliczenia && !klonzInfoOZap)
            {
                nowyDokument.Zaplacono = 0;
                nowyDokument.Pozostalo = nowyDokument.WartoscBrutto;
            }
            else
            {
                // Without a reset, the paid and remaining amounts come from the source. An advance
                // amount replaces Zaplacono, and Pozostalo is what it leaves of WartoscBrutto. For
                // example, WartoscBrutto 500 plus an advance of 200 gives Zaplacono 200 and
                // Pozostalo 300.
                nowyDokument.Zaplacono = SelectedEntity.Zaplacono;
                nowyDokument.Pozostalo = SelectedEntity.Pozostalo;
                if (stawkaStalaVATZaliczki != null)
                {
                    nowyDokument.Zaplacono = (decimal)stawkaStalaVATZaliczki;
                    nowyDokument.Pozostalo = nowyDokument.WartoscBrutto - nowyDokument.Zaplacono;
                }
            }
            nowyDokument.Uwagi = SelectedEntity.Uwagi;
            // doklejTytul is only a fallback for dopisekDoUwag, so when both are given only
            // dopisekDoUwag is appended. Source notes A with suffix B give A, a new line, then B;
            // empty notes give just B.
            dopisekDoUwag = dopisekDoUwag ?? doklejTytul;
            if (!string.IsNullOrEmpty(dopisekDoUwag))
                nowyDokument.Uwagi = string.IsNullOrEmpty(nowyDokument.Uwagi) ? dopisekDoUwag : nowyDokument.Uwagi + Environment.NewLine + dopisekDoUwag;
            nowyDokument.FormaPlatnosciID = SelectedEntity.FormaPlatnosciID;
            nowyDokument.WystawcaDokumentu = SelectedEntity.WystawcaDokumentu;
            nowyDokument.SkopiujKontoZ(SelectedEntity);
            nowyDokument.PodatnikID = 1;
            // The counter for the target type moves to one past the number just used, as in the
            // corrections.
            Numeracja num = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == nowyDokument.TypDokumentuID).FirstOrDefault();
            num.NumeracjaOD = (NumerAsInt + 1);
            uow.Dokumenty.Add(nowyDokument);
            uow.SaveChanges();
            Messenger.Default.Send(new EntityMessage<Dokument, int>(nowyDokument.DokumentID, EntityMessageType.Added));
            // The message names the new type and number; the new document is not opened.
            MessageBoxService.ShowMessage(string.Format(Resources.DokumentCollection_UtworzonoNowyDokument,
                nowyTypDok.Name, nowyDokument.NumerDokumentu), Resources.AppMenu_NowyDokument, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected document has no type object
        /// set.
        /// </summary>
        TypyDokumentowEnum? TypZaznaczonegoDokumentu()
        {
            if (SelectedEntity == null || SelectedEntity.TypDokumentu == null)
                return null;
            return SelectedEntity.TypDokumentu.TypyDokumentowEnum;
        }

        /// <summary>
        /// Zdalegowane z SelectedEntity, na wypadek gdybym chciał używać menu z prawej strony bez zaznaczonego dokumentu (local context) - wtedy patrz SelectedTreeNode, a nie SelectedEntity.
        /// </summary>
        TypyDokumentowEnum? TypAktywnejListy()
        {
            // A selected tree node that carries a type takes precedence. A node without one, or no
            // node at all, falls back to the type of the selected document.
            if (_selectedTreeNode != null)
            {
                if (_selectedTreeNode.TypEnum != null)
                    return _selectedTreeNode.TypEnum;
            }
            return TypZaznaczonegoDokumentu();
        }

        // Widocznosci RibbonPageGroup

        public bool WidocznoscParagonNaFakture => TypAktywnejListy() == TypyDokumentowEnum.Paragon;

        /// <summary>
        /// When no type can be found, every equality test in these flags is false, so the group is
        /// hidden.
        /// </summary>
        public bool WidocznoscProformaNaFakture => TypAktywnejListy() == TypyDokumentowEnum.FVProforma;

        public bool WidocznoscOfertaKonwersje => TypAktywnejListy() == TypyDokumentowEnum.Oferta;

        /// <summary>
        /// Order lists in either direction show the shared order group.
        /// </summary>
        public bool WidocznoscZamowienie => IsTypZamowienie(TypAktywnejListy());

        public bool WidocznoscZamowienieFakturaZakupu => TypAktywnejListy() == TypyDokumentowEnum.ZamowienieDlaDostawcy;

        /// <summary>
        /// The remaining order group appears only for customer orders, because supplier orders have
        /// their own purchase-invoice group.
        /// </summary>
        public bool WidocznoscZamowieniePozostale => IsTypZamowienie(TypAktywnejListy()) && !(TypAktywnejListy() == TypyDokumentowEnum.ZamowienieDlaDostawcy);

        /// <summary>
        /// The correction note group is shown only for sales and purchase invoices.
        /// </summary>
        public bool WidocznoscNotaKorygujaca => TypAktywnejListy() == TypyDokumentowEnum.FVSprzedaz || TypAktywnejListy() == TypyDokumentowEnum.FVZakup;

        /// <summary>
        /// This is an inequality, so with no active type it is true and reminders stay available;
        /// only purchase invoices hide them.
        /// </summary>
        public bool DostepneWezwania => TypAktywnejListy() != TypyDokumentowEnum.FVZakup;

        public bool WidocznoscDrukujWZKP => TypAktywnejListy() == TypyDokumentowEnum.FVSprzedaz;

        public bool WidocznoscDrukujPZ => TypAktywnejListy() == TypyDokumentowEnum.FVZakup;

        // Widocznosci menu Filtr po dacie itd
        
        public bool WgDatyZakonczenia => _wgDatyZakonczenia;
        public bool Przeliczone => _przeliczone;

        public bool BezSeparatora => _bezSeparatora;

        /// <summary>
        /// Each caption names the state a click would switch to, so it always shows the opposite of
        /// the current setting.
        /// </summary>
        public string CaptionFiltrDaty => _wgDatyZakonczenia ? "Pokaż wg daty wystawienia dok." : "Pokaż wg daty zakończenia dostawy"; 
        public string CaptionPrzeliczenia => _przeliczone ? "Pokaż kwoty bez przeliczenia" : "Pokaż kwoty przeliczone";
        public string CaptionSeparatora => _bezSeparatora ? "Pokaż kwoty z separatorem" : "Pokaż kwoty bez separatora"; 
        /// <summary>
        /// Each toggle flips its field, saves it to settings at once and raises its caption change.
        /// It then tells the view through a plain string message.
        /// </summary>
        public void PrzelaczFiltrDaty()
        {
            _wgDatyZakonczenia = !_wgDatyZakonczenia;
            Settings.Default.ListaDokWgDatyZakonczenia = _wgDatyZakonczenia;
            Settings.Default.Save();
            this.RaisePropertyChanged(x => x.CaptionFiltrDaty);
            Messenger.Default.Send("DokumentCollectionPrzelaczKolumneDaty");
            // The date toggle is the only one that also calls FiltryChange after the message.
            FiltryChange();
        }
        public void PrzelaczPrzeliczenie()
        {
            _przeliczone = !_przeliczone;
            Settings.Default.ListaDokPrzeliczone = _przeliczone;
            Settings.Default.Save();
            this.RaisePropertyChanged(x => x.CaptionPrzeliczenia);
            Messenger.Default.Send("DokumentCollectionPrzelaczPrzeliczenie");
        }
        public void PrzelaczSeparator()
        {
            _bezSeparatora = !_bezSeparatora;
            // The setting stores the opposite of the field. It records that the separator is
            // shown, while _bezSeparatora records that it is hidden.
            Settings.Default.ListaDokZSeparatorem = !_bezSeparatora;
            Settings.Default.Save();
            this.RaisePropertyChanged(x => x.CaptionSeparatora);
            Messenger.Default.Send("DokumentCollectionPrzelaczSeparator");
        }

        // Pomocnicze

        static bool IsTypZamowienie(TypyDokumentowEnum? t)
        {
            return t == TypyDokumentowEnum.ZamowienieOdKlienta || t == TypyDokumentowEnum.ZamowienieDlaDostawcy;
        }

        /// <summary>
        /// Raises change notifications for all ten ribbon visibility properties. They are computed
        /// on every read, so bound controls refresh only when this method is called.
        /// </summary>
        void RaiseMenuVisibilityChanged()
        {
            this.RaisePropertyChanged(x => x.WidocznoscParagonNaFakture);
            this.RaisePropertyChanged(x => x.WidocznoscProformaNaFakture);
            this.RaisePropertyChanged(x => x.WidocznoscOfertaKonwersje);
            this.RaisePropertyChanged(x => x.WidocznoscZamowienie);
            this.RaisePropertyChanged(x => x.WidocznoscZamowienieFakturaZakupu);
            this.RaisePropertyChanged(x => x.WidocznoscZamowieniePozostale);
            this.RaisePropertyChanged(x => x.WidocznoscNotaKorygujaca);
            this.RaisePropertyChanged(x => x.DostepneWezwania);
            this.RaisePropertyChanged(x => x.WidocznoscDrukujWZKP);
            this.RaisePropertyChanged(x => x.WidocznoscDrukujPZ);
        }

        /// <summary>
        /// True whenever a document is selected; like the visibility flags, it is computed on each
        /// read.
        /// </summary>
        public bool CzyZaznaczonyDokument => SelectedEntity != null;
    }
}
