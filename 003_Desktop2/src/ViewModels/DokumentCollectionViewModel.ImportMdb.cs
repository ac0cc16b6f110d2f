/*
 * Reads an Access database from the older program and turns its rows into documents of the current
 * data model. ImportDokumentowFromFile opens one unit of work and can first load company, account
 * and transfer data from files beside the database. It then builds one document per row of the
 * faktury table, skips rows that cannot be built and documents whose import key is already known,
 * and saves once at the end. Other entry points import the taxpayer's own data and the WZ/PZ
 * warehouse documents from the same tables. Items and parties are matched to a row through its
 * poz_id, or through its id when poz_id is negative.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Importing;
using DevExpress.Mvvm;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Import dokumentów z bazy starego programu (Faktury.mdb): nagłówki z tabeli faktur, strony
    /// i pozycje z tabel kontrahentów i towarów powiązanych przez poz_id (CreateDokument,
    /// GetKotrahent, CreatePozycje). Nazwy kolumn nagłówka są w tym samym stylu co kolumny
    /// pozycji i stron.
    /// </summary>
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Import faktur ze starego programu: wybór pliku Faktury.mdb i import jego dokumentów.
        /// </summary>
        public void ImportDokumentow()
        {
            // A blank result stops here without importing anything.
            string sciezka = OpenImportFile("Faktury.mdb|Faktury.mdb|Bazy Access (*.mdb)|*.mdb", ".mdb");
            if (string.IsNullOrWhiteSpace(sciezka))
                return;
            // Without the import view model, the extra files are imported by default.
            bool plikiDodatkowe = DokumentyImportViewModel?.ImportSupplementaryFiles ?? true;
            // Interactive call: the summary message is shown and the list refreshed.
            ImportDokumentowFromFile(sciezka, plikiDodatkowe, true, true);
        }

        /// <summary>
        /// Importuje dokumenty z pliku Faktury.mdb. Dokument już istniejący (ten sam klucz
        /// importu) jest pomijany. Z importSupplementaryFiles najpierw wczytywane są firma.dat,
        /// konta.lst i przelewy.dat z katalogu bazy. Zwraca liczbę zaimportowanych dokumentów.
        /// </summary>
        public int ImportDokumentowFromFile(string sciezka, bool importSupplementaryFiles, bool pokazRaport, bool odswiezListe)
        {
            // Collects counts and errors across the run; the returned count and the message both
            // come from it.
            var report = new ManualImportReport();
            try
            {
                // One unit of work for the whole run. Documents built below are stored by the
                // single SaveChanges at the end.
                IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
                EnsureManualImportDefaults(uow);
                string katalog = Path.GetDirectoryName(sciezka) ?? string.Empty;
                // The extra files are read only when requested and when the path has a directory
                // part.
                if (importSupplementaryFiles && !string.IsNullOrWhiteSpace(katalog))
                {
                    // AddPodatnik saves on its own, so company data stays even if the document
                    // loop later fails.
                    if (File.Exists(Path.Combine(katalog, "firma.dat")))
                        AddPodatnik(sciezka, uow);
                    Vb6FlatFileImporter.ImportKontaLst(Path.Combine(katalog, "konta.lst"), uow);
                    Vb6FlatFileImporter.ImportPrzelewyDat(Path.Combine(katalog, "przelewy.dat"), uow);
                }

                DataTable faktury = GetDataFromMDBTable(sciezka, "faktury");
                DataTable kontrahenci = GetDataFromMDBTable(sciezka, "kontrahenci");
                DataTable towary = GetDataFromMDBTable(sciezka, "towary");
                // Keys of documents already in the database. Each imported key is added to the
                // set, so a second row with the same key in the same file is also skipped.
                HashSet<string> istniejace = BuildExistingDokumentKeys(uow);
                foreach (DataRow wiersz in faktury.Rows)
                {
                    Dokument dokument = CreateDokument(uow, wiersz, kontrahenci, towary);
                    // CreateDokument produced nothing for this row, so it counts as skipped.
                    if (dokument == null)
                    {
                        report.SkippedCount++;
                        continue;
                    }
                    string klucz = BuildDokumentImportKey(dokument);
                    if (istniejace.Contains(klucz))
                    {
                        // The duplicate was already built in the unit of work; detaching it keeps
                        // SaveChanges from inserting it.
                        uow.Dokumenty.Detach(dokument);
                        report.SkippedCount++;
                        continue;
                    }
                    istniejace.Add(klucz);
                    report.ImportedCount++;
                }
                // Reached only if every row was processed. An exception anywhere above skips it
                // and its message goes into the report instead.
                uow.SaveChanges();
            }
            catch (Exception ex)
            {
                // Only the exception message is kept. Refreshing, the summary and the return below
                // run in both the success and the error case.
                report.Errors.Add(ex.Message);
            }
            if (odswiezListe)
                Refresh();
            // The summary uses a warning icon when any error was recorded, otherwise an
            // information icon.
            if (pokazRaport)
                MessageBoxService.ShowMessage(report.ToMessage("dokumentów"), Desktop2.Properties.Resources.DokumentCollection_ImportTytul, MessageButton.OK,
                    report.HasErrors ? MessageIcon.Warning : MessageIcon.Information);
            return report.ImportedCount;
        }

        /// <summary>
        /// Dane firmy (podatnika) z tabeli podatnika w Faktury.mdb: uzupełnia pierwszego
        /// podatnika albo go tworzy. Kolumny jak w tabeli kontrahentów.
        /// </summary>
        public void ImportDanePodatnika(string sciezka)
        {
            // The podatnik table is tried first; if it has no rows, the firma table is used.
            DataTable tabela = GetDataFromMDBTable(sciezka, "podatnik");
            if (tabela.Rows.Count == 0)
                tabela = GetDataFromMDBTable(sciezka, "firma");
            if (tabela.Rows.Count == 0)
                return;
            // Only the first row is used.
            DataRow wiersz = tabela.Rows[0];
            string nazwa = GetStringData(wiersz, "nazwa").Trim();
            // A blank name leaves the database untouched.
            if (nazwa.Length == 0)
                return;
            IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
            // The first existing taxpayer is updated in place; a new one is created only when none
            // exists.
            Podatnik podatnik = uow.Podatnicy.FirstOrDefault();
            if (podatnik == null)
            {
                podatnik = uow.Podatnicy.Create();
                uow.Podatnicy.Add(podatnik);
            }
            podatnik.Name = nazwa;
            // These fields are overwritten with the row's values, even when those values are
            // empty.
            podatnik.Adress = GetStringData(wiersz, "adres");
            podatnik.Code = GetStringData(wiersz, "kod");
            podatnik.City = GetStringData(wiersz, "miesc");
            podatnik.NIP = GetStringData(wiersz, "nip");
            podatnik.Regon = GetStringData(wiersz, "regon");
            podatnik.Phone = GetStringData(wiersz, "tel");
            podatnik.Email = GetStringData(wiersz, "email");
            // The place of issue is filled only when blank. For example, a new taxpayer from a row
            // with miesc set gets that city as the place of issue too.
            if (string.IsNullOrWhiteSpace(podatnik.MiejscowoscWystawiania))
                podatnik.MiejscowoscWystawiania = podatnik.City;
            uow.SaveChanges();
        }

        /// <summary>
        /// Dokumenty magazynowe WZ i PZ z tabeli faktur w Faktury.mdb (rodzaj WZ/PZ), z pozycjami
        /// z tabeli towarów. Dokument o numerze i typie już istniejącym jest pomijany. Zwraca
        /// liczbę zaimportowanych dokumentów.
        /// </summary>
        public int ImportWzPzFromFakturyFile(string sciezka)
        {
            // Reads the same three tables as the document import but keeps only WZ and PZ rows.
            DataTable faktury = GetDataFromMDBTable(sciezka, "faktury");
            DataTable kontrahenci = GetDataFromMDBTable(sciezka, "kontrahenci");
            DataTable towary = GetDataFromMDBTable(sciezka, "towary");
            IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
            // The first taxpayer and first warehouse, when they exist, are assigned to every
            // imported document.
            Podatnik podatnik = uow.Podatnicy.FirstOrDefault();
            Magazyn magazyn = uow.Magazyny.FirstOrDefault();
            int zaimportowane = 0;
            foreach (DataRow wiersz in faktury.Rows)
            {
                // Rozpoznaj returns a nullable type. Null or any type other than WZ or PZ is
                // skipped, as is a blank number.
                TypyDokumentowEnum? typ = LegacyTypDokumentu.Rozpoznaj(GetStringData(wiersz, "rodzaj").Trim());
                string numer = GetStringData(wiersz, "numer").Trim();
                if ((typ != TypyDokumentowEnum.WZ && typ != TypyDokumentowEnum.PZ) || numer.Length == 0)
                    continue;
                int typId = GetTypDokumentuIdByEnum(typ.Value);
                // A type id that is not positive, or a document of the same type and number
                // already in the database, skips the row.
                if (typId <= 0 || uow.DokumentyMag.Any(x => x.TypDokumentuID == typId && x.NumerDokumentu == numer))
                    continue;

                DokumentMag dok = uow.DokumentyMag.Create(true);
                dok.NumerDokumentu = numer;
                dok.TypDokumentuID = typId;
                // A missing issue date falls back to the time of import.
                dok.DataWystawienia = GetDateData(wiersz, "data_wyst") ?? DateTime.Now;
                dok.MiejsceWystawienia = GetStringData(wiersz, "miejsce");
                if (podatnik != null)
                    dok.PodatnikID = podatnik.PodatnikID;
                if (magazyn != null)
                {
                    // WZ rows set the source warehouse; PZ rows set the destination warehouse.
                    if (typ == TypyDokumentowEnum.WZ)
                        dok.MagazynZrodlowyID = magazyn.MagazynID;
                    else
                        dok.MagazynDocelowyID = magazyn.MagazynID;
                }
                // Key linking to the party and item rows; a negative poz_id falls back to the
                // row's id.
                int index = GetIntData(wiersz, "poz_id");
                if (index < 0)
                    index = GetIntData(wiersz, "id");
                // Party type 1 is used, the same type as invoice buyers in CreateDokumentCore.
                dok.Kotrahent = GetKotrahent(index, uow, 1, kontrahenci);
                // Items are first built as invoice items using the row's calculation method, then
                // copied field by field into warehouse items.
                foreach (PozycjaDokumentu p in CreatePozycje(index, uow, towary, GetSposobLiczenia(GetIntData(wiersz, "sposob_liczenia"))))
                {
                    PozycjaDokumentuMag pm = uow.PozycjeDokumentuMag.Create(true);
                    pm.Towar = p.Towar;
                    pm.Ilosc = p.Ilosc;
                    // Unit and VAT names are copied as text; a missing VAT rate gives the value 0.
                    pm.JM = p.JednostkaMiary?.Name;
                    pm.StawkaVATNazwa = p.StawkaVAT?.Name;
                    pm.StawkaVATWartosc = p.StawkaVAT?.Wartosc ?? 0;
                    pm.CenaNettoA = p.CenaNetto;
                    dok.PozycjeDokumentuMag.Add(pm);
                    // The temporary invoice item is detached, so SaveChanges stores only the
                    // warehouse copy.
                    uow.PozycjeDokumentu.Detach(p);
                }
                zaimportowane++;
            }
            // One save covers all documents. This method has no catch, so an exception before this
            // line saves nothing here and reaches the caller.
            uow.SaveChanges();
            return zaimportowane;
        }

        /// <summary>
        /// Klucze importu (BuildDokumentImportKey) wszystkich dokumentów w bazie.
        /// </summary>
        private static HashSet<string> BuildExistingDokumentKeys(IFakturaDBContextUnitOfWork uow)
        {
            // Loads every document into memory and computes its key; equal keys collapse into a
            // single set entry.
            return new HashSet<string>(uow.Dokumenty.ToList().Select(BuildDokumentImportKey));
        }

        /// <summary>
        /// Dane firmy (podatnika) z pliku firma.dat obok importowanego pliku, gdy w bazie nie ma
        /// jeszcze podatnika. Plik jak inne pliki starego programu: wartość w linii, kolejno
        /// nazwa, adres, kod, miejscowość, NIP, REGON, telefon.
        /// </summary>
        private void AddPodatnik(string sourcePath, IFakturaDBContextUnitOfWork uow)
        {
            // Runs only while the database has no taxpayer, so an existing one is never
            // overwritten.
            if (uow.Podatnicy.Any())
                return;
            string plik = Path.Combine(Path.GetDirectoryName(sourcePath) ?? string.Empty, "firma.dat");
            if (!File.Exists(plik))
                return;
            // Registering the code-pages provider makes code page 1250 available to
            // Encoding.GetEncoding on .NET Core and later.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            string[] linie = File.ReadAllLines(plik, System.Text.Encoding.GetEncoding(1250));
            // Returns line i trimmed, or an empty string when the file is shorter, so a short file
            // fills the remaining fields with empty strings.
            string Linia(int i) => i < linie.Length ? linie[i].Trim() : string.Empty;
            // A blank first line, which holds the name, adds nothing.
            if (string.IsNullOrWhiteSpace(Linia(0)))
                return;
            Podatnik podatnik = uow.Podatnicy.Create();
            podatnik.Name = Linia(0);
            podatnik.Adress = Linia(1);
            podatnik.Code = Linia(2);
            podatnik.City = Linia(3);
            podatnik.NIP = Linia(4);
            podatnik.Regon = Linia(5);
            podatnik.Phone = Linia(6);
            // The place of issue copies the city line.
            podatnik.MiejscowoscWystawiania = Linia(3);
            // Saved immediately, independent of the caller's later save.
            uow.SaveChanges();
        }

        /// <summary>
        /// Dokument z wiersza tabeli faktur. Null (dokument porzucony), gdy wiersz nie ma numeru
        /// albo typ jest nieznany; dokForCleanup to wtedy częściowo zbudowany dokument do
        /// odłączenia.
        /// </summary>
        private Dokument CreateDokumentCore(IFakturaDBContextUnitOfWork unitOfWork, DataRow rows, DataTable dtKotrahent, DataTable dtTowar, out Dokument dokForCleanup)
        {
            // Cleared first, so on the early return the caller gets null for both the result and
            // dokForCleanup.
            dokForCleanup = null;
            string numer = GetStringData(rows, "numer").Trim();
            int typDokumentuId = GetTypDokumentu(GetStringData(rows, "rodzaj"));
            // Rows without a number, or whose type GetTypDokumentu cannot resolve to a positive
            // id, produce no document.
            if (numer.Length == 0 || typDokumentuId <= 0)
                return null;

            Dokument dok = unitOfWork.Dokumenty.Create(true);
            // Set as soon as the document exists, so if a later step throws, the caller's variable
            // already holds it.
            dokForCleanup = dok;
            dok.NumerDokumentu = numer;
            dok.TypDokumentuID = typDokumentuId;
            // A missing issue date means the import time; a missing sale date copies the issue
            // date.
            dok.DataWystawienia = GetDateData(rows, "data_wyst") ?? DateTime.Now;
            dok.DataZakonczenia = GetDateData(rows, "data_sprz") ?? dok.DataWystawienia;
            dok.MiejsceWystawienia = GetStringData(rows, "miejsce");
            dok.Uwagi = GetStringData(rows, "uwagi");
            dok.FormaPlatnosci = GetFormaPlatnosci(GetStringData(rows, "sposob_zapl"), unitOfWork);
            dok.TerminZaplaty = GetTerminZaplaty(GetStringData(rows, "termin_zapl"), unitOfWork);
            // A blank currency column means PLN.
            dok.Waluta = GetWaluta(string.IsNullOrWhiteSpace(GetStringData(rows, "waluta")) ? "PLN" : GetStringData(rows, "waluta"), unitOfWork);
            dok.FakturaUproszczona = GetBoolFromInt(rows, "uproszczona");
            dok.SposobSprzedazy = GetSposobLiczenia(GetIntData(rows, "sposob_liczenia"));

            // The first taxpayer, warehouse and language version, when present, are attached to
            // each document.
            Podatnik podatnik = unitOfWork.Podatnicy.FirstOrDefault();
            if (podatnik != null)
                dok.PodatnikID = podatnik.PodatnikID;
            Magazyn magazyn = unitOfWork.Magazyny.FirstOrDefault();
            if (magazyn != null)
                dok.MagazynID = magazyn.MagazynID;
            WersjaJezykowa wersja = unitOfWork.WersjeJezykowe.FirstOrDefault();
            if (wersja != null)
                dok.WersjaJezykowaID = wersja.WersjaJezykowaID;

            // Strony i pozycje są powiązane z dokumentem przez poz_id; nabywca ma typ 1.
            int index = GetIntData(rows, "poz_id");
            if (index < 0)
                index = GetIntData(rows, "id");
            dok.Kotrahent = GetKotrahent(index, unitOfWork, 1, dtKotrahent);
            UstawSnapshotNabywcy(dok, dtKotrahent, index, 1);
            // Items use the document's calculation method, set a few lines above.
            foreach (PozycjaDokumentu pozycja in CreatePozycje(index, unitOfWork, dtTowar, dok.SposobSprzedazy, dok))
                dok.PozycjeDokumentu.Add(pozycja);

            // The gross value is the sum of the items' gross values.
            dok.WartoscBrutto = dok.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
            decimal zaplacono = GetCurrencyData(rows, "zaplacono");
            dok.Zaplacono = zaplacono;
            // The remaining amount never goes below zero. For example, gross 223.00 with 100.00
            // paid leaves 123.00, and with 250.00 paid leaves 0.
            dok.Pozostalo = Math.Max(0m, dok.WartoscBrutto - zaplacono);
            return dok;
        }
    }
}
