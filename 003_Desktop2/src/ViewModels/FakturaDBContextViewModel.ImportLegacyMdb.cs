/*
 * Imports data from a legacy program's Access .mdb files into the database through an
 * IFakturaDBContextUnitOfWork: correction notes and MM warehouse transfers from Dokumenty.mdb, and
 * recurring invoice templates from a separate file. ImportPozostale runs taxpayer data, the .dat
 * dictionaries, notes and MM in that order, each on a new unit of work from CreateUnitOfWork, and
 * logs a failing step before going on to the next. Each table import reads the whole table, skips
 * rows already imported, and resolves related records by name, creating missing warehouses and
 * products on the way. It saves once at the end when any row was added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.LayoutControl;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Docking;
using Desktop2.Common.ViewModel;
using Desktop2.Exporting;
using Desktop2.Helpers;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.ViewModels;
using FakturaData;
using DevExpress.XtraPrinting;
using Microsoft.Win32;
using Desktop2.Importing;
using System.Windows;
using System.Windows.Threading;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, IFakturaDBContextUnitOfWork>
    {      
        #region Import danych legacy (pliki .mdb i .dat)

        // Dokumenty.mdb - tabela nota_korygujaca:
        // numer, faktura_numer, faktura_rodzaj, data_wystawienia, tresc_przed, tresc_po
        private int ImportNotyKorygujaceFromMdb(string dokumentyMdbPath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            DataTable table;
            // A missing table or an unreadable file counts as zero notes imported rather than
            // stopping the rest of the legacy import.
            try
            {
                table = MdbHelper.LoadTable(dokumentyMdbPath, "SELECT * FROM nota_korygujaca");
            }
            catch
            {
                return 0;
            }

            if (table == null || table.Rows.Count == 0)
            {
                return 0;
            }

            int imported = 0;
            foreach (DataRow row in table.Rows)
            {
                try
                {
                    string numerNoty = SafeString(row, "numer");
                    string numerFaktury = SafeString(row, "faktura_numer");
                    // Rows without a note number are skipped, because that number is the key used
                    // below to recognise a note that was imported earlier.
                    if (string.IsNullOrWhiteSpace(numerNoty))
                    {
                        continue;
                    }

                    // idempotencja
                    if (unitOfWork.NotyKorygujace.Any(x => x.NumerNoty == numerNoty))
                    {
                        continue;
                    }

                    // Several documents can carry the same number, so when there is more than one
                    // match the legacy faktura_rodzaj is used to choose among them.
                    var faktury = unitOfWork.Dokumenty.Where(x => x.NumerDokumentu == numerFaktury).ToList();
                    if (faktury.Count > 1)
                    {
                        var typKorygowanej = LegacyTypDokumentu.Rozpoznaj(SafeString(row, "faktura_rodzaj"));
                        if (typKorygowanej != null)
                        {
                            // If the recognised type matches none of the candidates,
                            // DefaultIfEmpty puts back the first candidate, so the list cannot
                            // become empty here. When the type is not recognised at all, the first
                            // candidate is used as well.
                            faktury = faktury.Where(x => x.TypDokumentu != null && x.TypDokumentu.TypyDokumentowEnum == typKorygowanej.Value).ToList().DefaultIfEmpty(faktury[0]).ToList();
                        }
                    }

                    Dokument fakturaDokument = faktury.FirstOrDefault();
                    // A note is linked to its invoice through DokumentId, so a note whose invoice
                    // number isn't found in the database is logged and not imported.
                    if (fakturaDokument == null)
                    {
                        LogLegacyImport("Nota korygujaca " + numerNoty + ": brak faktury '" + numerFaktury + "' w bazie - pominieto");
                        continue;
                    }

                    NotaKorygujaca nota = unitOfWork.NotyKorygujace.Create(true);
                    nota.NumerNoty = numerNoty;
                    nota.NumerFaktury = numerFaktury;
                    // DateTime.Today is the fallback given for the issue date.
                    nota.Datawystawienia = ParseDateOrDefault(row, "data_wystawienia", DateTime.Today);
                    nota.TrescPrzedKorekta = SafeString(row, "tresc_przed");
                    nota.TrescPoKorekcie = SafeString(row, "tresc_po");
                    nota.DokumentId = fakturaDokument.DokumentID;
                    unitOfWork.NotyKorygujace.Add(nota);
                    imported++;
                }
                catch (Exception ex)
                {
                    LogLegacyImport("ImportNotyKorygujaceFromMdb: blad wiersza - " + ex.Message);
                }
            }

            // All notes go to the database in one SaveChanges after the loop; when nothing was
            // added, no save is made.
            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }
            return imported;
        }

        // Dokumenty.mdb - naglowki mm: id, numer, miejsce, magazyn_z, magazyn_do, data;
        // pozycje mm_towary: id_mm, kod, nazwa, ilosc, jm, vat, cena_netto.
        private int ImportMmFromMdb(string dokumentyMdbPath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            DataTable table;
            try
            {
                table = MdbHelper.LoadTable(dokumentyMdbPath, "SELECT * FROM mm");
            }
            catch
            {
                return 0;
            }

            if (table == null || table.Rows.Count == 0)
            {
                return 0;
            }

            // The positions table is optional: if it can't be loaded, the MM headers are still
            // imported, just without positions.
            DataTable towary = null;
            try
            {
                towary = MdbHelper.LoadTable(dokumentyMdbPath, "SELECT * FROM mm_towary");
            }
            catch
            {
                // brak pozycji - dokumenty zostaną bez pozycji
            }

            // Every MM needs a document type, a taxpayer and a contractor. No legacy column is
            // read for the last two, so the first taxpayer and the first contractor in the
            // database are assigned to each imported MM.
            TypDokumentu typMM = unitOfWork.TypyDokumentow.FirstOrDefault(x => (int)x.TypyDokumentowEnum == (int)TypyDokumentowEnum.MM);
            Podatnik podatnikDomyslny = unitOfWork.Podatnicy.FirstOrDefault();
            Kotrahent kontrahentDomyslny = unitOfWork.Kotrahenci.FirstOrDefault();

            if (typMM == null || podatnikDomyslny == null || kontrahentDomyslny == null)
            {
                LogLegacyImport("ImportMmFromMdb: brak typu MM/podatnika/kontrahenta w bazie - pominieto");
                return 0;
            }

            // idempotencja po numerze + dacie
            var istniejaceMm = new HashSet<string>(unitOfWork.DokumentyMag.Select(d => d.NumerDokumentu + "|" + d.DataWystawienia), StringComparer.OrdinalIgnoreCase);

            int imported = 0;
            foreach (DataRow row in table.Rows)
            {
                try
                {
                    string numer = SafeString(row, "numer");
                    DateTime data = ParseDateOrDefault(row, "data", DateTime.Today);
                    // HashSet.Add returns false for a key already present, so this one check skips
                    // both documents already in the database and repeated rows within the file.
                    if (string.IsNullOrWhiteSpace(numer) || !istniejaceMm.Add(numer + "|" + data))
                    {
                        continue;
                    }

                    DokumentMag dok = unitOfWork.DokumentyMag.Create(true);
                    dok.NumerDokumentu = numer;
                    dok.DataWystawienia = data;
                    dok.NumerRoku = data.Year;
                    dok.NumerMiesiaca = data.Month;
                    // NumerAsInt uses only the leading digits: '12/MM/2020' gives '12' and so 12,
                    // while 'MM/12' gives an empty string, the parse fails and the value is 0.
                    string numerForInt = new string(numer.TakeWhile(char.IsDigit).ToArray());
                    dok.NumerAsInt = int.TryParse(numerForInt, out int numInt) ? numInt : 0;
                    dok.MiejsceWystawienia = SafeString(row, "miejsce");
                    dok.TypDokumentuID = typMM.TypDokumentuID;
                    dok.PodatnikID = podatnikDomyslny.PodatnikID;
                    dok.KotrahentID = kontrahentDomyslny.KotrahentID;
                    // Warehouses are resolved by name and created when missing, and each call may
                    // save immediately.
                    dok.MagazynZrodlowyID = GetOrCreateMagazynId(unitOfWork, SafeString(row, "magazyn_z"));
                    dok.MagazynDocelowyID = GetOrCreateMagazynId(unitOfWork, SafeString(row, "magazyn_do"));

                    // Positions are joined to a header by comparing the header's id with id_mm as
                    // strings. Without an id_mm column the document gets no positions. The whole
                    // positions table is filtered again for every header.
                    if (towary != null && towary.Columns.Contains("id_mm"))
                    {
                        string idMm = SafeString(row, "id");
                        foreach (DataRow tw in towary.Rows.Cast<DataRow>().Where(r => SafeString(r, "id_mm") == idMm))
                        {
                            // Legacy markers are stripped from the name. The GTU number found
                            // among them is used only when a new product has to be created.
                            string nazwa = LegacyItemMarkers.UsunZnaczniki(SafeString(tw, "nazwa"), out int gtu, out _);
                            string kod = SafeString(tw, "kod");
                            Towar towar = null;
                            // A product is looked up first by Symbol equal to the legacy code,
                            // then by exact name, and it is created only when both lookups fail.
                            if (!string.IsNullOrWhiteSpace(kod))
                            {
                                towar = unitOfWork.Towary.FirstOrDefault(x => x.Symbol == kod);
                            }
                            if (towar == null && !string.IsNullOrWhiteSpace(nazwa))
                            {
                                towar = unitOfWork.Towary.FirstOrDefault(x => x.Name == nazwa);
                            }
                            if (towar == null)
                            {
                                towar = unitOfWork.Towary.Create(true);
                                towar.Name = string.IsNullOrWhiteSpace(nazwa) ? "Pozycja importowana" : nazwa;
                                towar.Symbol = kod;
                                towar.isTowar = true;
                                towar.TypTowaruEnum = TypTowaruEnum.Towar;
                                // A GTU number of 0 means no marker was found, so no tag is set.
                                if (gtu > 0)
                                {
                                    towar.WszystkieTag = GtuKody.ZnajdzPoNumerze(gtu);
                                }
                                // SpozaCennika is the inverse of AutoDodajTowaryDoCennika: with
                                // the setting on, the new product is not marked as outside the
                                // price list.
                                towar.SpozaCennika = !Settings.Default.AutoDodajTowaryDoCennika;
                                unitOfWork.Towary.Add(towar);
                                // The product is saved at once, so that a later position with the
                                // same code or name finds it instead of creating a duplicate.
                                unitOfWork.SaveChanges();
                            }

                            PozycjaDokumentuMag pdm = unitOfWork.PozycjeDokumentuMag.Create(true);
                            pdm.TowarID = towar.TowarID;
                            pdm.Ilosc = ParseDecimalOrZero(tw, "ilosc");
                            pdm.JM = SafeString(tw, "jm");
                            string vat = SafeString(tw, "vat");
                            // The VAT name falls back to '23%' through NazwaLubFallback, while the
                            // numeric rate is derived separately from the same legacy text.
                            pdm.StawkaVATNazwa = StawkiVatHelper.NazwaLubFallback(vat, "23%");
                            pdm.StawkaVATWartosc = StawkiVatHelper.WartoscProcentowa(vat);
                            pdm.CenaNettoA = ParseDecimalOrZero(tw, "cena_netto");
                            // Positions are attached to the document's own collection and are not
                            // added to PozycjeDokumentuMag directly.
                            dok.PozycjeDokumentuMag.Add(pdm);
                        }
                    }

                    unitOfWork.DokumentyMag.Add(dok);
                    imported++;
                }
                catch (Exception ex)
                {
                    LogLegacyImport("ImportMmFromMdb: blad wiersza - " + ex.Message);
                }
            }

            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }
            return imported;
        }

        /// <summary>
        /// Returns the id of the warehouse whose trimmed name equals the given trimmed name,
        /// ignoring case; for example ' główny ' matches an existing 'Główny'. The comparison runs
        /// in memory over the full warehouse list. A null or blank name gives the first warehouse's
        /// id, or 0 when there are no warehouses.
        /// </summary>
        private static int GetOrCreateMagazynId(IFakturaDBContextUnitOfWork unitOfWork, string nazwa)
        {
            string n = (nazwa ?? string.Empty).Trim();
            if (n.Length > 0)
            {
                var istniejacy = unitOfWork.Magazyny.ToList().FirstOrDefault(x => string.Equals((x.Name ?? string.Empty).Trim(), n, StringComparison.OrdinalIgnoreCase));
                if (istniejacy != null)
                {
                    return istniejacy.MagazynID;
                }
                Magazyn mag = unitOfWork.Magazyny.Create(true);
                mag.Name = n;
                unitOfWork.Magazyny.Add(mag);
                // The warehouse is saved right away, so its MagazynID can be returned and a later
                // lookup during the same import finds it.
                unitOfWork.SaveChanges();
                return mag.MagazynID;
            }
            return unitOfWork.Magazyny.FirstOrDefault()?.MagazynID ?? 0;
        }

        /// <summary>
        /// Maps the legacy document kind to a type id by uppercase substring, tested in this order:
        /// PROFORMA, then ZALICZK, then KOŃCOWA or KONCOWA; anything else means Paragon. For
        /// example 'Faktura zaliczkowa' becomes 'FAKTURA ZALICZKOWA' and gives Fzaliczkowa, while
        /// 'Proforma zaliczkowa' gives FVProforma because that test comes first. If the chosen type
        /// isn't in the database, the first type is used; 0 means there are no types, and the
        /// caller then drops the template.
        /// </summary>
        private static int ResolveCyklicznyTypDokumentuId(IFakturaDBContextUnitOfWork unitOfWork, string rodzaj)
        {
            string r = (rodzaj ?? string.Empty).Trim().ToUpperInvariant();
            TypyDokumentowEnum typ = TypyDokumentowEnum.Paragon;
            if (r.Contains("PROFORMA"))
            {
                typ = TypyDokumentowEnum.FVProforma;
            }
            else if (r.Contains("ZALICZK"))
            {
                typ = TypyDokumentowEnum.Fzaliczkowa;
            }
            else if (r.Contains("KOŃCOWA") || r.Contains("KONCOWA"))
            {
                typ = TypyDokumentowEnum.Fkoncowa;
            }
            TypDokumentu found = unitOfWork.TypyDokumentow.Where(x => (int)x.TypyDokumentowEnum == (int)typ).FirstOrDefault();
            if (found == null)
            {
                found = unitOfWork.TypyDokumentow.FirstOrDefault();
            }
            return found?.TypDokumentuID ?? 0;
        }

        /// <summary>
        /// Chooses an interval from the uppercased CoIleWystaw text by substring: TYDZ for week,
        /// ROK for year, KWARTA for a month interval with IloscDni 3, MIES for one with IloscDni 1,
        /// and day otherwise. For example 'co miesiąc' becomes 'CO MIESIĄC', which contains none of
        /// the first three and so reaches MIES. The result is null when no matching interval row
        /// exists, and the caller then uses its default.
        /// </summary>
        private static Interwal ResolveInterwal(IFakturaDBContextUnitOfWork unitOfWork, string coIleWystaw)
        {
            string value = (coIleWystaw ?? string.Empty).Trim().ToUpperInvariant();
            if (value.Contains("TYDZ"))
            {
                return unitOfWork.Interwaly.Where(x => (int)x.TypInterwalu == (int)TypInterwalu.tydzien).FirstOrDefault();
            }
            if (value.Contains("ROK"))
            {
                return unitOfWork.Interwaly.Where(x => (int)x.TypInterwalu == (int)TypInterwalu.rok).FirstOrDefault();
            }
            if (value.Contains("KWARTA"))
            {
                return unitOfWork.Interwaly.Where(x => (int)x.TypInterwalu == (int)TypInterwalu.miesiac && x.IloscDni == 3).FirstOrDefault();
            }
            if (value.Contains("MIES"))
            {
                return unitOfWork.Interwaly.Where(x => (int)x.TypInterwalu == (int)TypInterwalu.miesiac && x.IloscDni == 1).FirstOrDefault();
            }
            return unitOfWork.Interwaly.Where(x => (int)x.TypInterwalu == (int)TypInterwalu.dzien).FirstOrDefault();
        }

        private int ImportCykliczneFromMdb(string cyklicznePath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            // Unlike the Dokumenty.mdb imports, errors while loading these tables are not caught
            // here and reach the caller.
            DataTable nagl = MdbHelper.LoadTable(cyklicznePath, "SELECT * FROM NaglWzorca");
            DataTable firmy = MdbHelper.LoadTable(cyklicznePath, "SELECT * FROM Firmy");
            if (nagl == null || nagl.Rows.Count == 0)
            {
                return 0;
            }

            // These are the fallbacks for every template: the payment form flagged Domyslna,
            // otherwise the first payment form, and the first interval row.
            FormaPlatnosci formaDomyslna =
                unitOfWork.FormyPlatnosci.Where(x => x.Domyslna).FirstOrDefault() ??
                unitOfWork.FormyPlatnosci.FirstOrDefault();
            Interwal interwalDomyslny = unitOfWork.Interwaly.FirstOrDefault();

            int imported = 0;
            foreach (DataRow row in nagl.Rows)
            {
                // The legacy ID serves only to find this template's rows in Firmy; a missing ID
                // becomes 0.
                int wzorzecId = ParseIntOrDefault(row, "ID", 0);
                FakturaCykliczna wzorzec = unitOfWork.FakturyCykliczne.Create(true);
                wzorzec.TypDokumentuID = ResolveCyklicznyTypDokumentuId(unitOfWork, SafeString(row, "RodzajDOkumentu"));
                // The payment form is matched by exact name against the legacy Platnosc text.
                wzorzec.FormaPlatnosci = unitOfWork.FormyPlatnosci.Where(x => x.Name == SafeString(row, "Platnosc")).FirstOrDefault() ?? formaDomyslna;
                wzorzec.Interwal = ResolveInterwal(unitOfWork, SafeString(row, "CoIleWystaw")) ?? interwalDomyslny;
                wzorzec.DataWystawieniaOD = ParseDateOrDefault(row, "DataOd", DateTime.Today);
                // DateTime.MinValue marks a missing end date. It becomes null and leaves
                // isDataZakonczenia false, so the template has no end.
                DateTime dataDo = ParseDateOrDefault(row, "DataDo", DateTime.MinValue);
                wzorzec.DataWystawieniaDO = dataDo == DateTime.MinValue ? (DateTime?)null : dataDo;
                wzorzec.isDataZakonczenia = wzorzec.DataWystawieniaDO.HasValue;
                wzorzec.WartoscNetto = ParseDecimalOrZero(row, "WartNetto");
                wzorzec.WartoscBrutto = ParseDecimalOrZero(row, "WartBrutto");

                if (firmy != null && firmy.Rows.Count > 0)
                {
                    // DataTable.Select filters Firmy with an expression such as 'IDWzorca = 7'.
                    // Contractors are matched by exact name, unknown names are ignored, and a
                    // contractor already on the template is not added twice.
                    foreach (DataRow firmaRow in firmy.Select("IDWzorca = " + wzorzecId))
                    {
                        string nazwa = SafeString(firmaRow, "Nazwa");
                        if (string.IsNullOrWhiteSpace(nazwa))
                        {
                            continue;
                        }
                        Kotrahent kontrahent = unitOfWork.Kotrahenci.Where(x => x.Name == nazwa).FirstOrDefault();
                        if (kontrahent != null && !wzorzec.Kotrahenci.Any(x => x.KotrahentID == kontrahent.KotrahentID))
                        {
                            wzorzec.Kotrahenci.Add(kontrahent);
                        }
                    }
                }

                // A template lacking a payment form, an interval or a document type is neither
                // added nor counted.
                if (wzorzec.FormaPlatnosci != null && wzorzec.Interwal != null && wzorzec.TypDokumentuID != 0)
                {
                    unitOfWork.FakturyCykliczne.Add(wzorzec);
                    imported++;
                }
            }

            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }
            return imported;
        }

        /// <summary>
        /// Each step uses a new unit of work from CreateUnitOfWork. A caught failure is logged and
        /// the following steps still run; the returned value is the sum of the counts the steps
        /// report.
        /// </summary>
        private int ImportPozostale(string dataDir, IFakturaDBContextUnitOfWork unitOfWork)
        {
            int imported = 0;

            // dane podatnika (Faktury.mdb)
            string fakturyMdb = Path.Combine(dataDir, "Faktury.mdb");
            if (File.Exists(fakturyMdb))
            {
                // This step adds 1 whenever Faktury.mdb exists, whatever ImportDanePodatnika did,
                // and its exceptions are not caught here.
                DokumentCollectionViewModel.Create(null).ImportDanePodatnika(fakturyMdb);
                imported++;
            }

            // Słowniki .dat
            try
            {
                imported += Desktop2.Importing.Vb6FlatFileImporter.ImportSlownikiDat(dataDir, CreateUnitOfWork());
            }
            catch (Exception ex)
            {
                LogLegacyImport("ImportPozostale/slowniki: " + ex.Message);
            }
            PumpUiEvents();

            // Dokumenty.mdb - noty korygujace i MM
            string dokumentyMdb = Path.Combine(dataDir, "Dokumenty.mdb");
            // Notes and MM are wrapped separately, so a failure while importing notes still lets
            // the MM import run.
            if (File.Exists(dokumentyMdb))
            {
                try
                {
                    imported += ImportNotyKorygujaceFromMdb(dokumentyMdb, CreateUnitOfWork());
                }
                catch (Exception ex)
                {
                    LogLegacyImport("ImportPozostale/noty: " + ex.Message);
                }
                PumpUiEvents();

                try
                {
                    imported += ImportMmFromMdb(dokumentyMdb, CreateUnitOfWork());
                }
                catch (Exception ex)
                {
                    LogLegacyImport("ImportPozostale/MM: " + ex.Message);
                }
            }

            return imported;
        }

        /// <summary>
        /// The user picks Faktury.mdb and its folder is returned as the legacy data directory.
        /// ShowDialog returns bool?, so comparing with true treats both false and null as a cancel,
        /// which yields null.
        /// </summary>
        private string SelectLegacyDataDirectory()
        {
            var dialog = new OpenFileDialog();
            dialog.DefaultExt = ".mdb";
            dialog.Filter = "Faktury.mdb|Faktury.mdb|Wszystkie pliki|*.*";
            if (dialog.ShowDialog() != true)
            {
                return null;
            }
            return Path.GetDirectoryName(dialog.FileName);
        }

        #endregion

        /// <summary>
        /// FKorekta appears both in this list and in TypySprzedazoweAnaliz.
        /// </summary>
        private static readonly List<TypyDokumentowEnum> TypyZakupoweAnaliz = new List<TypyDokumentowEnum>
        {
            TypyDokumentowEnum.FVZakup,
            TypyDokumentowEnum.FKorekta,
            TypyDokumentowEnum.FWNT,
        };

        private static readonly List<TypyDokumentowEnum> TypySprzedazoweAnaliz = new List<TypyDokumentowEnum>
        {
            TypyDokumentowEnum.Paragon,
            TypyDokumentowEnum.FKorekta,
            TypyDokumentowEnum.FWDT,
            TypyDokumentowEnum.Feksportowa,
            TypyDokumentowEnum.Fmarza,
            TypyDokumentowEnum.FVSprzedaz,
            TypyDokumentowEnum.Rachunek
        };
    }
}
