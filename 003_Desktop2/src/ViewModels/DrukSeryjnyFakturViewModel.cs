/*
 * Issues a batch of invoices, one per row of a list that is loaded from a script file or built
 * from the company and goods dialogs. Each ticked row is turned into a document through its own
 * unit of work, using the shared print settings held in this view model's properties. Issued
 * documents can then be emailed as PDFs and shown together in one print preview, and a summary of
 * counts and errors follows. Ticked rows can also be matched to stored companies and passed on
 * through the Messenger for address printing. The last script path and the mail body template
 * persist in the application settings.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Reports;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// ViewModel okna druku seryjnego faktur: tworzenie wielu dokumentów na podstawie listy z pliku skryptu
    /// (firma / NIP / kody towarów / ilości), z wydrukiem podglądu dla wszystkich.
    /// </summary>
    [POCOViewModel]
    public class DrukSeryjnyFakturViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once in the constructor. Wystaw draws one unit of work from it for the document
        /// type and numbering setup, then a separate one for every row.
        /// </summary>
        private readonly IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory;

        /// <summary>
        /// Lookup caches for the combo boxes. Each is filled on first read from a short-lived
        /// context and is then kept for the life of this view model without being reloaded.
        /// </summary>
        private ObservableCollection<TypDokumentu> _typyDokumentow;
        private ObservableCollection<FormaPlatnosci> _formyPlatnosci;
        private ObservableCollection<KontoBankowe> _kontaBankowe;
        private ObservableCollection<TerminZaplaty> _terminyZaplaty;

        public DrukSeryjnyFakturViewModel()
        {
            unitOfWorkFactory = UnitOfWorkSource.GetUnitOfWorkFactory();
            Pozycje = new ObservableCollection<DrukSeryjnyPozycja>();
            DataWystawienia = DateTime.Today;
            // The stored template is used when present. Otherwise a default body with <br/> tags
            // is used, because messages are sent with Html = true.
            TrescMaila = Properties.Settings.Default.DrukSerTrescMaila;
            if (string.IsNullOrEmpty(TrescMaila))
                TrescMaila = "Witam,<br/>w załączeniu przesyłamy dokument.<br/>Pozdrawiamy";
        }

        // ---------- pozycje skryptu ----------
        public ObservableCollection<DrukSeryjnyPozycja> Pozycje { get; set; }

        public virtual DrukSeryjnyPozycja SelectedPozycja { get; set; }

        // ---------- wspólne ustawienia drukowania ----------
        public virtual int TypDokumentuID { get; set; }
        /// <summary>
        /// Zero means no payment form was chosen; WystawDokument then stores null on the document.
        /// </summary>
        public virtual int FormaPlatnosciID { get; set; }
        /// <summary>
        /// Zero means no bank account. Wystaw then passes a null account to UstawKontoZeSlownika.
        /// </summary>
        public virtual int KontoBankoweID { get; set; }
        /// <summary>
        /// Zero means no payment term and is stored as null, like FormaPlatnosciID.
        /// </summary>
        public virtual int TerminZaplatyID { get; set; }
        public virtual DateTime DataWystawienia { get; set; }
        /// <summary>
        /// At 0 every document gets DataWystawienia. Any other value adds the count of documents
        /// already issued in the run as days, so skipped rows do not leave gaps in the dates.
        /// </summary>
        public virtual int TrybDaty { get; set; }
        /// <summary>
        /// Only values above zero take effect. Wystaw writes this value as the numbering start for
        /// the chosen document type before any row is issued.
        /// </summary>
        public virtual int NumerOd { get; set; }
        public virtual string Uwagi { get; set; }
        /// <summary>
        /// Any value other than 0 takes the gross path, both for SposobSprzedazy and for the line
        /// amounts.
        /// </summary>
        public virtual int SposobLiczenia { get; set; }  // 0 - netto (cena netto × ilość), 1 - brutto
        public virtual string Wystawil { get; set; }
        public virtual bool Zaplacone { get; set; }
        /// <summary>
        /// When set, WystawIDrukuj issues, saves and mails as usual but skips the print preview.
        /// </summary>
        public virtual bool TylkoZapis { get; set; }
        /// <summary>
        /// When set, the summary also reports the number of sent mails, even if nothing was issued.
        /// </summary>
        public virtual bool WyslijMailem { get; set; }
        public virtual string TrescMaila { get; set; }

        // ---------- listy słownikowe ----------
        public ObservableCollection<TypDokumentu> TypyDokumentow
        {
            // The first read of any lookup list runs a database query; later reads return the same
            // collection instance.
            get
            {
                if (_typyDokumentow == null)
                {
                    using (var context = new FakturaDBContext())
                        _typyDokumentow = new ObservableCollection<TypDokumentu>(context.TypyDokumentow.ToList());
                }
                return _typyDokumentow;
            }
        }

        public ObservableCollection<FormaPlatnosci> FormyPlatnosci
        {
            get
            {
                if (_formyPlatnosci == null)
                {
                    using (var context = new FakturaDBContext())
                        _formyPlatnosci = new ObservableCollection<FormaPlatnosci>(context.FormyPlatnosci.ToList());
                }
                return _formyPlatnosci;
            }
        }

        /// <summary>
        /// Besides feeding the UI, this cached list is where Wystaw resolves KontoBankoweID. An
        /// account added after the first read is therefore not found.
        /// </summary>
        public ObservableCollection<KontoBankowe> KontaBankowe
        {
            get
            {
                if (_kontaBankowe == null)
                {
                    using (var context = new FakturaDBContext())
                        _kontaBankowe = new ObservableCollection<KontoBankowe>(context.KontaBankowe.ToList());
                }
                return _kontaBankowe;
            }
        }

        public ObservableCollection<TerminZaplaty> TerminyZaplaty
        {
            get
            {
                if (_terminyZaplaty == null)
                {
                    using (var context = new FakturaDBContext())
                        _terminyZaplaty = new ObservableCollection<TerminZaplaty>(context.TerminyZaplaty.ToList());
                }
                return _terminyZaplaty;
            }
        }

        /// <summary>
        /// Services are resolved on every access, so the view must register them before any command
        /// runs.
        /// </summary>
        protected IMessageBoxService MessageBoxService => this.GetService<IMessageBoxService>();

        /// <summary>
        /// Named dialog services: the view must register dialogs under exactly the keys
        /// "DialogFirmy" and "DialogTowary".
        /// </summary>
        protected IDialogService DialogFirmy => this.GetService<IDialogService>("DialogFirmy");
        protected IDialogService DialogTowary => this.GetService<IDialogService>("DialogTowary");

        // ---------- skrypt: plik z listą ----------
        public void WczytajSkrypt()
        {
            // The dialog opens on the last script path that was loaded or saved successfully.
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Skrypty druku seryjnego (*.scp;*.txt;*.csv)|*.scp;*.txt;*.csv|Wszystkie pliki (*.*)|*.*",
                FileName = Properties.Settings.Default.DrukSerSciezkaSkryptu
            };
            // ShowDialog returns a nullable bool, so a cancelled or closed dialog both count as
            // not true.
            if (dlg.ShowDialog() != true)
                return;

            try
            {
                // The file is parsed before the list is cleared, so a parse error leaves the
                // current rows untouched.
                var wczytane = DrukSeryjnyScriptService.Wczytaj(dlg.FileName);
                Pozycje.Clear();
                foreach (DrukSeryjnyPozycja p in wczytane)
                    Pozycje.Add(p);
                // The path is remembered only after a successful load.
                Properties.Settings.Default.DrukSerSciezkaSkryptu = dlg.FileName;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(string.Format(Properties.Resources.DrukSeryjnyFaktur_NieWczytanoSkryptu, ex.Message),
                    Properties.Resources.PrzelewUS_DrukSeryjny, MessageButton.OK, MessageIcon.Error);
            }
        }

        public void ZapiszSkrypt()
        {
            // With no rows there is nothing to write, and the command returns without a message.
            if (Pozycje.Count == 0)
                return;

            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Skrypt druku seryjnego (*.scp)|*.scp|Plik tekstowy (*.txt)|*.txt",
                DefaultExt = ".scp",
                FileName = Properties.Settings.Default.DrukSerSciezkaSkryptu
            };
            if (dlg.ShowDialog() != true)
                return;

            try
            {
                // The path is stored only after the service has written the file.
                DrukSeryjnyScriptService.Zapisz(dlg.FileName, Pozycje);
                Properties.Settings.Default.DrukSerSciezkaSkryptu = dlg.FileName;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(string.Format(Properties.Resources.DrukSeryjnyFaktur_NieZapisanoSkryptu, ex.Message),
                    Properties.Resources.PrzelewUS_DrukSeryjny, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>Otwiera zapisany plik skryptu w systemowym edytorze tekstu.</summary>
        public void EdytujPlikSkryptu()
        {
            // Opens the remembered path, which is the last file loaded or saved, not a file chosen
            // now.
            string sciezka = Properties.Settings.Default.DrukSerSciezkaSkryptu;
            if (string.IsNullOrWhiteSpace(sciezka) || !System.IO.File.Exists(sciezka))
            {
                MessageBoxService.ShowMessage(Properties.Resources.DrukSeryjnyFaktur_NajpierwWczytajPlik,
                    Properties.Resources.PrzelewUS_DrukSeryjny, MessageButton.OK, MessageIcon.Information);
                return;
            }
            try
            {
                // The path is quoted so that spaces survive as one argument. A failure to start
                // the editor is swallowed without a message.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("notepad.exe", "\"" + sciezka + "\"") { UseShellExecute = true });
            }
            catch
            {
            }
        }

        public void Wyczysc()
        {
            Pozycje.Clear();
        }

        // ---------- uzupełnianie skryptu z bazowych kartotek ----------
        public void WstawZListyFirm()
        {
            // The company view model reports its selection through static members. They are reset
            // before the dialog so that results from an earlier use cannot leak in.
            var viewModel = KotrahentCollectionViewModel.Create();
            KotrahentCollectionViewModel.DialogSelectionResults = new List<Kotrahent>();
            KotrahentCollectionViewModel.IsDialogMode = true;
            try
            {
                DialogFirmy.ShowDialog(new List<UICommand>(), "Wstaw firmy do druku seryjnego", viewModel);
            }
            finally
            {
                // Dialog mode is switched off in finally, so it is reset even if the dialog
                // throws.
                KotrahentCollectionViewModel.IsDialogMode = false;
            }

            List<Kotrahent> wybrane = KotrahentCollectionViewModel.DialogSelectionResults;
            // The static results are replaced after reading, so the next use starts empty.
            KotrahentCollectionViewModel.DialogSelectionResults = new List<Kotrahent>();
            if (wybrane == null || wybrane.Count == 0)
                return;

            foreach (Kotrahent k in wybrane)
            {
                // Lp is read before Add, so new rows continue numbering after the existing ones.
                // For example, with 3 rows the first added company gets 4.
                Pozycje.Add(new DrukSeryjnyPozycja
                {
                    Wybrana = true,
                    Lp = Pozycje.Count + 1,
                    NazwaFirmy = k.Name,
                    Adres = k.Adress,
                    KodMiejscowosc = (k.Code + " " + k.City).Trim(),
                    NIP = k.NIP,
                    Email = k.Email
                });
            }
        }

        public void WstawTowary()
        {
            // Products are added only to ticked rows. Without any ticked row the dialog is not
            // opened at all.
            var wybrane = Pozycje.Where(x => x.Wybrana).ToList();
            if (wybrane.Count == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.DrukSeryjnyFaktur_ZaznaczWiersze,
                    Properties.Resources.PrzelewUS_DrukSeryjny, MessageButton.OK, MessageIcon.Information);
                return;
            }

            var viewModel = TowarCollectionViewModel.Create();
            TowarCollectionViewModel.IsDialogMode = true;
            TowarCollectionViewModel.DialogSelectionResults = new List<Towar>();
            try
            {
                DialogTowary.ShowDialog(new List<UICommand>(), "Wstaw towary do zaznaczonych pozycji", viewModel);
            }
            finally
            {
                TowarCollectionViewModel.IsDialogMode = false;
            }

            List<Towar> wybraneTowary = TowarCollectionViewModel.DialogSelectionResults;
            if (wybraneTowary == null || wybraneTowary.Count == 0)
                return;

            foreach (DrukSeryjnyPozycja poz in wybrane)
            {
                foreach (Towar t in wybraneTowary)
                {
                    // Products without a symbol fall back to their name. WystawDokument looks
                    // codes up in the same order, symbol then name.
                    string kod = !string.IsNullOrWhiteSpace(t.Symbol) ? t.Symbol : t.Name;
                    // Codes and quantities grow in step, each product with quantity 1. For
                    // example, a row with "A1" and "3" plus product B becomes "A1,B" and "3,1".
                    poz.KodyTowarow = string.IsNullOrWhiteSpace(poz.KodyTowarow) ? kod : poz.KodyTowarow + "," + kod;
                    poz.Ilosci = string.IsNullOrWhiteSpace(poz.Ilosci) ? "1" : poz.Ilosci + ",1";
                }
            }

            // The rows were changed in place, so the table is rebuilt to show the new strings.
            OdswiezTabele();
        }

        private void OdswiezTabele()
        {
            // Copies the rows, then clears and re-adds the same objects. Bound views receive
            // collection change notifications and re-read the values edited in place.
            var lista = Pozycje.ToList();
            Pozycje.Clear();
            foreach (DrukSeryjnyPozycja p in lista)
                Pozycje.Add(p);
        }

        // ---------- wystawianie dokumentów ----------
        public void WystawIDrukuj() { Wystaw(drukuj: true); }
        public void WprowadzDoEwidencji() { Wystaw(drukuj: false); }

        /// <summary>
        /// async void, so the caller cannot await it. Rows are issued one after another, each through
        /// its own unit of work, so a skipped or failed row leaves nothing pending for the next one.
        /// </summary>
        private async void Wystaw(bool drukuj)
        {
            // Only ticked rows are issued, and they are issued in list order.
            var wybrane = Pozycje.Where(x => x.Wybrana).ToList();
            if (wybrane.Count == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.DrukSeryjnyFaktur_BrakZaznaczonychDoWystawienia,
                    Properties.Resources.PrzelewUS_DrukSeryjny, MessageButton.OK, MessageIcon.Information);
                return;
            }
            // Zero means no document type was chosen; nothing is issued or saved.
            if (TypDokumentuID == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.DrukSeryjnyFaktur_WybierzRodzajDokumentu,
                    Properties.Resources.PrzelewUS_DrukSeryjny, MessageButton.OK, MessageIcon.Warning);
                return;
            }

            // Zapamiętaj szablon maila, aby kolejna seria miała od razu to samo.
            Properties.Settings.Default.DrukSerTrescMaila = TrescMaila ?? "";
            // The mail template is saved before any document is issued, even if the run later
            // fails.
            Properties.Settings.Default.Save();

            // Collects one line per failed or skipped row, PDF failure or mail failure. All of
            // them are counted in the summary.
            var bledy = new List<string>();
            var wystawione = new List<Dokument>();
            int zmaile = 0;

            // This unit of work serves only the document type lookup and the optional numbering
            // override. The rows never share it.
            var unitOfWork = unitOfWorkFactory.CreateUnitOfWork();

            var typDokumentu = unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == TypDokumentuID);
            // An unknown type ends the run silently, with nothing issued and no message.
            if (typDokumentu == null)
                return;

            // Numeracja zaczyna się od wskazanego numeru.
            if (NumerOd > 0)
            {
                // Loads all numbering records and filters in memory for the chosen type.
                var numeracja = unitOfWork.Numeracje.ToList()
                    .FirstOrDefault(x => x.TypDokumentuID == TypDokumentuID);
                if (numeracja != null)
                {
                    numeracja.NumeracjaOD = NumerOd;
                    // Saved before the loop, so the new start is in the database before any row's
                    // unit of work is created.
                    unitOfWork.SaveChanges();
                }
            }

            // Resolved from the cached lookup list, not from the unit of work.
            var konto = KontoBankoweID != 0 ? KontaBankowe.FirstOrDefault(x => x.KontoBankoweId == KontoBankoweID) : null;

            // Counts only successfully issued documents. It drives the date offset when TrybDaty
            // is non-zero: if rows 1 and 3 succeed and row 2 is skipped, they get dates D and D+1.
            int indeks = 0;
            foreach (DrukSeryjnyPozycja poz in wybrane)
            {
                try
                {
                    // Each row gets a fresh unit of work. Any exception is recorded as "company:
                    // message" and the loop goes on with the next row.
                    Dokument dok = WystawDokument(unitOfWorkFactory.CreateUnitOfWork(), typDokumentu, konto, poz, indeks, bledy);
                    if (dok != null)
                    {
                        // The issued number is written back to the row. Mail sending later uses it
                        // to match a document to its row's e-mail address.
                        poz.NumerWystawiony = dok.NumerDokumentu;
                        wystawione.Add(dok);
                        indeks++;
                    }
                }
                catch (Exception ex)
                {
                    bledy.Add(poz.NazwaFirmy + ": " + ex.Message);
                }
            }

            // Rebuilds the table so the newly written numbers appear.
            OdswiezTabele();

            // Mails are sent and awaited before the preview is built, one document at a time.
            if (WyslijMailem && wystawione.Count > 0)
                zmaile = await WyslijDokumentyMailem(wystawione, wybrane, bledy);

            if (drukuj && !TylkoZapis && wystawione.Count > 0)
            {
                // The first report builds its pages, and each later report's pages are appended to
                // it. This gives one preview with all documents in issue order, in the style
                // stored in the settings.
                XtraReport raportSeryjny = DokumentReportFactory.Create(wystawione[0], Properties.Settings.Default.StylWydruku);
                raportSeryjny.CreateDocument();
                for (int i = 1; i < wystawione.Count; i++)
                {
                    XtraReport kolejny = DokumentReportFactory.Create(wystawione[i], Properties.Settings.Default.StylWydruku);
                    kolejny.CreateDocument();
                    raportSeryjny.Pages.AddRange(kolejny.Pages);
                }
                DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(Application.Current.MainWindow, raportSeryjny);
            }

            // Summary text: the issued count, the sent mail count when mailing was on, and the
            // error count with at most the first 15 error lines.
            string raport = string.Format(Properties.Resources.DrukSeryjnyFaktur_RaportWystawiono, wystawione.Count);
            if (WyslijMailem)
                raport += "\n" + string.Format(Properties.Resources.DrukSeryjnyFaktur_RaportWyslanoMaili, zmaile);
            if (bledy.Count > 0)
                raport += "\n" + string.Format(Properties.Resources.DrukSeryjnyFaktur_RaportBledy, bledy.Count) + "\n\n" + string.Join("\n", bledy.Take(15));

            // The icon is a warning whenever any error line was collected, even if some documents
            // were issued.
            MessageBoxService.ShowMessage(raport, Properties.Resources.PrzelewUS_DrukSeryjny, MessageButton.OK,
                bledy.Count > 0 ? MessageIcon.Warning : MessageIcon.Information);
        }

        /// <summary>
        /// Builds and saves one document for one row, or returns null with a reason added to the
        /// error list. Nothing of the document is saved unless it reaches the final SaveChanges.
        /// </summary>
        private Dokument WystawDokument(IFakturaDBContextUnitOfWork unitOfWork, TypDokumentu typDokumentu, KontoBankowe konto,
                                        DrukSeryjnyPozycja poz, int indeks, List<string> bledy)
        {
            // 1) firma: po NIP, ewentualnie po nazwie i adresie; brak = tworzymy nową w bazie
            Kotrahent firma = null;
            // Companies are matched by exact NIP first. Only when that finds none are name and
            // address compared, both exactly.
            if (!string.IsNullOrWhiteSpace(poz.NIP))
                firma = unitOfWork.Kotrahenci.FirstOrDefault(x => x.NIP == poz.NIP);
            if (firma == null && !string.IsNullOrWhiteSpace(poz.NazwaFirmy))
                firma = unitOfWork.Kotrahenci.FirstOrDefault(x => x.Name == poz.NazwaFirmy && x.Adress == poz.Adres);

            // An unmatched company is created and saved at once. It therefore stays in the
            // database even if the row is skipped later for lack of valid product codes.
            if (firma == null)
            {
                firma = unitOfWork.Kotrahenci.Create(true);
                firma.Name = poz.NazwaFirmy ?? "";
                firma.Adress = poz.Adres ?? "";
                string kodMiasto = (poz.KodMiejscowosc ?? "").Trim();
                // The first six characters become the postal code and the rest, trimmed, the city.
                // For example, "00-950 Warszawa" gives "00-950" and "Warszawa". Text of six
                // characters or fewer is taken whole as the code, with an empty city.
                firma.Code = kodMiasto.Length >= 6 ? kodMiasto.Substring(0, 6) : kodMiasto;
                firma.City = kodMiasto.Length > 6 ? kodMiasto.Substring(6).Trim() : "";
                firma.NIP = poz.NIP ?? "";
                firma.Email = poz.Email ?? "";
                firma.PoziomCenowyID = 1;
                unitOfWork.Kotrahenci.Add(firma);
                unitOfWork.SaveChanges();
            }
            else if (!string.IsNullOrWhiteSpace(poz.Email) && firma.Email != poz.Email)
            {
                // The changed e-mail is saved only by the final SaveChanges, so it is dropped when
                // the row is skipped.
                firma.Email = poz.Email;
            }

            // 2) data dokumentu
            DateTime data = TrybDaty == 0 ? DataWystawienia : DataWystawienia.AddDays(indeks);

            // 3) nagłówek dokumentu
            // Dodawany do jednostki pracy dopiero przy zapisie: pominięty wiersz nie zostawia w niej dokumentu.
            var dok = unitOfWork.Dokumenty.Create(false) as Dokument;
            dok.DataWystawienia = data;
            dok.DataZakonczenia = data;
            dok.KotrahentID = firma.KotrahentID;
            dok.TypDokumentuID = TypDokumentuID;
            // The active warehouse is preferred; otherwise the first warehouse found is used.
            dok.MagazynID = Towar.AktywnyMagazynID ?? unitOfWork.Magazyny.FirstOrDefault().MagazynID;
            // Needs a currency named "PLN". Without one this line throws, and Wystaw records the
            // exception as the row's error.
            dok.WalutaID = unitOfWork.Waluty.Where(x => x.Name == "PLN").FirstOrDefault().WalutaID;
            dok.WersjaJezykowaID = unitOfWork.WersjeJezykowe.FirstOrDefault().WersjaJezykowaID;
            dok.SposobSprzedazy = SposobLiczenia == 0 ? SposobSprzedazy.netto : SposobSprzedazy.brutto;
            dok.PodatnikID = 1;

            // Numer z domyślnej numeracji dla typu dokumentu i daty dokumentu.
            int numerMiesiaca = 0, numerRoku = 0, numerAsInt = 0;
            // Returns the number text and fills the year, month and integer parts through the ref
            // arguments. These parts are copied onto the document and used to move the numbering
            // on.
            dok.NumerDokumentu = Calculations.CalculateDokumentNumber(
                data, TypDokumentuID, typDokumentu.TypyDokumentowEnum,
                ref numerRoku, ref numerMiesiaca, ref numerAsInt);
            dok.NumerAsInt = numerAsInt;
            dok.NumerMiesiaca = numerMiesiaca;
            dok.NumerRoku = numerRoku;

            // 4) pozycje
            string[] kody = (poz.KodyTowarow ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Commas and semicolons both separate values, and empty entries are dropped.
            // Quantities pair with codes by position: codes "A,B" with quantities "3" give A×3 and
            // B×1.
            string[] ilosci = (poz.Ilosci ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            // A row without codes is skipped before any product lookup.
            if (kody.Length == 0)
            {
                bledy.Add(poz.NazwaFirmy + ": brak kodów towarów - pominięto.");
                return null;
            }

            for (int i = 0; i < kody.Length; i++)
            {
                string kod = kody[i].Trim();
                // Exact symbol match first, then exact name match.
                Towar towar = unitOfWork.Towary.FirstOrDefault(x => x.Symbol == kod) ??
                              unitOfWork.Towary.FirstOrDefault(x => x.Name == kod);
                if (towar == null)
                {
                    bledy.Add(poz.NazwaFirmy + ": nieznany kod towaru '" + kod + "'.");
                    // An unknown code adds an error line, but the other codes still make the
                    // document.
                    continue;
                }

                decimal ilosc = 1;
                if (i < ilosci.Length)
                    decimal.TryParse(ilosci[i].Trim().Replace('.', ','), out ilosc);
                // Zero, negative and unparsable quantities all become 1.
                if (ilosc <= 0) ilosc = 1;

                var stawkaVat = unitOfWork.StawkiVAT.FirstOrDefault(x => x.StawkaVATID == towar.StawkaVATID);
                // Products without a matching VAT rate are calculated at 0%.
                decimal stawka = stawkaVat != null ? (decimal)stawkaVat.Wartosc : 0m;

                var pozycja = unitOfWork.PozycjeDokumentu.Create(true);
                pozycja.TowarID = towar.TowarID;
                pozycja.NazwaPozycji = towar.Name;
                // Missing unit or VAT rate ids are stored as 0.
                pozycja.JednostkaMiaryID = towar.JednostkaMiaryID ?? 0;
                pozycja.StawkaVATID = towar.StawkaVATID ?? 0;
                pozycja.Ilosc = ilosc;
                pozycja.CenaNetto = towar.CenaNettoA;
                pozycja.CenaBrutto = towar.CenaBruttoA;

                // Net path: net price 10.00 × 3 = 30.00 net, VAT at 23% = 6.90, gross 36.90. Each
                // amount is rounded to two places before it is used further.
                if (SposobLiczenia == 0) // liczenie od netto: cena netto × ilość
                {
                    pozycja.WartoscNetto = Math.Round(towar.CenaNettoA * ilosc, 2);
                    pozycja.KwotaVAT = Math.Round(pozycja.WartoscNetto * stawka / 100m, 2);
                    pozycja.WartoscBrutto = pozycja.WartoscNetto + pozycja.KwotaVAT;
                }
                else // liczenie od brutto: cena brutto × ilość
                {
                    // Gross path: 12.30 × 3 = 36.90 gross, net 36.90 / 1.23 = 30.00, VAT 6.90.
                    // Because VAT is taken as the difference, net plus VAT always equals gross.
                    pozycja.WartoscBrutto = Math.Round(towar.CenaBruttoA * ilosc, 2);
                    pozycja.WartoscNetto = Math.Round(pozycja.WartoscBrutto / (1m + stawka / 100m), 2);
                    pozycja.KwotaVAT = pozycja.WartoscBrutto - pozycja.WartoscNetto;
                }

                dok.PozycjeDokumentu.Add(pozycja);
            }

            // If every code was unknown, the document is dropped and the unit of work is never
            // saved.
            if (dok.PozycjeDokumentu.Count == 0)
            {
                bledy.Add(poz.NazwaFirmy + ": żaden kod towaru nie pasuje - dokument pominięty.");
                return null;
            }

            // The document total is the sum of the line gross values.
            dok.WartoscBrutto = dok.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            dok.FormaPlatnosciID = FormaPlatnosciID == 0 ? (int?)null : FormaPlatnosciID;
            dok.TerminZaplatyID = TerminZaplatyID == 0 ? (int?)null : TerminZaplatyID;
            dok.UstawKontoZeSlownika(konto); // snapshot konta bankowego
            dok.Uwagi = Uwagi ?? "";
            dok.WystawcaDokumentu = Wystawil ?? "";
            // Marked paid: the whole gross is recorded as paid and nothing remains. Otherwise only
            // the remaining amount is set to the gross.
            if (Zaplacone)
            {
                dok.Zaplacono = dok.WartoscBrutto;
                dok.Pozostalo = 0m;
            }
            else
            {
                dok.Pozostalo = dok.WartoscBrutto;
            }

            // przesunięcie numeracji, żeby dokument nie zawisł na zajętym numerze
            var numeracja = unitOfWork.Numeracje.ToList().FirstOrDefault(x => x.TypDokumentuID == dok.TypDokumentuID);
            // Moves the numbering start to one past this document's number. It is saved in the
            // same SaveChanges as the document.
            if (numeracja != null)
                numeracja.NumeracjaOD = numerAsInt + 1;

            unitOfWork.Dokumenty.Add(dok);
            // One save commits the document, its lines, the numbering change and any company
            // e-mail update together.
            unitOfWork.SaveChanges();
            // Sent after saving, so DokumentID holds the stored key when other views are notified.
            Messenger.Default.Send(new EntityMessage<Dokument, int>(dok.DokumentID, EntityMessageType.Added));

            return dok;
        }

        // ---------- wysyłka maili ----------
        private async System.Threading.Tasks.Task<int> WyslijDokumentyMailem(List<Dokument> dokumenty, List<DrukSeryjnyPozycja> pozycje, List<string> bledy)
        {
            var s = Properties.Settings.Default;
            // Without the built-in mail module no mail is sent. A single error line is added, and
            // 0 is returned.
            if (!s.MailIsDefault)
            {
                bledy.Add("Maile niewysłane: wysyłka seryjna wymaga wbudowanego modułu SMTP (Konfiguracja → Internet).");
                return 0;
            }
            string brak;
            // The check returns the missing setting through brak, which becomes the error text.
            if (!EmailService.KonfiguracjaSmtpOK(out brak))
            {
                bledy.Add("Maile niewysłane: " + brak);
                return 0;
            }

            int wyslano = 0;
            foreach (var dok in dokumenty)
            {
                // odbiorca: e-mail z tabeli firm; gdyby go tam nie było - z pozycji skryptu (pole E-mail)
                string email = EmailService.AdresDlaDokumentu(dok);
                if (string.IsNullOrWhiteSpace(email))
                {
                    // Falls back to the script row whose issued number matches this document.
                    var poz = pozycje.FirstOrDefault(x => x.NumerWystawiony == dok.NumerDokumentu);
                    email = poz != null ? poz.Email : null;
                }
                if (string.IsNullOrWhiteSpace(email))
                    continue; // brak adresu nie jest traktowany jako błąd

                byte[] pdf;
                try
                {
                    // The PDF is built in memory for each document. A failure is recorded and only
                    // that document is skipped.
                    XtraReport raport = DokumentReportFactory.Create(dok, s.StylWydruku);
                    raport.CreateDocument();
                    using (var ms = new MemoryStream())
                    {
                        raport.ExportToPdf(ms);
                        pdf = ms.ToArray();
                    }
                }
                catch (Exception ex)
                {
                    bledy.Add("PDF dla " + dok.NumerDokumentu + ": " + ex.Message);
                    continue;
                }

                // The subject carries the document number, and the body is the HTML template from
                // TrescMaila.
                var wiadomosc = new WiadomoscEmail()
                {
                    Odbiorca = email,
                    Temat = "Dokument " + dok.NumerDokumentu,
                    Tresc = TrescMaila ?? "",
                    Html = true
                };
                // Every attachment has the same file name, "dokument.pdf".
                wiadomosc.Zalaczniki.Add(new ZalacznikEmail() { Nazwa = "dokument.pdf", Dane = pdf, TypMime = "application/pdf" });

                // A null result means the mail was sent; any other value is the error text to
                // report.
                string blad = await EmailService.WyslijAsync(wiadomosc);
                if (blad == null)
                    wyslano++;
                else
                    bledy.Add("Mail do " + email + ": " + blad);
            }

            return wyslano;
        }

        // ---------- nadruk na kopertach / etykietach / listach ----------
        public void NadrukEtykiety() { Nadruk("ShowEtykiety"); }
        /// <summary>
        /// Each command only selects the Messenger token that Nadruk sends the view name under.
        /// </summary>
        public void NadrukListy() { Nadruk("ShowListy"); }
        public void NadrukKoperty() { Nadruk("ShowKoperty"); }
        public void NadrukNadanie() { Nadruk("ShowDruczekNadania"); }

        private void Nadruk(string token)
        {
            // Works only on ticked rows, with its own message when none are ticked.
            var zaznaczone = Pozycje.Where(x => x.Wybrana).ToList();
            if (zaznaczone.Count == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.DrukSeryjnyFaktur_BrakZaznaczonychPozycji,
                    Properties.Resources.DrukSeryjnyFaktur_NadrukAdresow, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // Firmy z bazy pasujące do zaznaczonych pozycji skryptu (po NIP, przy braku - po nazwie).
            var firmy = new ObservableCollection<Kotrahent>();
            // Matches by exact NIP, then by exact name only, without the address check
            // WystawDokument adds. Rows with no match are dropped without a message.
            using (var context = new FakturaDBContext())
            {
                foreach (var poz in zaznaczone)
                {
                    Kotrahent firma = null;
                    if (!string.IsNullOrWhiteSpace(poz.NIP))
                        firma = context.Kotrahenci.FirstOrDefault(x => x.NIP == poz.NIP);
                    if (firma == null && !string.IsNullOrWhiteSpace(poz.NazwaFirmy))
                        firma = context.Kotrahenci.FirstOrDefault(x => x.Name == poz.NazwaFirmy);
                    if (firma != null)
                        firmy.Add(firma);
                }
            }

            // No companies are sent when none of the ticked rows matched a stored company.
            if (firmy.Count == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.DrukSeryjnyFaktur_FirmyNieIstniejaWKartotece,
                    Properties.Resources.DrukSeryjnyFaktur_NadrukAdresow, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // The view name goes out under the caller's token first. Then the matched companies go
            // out wrapped in SelectKotrahenciMessage.
            DevExpress.Mvvm.Messenger.Default.Send("KotrahentGrupaCollectionView", token);
            DevExpress.Mvvm.Messenger.Default.Send(new SelectKotrahenciMessage(firmy));
        }
    }
}
