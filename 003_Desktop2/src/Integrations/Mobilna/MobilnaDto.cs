/*
 * Defines the JSON bodies sent to the panel to export documents and price-list items and to mark
 * them by id. System.Text.Json maps each property to a snake_case key through JsonPropertyName.
 * Renaming a C# property therefore leaves the wire format unchanged, while editing a key string
 * changes it. Each request wrapper sends login, password and desktop id beside its payload. String
 * and list members start non-null, so an untouched object serialises empty strings and empty
 * arrays instead of nulls.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Desktop2.Integrations.Mobilna
{
    // ---------------- DTO export dokumentow ----------------
    // Nazwy pol jak w danych dokumentu pobieranych z panelu (MobilnaImportService).

    /// <summary>Dokument do eksportu: dane dokumentu, snapshot sprzedawcy, nabywcy i platnika, pozycje.</summary>
    public class DokumentExportDto
    {
        /// <summary>
        /// Integer codes and flags here have no enum behind them; they serialise as JSON numbers
        /// and stay 0 unless the caller sets them.
        /// </summary>
        [JsonPropertyName("typ_dokumentu")]        public int TypDokumentu { get; set; }
        /// <summary>
        /// String members default to "", so a freshly built document never sends null for them.
        /// Deserialising an explicit JSON null still overwrites that default.
        /// </summary>
        [JsonPropertyName("numer_dokumentu")]      public string NumerDokumentu { get; set; } = "";
        [JsonPropertyName("miejsce_wystawienia")]  public string MiejsceWystawienia { get; set; } = "";
        [JsonPropertyName("zamowienie_nr")]        public string ZamowienieNr { get; set; } = "";
        /// <summary>
        /// Dates travel as plain strings; their format is whatever the filling code writes, and
        /// nothing here parses or checks it.
        /// </summary>
        [JsonPropertyName("data_sprzedazy")]       public string DataSprzedazy { get; set; } = "";
        [JsonPropertyName("data_wystawienia")]     public string DataWystawienia { get; set; } = "";
        [JsonPropertyName("na_konto")]             public string NaKonto { get; set; } = "";
        [JsonPropertyName("uwagi")]                public string Uwagi { get; set; } = "";
        [JsonPropertyName("dodatkowy_tekst")]      public string DodatkowyTekst { get; set; } = "";
        [JsonPropertyName("sposob_zaplaty")]       public string SposobZaplaty { get; set; } = "";
        [JsonPropertyName("termin_zaplaty")]       public string TerminZaplaty { get; set; } = "";
        [JsonPropertyName("wycena_wg")]            public string WycenaWg { get; set; } = "";
        /// <summary>
        /// An int rather than a decimal amount, so it always serialises as a whole number.
        /// </summary>
        [JsonPropertyName("zaplacono")]            public int Zaplacono { get; set; }
        /// <summary>
        /// Without explicit values a document goes out as "PLN" with rate 1, so callers need to set
        /// both only for another currency.
        /// </summary>
        [JsonPropertyName("waluta")]               public string Waluta { get; set; } = "PLN";
        [JsonPropertyName("kurs_waluty")]          public decimal KursWaluty { get; set; } = 1M;
        [JsonPropertyName("korekta_nr_dokumentu")] public string KorektaNrDokumentu { get; set; } = "";
        [JsonPropertyName("liczenie")]             public int Liczenie { get; set; }
        [JsonPropertyName("naliczanie")]           public int Naliczanie { get; set; }
        /// <summary>
        /// Both KSeF fields are sent as "" until the caller fills them.
        /// </summary>
        [JsonPropertyName("ksef_number")]          public string KsefNumber { get; set; } = "";
        [JsonPropertyName("ksef_status")]          public string KsefStatus { get; set; } = "";
        /// <summary>
        /// The proc_ members are plain integers defaulting to 0; nothing in this class limits their
        /// values.
        /// </summary>
        [JsonPropertyName("proc_wsto_ee")]         public int ProcWstoEe { get; set; }
        [JsonPropertyName("proc_ied")]             public int ProcIed { get; set; }
        [JsonPropertyName("proc_tp")]              public int ProcTp { get; set; }
        [JsonPropertyName("proc_tt_wnt")]          public int ProcTtWnt { get; set; }
        [JsonPropertyName("proc_tt_d")]            public int ProcTtD { get; set; }
        [JsonPropertyName("proc_mr_t")]            public int ProcMrT { get; set; }
        [JsonPropertyName("proc_mr_uz")]           public int ProcMrUz { get; set; }
        [JsonPropertyName("proc_i_42")]            public int ProcI42 { get; set; }
        [JsonPropertyName("proc_i_63")]            public int ProcI63 { get; set; }
        [JsonPropertyName("proc_b_spv")]           public int ProcBSpv { get; set; }
        [JsonPropertyName("proc_b_spv_dostawa")]   public int ProcBSpvDostawa { get; set; }
        [JsonPropertyName("proc_b_mpv_prowizja")]  public int ProcBMpvProwizja { get; set; }
        /// <summary>
        /// These markers are ints rather than bools, so with default serializer options a JSON true
        /// or false would not deserialise into them.
        /// </summary>
        [JsonPropertyName("split_payment")]        public int SplitPayment { get; set; }
        [JsonPropertyName("jpk_dokument_typ")]     public string JpkDokumentTyp { get; set; } = "";
        [JsonPropertyName("wdt")]                  public int Wdt { get; set; }
        [JsonPropertyName("eksport")]              public int Eksport { get; set; }
        [JsonPropertyName("odwrotne_obciazenie")]  public int OdwrotneObciazenie { get; set; }

        /// <summary>
        /// Each party block has its own key prefix: sp_, na_ and pl_. Only the na_ block has
        /// na_kraj and na_dodatkowe_dane, and only the sp_ block has e-mail and web keys.
        /// </summary>
        [JsonPropertyName("sp_nazwa")]             public string SpNazwa { get; set; } = "";
        [JsonPropertyName("sp_adres")]             public string SpAdres { get; set; } = "";
        [JsonPropertyName("sp_miejscowosc")]       public string SpMiejscowosc { get; set; } = "";
        [JsonPropertyName("sp_kod_pocztowy")]      public string SpKodPocztowy { get; set; } = "";
        [JsonPropertyName("sp_telefon")]           public string SpTelefon { get; set; } = "";
        [JsonPropertyName("sp_faks")]              public string SpFaks { get; set; } = "";
        [JsonPropertyName("sp_email")]             public string SpEmail { get; set; } = "";
        [JsonPropertyName("sp_www")]               public string SpWww { get; set; } = "";
        [JsonPropertyName("sp_nip")]               public string SpNip { get; set; } = "";
        [JsonPropertyName("sp_regon")]             public string SpRegon { get; set; } = "";

        [JsonPropertyName("na_nazwa")]             public string NaNazwa { get; set; } = "";
        [JsonPropertyName("na_adres")]             public string NaAdres { get; set; } = "";
        [JsonPropertyName("na_miejscowosc")]       public string NaMiejscowosc { get; set; } = "";
        [JsonPropertyName("na_kod_pocztowy")]      public string NaKodPocztowy { get; set; } = "";
        [JsonPropertyName("na_kraj")]              public string NaKraj { get; set; } = "";
        [JsonPropertyName("na_telefon")]           public string NaTelefon { get; set; } = "";
        [JsonPropertyName("na_faks")]              public string NaFaks { get; set; } = "";
        [JsonPropertyName("na_nip")]               public string NaNip { get; set; } = "";
        [JsonPropertyName("na_regon")]             public string NaRegon { get; set; } = "";
        [JsonPropertyName("na_dodatkowe_dane")]    public string NaDodatkoweDane { get; set; } = "";

        [JsonPropertyName("pl_nazwa")]             public string PlNazwa { get; set; } = "";
        [JsonPropertyName("pl_adres")]             public string PlAdres { get; set; } = "";
        [JsonPropertyName("pl_miejscowosc")]       public string PlMiejscowosc { get; set; } = "";
        [JsonPropertyName("pl_kod_pocztowy")]      public string PlKodPocztowy { get; set; } = "";
        [JsonPropertyName("pl_telefon")]           public string PlTelefon { get; set; } = "";
        [JsonPropertyName("pl_faks")]              public string PlFaks { get; set; } = "";
        [JsonPropertyName("pl_nip")]               public string PlNip { get; set; } = "";
        [JsonPropertyName("pl_regon")]             public string PlRegon { get; set; } = "";

        /// <summary>
        /// Starts empty, so a document without items serialises as "pozycje": [] rather than null.
        /// </summary>
        [JsonPropertyName("pozycje")]              public List<PozycjaExportDto> Pozycje { get; set; } = new List<PozycjaExportDto>();
    }

    public class DokumentyExportRequest
    {
        /// <summary>
        /// Credentials travel inside every request body as ordinary JSON string fields.
        /// </summary>
        [JsonPropertyName("login")]      public string Login { get; set; } = "";
        [JsonPropertyName("password")]   public string Password { get; set; } = "";
        /// <summary>
        /// Takes the value MobilnaConfig.DesktopId has when each request object is created; a
        /// caller may overwrite it.
        /// </summary>
        [JsonPropertyName("desktop_id")] public int DesktopId { get; set; } = MobilnaConfig.DesktopId;
        /// <summary>
        /// Sent as a JSON boolean, false unless the caller sets it.
        /// </summary>
        [JsonPropertyName("append")]     public bool Append { get; set; }
        /// <summary>
        /// Empty by default, so a request built without documents still sends an empty array.
        /// </summary>
        [JsonPropertyName("dokumenty")]  public List<DokumentExportDto> Dokumenty { get; set; } = new List<DokumentExportDto>();
    }

    /// <summary>Id dokumentow panelu oddzielone przecinkami.</summary>
    public class DokumentyMarkSyncedRequest
    {
        [JsonPropertyName("login")]      public string Login { get; set; } = "";
        [JsonPropertyName("password")]   public string Password { get; set; } = "";
        [JsonPropertyName("desktop_id")] public int DesktopId { get; set; } = MobilnaConfig.DesktopId;
        /// <summary>
        /// One string rather than a JSON array, for example "12,15,20"; the default is "".
        /// </summary>
        [JsonPropertyName("doc_ids")]    public string DocIds { get; set; } = "";
    }

    // ---------------- DTO export cennika ----------------
    /// <summary>Pozycja cennika: jednostka i stawka VAT jako id panelu.</summary>
    public class CennikPozycjaExportDto
    {
        /// <summary>
        /// Group and warehouse travel by name, while unit and VAT rate travel as integers.
        /// </summary>
        [JsonPropertyName("kod")]           public string Kod { get; set; } = "";
        [JsonPropertyName("pkwiu")]         public string Pkwiu { get; set; } = "";
        /// <summary>
        /// The caller must convert local unit and rate values to these numbers before export; an
        /// unset value is sent as 0.
        /// </summary>
        [JsonPropertyName("jednostki")]     public int Jednostki { get; set; }
        [JsonPropertyName("stawka_vat")]    public int StawkaVat { get; set; }
        [JsonPropertyName("nazwa")]         public string Nazwa { get; set; } = "";
        /// <summary>
        /// Quantity and price are decimals, which System.Text.Json writes as JSON numbers; no
        /// rounding happens in this class.
        /// </summary>
        [JsonPropertyName("ilosc")]         public decimal Ilosc { get; set; }
        [JsonPropertyName("cena")]          public decimal Cena { get; set; }
        [JsonPropertyName("gtu")]           public int Gtu { get; set; }
        [JsonPropertyName("grupa_nazwa")]   public string GrupaNazwa { get; set; } = "";
        [JsonPropertyName("magazyn_nazwa")] public string MagazynNazwa { get; set; } = "";
    }

    /// <summary>
    /// Same shape as DokumentyExportRequest, but with price-list items under the "pozycje" key.
    /// </summary>
    public class CennikExportRequest
    {
        [JsonPropertyName("login")]      public string Login { get; set; } = "";
        [JsonPropertyName("password")]   public string Password { get; set; } = "";
        [JsonPropertyName("desktop_id")] public int DesktopId { get; set; } = MobilnaConfig.DesktopId;
        [JsonPropertyName("append")]     public bool Append { get; set; }
        [JsonPropertyName("pozycje")]    public List<CennikPozycjaExportDto> Pozycje { get; set; } = new List<CennikPozycjaExportDto>();
    }

    /// <summary>Id pozycji cennika panelu oddzielone przecinkami.</summary>
    public class CennikMarkSyncedRequest
    {
        [JsonPropertyName("login")]      public string Login { get; set; } = "";
        [JsonPropertyName("password")]   public string Password { get; set; } = "";
        [JsonPropertyName("desktop_id")] public int DesktopId { get; set; } = MobilnaConfig.DesktopId;
        /// <summary>
        /// Same shape as DokumentyMarkSyncedRequest, but the id list goes under "ids" instead of
        /// "doc_ids".
        /// </summary>
        [JsonPropertyName("ids")]        public string Ids { get; set; } = "";
    }
}
