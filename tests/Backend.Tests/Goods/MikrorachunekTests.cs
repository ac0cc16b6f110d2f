/*
 * Checks the taxpayer editor's micro-account command. Without a NIP it asks for one and leaves the
 * field empty; with a NIP it fills in the number.
 */
using System;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Mikrorachunek podatkowy w danych firmy: polecenie edytora podatnika liczy go z NIP.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class MikrorachunekTests : IDisposable
    {
        private readonly ProgramTestowy program = new ProgramTestowy();

        public void Dispose() => program.Dispose();

        [Fact]
        public void Mikrorachunek_z_NIP_podatnika_a_bez_NIP_prosba_o_NIP()
        {
            // The taxpayer is saved without a NIP in a separate context, and its generated id is
            // passed to the editor as its parameter.
            int id;
            using (var ctx = program.Kontekst())
            {
                var p = new Podatnik { Name = "Firma Testowa", City = "Warszawa" };
                ctx.Podatnicy.Add(p);
                ctx.SaveChanges();
                id = p.PodatnikID;
            }
            var edytor = program.Przygotuj(PodatnikViewModel.Create());
            ((DevExpress.Mvvm.ISupportParameter)edytor).Parameter = id;

            edytor.GenerujMikrorachunekCommand.Execute(null);
            Assert.Equal(Desktop2.Properties.Resources.Podatnik_MikrorachunekWpiszNip, program.Komunikaty.Pokazane.Last());
            Assert.Null(edytor.Entity.MikrorachunekPodatkowy);

            // The NIP is typed with dashes, yet the expected number still holds its ten digits in
            // a row.
            edytor.Entity.NIP = "123-456-32-18";
            edytor.GenerujMikrorachunekCommand.Execute(null);
            // PL88 1010 0071 2222 1234 5632 1800: cyfry kontrolne IBAN dają resztę 1 z dzielenia przez 97.
            Assert.Equal("88101000712222123456321800", edytor.Entity.MikrorachunekPodatkowy);
        }
    }
}
