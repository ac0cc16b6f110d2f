/*
 * Pulls contractors, documents and price-list items from a remote panel in batches and writes them
 * into the local invoicing database through the passed-in context. Each public Import method runs
 * the same loop: it GETs a batch capped by a configured limit, maps each JSON element to entities,
 * saves, and then POSTs the processed web ids to a mark-synced endpoint. The loop repeats while
 * that POST succeeds, and it stops when a batch is empty or yields no ids. The per-item helpers
 * match existing rows by symbol, code, NIP or name, and they create lookup rows (groups, payment
 * forms, contractors, goods, units, VAT rates) as needed, saving each one at once so its generated
 * id can be used. When saving a document or product fails, all pending changes are detached from
 * the shared context so later items can still be saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using FakturaData;
using RestSharp;
using Desktop2.Properties;

namespace Desktop2.Integrations.Mobilna
{
    /// <summary>
    /// Holds no state of its own; the caller owns the context and client, and one context is shared
    /// by every item of an import run, so changes left pending by one item are saved with the next
    /// SaveChanges call.
    /// </summary>
    public static class MobilnaImportService
    {
        #region Firmy (kontrahenci)

        /// <summary>
        /// Returns the number of elements processed, which also counts elements PrzetworzFirme
        /// skipped for having an empty name; progress is reported with -1 in place of a fraction.
        /// </summary>
        public static int ImportFirmy(FakturaDBContext ctx, MobilnaApiClient api, Action<string, double> progress)
        {
            int imported = 0;
            List<FirmaMarkSyncedDto> ids;
            do
            {
                var r = api.Get("firmy", "limit=" + MobilnaConfig.ImportLimitFirmy);
                if (!r.Success) throw new MobilnaSyncException("firmy (GET)", r);

                ids = new List<FirmaMarkSyncedDto>();
                using (var doc = JsonDocument.Parse(r.Body))
                {
                    // This break leaves the do loop itself, so an empty or missing array ends the
                    // import without another mark-synced POST.
                    if (!doc.RootElement.TryGetProperty("firmy", out var arr)
                        || arr.ValueKind != JsonValueKind.Array || arr.GetArrayLength() == 0)
                        break;

                    foreach (var f in arr.EnumerateArray())
                    {
                        int webId = MobilnaJson.GetInt(f, "id");
                        Kotrahent k = PrzetworzFirme(ctx, f);
                        // A skipped element (null result) is still marked synced when its id is
                        // positive, with Jst sent as 0.
                        if (webId > 0) ids.Add(new FirmaMarkSyncedDto { Id = webId, Jst = k != null && k.CzyJST ? 1 : 0 });
                        imported++;
                    }
                }

                // A single save per batch commits the whole batch; there is no per-item catch
                // here, so one failing element aborts the import before the batch is marked
                // synced.
                ctx.SaveChanges();
                progress?.Invoke(Resources.Mobilna_EtapImportFirm + " " + imported, -1);

                // Stops instead of posting an empty id list.
                if (ids.Count == 0) break;
            }
            // The next batch is fetched only after mark-synced succeeds; a failed POST quietly
            // ends the import with the count reached so far.
            while (api.Post("firmy/mark-synced", MobilnaSerializacja.Json(new FirmyMarkSyncedRequest
            {
                Login = api.Login, Password = api.Haslo, Firmy = ids
            })).Success);

            MobilnaLog.Zapisz("Import firm: " + imported);
            return imported;
        }

        /// <summary>
        /// Updates or creates a contractor but does not save it; the batch save in ImportFirmy
        /// does. Matching tries the symbol first and then an exact name+NIP pair, so symbol "" with
        /// name "ABC" and NIP "123" matches only a row holding both of those values.
        /// </summary>
        private static Kotrahent PrzetworzFirme(FakturaDBContext ctx, JsonElement f)
        {
            string symbol = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "symbol")).Trim();
            string nazwa = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "nazwa_firmy")).Trim();
            string nip = MobilnaJson.GetStr(f, "nip").Trim();

            if (string.IsNullOrEmpty(nazwa)) return null;

            Kotrahent istn = null;
            if (!string.IsNullOrEmpty(symbol))
                istn = ctx.Kotrahenci.FirstOrDefault(x => x.Symbol == symbol);
            // This also runs when a symbol was given but not found, and the matched row's symbol
            // is then overwritten with the panel's symbol.
            if (istn == null)
                istn = ctx.Kotrahenci.FirstOrDefault(x => x.Name == nazwa && x.NIP == nip);

            bool nowy = istn == null;
            if (nowy) istn = new Kotrahent();

            // Every mapped field is overwritten from the panel, empty values included.
            istn.Symbol = symbol;
            istn.Name = nazwa;
            istn.Adress = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "adres_firmy"));
            istn.Code = MobilnaJson.GetStr(f, "kod");
            istn.City = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "miejscowosc"));
            istn.Country = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "panstwo"));
            istn.ContactPerson = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "osoba_kontaktowa"));
            istn.NIP = nip;
            istn.Regon = MobilnaJson.GetStr(f, "regon");
            istn.Faks = MobilnaJson.GetStr(f, "fax");
            istn.Phone = MobilnaJson.GetStr(f, "telefon");
            istn.Bank = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "bank"));
            istn.AccountNumber = MobilnaJson.GetStr(f, "nr_rachunku");
            istn.Email = MobilnaJson.GetStr(f, "email");
            istn.WWW = MobilnaJson.GetStr(f, "strona_www");
            istn.DodInfo = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "dodatkowe"));
            istn.MailingPerson = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "kores_imie"));
            istn.MailingAdress = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "kores_ulica"));
            istn.MailingCode = MobilnaJson.GetStr(f, "kores_kod");
            istn.MailingCity = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "kores_miasto"));
            istn.CzyJST = MobilnaJson.GetBool(f, "jst");

            // int.MinValue is the fallback passed to GetInt, so getting it back means no discount
            // was supplied and the stored discount is kept; an explicit 0 still overwrites it.
            int rabat = MobilnaJson.GetInt(f, "rabat", int.MinValue);
            if (rabat != int.MinValue) istn.Rabat = rabat;

            string grupaNazwa = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(f, "grupa_nazwa")).Trim();
            if (!string.IsNullOrEmpty(grupaNazwa))
            {
                // The immediate save gives the new group its id, but it also commits any pending
                // changes on the context, including contractors added earlier in the same batch.
                var grupa = ctx.GrupyKotrahentow.FirstOrDefault(g => g.Name == grupaNazwa);
                if (grupa == null)
                {
                    grupa = new KotrahentGrupa { Name = grupaNazwa };
                    ctx.GrupyKotrahentow.Add(grupa);
                    ctx.SaveChanges();
                }
                istn.KotrahentGrupaID = grupa.KotrahentGrupaID;
            }

            if (nowy) ctx.Kotrahenci.Add(istn);
            return istn;
        }
        #endregion

        #region Dokumenty

        /// <summary>
        /// Same batch loop as ImportFirmy, except each document is isolated in a try/catch and
        /// saved by PrzetworzDokument itself, so there is no batch-level save.
        /// </summary>
        public static int ImportDokumenty(FakturaDBContext ctx, MobilnaApiClient api, Action<string, double> progress)
        {
            int imported = 0;
            List<string> ids;
            do
            {
                var r = api.Get("dokumenty", "limit=" + MobilnaConfig.ImportLimitDokumenty);
                if (!r.Success) throw new MobilnaSyncException("dokumenty (GET)", r);

                ids = new List<string>();
                using (var doc = JsonDocument.Parse(r.Body))
                {
                    if (!doc.RootElement.TryGetProperty("dokumenty", out var arr)
                        || arr.ValueKind != JsonValueKind.Array || arr.GetArrayLength() == 0)
                        break;

                    foreach (var dok in arr.EnumerateArray())
                    {
                        int webId = MobilnaJson.GetInt(dok, "id");
                        try
                        {
                            PrzetworzDokument(ctx, dok);
                            imported++;
                            if (webId > 0) ids.Add(webId.ToString());
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and swallowed, and the loop moves on to the next
                            // document.
                            MobilnaLog.Zapisz("Import dokumentu webID=" + webId + " ERROR: " + ex.Message);
                        }
                        // The id is added only when processing succeeded. A failed document is not
                        // marked synced and stays on the panel.
                        progress?.Invoke(Resources.Mobilna_EtapImportDokumentow + " " + imported, -1);
                    }
                }

                // If every document in a batch failed, no ids are collected and the import stops
                // here, so the same failing batch is not fetched over and over.
                if (ids.Count == 0) break;
            }
            // Ids go out as one comma-joined string, e.g. 5 and 9 become "5,9".
            while (api.Post("dokumenty/mark-synced", MobilnaSerializacja.Json(new DokumentyMarkSyncedRequest
            {
                Login = api.Login, Password = api.Haslo, DocIds = string.Join(",", ids)
            })).Success);

            MobilnaLog.Zapisz("Import dokumentow: " + imported);
            return imported;
        }

        /// <summary>
        /// Builds one Dokument with its positions, resolving or creating the related rows along the
        /// way. Lookup rows saved earlier in this method stay committed even when the final save
        /// fails; after that failure the pending changes are detached and the exception is rethrown
        /// to ImportDokumenty.
        /// </summary>
        private static void PrzetworzDokument(FakturaDBContext ctx, JsonElement dok)
        {
            // A missing type defaults to panel id 1; if no local document type matches the mapped
            // enum, TypDokumentuID 1 is used.
            int typId = MobilnaJson.GetInt(dok, "typ_dokumentu", 1);
            TypyDokumentowEnum typEnum = MobilnaMappings.PanelIdToTypDokumentu(typId);
            int typDokumentuId = ctx.TypyDokumentow.FirstOrDefault(t => t.TypyDokumentowEnum == typEnum)?.TypDokumentuID ?? 1;

            DateTime wyst = MobilnaMappings.SprDate(MobilnaJson.GetStr(dok, "data_wystawienia"));
            DateTime sprz = MobilnaMappings.SprDate(MobilnaJson.GetStr(dok, "data_sprzedazy"));
            // 1 selects net pricing and any other value selects gross; the same value drives the
            // price maths in PrzetworzPozycje.
            int liczenie = MobilnaJson.GetInt(dok, "liczenie", 1);

            // An empty currency becomes PLN; conversion is flagged only for other currencies, and
            // the rate falls back to 1.
            string waluta = MobilnaJson.GetStr(dok, "waluta").Trim();
            if (string.IsNullOrEmpty(waluta)) waluta = "PLN";

            // The number is kept as the panel's text with NumerAsInt 0, and the numbering year and
            // month come from the issue date.
            Dokument nowy = new Dokument
            {
                TypDokumentuID = typDokumentuId,
                NumerDokumentu = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "numer_dokumentu")),
                NumerAsInt = 0,
                NumerRoku = wyst.Year,
                NumerMiesiaca = wyst.Month,
                DataWystawienia = wyst,
                DataZakonczenia = sprz,
                MiejsceWystawienia = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "miejsce_wystawienia")),
                NrZamowienia = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "zamowienie_nr")),
                Uwagi = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "uwagi")),
                DodatkowyTekst = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "dodatkowy_tekst")),
                Opis = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "wycena_wg")),
                SposobSprzedazy = liczenie == 1 ? SposobSprzedazy.netto : SposobSprzedazy.brutto,
                SymbolWaluty = waluta,
                CzyPrzeliczycWalute = waluta != "PLN",
                PrzelicznikWaluty = MobilnaJson.GetDec(dok, "kurs_waluty", 1m),
                NumerKSeF = MobilnaJson.GetStr(dok, "ksef_number"),
                StatusKSeF = MobilnaJson.GetStr(dok, "ksef_status"),
                KontoNumer = MobilnaJson.GetStr(dok, "na_konto"),
                KontoBankowe = MobilnaJson.GetStr(dok, "na_konto"),
                OznWSTO_EE = MobilnaJson.GetBool(dok, "proc_wsto_ee"),
                OznIED = MobilnaJson.GetBool(dok, "proc_ied"),
                OznTP = MobilnaJson.GetBool(dok, "proc_tp"),
                OznTT_WNT = MobilnaJson.GetBool(dok, "proc_tt_wnt"),
                OznTT_D = MobilnaJson.GetBool(dok, "proc_tt_d"),
                OznMarza = MobilnaJson.GetBool(dok, "proc_mr_t"),
                OznMR_UZ = MobilnaJson.GetBool(dok, "proc_mr_uz"),
                OznI_42 = MobilnaJson.GetBool(dok, "proc_i_42"),
                OznI_63 = MobilnaJson.GetBool(dok, "proc_i_63"),
                OznB_SPV = MobilnaJson.GetBool(dok, "proc_b_spv"),
                OznB_SPV_DOSTAWA = MobilnaJson.GetBool(dok, "proc_b_spv_dostawa"),
                OznB_MPV_PROWIZJA = MobilnaJson.GetBool(dok, "proc_b_mpv_prowizja"),
                SplitPayment = MobilnaJson.GetBool(dok, "split_payment"),
                OznOdwrotneObciazenie = MobilnaJson.GetBool(dok, "odwrotne_obciazenie"),
                OznFP = MobilnaJson.GetStr(dok, "jpk_dokument_typ").Trim().Equals("FP", StringComparison.OrdinalIgnoreCase),
            };

            // The term is parsed as a date only when it contains a digit, so a purely textual term
            // leaves DataZaplaty unset.
            string zaplata = MobilnaJson.GetStr(dok, "termin_zaplaty").Trim();
            if (!string.IsNullOrEmpty(zaplata))
            {
                bool cyfry = zaplata.Any(char.IsDigit);
                if (cyfry) nowy.DataZaplaty = MobilnaMappings.SprDate(zaplata);
            }

            string sposobZaplaty = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "sposob_zaplaty")).Trim();
            if (!string.IsNullOrEmpty(sposobZaplaty))
            {
                // Payment forms are matched by exact name; a new one is saved at once so its id
                // can be assigned.
                var forma = ctx.FormyPlatnosci.FirstOrDefault(x => x.Name == sposobZaplaty);
                if (forma == null)
                {
                    forma = new FormaPlatnosci { Name = sposobZaplaty };
                    ctx.FormyPlatnosci.Add(forma);
                    ctx.SaveChanges();
                }
                nowy.FormaPlatnosciID = forma.FormaPlatnosciID;
            }

            string naNazwa = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "na_nazwa")).Trim();
            string naNip = MobilnaJson.GetStr(dok, "na_nip").Trim();
            if (!string.IsNullOrEmpty(naNazwa) || !string.IsNullOrEmpty(naNip))
            {
                Kotrahent kh = null;
                // The buyer is matched by NIP first and then by name; an existing buyer is not
                // updated from the document, and a new one is built from the na_ fields and saved
                // at once.
                if (!string.IsNullOrEmpty(naNip)) kh = ctx.Kotrahenci.FirstOrDefault(c => c.NIP == naNip);
                if (kh == null && !string.IsNullOrEmpty(naNazwa)) kh = ctx.Kotrahenci.FirstOrDefault(c => c.Name == naNazwa);
                if (kh == null)
                {
                    kh = new Kotrahent
                    {
                        Name = naNazwa, NIP = naNip,
                        Adress = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "na_adres")),
                        Code = MobilnaJson.GetStr(dok, "na_kod_pocztowy"),
                        City = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "na_miejscowosc")),
                        Phone = MobilnaJson.GetStr(dok, "na_telefon"),
                        Regon = MobilnaJson.GetStr(dok, "na_regon"),
                        Faks = MobilnaJson.GetStr(dok, "na_faks"),
                    };
                    ctx.Kotrahenci.Add(kh);
                    ctx.SaveChanges();
                }
                nowy.KotrahentID = kh.KotrahentID;
            }

            // Payer data is copied onto the document as plain text, with no contractor lookup.
            nowy.NazwaPlatnika = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "pl_nazwa"));
            nowy.AdresPlatnika = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "pl_adres"));
            nowy.MiejscowoscPlatnika = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "pl_miejscowosc"));
            nowy.KodPlatnika = MobilnaJson.GetStr(dok, "pl_kod_pocztowy");
            nowy.NIPPlatnika = MobilnaJson.GetStr(dok, "pl_nip");
            nowy.RegonPlatnika = MobilnaJson.GetStr(dok, "pl_regon");
            nowy.TelefonPlatnika = MobilnaJson.GetStr(dok, "pl_telefon");
            nowy.FaksPlatnika = MobilnaJson.GetStr(dok, "pl_faks");

            // Only the gross total is set on the document, as the sum of the positions' gross
            // values; positions that come back null are skipped.
            decimal wbr = 0;
            if (dok.TryGetProperty("pozycje", out var pozycje) && pozycje.ValueKind == JsonValueKind.Array)
                foreach (var poz in pozycje.EnumerateArray())
                {
                    PozycjaDokumentu p = PrzetworzPozycje(ctx, poz, liczenie);
                    if (p != null)
                    {
                        nowy.PozycjeDokumentu.Add(p);
                        wbr += p.WartoscBrutto;
                    }
                }

            nowy.WartoscBrutto = wbr;
            // Payment is all or nothing: a gross total of 123.00 marked paid gives Zaplacono
            // 123.00 and Pozostalo 0, otherwise 0 and 123.00.
            bool zaplacono = MobilnaJson.GetBool(dok, "zaplacono");
            nowy.Zaplacono = zaplacono ? wbr : 0;
            nowy.Pozostalo = zaplacono ? 0 : wbr;

            string korektaNr = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(dok, "korekta_nr_dokumentu")).Trim();
            // Only an FKorekta is linked to its original, through the first document whose number
            // matches exactly; with no match the link stays empty.
            if (typEnum == TypyDokumentowEnum.FKorekta && !string.IsNullOrEmpty(korektaNr))
            {
                var orig = ctx.Dokumenty.FirstOrDefault(x => x.NumerDokumentu == korektaNr);
                if (orig != null) nowy.OryginalnyDokumentID = orig.DokumentID;
            }

            ctx.Dokumenty.Add(nowy);
            try
            {
                ctx.SaveChanges();
            }
            catch
            {
                OdlaczNiezapisane(ctx);
                throw;
            }
        }

        /// <summary>
        /// Returns a position that has not been added to the context (the caller adds it through
        /// the document's collection), or null when the name is empty. It may create and save a
        /// product and a VAT rate.
        /// </summary>
        internal static PozycjaDokumentu PrzetworzPozycje(FakturaDBContext ctx, JsonElement poz, int liczenie)
        {
            string nazwa = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(poz, "nazwa")).Trim();
            if (string.IsNullOrEmpty(nazwa)) return null;

            // Rates are normalised: empty becomes "23%", a bare number such as "8" or "8,5" gets
            // "%" appended, and text that WygladaNaStawke rejects is logged and replaced by "23%".
            string stawkaNazwa = MobilnaJson.GetStr(poz, "stawka_vat").Trim();
            if (string.IsNullOrEmpty(stawkaNazwa)) stawkaNazwa = "23%";
            else if (stawkaNazwa.All(c => char.IsDigit(c) || c == '.' || c == ',')) stawkaNazwa += "%";

            if (!StawkiVatHelper.WygladaNaStawke(stawkaNazwa))
            {
                MobilnaLog.Zapisz("Pozycja '" + nazwa + "': '" + stawkaNazwa + "' nie jest stawka VAT - uzyto 23%.");
                stawkaNazwa = "23%";
            }

            StawkaVAT stawka = FindOrCreateStawka(ctx, stawkaNazwa);
            decimal stawkaWartosc = ParseStawkaProcent(stawkaNazwa);

            decimal ilosc = MobilnaJson.GetDec(poz, "ilosc", 1);
            decimal cenaNt, cenaBr;

            // Net mode: cena 100 at 23% gives cenaBr 123.00. Gross mode: cena_brutto 123 at 23%
            // gives cenaNt 100.00; a zero value of cena_brutto falls back to cena, and a 0% rate
            // keeps net equal to gross.
            if (liczenie == 1)
            {
                cenaNt = MobilnaJson.GetDec(poz, "cena");
                cenaBr = Math.Round(cenaNt * (1 + stawkaWartosc / 100m), 2);
            }
            else
            {
                cenaBr = MobilnaJson.GetDec(poz, "cena_brutto");
                if (cenaBr == 0) cenaBr = MobilnaJson.GetDec(poz, "cena");
                cenaNt = stawkaWartosc > 0
                    ? Math.Round(cenaBr / (1 + stawkaWartosc / 100m), 2)
                    : cenaBr;
            }

            // The discount is a percentage applied to both values: 2 units at 100 net / 123 gross
            // with rabat 10 give 180.00 and 221.40, so VAT is 41.40. Rabat is stored truncated to
            // int, so 12.5 is stored as 12 while the values use 12.5.
            decimal rabat = MobilnaJson.GetDec(poz, "rabat");
            decimal rabatMul = 1 - rabat / 100m;
            decimal wartNt = Math.Round(cenaNt * ilosc * rabatMul, 2);
            decimal wartBr = Math.Round(cenaBr * ilosc * rabatMul, 2);

            string jm = MobilnaJson.GetStr(poz, "jednostki").Trim();
            if (string.IsNullOrEmpty(jm)) jm = "szt";

            // Products are matched only by name and an existing one is not updated. A new product
            // takes the default unit (or id 1) rather than the jm text, which is stored only on
            // the position.
            Towar towar = ctx.Towary.FirstOrDefault(t => t.Name == nazwa);
            if (towar == null)
            {
                var domJM = ctx.JednostkiMiary.FirstOrDefault(x => x.Domyslna);
                towar = new Towar
                {
                    Name = nazwa,
                    KodEAN = MobilnaJson.GetStr(poz, "kod"),
                    PKWiU = MobilnaJson.GetStr(poz, "pkwiu"),
                    JednostkaMiaryID = domJM?.JednostkaMiaryID ?? 1,
                    StawkaVATID = stawka?.StawkaVATID,
                };
                ctx.Towary.Add(towar);
                ctx.SaveChanges();
            }

            PozycjaDokumentu p = new PozycjaDokumentu
            {
                TowarID = towar.TowarID,
                Ilosc = ilosc,
                Rabat = (int)rabat,
                CenaNetto = cenaNt,
                CenaBrutto = cenaBr,
                WartoscNetto = wartNt,
                WartoscBrutto = wartBr,
                KwotaVAT = wartBr - wartNt,
                JM = jm,
                StawkaVATNazwa = stawkaNazwa,
                StawkaVATWartosc = (double)stawkaWartosc,
                NazwaPozycji = nazwa,
            };
            // FindOrCreateStawka can return null, so the rate id is set only when a rate was
            // found.
            if (stawka != null) p.StawkaVATID = stawka.StawkaVATID;
            // The unit id is copied from the product only when it is positive.
            if (towar.JednostkaMiaryID != null && towar.JednostkaMiaryID > 0) p.JednostkaMiaryID = towar.JednostkaMiaryID.Value;
            return p;
        }

        /// <summary>
        /// Same batch loop as the other imports, with a per-item try/catch like ImportDokumenty;
        /// the count covers only items processed without an exception.
        /// </summary>
        public static int ImportCennik(FakturaDBContext ctx, MobilnaApiClient api, Action<string, double> progress)
        {
            int n = 0;
            List<string> ids;
            do
            {
                var r = api.Get("cennik", "limit=" + MobilnaConfig.ImportLimitCennik);
                if (!r.Success) throw new MobilnaSyncException("cennik (GET)", r);

                ids = new List<string>();
                using (var doc = JsonDocument.Parse(r.Body))
                {
                    if (!doc.RootElement.TryGetProperty("pozycje", out var arr)
                        || arr.ValueKind != JsonValueKind.Array || arr.GetArrayLength() == 0)
                        break;

                    foreach (var p in arr.EnumerateArray())
                    {
                        int webId = MobilnaJson.GetInt(p, "id");
                        try
                        {
                            PrzetworzTowar(ctx, p);
                            n++;
                        }
                        catch (Exception ex)
                        {
                            MobilnaLog.Zapisz("Import cennika webID=" + webId + " ERROR: " + ex.Message);
                        }
                        // Price-list rows that failed are still marked synced.
                        if (webId > 0) ids.Add(webId.ToString());
                    }
                }

                // PrzetworzTowar already saves each item, so this only commits whatever is still
                // pending on the context.
                ctx.SaveChanges();
                progress?.Invoke(Resources.Mobilna_EtapImportCennika + " " + n, -1);

                if (ids.Count == 0) break;
            }
            while (api.Post("cennik/mark-synced", MobilnaSerializacja.Json(new CennikMarkSyncedRequest
            {
                Login = api.Login, Password = api.Haslo, Ids = string.Join(",", ids)
            })).Success);

            MobilnaLog.Zapisz("Import cennika: " + n);
            return n;
        }

        /// <summary>
        /// Matches a product by code (against KodEAN or Symbol) and then by name, and overwrites
        /// its name, PKWiU, unit and rate. The price is set only when non-zero, with gross equal to
        /// net times the rate multiplier, e.g. 10 × 1.23 = 12.30.
        /// </summary>
        private static void PrzetworzTowar(FakturaDBContext ctx, JsonElement p)
        {
            string nazwa = MobilnaMappings.OdkodujEncje(MobilnaJson.GetStr(p, "nazwa")).Trim();
            if (string.IsNullOrEmpty(nazwa)) return;

            string kod = MobilnaJson.GetStr(p, "kod").Trim();
            Towar towar = null;
            if (!string.IsNullOrEmpty(kod))
                towar = ctx.Towary.FirstOrDefault(t => t.KodEAN == kod || t.Symbol == kod);
            if (towar == null)
                towar = ctx.Towary.FirstOrDefault(t => t.Name == nazwa);

            bool nowy = towar == null;
            if (nowy) towar = new Towar();

            towar.Name = nazwa;
            if (!string.IsNullOrEmpty(kod)) towar.KodEAN = kod;
            towar.PKWiU = MobilnaJson.GetStr(p, "pkwiu");

            string jmNazwa = MobilnaMappings.IdToJednostkaMiary(MobilnaJson.GetInt(p, "jednostki", 25));
            var jm = ctx.JednostkiMiary.FirstOrDefault(x => x.Name == jmNazwa);
            // A missing unit is created and saved at once so its id can be assigned; a missing
            // unit id defaults to 25 before mapping.
            if (jm == null) { jm = new JednostkaMiary { Name = jmNazwa }; ctx.JednostkiMiary.Add(jm); ctx.SaveChanges(); }
            towar.JednostkaMiaryID = jm.JednostkaMiaryID;

            string stawka = MobilnaMappings.IdToStawkaVat(MobilnaJson.GetInt(p, "stawka_vat", 0), out decimal stMul);
            var st = FindOrCreateStawka(ctx, stawka);
            if (st != null) towar.StawkaVATID = st.StawkaVATID;

            decimal cena = MobilnaJson.GetDec(p, "cena");
            if (cena != 0)
            {
                towar.CenaNettoA = cena;
                towar.CenaBruttoA = Math.Round(cena * stMul, 2);
            }

            if (nowy) ctx.Towary.Add(towar);
            try
            {
                ctx.SaveChanges();
            }
            catch
            {
                OdlaczNiezapisane(ctx);
                throw;
            }

            // In PRO mode the stock in the lowest-id warehouse is set to the panel's quantity,
            // replacing any previous amount rather than adding to it, and the product is marked as
            // stock-tracked; this is skipped when no warehouse exists.
            if (GlobalVar.PRO)
            {
                decimal ilosc = MobilnaJson.GetDec(p, "ilosc");
                var mag = ctx.Magazyny.OrderBy(m => m.MagazynID).FirstOrDefault();
                if (mag != null)
                {
                    var stan = ctx.StanyMagazynowe.FirstOrDefault(s => s.TowarID == towar.TowarID && s.MagazynID == mag.MagazynID);
                    if (stan == null)
                    {
                        stan = new StanMagazynowy { TowarID = towar.TowarID, MagazynID = mag.MagazynID };
                        ctx.StanyMagazynowe.Add(stan);
                    }
                    stan.Ilosc = ilosc;
                    towar.EwidencjaStanu = true;
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Loads all rates into memory and compares trimmed names case-insensitively. A name that
        /// does not look like a rate returns the existing "23%" rate, or null if there is none.
        /// Otherwise a new rate is created with RodzajStawkiVATID 1 and the parsed value, then
        /// saved.
        /// </summary>
        private static StawkaVAT FindOrCreateStawka(FakturaDBContext ctx, string nazwa)
        {
            string s = (nazwa ?? "").Trim();
            if (string.IsNullOrEmpty(s)) s = "23%";

            var istn = ctx.StawkiVAT.ToList().FirstOrDefault(x => (x.Name ?? "").Trim().Equals(s, StringComparison.OrdinalIgnoreCase));
            if (istn != null) return istn;

            if (!StawkiVatHelper.WygladaNaStawke(s))
                return ctx.StawkiVAT.ToList().FirstOrDefault(x => (x.Name ?? "").Trim().Equals("23%", StringComparison.OrdinalIgnoreCase));

            var nowa = new StawkaVAT { Name = s, RodzajStawkiVATID = 1, Wartosc = (double)ParseStawkaProcent(s) };
            ctx.StawkiVAT.Add(nowa);
            ctx.SaveChanges();
            return nowa;
        }

        /// <summary>
        /// Detaches every tracked entry whose state is not Unchanged, dropping pending additions
        /// and edits so the next SaveChanges does not retry the failed item.
        /// </summary>
        private static void OdlaczNiezapisane(FakturaDBContext ctx)
        {
            foreach (var e in ctx.ChangeTracker.Entries().ToList())
                if (e.State.ToString() != "Unchanged") e.State = StanOdlaczony(e.State);
        }

        /// <summary>
        /// Uses only the type of its argument and returns that enum's "Detached" value; Enum.Parse
        /// throws if T has no such name.
        /// </summary>
        private static T StanOdlaczony<T>(T stan) where T : struct
        {
            return (T)Enum.Parse(typeof(T), "Detached");
        }

        /// <summary>
        /// "8,5%" becomes "8.5" and parses as 8.5 under the invariant culture; text that is not a
        /// number returns 0.
        /// </summary>
        private static decimal ParseStawkaProcent(string stawka)
        {
            string s = (stawka ?? "").Trim().TrimEnd('%').Replace(",", ".");
            return decimal.TryParse(s, System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.InvariantCulture, out decimal w) ? w : 0m;
        }

        #endregion
    }
}
