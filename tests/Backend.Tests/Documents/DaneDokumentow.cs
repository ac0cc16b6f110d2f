using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Vat;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Dane, od których zaczyna się praca z dokumentami: podatnik, numeracja „SYMBOL NR/ROK”
    /// dla każdego typu (od 1) i dokumenty z pozycjami; lista dokumentów programu z usługami,
    /// które w programie rejestruje jej widok. Edytory otwierane z listy tylko zapamiętują klucz.
    /// </summary>
    public sealed class DaneDokumentow : IDisposable
    {
        public BazaDokumentow Baza { get; } = new BazaDokumentow();
        public KomunikatyVat Komunikaty { get; } = new KomunikatyVat();
        public DokumentyTestowe Edytory { get; }
        /// <summary>
        /// Settings.Default is shared by the whole process, so anything tests change on it is
        /// undone by Reload in Dispose.
        /// </summary>
        private readonly Desktop2.Properties.Settings ustawienia = Desktop2.Properties.Settings.Default;

        public DaneDokumentow()
        {
            // Listy z poprzednich testów (inne pliki bazy) nie słuchają już komunikatów.
            Messenger.Default = new Messenger();
            ustawienia.FilterTime = Desktop2.Properties.Resources.DokumentCollection_Time_Year;
            // A global category; Lista resets it to sales before switching the list to another
            // category.
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            Edytory = new DokumentyTestowe(new Dictionary<string, Func<object>>
            {
                ["DokumentView"] = () => new Edytor(),
                ["DokumentKasowyView"] = () => new Edytor(),
            });
            using var ctx = Baza.Kontekst();
            ctx.Podatnicy.Add(new Podatnik { Name = "Sprzedawca Sp. z o.o.", Adress = "ul. Długa 1", Code = "00-001", City = "Warszawa", NIP = "5260250274", MiejscowoscWystawiania = "Warszawa" });
            // The seeded numberings are replaced by one per document type, all sharing a single
            // TypNumeracji and starting from 1.
            ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
            var format = new TypNumeracji { Name = "roczna", Format = "SYMBOL NR/ROK" };
            foreach (var typ in ctx.TypyDokumentow.ToList())
                ctx.Numeracje.Add(new Numeracja { NumeracjaOD = 1, TypNumeracji = format, TypDokumentuID = typ.TypDokumentuID });
            ctx.SaveChanges();
        }

        public void Dispose()
        {
            ustawienia.Reload();
            Baza.Dispose();
        }

        /// <summary>Dokument z pozycjami (netto, stawka VAT w %, ilość); wartości liczone jak w programie.</summary>
        public int Dodaj(TypyDokumentowEnum typ, string numer, string kontrahent, params (decimal netto, int stawka, decimal ilosc)[] pozycje)
        {
            using var ctx = Baza.Kontekst();
            // An existing contractor with the same name is reused, so two documents for "Alfa"
            // share one Kotrahent. A new one gets a fixed NIP and the first price level, and is
            // saved along with the document.
            var kotrahent = ctx.Kotrahenci.FirstOrDefault(k => k.Name == kontrahent)
                ?? new Kotrahent { Name = kontrahent, NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
            var dok = new Dokument
            {
                NumerDokumentu = numer,
                TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == typ).TypDokumentuID,
                Kotrahent = kotrahent,
                PodatnikID = ctx.Podatnicy.First().PodatnikID,
                DataWystawienia = DateTime.Today,
                DataRejestracji = DateTime.Now,
                FormaPlatnosciID = ctx.FormyPlatnosci.First(f => f.Name == "Gotówka").FormaPlatnosciID,
            };
            // Every item uses the first unit of measure.
            int jm = ctx.JednostkiMiary.First().JednostkaMiaryID;
            foreach (var (netto, stawka, ilosc) in pozycje)
            {
                // The rate is found by name, for example 23 becomes "23%"; Single throws if no
                // rate or several rates have that name.
                var vat = ctx.StawkiVAT.Single(s => s.Name == stawka + "%");
                // Gross unit price rounded to 2 places, e.g. net 10 at 23% gives 10 × 123 / 100 =
                // 12.30. Item values multiply by quantity, and VAT is gross minus net, e.g. (12.30
                // − 10) × 1 = 2.30.
                decimal brutto = Math.Round(netto * (100 + stawka) / 100m, 2);
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu
                {
                    Towar = new Towar { Name = "Towar " + netto, StawkaVATID = vat.StawkaVATID, JednostkaMiaryID = jm },
                    NazwaPozycji = "Towar " + netto,
                    StawkaVATID = vat.StawkaVATID,
                    JednostkaMiaryID = jm,
                    Ilosc = ilosc,
                    CenaNetto = netto,
                    CenaBrutto = brutto,
                    WartoscNetto = netto * ilosc,
                    WartoscBrutto = brutto * ilosc,
                    KwotaVAT = (brutto - netto) * ilosc,
                });
            }
            // The document total is the sum of the item gross values, e.g. 400 at 23% plus 200 at
            // 8% gives 492 + 216 = 708. Pozostalo starts equal to it, since nothing is paid yet.
            dok.WartoscBrutto = dok.PozycjeDokumentu.Sum(p => p.WartoscBrutto);
            dok.Pozostalo = dok.WartoscBrutto;
            ctx.Dokumenty.Add(dok);
            ctx.SaveChanges();
            return dok.DokumentID;
        }

        /// <summary>Lista dokumentów danej kategorii z zaznaczonym dokumentem o tym numerze.</summary>
        public DokumentCollectionViewModel Lista(KategorieDokumentowEnum kategoria, string zaznaczony)
        {
            // Sales is always the starting point; purchases and orders are reached by running the
            // list's own check commands below.
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            var lista = DokumentCollectionViewModel.Create(Baza);
            // The services are registered before any command runs, so messages and opened editors
            // go to the test doubles.
            var uslugi = ((ISupportServices)lista).ServiceContainer;
            uslugi.RegisterService(Komunikaty);
            uslugi.RegisterService(Edytory);
            if (kategoria == KategorieDokumentowEnum.DokumentyZakupowe)
                lista.ZakupCheckCommand.Execute(null);
            if (kategoria == KategorieDokumentowEnum.DokumentyZamowienia)
                lista.ZamowieniaCheckCommand.Execute(null);
            // Applies the current filter settings to Entities before a document is selected from
            // them.
            lista.FiltryChangeCommand.Execute(null);
            // Single throws if the number is absent from the filtered list or appears twice.
            lista.SelectedEntity = lista.Entities.Single(x => x.NumerDokumentu == zaznaczony);
            return lista;
        }

        /// <summary>Edytor otwarty przez listę: klucz dokumentu, który miał pokazać.</summary>
        public sealed class Edytor : ISupportParameter
        {
            /// <summary>
            /// Receives whatever the list passes when it opens the editor.
            /// </summary>
            public object Parameter { get; set; }
        }
    }
}
