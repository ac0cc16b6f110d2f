/*
 * Entity Framework Core context for the whole invoicing database, with one set per entity type.
 * When no options are passed in, it connects using DataSourceConfig, and it adds SQL command
 * logging whenever PerfSqlLog is set. The static delegates are shared by every instance, so set
 * them before contexts are created. Each instance also hooks its change tracker to report the
 * first Dokument it tracks. SaveChanges rejects the whole batch if any entity reports validation
 * errors, and otherwise stamps new documents before writing them. OnModelCreating names the
 * tables, wires relationships and maps decimals differently for Sqlite and other providers.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace FakturaData
{
    public partial class FakturaDBContext : DbContext
    {
        /// <summary>
        /// Id zalogowanego użytkownika; dopisywany do nowych dokumentów.
        /// </summary>
        public static Func<int?> AktualnyUzytkownikProvider { get; set; }
        /// <summary>
        /// Sposób liczenia VAT z ustawień programu (true - suma kwot VAT pozycji); zapisywany w
        /// nowych dokumentach.
        /// </summary>
        public static Func<bool> ZrodloMetodyVat { get; set; }
        /// <summary>
        /// Odbiorca komunikatów o wykonanych poleceniach SQL (pomiar czasu zapytań).
        /// </summary>
        public static Action<string> PerfSqlLog { get; set; }
        /// <summary>
        /// Wywoływany przy pierwszym śledzonym dokumencie kontekstu: (id kontekstu, stos wywołań).
        /// </summary>
        public static Action<string, string> PerfTrackedLog { get; set; }

        /// <summary>
        /// Kontekst aktywnego źródła danych (DataSourceConfig).
        /// </summary>
        public FakturaDBContext()
        {
            // Both constructors attach the tracker hook, so every instance can report its first
            // document whichever way it is built.
            PodlaczPerfTracked();
        }

        /// <summary>
        /// OnConfiguring still runs for contexts built from these options: it skips provider setup
        /// if the options already configure one, but it still adds the SQL log.
        /// </summary>
        public FakturaDBContext(DbContextOptions<FakturaDBContext> options) : base(options)
        {
            PodlaczPerfTracked();
        }

        /// <summary>
        /// These property names do not decide table names: OnModelCreating renames every non-shared
        /// entity to its class name plus "s", so Dokumenty maps to table "Dokuments" unless a later
        /// ToTable overrides it.
        /// </summary>
        public DbSet<Dokument> Dokumenty { get; set; }
        public DbSet<FormaPlatnosci> FormyPlatnosci { get; set; }
        public DbSet<Kotrahent> Kotrahenci { get; set; }
        public DbSet<DokumentMag> DokumentyMag { get; set; }
        public DbSet<Magazyn> Magazyny { get; set; }
        public DbSet<PozycjaDokumentuMag> PozycjeDokumentuMag { get; set; }
        public DbSet<Towar> Towary { get; set; }
        public DbSet<GrupaTowarow> GrupyTowarow { get; set; }
        public DbSet<JednostkaMiary> JednostkiMiary { get; set; }
        public DbSet<PozycjaDokumentu> PozycjeDokumentu { get; set; }
        public DbSet<StanMagazynowy> StanyMagazynowe { get; set; }
        public DbSet<StawkaVAT> StawkiVAT { get; set; }
        public DbSet<RodzajStawkiVAT> RodzajeStawekVAT { get; set; }
        public DbSet<KotrahentGrupa> GrupyKotrahentow { get; set; }
        public DbSet<SposobRozliczenia> SposobyRozliczenia { get; set; }
        public DbSet<TypDokumentu> TypyDokumentow { get; set; }
        public DbSet<Waluta> Waluty { get; set; }
        public DbSet<Podatnik> Podatnicy { get; set; }
        public DbSet<WersjaJezykowa> WersjeJezykowe { get; set; }
        public DbSet<Numeracja> Numeracje { get; set; }
        public DbSet<TypNumeracji> TypyNumeracji { get; set; }
        public DbSet<DokumentKasowy> DokumentyKasowe { get; set; }
        public DbSet<Kraj> Kraje { get; set; }
        public DbSet<Wojewodztwo> Wojewodztwa { get; set; }
        public DbSet<UrzadSkarbowy> UrzedySkarbowe { get; set; }
        public DbSet<RodzajPodatnika> RodzajePodatnika { get; set; }
        public DbSet<OsobaWypelniajacaVAT> OsobyWypelniajaceVAT { get; set; }
        public DbSet<LocalizedStringsForPrinting> LokalizowaneStringi { get; set; }
        public DbSet<KrajPrzeznaczenia> KrajePrzeznaczenia { get; set; }
        public DbSet<WarunekDostawy> WarunkiDostawy { get; set; }
        public DbSet<RodzajTransportu> RodzajeTransportu { get; set; }
        public DbSet<RodzajTransakcji> RodzajeTransakcji { get; set; }
        public DbSet<TerminZaplaty> TerminyZaplaty { get; set; }
        public DbSet<ZdarzenieGospodarcze> KPiR { get; set; }
        public DbSet<KPiRStatusMiesiaca> StatusyKPiRMiesiecy { get; set; }
        public DbSet<NotaKorygujaca> NotyKorygujace { get; set; }
        public DbSet<NotaOdsetkowa> NotyOdsetkowe { get; set; }
        public DbSet<NotaObciazeniowa> NotyObciazeniowe { get; set; }
        public DbSet<NotaObciazeniowaPozycja> PozycjeNotyObciazeniowej { get; set; }
        public DbSet<DeklaracjaVIUD> DeklaracjeVIUD { get; set; }
        public DbSet<DeklaracjaVIUDPozycja> PozycjeDeklaracjiVIUD { get; set; }
        public DbSet<KontoBankowe> KontaBankowe { get; set; }
        public DbSet<Samochod> Samochody { get; set; }
        public DbSet<KilometrowkaWydatek> Wydatki { get; set; }
        public DbSet<Przejazd> Przejazdy { get; set; }
        public DbSet<TypZobowiazania> TypyZobowiazania { get; set; }
        public DbSet<PrzelewUS> PrzelewyUS { get; set; }
        public DbSet<IdentyfikatorOkresu> IdentyfikatoryOkresu { get; set; }
        public DbSet<SymbolFormularza> SymboleFormularza { get; set; }
        public DbSet<TypIdentyfikatora> TypyIdentyfikatora { get; set; }
        public DbSet<TypPrzelewu> TypyPrzelewow { get; set; }
        public DbSet<Appointment> Appointments { get; set; }
        public DbSet<AppointmentBase> AppointmentsBase { get; set; }
        public DbSet<Uwagi> UwagiDokumentow { get; set; }
        public DbSet<DodatkowyTekst> DodatkoweTeksty { get; set; }
        public DbSet<SzablonEmail> SzablonyEmail { get; set; }
        public DbSet<UproszczonyRejestrSprzedazy> UproszczoneRejestrySprzedazy { get; set; }
        public DbSet<OdbiorcaDokumentu> OdbiorcyDokumentu { get; set; }
        public DbSet<FakturaCykliczna> FakturyCykliczne { get; set; }
        public DbSet<Interwal> Interwaly { get; set; }
        public DbSet<AllegroUzytkownik> AllegroUzytkownicy { get; set; }
        public DbSet<PolaczenieSklepu> PolaczeniaSklepow { get; set; }
        public DbSet<ZrodloDanych> ZrodlaDanych { get; set; }
        public DbSet<Uzytkownik> Uzytkownicy { get; set; }
        public DbSet<TypUzytkownika> TypyUzytkownikow { get; set; }
        public DbSet<Profil> Profile { get; set; }
        public DbSet<ProfilModul> ProfileModuly { get; set; }
        public DbSet<ProfilGrupaDokumentu> ProfilGrupyDokumentow { get; set; }
        public DbSet<Koperta> Koperty { get; set; }
        public DbSet<RozmiarCzcionki> RozmiaryCzcionek { get; set; }
        public DbSet<Log> Logi { get; set; }
        public DbSet<NumerRoku> NumeryRokow { get; set; }
        public DbSet<RodzajPrzelewu> RodzajePrzelewow { get; set; }
        public DbSet<WezwanieDoZaplaty> WezwaniaDoZaplaty { get; set; }
        public DbSet<TypWezwania> TypyWezwania { get; set; }
        public DbSet<NotaOdsetkowaPozycja> PozycjeNotyOdsetkowej { get; set; }
        public DbSet<UmowaKupnaSprzedazy> UmowyKupnaSprzedazy { get; set; }
        public DbSet<PozycjaUmowy> PozycjeUmowy { get; set; }
        public DbSet<TypZUSPrzelew> TypyZUSPrzelew { get; set; }
        public DbSet<TypWplatyZUS> TypyWplatyZUS { get; set; }
        public DbSet<KotrahentKontakt> KotrahentKontakty { get; set; }
        public DbSet<TypSpotkania> TypySpotkania { get; set; }
        public DbSet<SkladkaZUS> SkladkiZUS { get; set; }
        public DbSet<OpcjaSkladekZUS> OpcjeSkladekZUS { get; set; }
        public DbSet<FunduszPromocji> FunduszePromocji { get; set; }
        public DbSet<KodPocztowy> KodyPocztowe { get; set; }
        public DbSet<PoziomCenowy> PoziomyCenowe { get; set; }
        public DbSet<CechaTowaru> CechyTowarow { get; set; }
        public DbSet<WartoscCechy> WartosciCechy { get; set; }
        /// <summary>
        /// The sets from Platnosci to ProfileImportuWyciagu get explicit table names in
        /// OnModelCreating instead of the "s" suffix.
        /// </summary>
        public DbSet<Platnosc> Platnosci { get; set; }
        public DbSet<KategoriaKosztu> KategorieKosztow { get; set; }
        public DbSet<WyciagBankowy> WyciagiBankowe { get; set; }
        public DbSet<OperacjaBankowa> OperacjeBankowe { get; set; }
        public DbSet<ProfilImportuWyciagu> ProfileImportuWyciagu { get; set; }
        public DbSet<KSeFInvoice> KSeFInvoices { get; set; }
        public DbSet<KategoriaDokumentow> KategorieDokumentow { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The provider is configured from DataSourceConfig only when the caller supplied no
            // configured options; that is the parameterless constructor path.
            if (!optionsBuilder.IsConfigured)
                DataSourceConfig.ConfigureProvider(optionsBuilder, DataSourceConfig.Provider, DataSourceConfig.ConnectionString, DataSourceConfig.MySqlWersja);
            // The delegate is copied once here, so this instance keeps the logger it had at
            // configuration time, and a later reset to null cannot cause a null call.
            var log = PerfSqlLog;
            if (log != null)
                optionsBuilder.LogTo(log, new[] { RelationalEventId.CommandExecuted });
        }

        /// <summary>
        /// The zgloszono flag lives in the closure, one per context instance, so each context
        /// reports at most once.
        /// </summary>
        private void PodlaczPerfTracked()
        {
            bool zgloszono = false;
            ChangeTracker.Tracked += (s, e) =>
            {
                var log = PerfTrackedLog;
                // The flag is set only after a logger is present, so if PerfTrackedLog is assigned
                // after the first document was tracked, a later Dokument can still be reported.
                if (zgloszono || log == null || !(e.Entry.Entity is Dokument))
                    return;
                zgloszono = true;
                // Tracked also fires for entities loaded by queries, so the stack trace shows
                // which code path first brought a document into this context.
                log(ContextId.ToString(), Environment.StackTrace);
            };
        }

        /// <summary>
        /// Nowym dokumentom dopisuje użytkownika, datę rejestracji (wg niej filtruje lista dokumentów), sposób liczenia VAT
        /// i sumę netto pozycji (tę czyta m.in. eksport KIR).
        /// </summary>
        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            // Encje z IDataErrorInfo zgłaszające błąd nie są zapisywane.
            var bledy = new System.Collections.Generic.List<string>();
            // Only added or modified entities are checked; a null Error means the entity is valid.
            foreach (var wpis in ChangeTracker.Entries().Where(e => (e.State == EntityState.Added || e.State == EntityState.Modified) && e.Entity is System.ComponentModel.IDataErrorInfo))
            {
                var encja = (System.ComponentModel.IDataErrorInfo)wpis.Entity;
                if (encja.Error == null)
                    continue;
                // Klucz obcy ustawiony przez nawigację do nowej encji ma do zapisu wartość tymczasową.
                if (wpis.Properties.Any(p => p.IsTemporary && encja[p.Metadata.Name] != null))
                    continue;
                // Every property-level message of the failing entity is collected, not just the
                // first one.
                bledy.AddRange(wpis.Properties.Select(p => encja[p.Metadata.Name]).Where(b => b != null));
                if (bledy.Count == 0)
                    bledy.Add(encja.Error);
            }
            // The throw comes before any stamping or database call, so nothing from this batch is
            // written. The exception message joins the messages with line breaks.
            if (bledy.Count > 0)
                throw new FakturaValidationException(bledy);

            // Only new documents are stamped; modified documents keep the values they already
            // have.
            foreach (var wpis in ChangeTracker.Entries<Dokument>().Where(e => e.State == EntityState.Added))
            {
                // An explicitly set user is kept. If the provider is unset or returns null, the
                // column stays null.
                if (wpis.Entity.UzytkownikID == null)
                    wpis.Entity.UzytkownikID = AktualnyUzytkownikProvider?.Invoke();
                // The registration date is filled with local time only when none was given.
                wpis.Entity.DataRejestracji ??= DateTime.Now;
                // Without a configured source, the value already on the entity is saved unchanged.
                if (ZrodloMetodyVat != null)
                    wpis.Entity.VatSumaCzastkowych = ZrodloMetodyVat();
                // The net total is always recomputed from the positions attached to the document.
                // For example, positions of 100 and 23.5 give 123.5, and no positions give 0.
                wpis.Entity.SumaNetto = wpis.Entity.PozycjeDokumentu.Sum(p => p.WartoscNetto);
            }
            // Stamping happens before this call, so the stamped values go into the same insert.
            // Parameterless SaveChanges passes through this override, but SaveChangesAsync does
            // not.
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        /// <summary>
        /// The suffix loop runs first so that the ToTable calls below can override it. Shared-type
        /// entities are skipped and keep the names given elsewhere.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Tabele nazwane jak w pierwszych wersjach bazy: nazwa klasy + "s" (Dokuments,
            // Kotrahents, PozycjaDokumentus ...); nowsze tabele mają nazwy własne poniżej.
            foreach (var typ in modelBuilder.Model.GetEntityTypes().Where(t => !t.HasSharedClrType))
                typ.SetTableName(typ.ClrType.Name + "s");

            // Deleting a document cascades to its payments. Deleting a bank operation takes no
            // database action on the payments that point to it.
            modelBuilder.Entity<Platnosc>(e =>
            {
                e.ToTable("Platnosci");
                e.HasIndex(x => x.DokumentID).HasDatabaseName("idx_platnosci_dokumentid");
                e.HasIndex(x => x.OperacjaBankowaId).HasDatabaseName("idx_platnosci_operacjabankowaid");
                e.HasOne(x => x.Dokument).WithMany().HasForeignKey(x => x.DokumentID).OnDelete(DeleteBehavior.Cascade);
                e.HasOne(x => x.OperacjaBankowa).WithMany().HasForeignKey(x => x.OperacjaBankowaId).OnDelete(DeleteBehavior.NoAction);
            });
            modelBuilder.Entity<KategoriaKosztu>(e =>
            {
                e.ToTable("KategorieKosztow");
                e.HasIndex(x => x.Nieaktywna).HasDatabaseName("idx_kategoriekosztow_nieaktywna");
            });
            // Deleting a bank account or an import profile sets the statement's reference to null
            // and keeps the statement. The second index serves lookups by account and start date
            // together.
            modelBuilder.Entity<WyciagBankowy>(e =>
            {
                e.ToTable("WyciagiBankowe");
                e.HasIndex(x => x.HashPliku).HasDatabaseName("idx_wyciagi_hashpliku");
                e.HasIndex(x => new { x.KontoBankoweId, x.DataOd }).HasDatabaseName("idx_wyciagi_konto_dataod");
                e.HasOne(x => x.KontoBankowe).WithMany().HasForeignKey(x => x.KontoBankoweId).OnDelete(DeleteBehavior.SetNull);
                e.HasOne(x => x.ProfilImportuWyciagu).WithMany().HasForeignKey(x => x.ProfilImportuWyciaguId).OnDelete(DeleteBehavior.SetNull);
            });
            // Deleting a statement removes its operations. A cost category still referenced by an
            // operation cannot be deleted.
            modelBuilder.Entity<OperacjaBankowa>(e =>
            {
                e.ToTable("OperacjeBankowe");
                e.HasIndex(x => x.DataKsiegowania).HasDatabaseName("idx_operacje_dataksiegowania");
                e.HasIndex(x => x.HashOperacji).HasDatabaseName("idx_operacje_hashoperacji");
                e.HasIndex(x => x.Stan).HasDatabaseName("idx_operacje_stan");
                e.HasOne(x => x.WyciagBankowy).WithMany(x => x.Operacje).HasForeignKey(x => x.WyciagBankowyId).OnDelete(DeleteBehavior.Cascade);
                e.HasOne(x => x.KategoriaKosztu).WithMany().HasForeignKey(x => x.KategoriaKosztuId).OnDelete(DeleteBehavior.Restrict);
            });
            // Profil importu: kolumny tabeli ProfileImportuWyciagu mają nazwy z migracji WyciagiBankowe.
            modelBuilder.Entity<ProfilImportuWyciagu>(e =>
            {
                e.ToTable("ProfileImportuWyciagu");
                // The class property names differ from the existing columns, so each one is mapped
                // to its column name by hand.
                e.Property(x => x.Name).HasColumnName("Nazwa");
                e.Property(x => x.Format).HasColumnName("TypImportu");
                e.Property(x => x.Kodowanie).HasColumnName("KodowanieZnakow");
                e.Property(x => x.LiczbaWierszyNaglowka).HasColumnName("WierszNaglowka");
                e.Property(x => x.Wbudowany).HasColumnName("JestDomyslny");
                e.Property(x => x.KolDataOperacji).HasColumnName("KolumnaDataOperacji");
                e.Property(x => x.KolDataKsiegowania).HasColumnName("KolumnaDataKsiegowania");
                e.Property(x => x.KolKwota).HasColumnName("KolumnaKwota");
                e.Property(x => x.KolSaldo).HasColumnName("KolumnaSaldo");
                e.Property(x => x.KolKontrahent).HasColumnName("KolumnaStronaPrzeciwna");
                e.Property(x => x.KolRachunekKontrahenta).HasColumnName("KolumnaRachunek");
                e.Property(x => x.KolTytul).HasColumnName("KolumnaTytul");
                e.Property(x => x.KolReferencja).HasColumnName("KolumnaNumer");
                e.Property(x => x.KolWaluta).HasColumnName("KolumnaWaluta");
                // Kolumny tabeli bez odpowiednika w klasie.
                e.Property<string>("MapowanieKolumnJson");
                e.Property<string>("NormalizacjaOpisJson");
                e.Property<int>("KolumnaTyp");
                e.Property<int>("KolumnaKategoria");
                e.Property<int>("PominWierszeKoncowe");
                e.Property<bool>("OdwrocZnakKwoty");
                e.Property<bool>("JestAktywny");
                // Pola klasy bez kolumny w tabeli.
                e.Ignore(x => x.PierwszyWierszToNaglowki);
                e.Ignore(x => x.ZnakCytowania);
                e.Ignore(x => x.SeparatorTysiecy);
                e.Ignore(x => x.KolOpis);
                e.Ignore(x => x.KolWinien);
                e.Ignore(x => x.KolMa);
                e.Ignore(x => x.KierunekZeZnakuKwoty);
            });

            // Deleting the user assigned as caretaker has no database effect on the contractor
            // rows that refer to that user.
            modelBuilder.Entity<Kotrahent>().HasOne(x => x.Opiekun).WithMany().HasForeignKey(x => x.OpiekunID).OnDelete(DeleteBehavior.NoAction);
            // Ten sam kontrahent może należeć do wielu faktur cyklicznych.
            modelBuilder.Entity<FakturaCykliczna>().HasMany(x => x.Kotrahenci).WithMany().UsingEntity(j => j.ToTable("FakturaCyklicznaKotrahents"));
            // The join table name is fixed here to match the existing table; without it, the
            // convention name would not find that table.
            modelBuilder.Entity<Towar>().HasMany(x => x.CechyTowarowRelacja).WithMany(x => x.Towary).UsingEntity(j => j.ToTable("CechaTowaruTowars"));

            foreach (var typ in modelBuilder.Model.GetEntityTypes())
            {
                // Both decimal and nullable decimal properties are matched, so optional amounts
                // get the same column mapping.
                foreach (var wl in typ.GetProperties().Where(p => (Nullable.GetUnderlyingType(p.ClrType) ?? p.ClrType) == typeof(decimal)))
                {
                    if (Database.IsSqlite())
                    {
                        // Sqlite nie ma typu dziesiętnego: kwoty zapisane jako liczby (REAL) w kolumnie
                        // "decimal", by sumy i porównania działały w SQL.
                        wl.SetProviderClrType(typeof(double));
                        // The values are converted through double, so amounts can lose exactness
                        // beyond what a double can hold.
                        wl.SetColumnType("decimal");
                    }
                    else
                    {
                        // Precision 18 with scale 4 leaves 14 digits before the decimal point and
                        // keeps four after it, for example 12345.6789.
                        wl.SetPrecision(18);
                        wl.SetScale(4);
                    }
                }
            }
        }
    }
}
