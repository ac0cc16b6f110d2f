using System;
using System.Linq;
using Backend.Tests.FakturaDataTests;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Lokalna baza programu na pliku tymczasowym: kontekst bez parametrów (new FakturaDBContext())
    /// i jednostki pracy programu (UnitOfWorkSource) trafiają do niej, ze słownikami jak po starcie.
    /// Testy z nią biegną w kolekcji StanGlobalny.
    /// </summary>
    public sealed class BazaProgramu : IDisposable
    {
        private readonly string _poprzednia = ConnectionStringProvider.DbPath;
        private readonly BazaTestowa _baza = new BazaTestowa();

        public string Sciezka => _baza.Sciezka;

        public BazaProgramu()
        {
            DataSourceConfig.UseLocal();
            ConnectionStringProvider.DbPath = _baza.Sciezka;
            using var ctx = new FakturaDBContext();
            FakturaDbBootstrap.EnsureDatabase(ctx);
            FakturaDBContext.EnsureSposobyRozliczenia(ctx);
            FakturaDBContext.EnsureSlownikiNazwyParytet(ctx);
            FakturaDBContext.EnsureDocumentTypes(ctx);
            FakturaDBContext.EnsurePaymentTypes(ctx);
            FakturaDBContext.EnsureProfileUprawnien(ctx);
        }

        /// <summary>Jednostka pracy programu (UnitOfWorkSource) nad tą bazą.</summary>
        public IFakturaDBContextUnitOfWork JednostkaPracy() => UnitOfWorkSource.GetUnitOfWorkFactory().CreateUnitOfWork();

        /// <summary>Fabryka jednostek pracy programu, jaką dostają modele widoku.</summary>
        public IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> Fabryka() => UnitOfWorkSource.GetUnitOfWorkFactory();

        /// <summary>Podatnik (dane firmy) - wymagany przez dokumenty.</summary>
        public Podatnik DodajPodatnika(FakturaDBContext ctx)
        {
            var p = new Podatnik { Name = "Firma Testowa Sp. z o.o.", NIP = "5260250274", Adress = "ul. Prosta 1", Code = "00-001", City = "Warszawa", MiejscowoscWystawiania = "Warszawa" };
            ctx.Podatnicy.Add(p);
            ctx.SaveChanges();
            return p;
        }

        public Kotrahent NowyKontrahent(FakturaDBContext ctx, string nazwa, string nip)
        {
            var poziom = ctx.PoziomyCenowe.FirstOrDefault() ?? new PoziomCenowy { Name = "Cena A" };
            return new Kotrahent { Name = nazwa, NIP = nip, Adress = "ul. Długa 5", Code = "30-001", City = "Kraków", Phone = "123456789", PoziomCenowy = poziom };
        }

        public void Dispose()
        {
            ConnectionStringProvider.DbPath = _poprzednia;
            _baza.Dispose();
        }
    }
}
