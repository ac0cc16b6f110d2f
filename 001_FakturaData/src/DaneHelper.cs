using System;
using System.Data;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace FakturaData
{
    /// <summary>
    /// Odczyt arkuszy pomocniczych (np. XLS\Kody.xls) do tabeli.
    /// </summary>
    public static class DaneHelper
    {
        /// <summary>
        /// Pierwszy arkusz pliku .xls/.xlsx jako DataTable; kolumny nazwane kolejnymi numerami,
        /// każdy wiersz arkusza to jeden wiersz tabeli.
        /// </summary>
        public static DataTable GetDataFromExcel(string sciezka)
        {
            // Pliki .xls zapisane w stronie kodowej Windows wymagają dostawcy kodowań.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var tabela = new DataTable();
            using (var strumien = File.Open(sciezka, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var czytnik = ExcelReaderFactory.CreateReader(strumien))
            {
                while (czytnik.Read())
                {
                    while (tabela.Columns.Count < czytnik.FieldCount)
                        tabela.Columns.Add(tabela.Columns.Count.ToString(), typeof(object));
                    var wiersz = tabela.NewRow();
                    for (int i = 0; i < czytnik.FieldCount; i++)
                        wiersz[i] = czytnik.GetValue(i) ?? DBNull.Value;
                    tabela.Rows.Add(wiersz);
                }
            }
            return tabela;
        }
    }
}
