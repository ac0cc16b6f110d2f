using Xunit;

namespace Backend.Tests.Start
{
    /// <summary>
    /// Testy zmieniające stan całego procesu (ustawienia programu, DataSourceConfig,
    /// ConnectionStringProvider.DbPath, licencja) biegną osobno, jeden po drugim.
    /// </summary>
    [CollectionDefinition(Nazwa, DisableParallelization = true)]
    public class StanGlobalny
    {
        public const string Nazwa = "Stan globalny programu";
    }
}
