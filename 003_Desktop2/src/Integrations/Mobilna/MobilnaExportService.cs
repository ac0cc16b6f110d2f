/*
 * Copies panel data to the Mobilna server: contractors, sales documents and the price list are
 * each read from the FakturaDBContext with their related rows loaded eagerly, mapped to export
 * DTOs with nulls turned into empty strings, serialized with MobilnaSerializacja.Json and posted
 * through MobilnaApiClient.Post. Firms and documents go out in batches of Paczka items. Only the
 * first batch carries Append=false, and each later batch carries Append=true. The price list goes
 * as a single Append=false request. An empty source set sends no request and adds a warning to
 * ostrzezenia. A failed post throws MobilnaSyncException and stops the export mid-way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.Integrations.Mobilna
{
    // Eksport danych Panel -> serwer Mobilna.
    //
    // Zrodla danych po stronie panelu:
    //  - Firmy : FakturaData.Kotrahent (+ grupa)            -> POST /firmy   (klucz: Symbol)
    //  - Dokumenty: FakturaData.Dokument (+ pozycje, Towar) -> POST /dokumenty (klucze: NumerDokumentu + TypDokumentu)
    //  - Cennik: FakturaData.Towar (+ grupa, VAT, JM)       -> POST /cennik  (klucz: Kod)
    // Firmy i dokumenty wysylane w paczkach po 50, cennik w calosci.
    public static class MobilnaExportService
    {
        /// <summary>
        /// Batch size for firms and documents. For example, 120 firms are posted as 50, 50 and 20;
        /// the price list ignores it.
        /// </summary>
        private const int Paczka = 50;

        // ============ FIRMY ============
        // Zwraca liczbe wyslanych firm.
        public static int EksportFirmy(FakturaData.FakturaDBContext ctx, MobilnaApiClient api,
                                       Action<string, double> progress, List<string> ostrzezenia = null)
        {
            // Rows with a null or empty Name, or with SpozaListyFirm set, are excluded. The list
            // is materialized so its Count can serve both the empty check and the progress ratio.
            var firmy = ctx.Kotrahenci
                .Include(k => k.KotrahentGrupa)
                .Where(k => k.Name != null && k.Name != "" && !k.SpozaListyFirm)
                .ToList();
            // Bezpiecznik: nigdy nie wysylaj pustej listy.
            if (firmy.Count == 0)
            {
                // Returning here means no request at all reaches the server, so no Append=false
                // batch is ever posted for an empty local list.
                MobilnaLog.Zapisz("Eksport firm: kartoteka pusta - POMINIETO (brak requestu do serwera)");
                ostrzezenia?.Add("Firmy: kartoteka lokalna pusta - eksport pominięty (dane w panelu nietknięte).");
                return 0;
            }

            // wyslano counts only firms in batches the server accepted; pierwsza stays true until
            // the first batch is posted, so exactly that batch is sent with Append=false.
            int wyslano = 0;
            var paczka = new List<FirmaExportDto>(Paczka);
            bool pierwsza = true;

            foreach (var k in firmy)
            {
                // Apostrophes are stripped from the name, KoresPanstwo reuses the main Country,
                // GrupaNazwa is empty when no group is loaded, and Jst is 0 only when CzyJST
                // equals false.
                paczka.Add(new FirmaExportDto
                {
                    Symbol = k.Symbol ?? "",
                    NazwaFirmy = (k.Name ?? "").Replace("'", ""),
                    AdresFirmy = k.Adress ?? "",
                    Kod = k.Code ?? "",
                    Miejscowosc = k.City ?? "",
                    Panstwo = k.Country ?? "",
                    OsobaKontaktowa = k.ContactPerson ?? "",
                    Nip = k.NIP ?? "",
                    Regon = k.Regon ?? "",
                    Fax = k.Faks ?? "",
                    Telefon = k.Phone ?? "",
                    Bank = k.Bank ?? "",
                    NrRachunku = k.AccountNumber ?? "",
                    Email = k.Email ?? "",
                    StronaWww = k.WWW ?? "",
                    Dodatkowe = k.DodInfo ?? "",
                    KoresImie = k.MailingPerson ?? "",
                    KoresKod = k.MailingCode ?? "",
                    KoresMiasto = k.MailingCity ?? "",
                    KoresUlica = k.MailingAdress ?? "",
                    KoresPanstwo = k.Country ?? "",
                    GrupaNazwa = k.KotrahentGrupa?.Name ?? "",
                    Jst = k.CzyJST != false ? 1 : 0
                });

                // A full batch is posted, counted, cleared and reported. With 120 firms, the
                // second report reads "100/120" with fraction 100/120 ≈ 0.83.
                if (paczka.Count >= Paczka)
                {
                    // Clearing the batch after the post is what lets the same list object be
                    // reused. An exception here propagates to the caller after earlier batches
                    // were already sent.
                    WyslijPaczkeFirm(api, paczka, pierwsza);
                    wyslano += paczka.Count;
                    pierwsza = false;
                    paczka.Clear();
                    progress?.Invoke(Desktop2.Properties.Resources.Mobilna_EtapEksportFirm + " " + wyslano.ToString() + "/" + firmy.Count.ToString(),
                        firmy.Count > 0 ? (double)wyslano / firmy.Count : -1);
                }
            }
            // The remainder is sent with whatever pierwsza holds, so a list shorter than 50 goes
            // out as a single Append=false batch. No progress call follows this final send.
            if (paczka.Count > 0)
            {
                WyslijPaczkeFirm(api, paczka, pierwsza);
                wyslano += paczka.Count;
            }
            MobilnaLog.Zapisz("Eksport firm: " + wyslano.ToString());
            return wyslano;
        }

        /// <summary>
        /// Builds the request with the client's Login and Haslo; Append is the inverse of pierwsza.
        /// A result without Success becomes MobilnaSyncException tagged "firmy".
        /// </summary>
        private static void WyslijPaczkeFirm(MobilnaApiClient api, List<FirmaExportDto> paczka, bool pierwsza)
        {
            var req = new FirmyExportRequest
            {
                Login = api.Login,
                Password = api.Haslo,
                Append = !pierwsza,
                Firmy = paczka
            };
            var wynik = api.Post("firmy", MobilnaSerializacja.Json(req));
            if (!wynik.Success)
                throw new MobilnaSyncException("firmy", wynik);
        }

        // ============ DOKUMENTY ============
        public static int EksportDokumenty(FakturaData.FakturaDBContext ctx, MobilnaApiClient api,
                                           Action<string, double> progress, List<string> ostrzezenia = null)
        {
            // All documents are loaded with type, payment form, taxpayer, contractor, original
            // document with its items, and own items with goods. Ordering by issue date and then
            // DokumentID makes the batch order deterministic.
            var dokumenty = ctx.Dokumenty
                .Include(d => d.TypDokumentu)
                .Include(d => d.FormaPlatnosci)
                .Include(d => d.Podatnik)
                .Include(d => d.Kotrahent)
                .Include(d => d.OryginalnyDokument)
                    .ThenInclude(o => o.PozycjeDokumentu)
                .Include(d => d.PozycjeDokumentu)
                    .ThenInclude(p => p.Towar)
                .OrderBy(d => d.DataWystawienia).ThenBy(d => d.DokumentID)
                .ToList();

            int wyslano = 0;
            int pominieteTyp = 0;
            var paczka = new List<DokumentExportDto>(Paczka);
            bool pierwsza = true;

            foreach (var d in dokumenty)
            {
                // A document with no type, or whose type TypDokumentuToPanelId maps to null, is
                // counted in pominieteTyp and skipped without being mapped.
                int? panelId = d.TypDokumentu != null
                    ? MobilnaMappings.TypDokumentuToPanelId(d.TypDokumentu.TypyDokumentowEnum)
                    : (int?)null;
                if (panelId == null)
                {
                    pominieteTyp++;
                    continue;
                }

                paczka.Add(MapujDokument(d, panelId.Value));

                if (paczka.Count >= Paczka)
                {
                    WyslijPaczkeDokumentow(api, paczka, pierwsza);
                    wyslano += paczka.Count;
                    pierwsza = false;
                    paczka.Clear();
                    // Skipped documents count toward progress. With 200 documents, 30 skipped and
                    // 100 sent, the fraction is 130/200 = 0.65.
                    progress?.Invoke(Desktop2.Properties.Resources.Mobilna_EtapEksportDokumentow + " " + wyslano.ToString(),
                        dokumenty.Count > 0 ? (double)(wyslano + pominieteTyp) / dokumenty.Count : -1);
                }
            }
            if (paczka.Count > 0)
            {
                WyslijPaczkeDokumentow(api, paczka, pierwsza);
                wyslano += paczka.Count;
            }
            MobilnaLog.Zapisz("Eksport dokumentow: " + wyslano.ToString() + " (pominieto: " + pominieteTyp.ToString() + ")");
            // wyslano is 0 only when no batch was posted, including when every document was
            // skipped. In that case no request was made, and the log and warning record it.
            if (wyslano == 0)
            {
                MobilnaLog.Zapisz("Eksport dokumentow: brak dokumentow w kontrakcie - POMINIETO (bez requestu)");
                ostrzezenia?.Add("Dokumenty: brak dokumentów do wysłania - eksport pominięty (dane w panelu nietknięte).");
            }
            return wyslano;
        }

        /// <summary>
        /// Same pattern as the firm batches: Append=false only for the first batch, and failure
        /// throws MobilnaSyncException tagged "dokumenty".
        /// </summary>
        private static void WyslijPaczkeDokumentow(MobilnaApiClient api, List<DokumentExportDto> paczka, bool pierwsza)
        {
            var req = new DokumentyExportRequest
            {
                Login = api.Login,
                Password = api.Haslo,
                Append = !pierwsza,
                Dokumenty = paczka
            };
            var wynik = api.Post("dokumenty", MobilnaSerializacja.Json(req));
            if (!wynik.Success)
                throw new MobilnaSyncException("dokumenty", wynik);
        }

        // Mapowanie jednego dokumentu panelu na DTO.
        private static DokumentExportDto MapujDokument(FakturaData.Dokument d, int panelId)
        {
            // Assumes TypDokumentu is loaded, which the caller guarantees by skipping typeless
            // documents. xoc (OSS or WSTO_EE) decides whether NaKraj is filled. A blank currency
            // becomes "PLN", and other values are trimmed. liczeniePanel is 1 for netto sales and
            // 2 otherwise.
            var typ = d.TypDokumentu.TypyDokumentowEnum;
            bool xoc = d.OznOSS || d.OznWSTO_EE;
            string wal = string.IsNullOrWhiteSpace(d.SymbolWaluty) ? "PLN" : d.SymbolWaluty.Trim();
            int liczeniePanel = d.SposobSprzedazy == FakturaData.SposobSprzedazy.netto ? 1 : 2;

            // DataSprzedazy falls back to DataWystawienia when DataZakonczenia is null, and
            // NaKonto prefers KontoNumer over KontoBankowe. Zaplacono is 1 only when Pozostalo is
            // exactly 0. KursWaluty is forced to 1 for PLN or a non-positive rate: EUR at 4.30
            // gives 4.30, EUR at 0 gives 1. Wdt and Eksport follow panelId 15 and 16.
            var dto = new DokumentExportDto
            {
                TypDokumentu = panelId,
                NumerDokumentu = d.NumerDokumentu ?? "",
                MiejsceWystawienia = d.MiejsceWystawienia ?? "",
                ZamowienieNr = d.NrZamowienia ?? "",
                DataSprzedazy = MobilnaMappings.DataDoPanelu(d.DataZakonczenia ?? d.DataWystawienia),
                DataWystawienia = MobilnaMappings.DataDoPanelu(d.DataWystawienia),
                NaKonto = string.IsNullOrWhiteSpace(d.KontoNumer) ? (d.KontoBankowe ?? "") : d.KontoNumer,
                Uwagi = d.Uwagi ?? "",
                DodatkowyTekst = d.DodatkowyTekst ?? "",
                SposobZaplaty = d.FormaPlatnosci?.Name ?? "",
                TerminZaplaty = MobilnaMappings.DataDoPanelu(d.DataZaplaty),
                WycenaWg = d.Opis ?? "",
                Zaplacono = d.Pozostalo == 0M ? 1 : 0,
                Waluta = wal,
                KursWaluty = (wal != "PLN" && d.PrzelicznikWaluty > 0) ? d.PrzelicznikWaluty : 1M,
                KorektaNrDokumentu = d.OryginalnyDokument?.NumerDokumentu ?? "",
                Liczenie = liczeniePanel,
                Naliczanie = liczeniePanel,
                KsefNumber = d.NumerKSeF ?? "",
                KsefStatus = d.StatusKSeF ?? "",
                ProcWstoEe = (d.OznWSTO_EE || d.OznSW || d.OznEE) ? 1 : 0,
                ProcIed = d.OznIED == true ? 1 : 0,
                ProcTp = d.OznTP == true ? 1 : 0,
                ProcTtWnt = d.OznTT_WNT == true ? 1 : 0,
                ProcTtD = d.OznTT_D == true ? 1 : 0,
                ProcMrT = d.OznMarza == true ? 1 : 0,
                ProcMrUz = d.OznMR_UZ == true ? 1 : 0,
                ProcI42 = d.OznI_42 == true ? 1 : 0,
                ProcI63 = d.OznI_63 == true ? 1 : 0,
                ProcBSpv = d.OznB_SPV == true ? 1 : 0,
                ProcBSpvDostawa = d.OznB_SPV_DOSTAWA == true ? 1 : 0,
                ProcBMpvProwizja = d.OznB_MPV_PROWIZJA == true ? 1 : 0,
                SplitPayment = d.SplitPayment == true ? 1 : 0,
                JpkDokumentTyp = d.OznFP ? "FP" : "",
                Wdt = panelId == 15 ? 1 : 0,
                Eksport = panelId == 16 ? 1 : 0,
                OdwrotneObciazenie = d.OznOdwrotneObciazenie == true ? 1 : 0
            };

            // Podatnik -> snapshot Sprzedawcy
            var kon = d.Podatnik;
            // Seller fields are filled only when a Podatnik is attached; otherwise they keep the
            // DTO's defaults.
            if (kon != null)
            {
                dto.SpNazwa = kon.Name ?? "";
                dto.SpAdres = kon.Adress ?? "";
                dto.SpMiejscowosc = kon.City ?? "";
                dto.SpTelefon = kon.Phone ?? "";
                dto.SpEmail = kon.Email ?? "";
                dto.SpWww = kon.WWW ?? "";
                dto.SpNip = kon.NIP ?? "";
                dto.SpRegon = kon.Regon ?? "";
                dto.SpKodPocztowy = kon.Code ?? "";
                dto.SpFaks = kon.Faks ?? "";
            }

            // Nabywca (snapshot z dokumentu, dodatkowe dane z kontrahenta)
            dto.NaNazwa = (d.NazwaNabywcy ?? "").Replace("'", "");
            // Buyer data comes from the snapshot stored on the document itself, apart from
            // NaDodatkoweDane, which is read from the linked contractor.
            dto.NaAdres = d.AdresNabywcy ?? "";
            dto.NaMiejscowosc = d.MiejscowoscNabywcy ?? "";
            dto.NaTelefon = d.TelefonNabywcy ?? "";
            dto.NaDodatkoweDane = d.Kotrahent?.DodInfo ?? "";
            dto.NaNip = d.NIPNabywcy ?? "";
            dto.NaRegon = d.RegonNabywcy ?? "";
            dto.NaKodPocztowy = d.KodNabywcy ?? "";
            dto.NaFaks = d.FaksNabywcy ?? "";
            // For OSS/WSTO_EE documents, the stored ISO destination code wins; otherwise the
            // contractor's Country is converted with PanstwoToIso.
            if (xoc)
            {
                dto.NaKraj = !string.IsNullOrWhiteSpace(d.KrajPrzeznaczeniaISO)
                    ? d.KrajPrzeznaczeniaISO
                    : MobilnaMappings.PanstwoToIso(d.Kotrahent?.Country);
            }

            // Platnik
            dto.PlNazwa = d.NazwaPlatnika ?? "";
            // Payer fields are copied from the document snapshot with nulls as empty strings.
            dto.PlAdres = d.AdresPlatnika ?? "";
            dto.PlMiejscowosc = d.MiejscowoscPlatnika ?? "";
            dto.PlTelefon = d.TelefonPlatnika ?? "";
            dto.PlNip = d.NIPPlatnika ?? "";
            dto.PlRegon = d.RegonPlatnika ?? "";
            dto.PlKodPocztowy = d.KodPlatnika ?? "";
            dto.PlFaks = d.FaksPlatnika ?? "";

            // Every item of the document, including those taken from an original document,
            // receives the document's issue date as DataWydania.
            string dataWydania = MobilnaMappings.DataDoPanelu(d.DataWystawienia);

            // Korekta: najpierw pozycje z dokumentu ORYGINALNEGO.
            if (typ == FakturaData.TypyDokumentowEnum.FKorekta && d.OryginalnyDokument?.PozycjeDokumentu != null)
            {
                // For a correction, the original document's items are added first, in ID order,
                // followed by the correction's own items. Pozycje therefore holds both sets in
                // that sequence, relying on the ThenInclude loads above.
                foreach (var poz in d.OryginalnyDokument.PozycjeDokumentu.OrderBy(x => x.PozycjaDokumentuID))
                    dto.Pozycje.Add(MapujPozycje(poz, dataWydania));
            }

            // Pozycje dokumentu wlasnego
            if (d.PozycjeDokumentu != null)
            {
                foreach (var poz in d.PozycjeDokumentu.OrderBy(x => x.PozycjaDokumentuID))
                    dto.Pozycje.Add(MapujPozycje(poz, dataWydania));
            }

            return dto;
        }

        private static PozycjaExportDto MapujPozycje(FakturaData.PozycjaDokumentu poz, string dataWydania)
        {
            // Apostrophes are removed before the name is passed to WykryjGtu, so GTU detection
            // sees the cleaned name. IdProduktu is always 0, Kod is the goods' EAN, and the
            // float-like Rabat is cast to decimal.
            string nazwa = (poz.NazwaPozycji ?? "").Replace("'", "");
            return new PozycjaExportDto
            {
                IdProduktu = 0,
                Ilosc = poz.Ilosc,
                Kod = poz.Towar?.KodEAN ?? "",
                Pkwiu = poz.Towar?.PKWiU ?? "",
                Jednostki = poz.JM ?? "",
                StawkaVat = poz.StawkaVATNazwa ?? "",
                Nazwa = nazwa,
                Cena = poz.CenaNetto,
                CenaBrutto = poz.CenaBrutto,
                DataWydania = dataWydania,
                Gtu = MobilnaMappings.WykryjGtu(nazwa),
                Rabat = (decimal)poz.Rabat
            };
        }

        // ============ CENNIK ============
        public static int EksportCennik(FakturaData.FakturaDBContext ctx, MobilnaApiClient api,
                                        Action<string, double> progress, List<string> ostrzezenia = null)
        {
            // Goods with a null or empty Name, or flagged SpozaCennika, are excluded; warehouse
            // stock rows are loaded with their warehouses for the stock sum below.
            var towary = ctx.Towary
                .Include(t => t.GrupaTowarow)
                .Include(t => t.JednostkaMiary)
                .Include(t => t.StawkaVAT)
                .Include(t => t.StanyMagazynowe)
                    .ThenInclude(s => s.Magazyn)
                .Where(t => t.Name != null && t.Name != "" && !t.SpozaCennika)
                .ToList();

            var pozycje = new List<CennikPozycjaExportDto>(towary.Count);
            foreach (var t in towary)
            {
                // If WykryjGtu recognizes the group name as a GTU code, that code goes into Gtu
                // and GrupaNazwa is sent empty instead of the name.
                string grupa = t.GrupaTowarow?.Name ?? "";
                int gtu = MobilnaMappings.WykryjGtu(grupa);
                if (gtu != 0) grupa = ""; // nazwa grupy ktora jest GTU -> puste (zamiana na id)

                // Stock is the sum of quantities across all warehouses, and is used only when
                // EwidencjaStanu is set. For example, 5 and 3 give 8; untracked goods report 0.
                decimal stan = 0M;
                if (t.EwidencjaStanu && t.StanyMagazynowe != null)
                    stan = t.StanyMagazynowe.Sum(s => s.Ilosc);

                // The name is stripped of both apostrophes and double quotes. Unit and VAT rate
                // are sent as ids from MobilnaMappings, and the price is CenaNettoA.
                pozycje.Add(new CennikPozycjaExportDto
                {
                    Kod = t.KodEAN ?? "",
                    Pkwiu = t.PKWiU ?? "",
                    Jednostki = MobilnaMappings.JednostkaMiaryToId(t.JednostkaMiary?.Name),
                    StawkaVat = MobilnaMappings.StawkaVatToId(t.StawkaVAT?.Name),
                    Nazwa = (t.Name ?? "").Replace("'", "").Replace("\"", ""),
                    Ilosc = stan,
                    Cena = t.CenaNettoA,
                    Gtu = gtu,
                    GrupaNazwa = grupa,
                    MagazynNazwa = t.NazwaMagazynu ?? ""
                });
            }

            // No request is sent for an empty list, mirroring the firm export's safeguard.
            if (pozycje.Count == 0)
            {
                MobilnaLog.Zapisz("Eksport cennika: brak pozycji - POMINIETO (brak requestu do serwera)");
                ostrzezenia?.Add("Cennik: brak pozycji do wysłania - eksport pominięty (dane w panelu nietknięte).");
                return 0;
            }

            // A fraction of -1 reports only the item count, since the whole list is sent in one
            // step.
            progress?.Invoke(Desktop2.Properties.Resources.Mobilna_EtapEksportCennika + " " + pozycje.Count.ToString(), -1);

            // Append=false: pelna lista
            var req = new CennikExportRequest
            {
                Login = api.Login,
                Password = api.Haslo,
                Append = false,
                Pozycje = pozycje
            };
            // The full list goes in one request; a failure throws MobilnaSyncException tagged
            // "cennik", and nothing is logged as exported.
            var wynik = api.Post("cennik", MobilnaSerializacja.Json(req));
            if (!wynik.Success)
                throw new MobilnaSyncException("cennik", wynik);

            MobilnaLog.Zapisz("Eksport cennika: " + pozycje.Count.ToString());
            return pozycje.Count;
        }
    }

    /// <summary>
    /// The message combines the endpoint, "brak połączenia" when the status is 0 or "HTTP" plus the
    /// code otherwise, and the response body cut to 300 characters. A 500 with a 1000-character
    /// body keeps its first 300 characters.
    /// </summary>
    public class MobilnaSyncException : Exception
    {
        public int HttpStatus { get; }
        public MobilnaSyncException(string endpoint, MobilnaApiResult wynik)
            : base("Błąd synchronizacji '" + endpoint + "': " +
                   (wynik.HttpStatus == 0 ? "brak połączenia" : "HTTP " + wynik.HttpStatus.ToString()) +
                   (string.IsNullOrEmpty(wynik.Body) ? "" : " - " + (wynik.Body.Length > 300 ? wynik.Body.Substring(0, 300) : wynik.Body)))
        {
            // The raw status is also exposed, so callers can tell a missing connection (0) from a
            // server error.
            HttpStatus = wynik.HttpStatus;
        }
    }
}
