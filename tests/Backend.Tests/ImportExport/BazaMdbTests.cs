/*
 * Checks the error paths of MdbHelper.LoadTable. A missing file throws FileNotFoundException. On
 * non-Windows systems an existing file fails with an InvalidOperationException listing each
 * provider it tried, ACE 16.0 and JET 4.0, rather than with MdbEngineMissingException.
 */
using System;
using System.IO;
using Desktop2.Importing;
using Xunit;

namespace Backend.Tests.ImportExport
{
    /// <summary>
    /// Pliki Access (.mdb) starego programu czyta sterownik OLE DB (ACE/JET) dostępny tylko w Windows;
    /// tu sprawdzana jest gałąź bez sterownika: błąd z listą wypróbowanych sterowników.
    /// </summary>
    public class BazaMdbTests
    {
        [Fact]
        public void Bez_sterownika_OLE_DB_odczyt_mdb_konczy_sie_bledem_z_lista_sterownikow()
        {
            // On Windows a provider may be installed, so the no-driver branch cannot be exercised
            // there.
            if (OperatingSystem.IsWindows()) return;
            string plik = Path.Combine(Path.GetTempPath(), "fd-" + Guid.NewGuid().ToString("N") + ".mdb");
            // The content is arbitrary; the file only has to exist so LoadTable gets past the
            // missing-file check.
            File.WriteAllBytes(plik, new byte[] { 0, 1, 0, 0, (byte)'S', (byte)'t', (byte)'a', (byte)'n' });
            try
            {
                var ex = Assert.Throws<InvalidOperationException>(() => MdbHelper.LoadTable(plik, "Select * from cennik"));

                Assert.IsNotType<MdbEngineMissingException>(ex);
                Assert.StartsWith("Nie można otworzyć bazy MDB żadnym providerem (ACE/JET).", ex.Message);
                Assert.Contains("Microsoft.ACE.OLEDB.16.0: ", ex.Message);
                Assert.Contains("Microsoft.Jet.OLEDB.4.0: ", ex.Message);
            }
            finally
            {
                // finally removes the temp file even when an assertion fails.
                File.Delete(plik);
            }
        }

        [Fact]
        public void Brak_pliku_mdb_to_FileNotFoundException()
        {
            Assert.Throws<FileNotFoundException>(() => MdbHelper.LoadTable(Path.Combine(Path.GetTempPath(), "brak-" + Guid.NewGuid().ToString("N") + ".mdb"), "Select 1"));
        }
    }
}
