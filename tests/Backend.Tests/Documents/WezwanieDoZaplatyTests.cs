/*
 * Checks that the document list creates a payment demand or a reminder for the selected sales
 * invoice and opens it in the demand editor. The constructor stores one invoice that is partly
 * paid and has a 14-day term, sets the list filter to the year and the category to sales,
 * registers the message and document services, and selects that invoice. Dispose reloads the
 * settings to drop the filter change and removes the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Z listy dokumentów: wezwanie do zapłaty na pozostałą kwotę, zapisane i otwarte w edytorze
    /// wezwania.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class WezwanieDoZaplatyTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;
        private readonly KomunikatyVat komunikaty = new KomunikatyVat();
        private readonly DokumentyTestowe dokumenty;
        private readonly DokumentCollectionViewModel lista;

        public WezwanieDoZaplatyTests()
        {
            // The period filter and the category decide which documents the list loads; the Single
            // call below needs exactly this invoice among them.
            ustawienia.FilterTime = Desktop2.Properties.Resources.DokumentCollection_Time_Year;
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            using (var ctx = baza.Kontekst())
            {
                var podatnik = new Podatnik { Name = "Sprzedawca Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "5250001009" };
                // The amounts are consistent: 1230 gross less 230 paid leaves 1000, the amount the
                // demand must carry.
                ctx.Dokumenty.Add(new Dokument
                {
                    Podatnik = podatnik,
                    NumerDokumentu = "FV 9/2026",
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                    Kotrahent = new Kotrahent { Name = "Odbiorca Sp. z o.o.", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID },
                    DataWystawienia = new DateTime(2026, 3, 1),
                    DataRejestracji = DateTime.Now,
                    TerminZaplaty = new TerminZaplaty { Name = "14 dni", IloscDni = 14 },
                    WartoscBrutto = 1230m,
                    Zaplacono = 230m,
                    Pozostalo = 1000m
                });
                ctx.SaveChanges();
            }
            dokumenty = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["WezwanieDoZaplatyView"] = () => WezwanieDoZaplatyViewModel.Create(baza),
            });
            lista = DokumentCollectionViewModel.Create(baza);
            var uslugi = ((ISupportServices)lista).ServiceContainer;
            uslugi.RegisterService(komunikaty);
            // The document service maps the demand view to a factory, so the editor that Wezwanie
            // opens can be reached afterwards.
            uslugi.RegisterService(dokumenty);
            // Wezwanie and Przypomnienie act on the selected document.
            lista.SelectedEntity = lista.Entities.Single();
        }

        public void Dispose()
        {
            ustawienia.Reload();
            baza.Dispose();
        }

        [Fact]
        public void Wezwanie_na_pozostala_kwote_z_terminem_z_dokumentu()
        {
            lista.Wezwanie();
            // No message shown means no error and no question came up.
            Assert.Empty(komunikaty.Pokazane);

            using (var ctx = baza.Kontekst())
            {
                var wezwanie = ctx.WezwaniaDoZaplaty.Single();
                // The demand takes the remaining amount (Pozostalo), not the gross value.
                Assert.Equal(1000m, wezwanie.Kwota);
                // The payment date is the invoice's issue date plus the 14 days of its term.
                Assert.Equal(new DateTime(2026, 3, 15), wezwanie.DataPlatnosci);
                Assert.Equal(ctx.Dokumenty.Single().DokumentID, wezwanie.DokumentID);
            }
            var edytor = dokumenty.Ostatni<WezwanieDoZaplatyViewModel>();
            Assert.Equal(1000m, edytor.Entity.Kwota);
            Assert.Equal(TypWezwaniaEnum.Wezwanie, edytor.Entity.TypWezwania.TypWezwaniaEnum);
        }

        [Fact]
        public void Przypomnienie_na_swiezej_bazie_ma_typ_z_domyslna_trescia()
        {
            lista.Przypomnienie();

            Assert.Empty(komunikaty.Pokazane);
            var typ = dokumenty.Ostatni<WezwanieDoZaplatyViewModel>().Entity.TypWezwania;
            // On a fresh database the reminder type is created with its default name and default
            // text.
            Assert.Equal((TypWezwaniaEnum.Przypomnienie, "Przypomnienie o płatności"), (typ.TypWezwaniaEnum, typ.Name));
            // The default text keeps the $NUMER_FAKTURY placeholder for filling in later.
            Assert.Contains("$NUMER_FAKTURY", typ.DomyslnyTekst);
        }
    }
}
