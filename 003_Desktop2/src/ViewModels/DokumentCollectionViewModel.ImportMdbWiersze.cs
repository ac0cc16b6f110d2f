/*
 * Keeps the document-list filter state (time filter, date range, document type) in application
 * settings and reapplies the filter whenever one of them changes. It also imports documents from a
 * legacy MDB database, loading tables by name with fallback names for the invoice table. Typed
 * values are read leniently from DataRows, and each lookup (payment form, VAT rate, unit,
 * currency, payment term, contractor, goods) is either resolved through the unit of work passed in
 * or created. Item rows and contractor rows are tied to a document by the `poz_id` and `typ`
 * columns, and CreateDokument delegates to CreateDokumentCore and detaches a half-built document
 * when that fails.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Runtime;
using System.Windows.Controls;

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
            public IEnumerable<FilterExpressionInfo<Dokument>> FiltersTime
            {
                get { return filtersTime; }
            }

            /// <summary>
            /// Backed by the application setting rather than a field. The setter saves settings at
            /// once, then raises ZakresDatAktywny because that computed property depends on this
            /// value, and only then refilters.
            /// </summary>
            public string FilterTime
            {
                get
                {
                    return Desktop2.Properties.Settings.Default.FilterTime;
                }
                set
                {

                    Desktop2.Properties.Settings.Default.FilterTime = value;
                    Desktop2.Properties.Settings.Default.Save();
                    // ZakresDatAktywny has no setter and is derived from the setting, so without
                    // this notification a bound control would keep showing the old state.
                    this.RaisePropertyChanged(x => x.ZakresDatAktywny);
                    FiltryChange();
                }
            }

            public bool ZakresDatAktywny
            {
                // True only when the stored filter text exactly equals the date-range resource
                // string.
                get { return Desktop2.Properties.Settings.Default.FilterTime == Properties.Resources.DokumentCollection_ZakresDat; }
            }

            /// <summary>
            /// The setter mirrors the value into settings as a string but does not call Save,
            /// unlike FilterTime. A null date becomes an empty string, because Nullable.ToString
            /// returns "" when there is no value, and OnInitializeInRuntime skips empty strings
            /// when restoring.
            /// </summary>
            public DateTime? DataOd
            {
                get { return _DataOd; }
                set
                {
                    _DataOd = value;
                    // ToString formats with the current culture and the value is later read back
                    // with Convert.ToDateTime, which also uses the current culture, so restoring
                    // depends on the culture staying the same.
                    Desktop2.Properties.Settings.Default.DataOdListaDok = value.ToString();
                    FiltryChange();
                }
            }

            /// <summary>
            /// Same pattern as DataOd, writing to the DataDoListaDok setting.
            /// </summary>
            public DateTime? DataDo
            {
                get { return _DataDo; }
                set
                {
                    _DataDo = value;
                    Desktop2.Properties.Settings.Default.DataDoListaDok = value.ToString();
                    FiltryChange();
                }
            }

            /// <summary>
            /// Each read opens a new FakturaDBContext, filters types by GlobalVar.KategoriaDok and
            /// copies them into a new collection before the context is disposed, so every access
            /// queries the database and returns a new instance.
            /// </summary>
            public ObservableCollection<TypDokumentu> TypyDokumentow
            {
                get
                {
                    using (var callCtx = new FakturaDBContext())
                    {
                        return new ObservableCollection<TypDokumentu>(callCtx.TypyDokumentow.Where(x => x.KategoriaDokumentow.KategorieDokumentowEnum == GlobalVar.KategoriaDok));
                    }
                }
            }

            /// <summary>
            /// A null selection is stored as "", and the restore step in OnInitializeInRuntime
            /// skips both "" and "0".
            /// </summary>
            public int? SelectedTyp
            {
                get
                {return _SelectedTyp; }
                set
                {
                    _SelectedTyp = value;
                    Desktop2.Properties.Settings.Default.SelectedTyp = value.ToString();

                    FiltryChange();
                }
            }

            public IEnumerable<FilterExpressionInfo<Dokument>> Filters
            {
                get { return filters; }
            }

            /// <summary>
            /// Order matters: base initialization first, then the sales checkbox is set and
            /// SprzedazCheck runs, then saved dates and type are restored through their setters.
            /// Each setter calls FiltryChange and writes its setting back, and a final FiltryChange
            /// runs once all values are in place.
            /// </summary>
            protected override void OnInitializeInRuntime()
            {
                base.OnInitializeInRuntime();

                isSprzedazCheck = true;
                this.RaisePropertyChanged(p => isSprzedazCheck);
                SprzedazCheck();

                if (Desktop2.Properties.Settings.Default.DataDoListaDok != "")
                    DataDo = Convert.ToDateTime(Desktop2.Properties.Settings.Default.DataDoListaDok);

                if (Desktop2.Properties.Settings.Default.DataOdListaDok != "")
                    DataOd = Convert.ToDateTime(Desktop2.Properties.Settings.Default.DataOdListaDok);

                // Convert.ToInt16 throws for text outside the short range or not numeric, so a
                // corrupted setting fails initialization rather than being ignored.
                if (Desktop2.Properties.Settings.Default.SelectedTyp != "" && Desktop2.Properties.Settings.Default.SelectedTyp != "0")
                    SelectedTyp = Convert.ToInt16(Desktop2.Properties.Settings.Default.SelectedTyp);




                FiltryChange();
            }

            /// <summary>
            /// Plain auto-properties with no change notification of their own, which is why
            /// OnInitializeInRuntime raises the notification for isSprzedazCheck itself.
            /// </summary>
            public bool isSprzedazCheck { get; set; }
            public bool isZakupCheck { get; set; }
            public bool isZamowienieCheck { get; set; }

            /// <summary>
            /// Never returns null. If the requested table has rows it is returned. For "faktury"
            /// (any case) the candidate names are tried in order and the first with rows wins. For
            /// example, if "faktury" fails to load, "faktura" loads empty and "dokumenty" has rows,
            /// then "dokumenty" is returned. If none has rows, the first loaded table is kept, else
            /// an empty table named after the request.
            /// </summary>
            public static DataTable GetDataFromMDBTable(string mdbPath, string tableName)
            {
                DataTable selectedData = TryLoadTable(mdbPath, tableName);
                if (selectedData != null && selectedData.Rows.Count > 0)
                    return selectedData;

                if (tableName.Equals("faktury", StringComparison.OrdinalIgnoreCase))
                {
                    var candidates = new[] { "faktura", "dokumenty", "dokument" };
                    foreach (var candidate in candidates)
                    {
                        DataTable fallback = TryLoadTable(mdbPath, candidate);
                        if (fallback != null && fallback.Rows.Count > 0)
                            return fallback;
                        // Only takes a fallback when the requested table failed to load; an empty
                        // but loaded "faktury" table stays the preferred result.
                        if (selectedData == null && fallback != null)
                            selectedData = fallback;
                    }
                }

                return selectedData ?? new DataTable(tableName);
            }

            private static DataTable TryLoadTable(string mdbPath, string tableName)
            {
                try
                {
                    // Any "]" is removed from the name so it cannot close the bracketed identifier
                    // early.
                    return Importing.MdbHelper.LoadTable(mdbPath, "Select * from [" + tableName.Replace("]", string.Empty) + "]");
                }
                catch
                {
                    // Any exception becomes null, which lets the caller tell "could not load"
                    // (null) apart from "loaded but empty".
                    return null;
                }
            }

            /// <summary>
            /// Returns 0 as the "no type" value when the name is blank, not recognized by
            /// LegacyTypDokumentu, or has no matching database type.
            /// </summary>
            private int GetTypDokumentu(string name)
            {
                string normalized = (name ?? string.Empty).Trim();
                if (normalized.Length == 0)
                    return 0;

                TypyDokumentowEnum? typ = Importing.LegacyTypDokumentu.Rozpoznaj(normalized);
                if (typ != null)
                    return GetTypDokumentuIdByEnum(typ.Value);

                return 0;
            }

            private int GetTypDokumentuIdByEnum(TypyDokumentowEnum typ)
            {
                // Opens its own unit of work on each call instead of taking one like the other
                // helpers, and returns 0 when no type carries this enum value.
                return CreateUnitOfWork().TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == typ)?.TypDokumentuID ?? 0;
            }
           

            /// <summary>
            /// Gives an empty string instead of null for a null row, a row without a table, a
            /// missing column, null or DBNull, so callers can compare against "" directly.
            /// </summary>
            public string GetStringData(DataRow dt, string name)
            {
                if (dt == null || dt.Table == null || !dt.Table.Columns.Contains(name))
                    return string.Empty;

                object value = dt[name];
                if (value == null || value == DBNull.Value)
                    return string.Empty;

                return value.ToString() ?? string.Empty;
            }

            /// <summary>
            /// Uses -1 as the failure value for a missing column, DBNull, blank text or text that
            /// is not an integer, so a stored -1 cannot be told apart from a failure. Parsing tries
            /// the current culture first, then invariant. NumberStyles.Integer allows surrounding
            /// spaces, so " 7 " gives 7, but rejects "7.5", which gives -1.
            /// </summary>
            public int GetIntData(DataRow dt, string name)
            {
                if (dt == null || dt.Table == null || !dt.Table.Columns.Contains(name))
                    return -1;

                object value = dt[name];
                if (value == null || value == DBNull.Value)
                    return -1;

                string raw = value.ToString();
                if (string.IsNullOrWhiteSpace(raw))
                    return -1;

                if (Int32.TryParse(raw, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value2) ||
                    Int32.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out value2))
                {
                    return value2;
                }

                return -1;
            }

            /// <summary>
            /// Returns 0 on any failure, so a missing amount and a real zero look the same. Text
            /// that does not parse under the current culture is retried with the invariant culture,
            /// where "." is the decimal separator. For example, "12.50" in a culture using "," for
            /// decimals falls through to the second parse and yields 12.50.
            /// </summary>
            public decimal GetCurrencyData(DataRow dt, string name)
            {
                if (dt == null || dt.Table == null || !dt.Table.Columns.Contains(name))
                    return 0.0m;

                object value = dt[name];
                if (value == null || value == DBNull.Value)
                    return 0.0m;

                string raw = value.ToString();
                if (string.IsNullOrWhiteSpace(raw))
                    return 0.0m;

                if (decimal.TryParse(raw, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal value2) ||
                    decimal.TryParse(raw, NumberStyles.Number, CultureInfo.InvariantCulture, out value2))
                {
                    return value2;
                }

                return 0.0m;
            }

            /// <summary>
            /// A value already typed as DateTime is returned as is. Anything else is turned into
            /// text and parsed with the current culture, and null is returned when that text is
            /// blank or unparseable.
            /// </summary>
            public DateTime? GetDateData(DataRow dt, string name)
            {
                if (dt == null || dt.Table == null || !dt.Table.Columns.Contains(name))
                    return null;

                object value = dt[name];
                if (value == null || value == DBNull.Value)
                    return null;
                
                        if (value is DateTime date)
                    {
                        return date;
                    }
                    else
                    {
                        string raw = value.ToString();
                        if (string.IsNullOrWhiteSpace(raw))
                            return null;
                        else if (DateTime.TryParse(raw, out DateTime date2))
                        {
                            return date2;
                        }
                    
                        return null;
                    }                
            }

            /// <summary>
            /// Never returns null. It tries an exact match on the trimmed name, then a trimmed
            /// case-insensitive match over the whole list loaded into memory, then the default
            /// form, then any form. If the table is empty it creates and adds a new form named
            /// after the input or the DokumentCollection_Przelew resource when the input is blank.
            /// A blank name skips the name matches.
            /// </summary>
            public FormaPlatnosci GetFormaPlatnosci(string name, IFakturaDBContextUnitOfWork unitOfWork)
            {
                string normalized = (name ?? string.Empty).Trim();
                FormaPlatnosci entity = null;
                if (!string.IsNullOrWhiteSpace(normalized))
                    entity = unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Name == normalized);

                if (entity == null && !string.IsNullOrWhiteSpace(normalized))
                    entity = unitOfWork.FormyPlatnosci.ToList().FirstOrDefault(x => string.Equals((x.Name ?? string.Empty).Trim(), normalized, StringComparison.OrdinalIgnoreCase));

                if (entity == null)
                {
                    entity = unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.FormyPlatnosci.FirstOrDefault();
                }

                if (entity == null)
                {
                    entity = unitOfWork.FormyPlatnosci.Create();
                    entity.Name = string.IsNullOrWhiteSpace(normalized) ? Properties.Resources.DokumentCollection_Przelew : normalized;
                    unitOfWork.FormyPlatnosci.Add(entity);
                }

                return entity;
            }

        public StawkaVAT GetStawkaVAT(string name, IFakturaDBContextUnitOfWork unitOfWork)
        {
            // Matches the name exactly without trimming and returns null when nothing matches;
            // CreatePozycje handles the null.
            var returnStawkaVAT = unitOfWork.StawkiVAT.Where(x => x.Name == name).FirstOrDefault();
            if (returnStawkaVAT == null)
            {
                return null;
            }
            else
            {
                return returnStawkaVAT;
            }
        }

            public JednostkaMiary GetJednostka(string name, IFakturaDBContextUnitOfWork unitOfWork)
            {
            // Exact, untrimmed name match with null on a miss; the caller decides the fallback.
            var returnJednostkaMiary = unitOfWork.JednostkiMiary.Where(x => x.Name == name).FirstOrDefault();
            if (returnJednostkaMiary == null)
            {
                return null;
            }
            else
            {
                return returnJednostkaMiary;
            }
                
            }

            /// <summary>
            /// Falls back to the first currency when the name does not match. First throws
            /// InvalidOperationException when there are no currencies at all.
            /// </summary>
            public Waluta GetWaluta(string name, IFakturaDBContextUnitOfWork unitOfWork)
            {
           var returnWalutyTytulem = unitOfWork.Waluty.Where(x => x.Name == name).FirstOrDefault();
            Waluta returnWaluty;

            if (returnWalutyTytulem == null)
            {
                returnWaluty = unitOfWork.Waluty.First();
            }
            else
            {
                returnWaluty = returnWalutyTytulem;
            }

            return returnWaluty;
        }

            /// <summary>
            /// Blank or "BEZ OPISU" returns the first existing term, which may be null. Otherwise
            /// an exact name match wins, then the "###" day-count form is tried, and any other name
            /// produces a new term carrying that name.
            /// </summary>
            public TerminZaplaty GetTerminZaplaty(string name, IFakturaDBContextUnitOfWork unitOfWork)
            {
                name = (name ?? string.Empty).Trim();

                // Legacy “brak” convention: empty/“BEZ OPISU” -> pick the first existing one.
                if (string.IsNullOrWhiteSpace(name) || name.Equals("BEZ OPISU", StringComparison.OrdinalIgnoreCase))
                {
                    var existing = unitOfWork.TerminyZaplaty.FirstOrDefault();
                    return existing;
                }

                var byName = unitOfWork.TerminyZaplaty.FirstOrDefault(x => x.Name == name);
                if (byName != null)
                    return byName;

                // The number is taken from everything after the first three characters. For
                // example, "###14" looks for a term with IloscDni 14 and, if none exists, creates
                // one named "14 dni". When the rest is not an integer, parsing fails and the name
                // falls through to the generic creation below.
                if (name.Contains("###"))
                {
                    int ilosc = 0;
                    if (int.TryParse(name.Substring(3), out ilosc))
                    {
                        var byDays = unitOfWork.TerminyZaplaty.FirstOrDefault(x => x.IloscDni == ilosc);
                        if (byDays != null)
                            return byDays;

                        var created = unitOfWork.TerminyZaplaty.Create();
                        created.Name = ilosc + " dni";
                        created.IloscDni = ilosc;
                        return created;
                    }
                }

                // Blank and "BEZ OPISU" names already returned above, so any name reaching here
                // becomes a new term with only its Name set and no day count.
                if (!string.IsNullOrWhiteSpace(name) && !name.Equals("BEZ OPISU", StringComparison.OrdinalIgnoreCase))
                {
                    var created = unitOfWork.TerminyZaplaty.Create();
                    created.Name = name;
                    return created;
                }

                return null;
            }

            /// <summary>
            /// Only 2 selects gross pricing; every other value, including the -1 that GetIntData
            /// returns for a missing column, means net.
            /// </summary>
            public SposobSprzedazy GetSposobLiczenia(int wartosc)
            {
                if (wartosc == 2)
                {
                    return SposobSprzedazy.brutto;
                }
                else
                {
                    return SposobSprzedazy.netto;
                }
            }

            private bool GetBoolFromInt(DataRow dt, string name)
            {
                // True only for exactly 1; 0, other numbers and the -1 failure value all give
                // false.
                return GetIntData(dt, name) == 1;
            }

            //pozycja
            public List<PozycjaDokumentu> CreatePozycje(int index, IFakturaDBContextUnitOfWork unitOfWork, DataTable dt, SposobSprzedazy sposob, Dokument dok = null)
            {
                // Returns an empty list when the item table is null or lacks `poz_id` or `typ`.
                // Otherwise it takes the rows of this document with `typ` 0 and, for each one,
                // strips markers from the name, finds or creates the goods, resolves the VAT rate
                // and unit, and copies amounts and prices. `dok` may be null and is passed on to
                // the marker helpers unchanged.
                List<PozycjaDokumentu> pozList = new List<PozycjaDokumentu>();

                if (dt == null || !dt.Columns.Contains("poz_id") || !dt.Columns.Contains("typ"))
                    return pozList;

                foreach (DataRow oRow in dt.Select("poz_id = " + index.ToString() + " AND typ = 0"))
                {
                    Towar towar = null;
                    string kod = GetStringData(oRow, "kod");
                    string nazwa = GetStringData(oRow, "nazwa");
                    int importGtuNr;
                    string importProcedura;
                    // The cleaned name, not the raw one, is used for the goods lookup and any new
                    // goods name. The GTU number and procedure found in the markers come back
                    // through the out parameters.
                    nazwa = Importing.LegacyItemMarkers.UsunZnaczniki(nazwa, out importGtuNr, out importProcedura);
                    // Markers on any single item are applied to the whole document.
                    if (importGtuNr > 0)
                        Importing.LegacyItemMarkers.UstawGtuNaDokumencie(dok, importGtuNr);
                    if (importProcedura != null)
                        Importing.LegacyItemMarkers.UstawProcedureNaDokumencie(dok, importProcedura);
                  

                    // With a code, both symbol and name must match, so the same name under a
                    // different code creates new goods. Without a code, the first goods with that
                    // name are used.
                    if (kod != "")
                    {
                        towar = unitOfWork.Towary.Where(x => x.Symbol == kod && x.Name == nazwa).FirstOrDefault();
                    }
                    else
                    {
                        towar = unitOfWork.Towary.Where(x => x.Name == nazwa).FirstOrDefault();
                    }

                    if (towar == null)
                    {
                        towar = unitOfWork.Towary.Create();
                        // New goods are only linked through pozycja.Towar below; a blank cleaned
                        // name gets a fixed placeholder name.
                        towar.Name = string.IsNullOrWhiteSpace(nazwa) ? "Pozycja importowana" : nazwa;
                        towar.Symbol = kod;
                        towar.isTowar = true;
                        towar.TypTowaruEnum = FakturaData.TypTowaruEnum.Towar;

                        string importPkwiu = GetStringData(oRow, "pkwiu");
                        if (!string.IsNullOrWhiteSpace(importPkwiu))
                            towar.PKWiU = importPkwiu.Trim();

                        string importCn = GetStringData(oRow, "kodCN");
                        if (!string.IsNullOrWhiteSpace(importCn))
                            towar.CN = importCn.Trim();

                        if (importGtuNr > 0)
                            towar.WszystkieTag = Exporting.GtuKody.ZnajdzPoNumerze(importGtuNr);

                        // Imported goods stay outside the price list unless the
                        // AutoDodajTowaryDoCennika setting is on.
                        towar.SpozaCennika = !Desktop2.Properties.Settings.Default.AutoDodajTowaryDoCennika;
                    }

                    PozycjaDokumentu pozycja = unitOfWork.PozycjeDokumentu.Create();
                    // The raw tag is tried first. On a miss, a blank tag or one the helper does
                    // not accept as a rate becomes "23%" and is looked up again, and only if that
                    // also fails is a new rate created. By the end `stawka` is never null, which
                    // the price calculation below relies on.
                    StawkaVAT stawka = GetStawkaVAT(GetStringData(oRow, "stawka_vat"), unitOfWork);
                    if (stawka == null)
                    {
                        string vatTag = GetStringData(oRow, "stawka_vat");
                        if (string.IsNullOrWhiteSpace(vatTag))
                            vatTag = "23%";
                        if (!StawkiVatHelper.WygladaNaStawke(vatTag))
                            vatTag = "23%";

                        stawka = GetStawkaVAT(vatTag, unitOfWork);
                        if (stawka == null)
                        {
                            // Fallback: create missing rate with reasonable defaults.
                            stawka = unitOfWork.StawkiVAT.Create();
                            stawka.Name = vatTag;
                            stawka.RodzajStawkiVATID = 1;
                            stawka.Wartosc = StawkiVatHelper.WartoscProcentowa(vatTag);
                        }
                    }
                    pozycja.StawkaVAT = stawka;

                    // A missing unit falls back to the default or first unit only when the row's
                    // `jm` is blank. A non-blank unknown unit such as "m2" skips that and creates
                    // a new unit named "m2"; a blank one on an empty table becomes "szt".
                    JednostkaMiary jednostka = GetJednostka(GetStringData(oRow, "jm"), unitOfWork);
                    if (jednostka == null)
                    {
                        string jm = GetStringData(oRow, "jm");
                        if (string.IsNullOrWhiteSpace(jm))
                            jednostka = unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.JednostkiMiary.FirstOrDefault();
                        if (jednostka == null)
                        {
                            jednostka = unitOfWork.JednostkiMiary.Create();
                            jednostka.Name = string.IsNullOrWhiteSpace(jm) ? "szt" : jm.Trim();
                        }
                    }
                    pozycja.JednostkaMiary = jednostka;

                    pozycja.Towar = towar;
                    // The item name comes from the goods, so it is the cleaned or placeholder name
                    // rather than the raw row text.
                    pozycja.NazwaPozycji = towar.Name;
                    // New goods still have ID 0, so for them only the navigation property links
                    // the item.
                    if (towar.TowarID != 0)
                        pozycja.TowarID = towar.TowarID;

                    pozycja.Ilosc = GetCurrencyData(oRow, "ilosc");
                    // Only a positive discount is written; 0, a missing column (-1) and fractional
                    // text that fails integer parsing all leave the item's default.
                    int importRabat = GetIntData(oRow, "rabat");
                    if (importRabat > 0)
                        pozycja.Rabat = importRabat;
                    // Stored totals are copied as they are and are not recomputed from quantity
                    // and price.
                    pozycja.KwotaVAT = GetCurrencyData(oRow, "kwota_vat");
                    pozycja.WartoscNetto = GetCurrencyData(oRow, "wart_netto");
                    pozycja.WartoscBrutto = GetCurrencyData(oRow, "wart_brutto");

                    // Both modes read the same `cena_netto` column. In net mode it is taken as the
                    // net price and the gross price is derived; in gross mode the same value is
                    // taken as the gross price and the net price is derived from it with the
                    // item's VAT rate.
                    if (sposob == SposobSprzedazy.netto)
                    {
                        pozycja.CenaNetto = GetCurrencyData(oRow, "cena_netto");
                        pozycja.CenaBrutto = Calculations.WyliczBrutto(pozycja.CenaNetto, pozycja.StawkaVAT.Wartosc);
                    }
                    else
                    {
                        pozycja.CenaBrutto = GetCurrencyData(oRow, "cena_netto");
                        pozycja.CenaNetto = Calculations.WyliczNetto(pozycja.CenaBrutto, pozycja.StawkaVAT.Wartosc);
                    }

                    pozList.Add(pozycja);
                }

                return pozList;
            }

            /// <summary>
            /// Falls back to the shared unknown-contractor record when the table lacks the key
            /// columns or has no row for this document and `typ`. Otherwise it looks for an
            /// existing contractor by name plus NIP, then name alone, then NIP alone, and creates a
            /// new one from the row only when none matches and the name is usable.
            /// </summary>
            public Kotrahent GetKotrahent(int index, IFakturaDBContextUnitOfWork unitOfWork, int isSprzedaz, DataTable dt)
            {
                if (dt == null || !dt.Columns.Contains("poz_id") || !dt.Columns.Contains("typ"))
                    return GetOrCreateUnknownKotrahent(unitOfWork);

                var matches = dt.Select("poz_id = " + index.ToString() + " AND typ = " + isSprzedaz.ToString());
                if (matches == null || matches.Length == 0)
                    return GetOrCreateUnknownKotrahent(unitOfWork);

                // Old MDB may contain multiple rows for the same document (e.g. one with real data, another with ‘xxx…’).
                // Prefer a non-junk row so we don’t fall back to the unknown-contractor placeholder.
                DataRow oRow = matches.FirstOrDefault(x => !IsInvalidCompanyName(GetStringData(x, "nazwa"))) ?? matches[0];

                string name = GetStringData(oRow, "nazwa");
                string adress = GetStringData(oRow, "adres");
                string code = GetStringData(oRow, "kod");
                string city = GetStringData(oRow, "miesc");
                string phone = GetStringData(oRow, "tel");
                string faks = GetStringData(oRow, "fax");
                string email = GetStringData(oRow, "email");
                string www = GetStringData(oRow, "www");
                string nip = GetStringData(oRow, "nip");
                string regon = GetStringData(oRow, "regon");

                Kotrahent kotrahent = null;
                // For example, name "ABC" with NIP "1" against a stored "ABC" with NIP "2" fails
                // the first lookup and then returns that stored "ABC" through the name-only
                // lookup.
                if (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(nip))
                    kotrahent = unitOfWork.Kotrahenci.FirstOrDefault(x => x.Name == name && x.NIP == nip);

                if (kotrahent == null && !string.IsNullOrWhiteSpace(name))
                    kotrahent = unitOfWork.Kotrahenci.FirstOrDefault(x => x.Name == name);

                if (kotrahent == null && !string.IsNullOrWhiteSpace(nip))
                    kotrahent = unitOfWork.Kotrahenci.FirstOrDefault(x => x.NIP == nip);

                if (kotrahent != null)
                    return kotrahent;

                // A junk name reaches this point only when no lookup matched, so a junk name with
                // a known NIP still returns the existing contractor found by NIP above.
                if (IsInvalidCompanyName(name))
                    return GetOrCreateUnknownKotrahent(unitOfWork);

                kotrahent = unitOfWork.Kotrahenci.Create();
                kotrahent.Name = name;
                kotrahent.Adress = adress;
                kotrahent.Code = code;
                kotrahent.City = city;
                kotrahent.Phone = phone;
                kotrahent.Faks = faks;
                kotrahent.Email = email;
                kotrahent.WWW = www;
                kotrahent.NIP = nip;
                kotrahent.Regon = regon;

                // The new contractor gets the default payment form, else the first one, and keeps
                // no form when the table is empty.
                var defaultFormaPlatnosci = unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.FormyPlatnosci.FirstOrDefault();
                if (defaultFormaPlatnosci != null)
                    kotrahent.FormaPlatnosciID = defaultFormaPlatnosci.FormaPlatnosciID;

                return kotrahent;
            }

            /// <summary>
            /// Copies contractor data onto document header snapshot fields.
            /// </summary>
            private void UstawSnapshotNabywcy(Dokument dok, DataTable dt, int index, int isSprzedaz)
            {
                // Uses the same row choice as GetKotrahent. It leaves the document untouched when
                // there is no row or the chosen name is junk. Otherwise it overwrites every buyer
                // field, writing empty strings for columns the row lacks.
                if (dok == null || dt == null || !dt.Columns.Contains("poz_id") || !dt.Columns.Contains("typ"))
                    return;

                var matches = dt.Select("poz_id = " + index.ToString() + " AND typ = " + isSprzedaz.ToString());
                if (matches == null || matches.Length == 0)
                    return;

                DataRow oRow = matches.FirstOrDefault(x => !IsInvalidCompanyName(GetStringData(x, "nazwa"))) ?? matches[0];
                string nazwa = GetStringData(oRow, "nazwa");
                if (IsInvalidCompanyName(nazwa))
                    return;

                dok.NazwaNabywcy = nazwa;
                dok.AdresNabywcy = GetStringData(oRow, "adres");
                dok.KodNabywcy = GetStringData(oRow, "kod");
                dok.MiejscowoscNabywcy = GetStringData(oRow, "miesc");
                dok.TelefonNabywcy = GetStringData(oRow, "tel");
                dok.FaksNabywcy = GetStringData(oRow, "fax");
                dok.EmailNabywcy = GetStringData(oRow, "email");
                dok.WWWNabywcy = GetStringData(oRow, "www");
                dok.NIPNabywcy = GetStringData(oRow, "nip");
                dok.RegonNabywcy = GetStringData(oRow, "regon");
            }

            /// <summary>
            /// Legacy import / placeholder values — not a real counterparty name.
            /// </summary>
            private static bool IsInvalidCompanyName(string name)
            {
                // The check is done on the trimmed, lower-cased text: blank text, any run of only
                // "x" such as "XXxx", and the exact words "-", ".", "brak" and "bez nazwy" count
                // as junk. Blank text returns first, so All never runs on an empty string.
                string t = (name ?? string.Empty).Trim();
                if (string.IsNullOrWhiteSpace(t))
                    return true;
                string lower = t.ToLowerInvariant();
                if (lower.All(static c => c == 'x'))
                    return true;
                if (lower == "-" || lower == "." || lower == "brak" || lower == "bez nazwy")
                    return true;
                return false;
            }

            /// <summary>
            /// Looks up the placeholder by the DokumentCollection_NieznanyKontrahentImport resource
            /// name. It creates the placeholder only when missing, gives it the default or first
            /// payment form, and adds it to the unit of work.
            /// </summary>
            private static Kotrahent GetOrCreateUnknownKotrahent(IFakturaDBContextUnitOfWork unitOfWork)
            {
                string unknownName = Properties.Resources.DokumentCollection_NieznanyKontrahentImport;
                var existing = unitOfWork.Kotrahenci.FirstOrDefault(x => x.Name == unknownName);
                if (existing != null)
                    return existing;

                var kontrahent = unitOfWork.Kotrahenci.Create();
                kontrahent.Name = unknownName;
                var defaultFormaPlatnosci = unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.FormyPlatnosci.FirstOrDefault();
                if (defaultFormaPlatnosci != null)
                    kontrahent.FormaPlatnosciID = defaultFormaPlatnosci.FormaPlatnosciID;
                unitOfWork.Kotrahenci.Add(kontrahent);
                return kontrahent;
            }

            //dokument
            public Dokument CreateDokument(IFakturaDBContextUnitOfWork unitOfWork, DataRow rows, DataTable dtKotrahent, DataTable dtTowar)
            {
                Dokument dokForCleanup = null;
                // CreateDokumentCore reports through `dokForCleanup` the document it began
                // building, so a partly filled document can be found even when it returns null.
                var result = CreateDokumentCore(unitOfWork, rows, dtKotrahent, dtTowar, out dokForCleanup);
                if (result == null && dokForCleanup != null)
                    unitOfWork.Dokumenty.Detach(dokForCleanup);
                return result;
            }

        }
}
