/*
 * Drives the Posnet and Novitus fiscal printer services against emulators that stand where the
 * serial port would be, then checks the frames each emulator recorded, its count of bad checksums
 * and the messages meant for the user. The constructor registers code page 1250 support, sets
 * printer settings through UstawieniaTestowe and redirects FiskalneKomunikaty into a local list.
 * Dispose ends that capture, clears the printer on the FiscalPrinterManager singleton and disposes
 * the settings. The class sits in the StanGlobalny collection because it changes that singleton
 * and the shared settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Backend.Tests.Start;
using Desktop2.Integrations.FiscalPrinter;
using FakturaData;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Drukarki fiskalne Posnet i Novitus na emulatorach programu (EmulatorPosnet,
    /// EmulatorNovitus) podstawionych pod port szeregowy.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class DrukarkaFiskalnaTests : IDisposable
    {
        /// <summary>
        /// Collects every message FiskalneKomunikaty would show the user. Passing tests expect it
        /// to stay empty, and the error test expects exactly one entry starting with "BLAD: ".
        /// </summary>
        private readonly List<string> komunikaty = new List<string>();
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();

        public DrukarkaFiskalnaTests()
        {
            // Jak przy starcie programu (App): strona kodowa 1250 ramek drukarek.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            ustawienia.Ustaw("FiskalLogWlaczony", false).Ustaw("FiskalMaxDlugoscNazwy", 0).Ustaw("FiskalKodKasjera", "K1");
            // Capture starts here and has to be paired with KoniecPrzechwytywania in Dispose.
            FiskalneKomunikaty.PrzechwycDoTestu(komunikaty);
        }

        public void Dispose()
        {
            FiskalneKomunikaty.KoniecPrzechwytywania();
            // Two tests install a printer on the manager singleton, so it is reset here before the
            // settings are disposed.
            FiscalPrinterManager.Instance.SetPrinter(null);
            ustawienia.Dispose();
        }

        /// <summary>
        /// The receipt has two lines: 2 × 4.10 = 8.20 at 5%, and 1 × 8.20 that is exempt ("zw.")
        /// with an empty unit. Together they give the 16.40 gross total, paid by card.
        /// </summary>
        private static Dokument Paragon()
        {
            var dok = new Dokument { NumerDokumentu = "PAR 1/2026", WartoscBrutto = 16.40m, FormaPlatnosci = new FormaPlatnosci { Name = "KARTA" } };
            dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Chleb", Ilosc = 2, CenaBrutto = 4.10m, StawkaVATWartosc = 5, StawkaVATNazwa = "5%", JM = "szt" });
            dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Książka", Ilosc = 1, CenaBrutto = 8.20m, StawkaVATWartosc = 0, StawkaVATNazwa = "zw.", JM = "" });
            return dok;
        }

        [Fact]
        public void Paragon_z_dokumentu_drukowany_na_Posnecie_aktywnej_drukarki()
        {
            var emulator = new EmulatorPosnet();
            FiscalPrinterManager.Instance.SetPrinter(new PosnetFiscalPrinterService(emulator));
            var drukarka = FiscalPrinterManager.Instance.Current;
            // The port name and baud rate reach the emulator, so the connection succeeds without
            // any hardware.
            Assert.True(drukarka.Connect("COM3", 9600));

            var paragon = FiskalneParagony.ZDokumentu(Paragon());
            Assert.True(drukarka.PrintReceipt(paragon));

            // Zero means the emulator found no frame with a wrong checksum.
            Assert.Equal(0, emulator.LiczbaZlychSum);
            var linie = emulator.Komendy.Where(k => k.StartsWith("trline")).ToList();
            Assert.Equal(2, linie.Count);
            // Fields are tab-separated. The 5% rate goes out as vtC and the exempt rate as vtG,
            // and the first line carries its value 2 × 4.10 = 8.20 as wa8.20.
            Assert.Contains("naChleb\til2.000\tvtC\tpr4.10\twa8.20", linie[0]);
            Assert.Contains("naKsiążka\til1.000\tvtG\tpr8.20", linie[1]);
            // A document paid "KARTA" must produce a payment frame of type ty4.
            Assert.Contains(emulator.Komendy, k => k.StartsWith("trfpay\tty4"));
            // The closing frame must be the last one sent and must carry both the total and the
            // payment as 16.40.
            Assert.StartsWith("trend\tto16.40\tfp16.40", emulator.Komendy.Last());
            Assert.Empty(komunikaty);
        }

        [Fact]
        public void Samotest_emulatorow_programu_przechodzi_bez_bledow()
        {
            // Posnet i Novitus: paragon, sumy kontrolne, status, odczyt PTU, raport dobowy,
            // wpłata/wypłata, raport okresowy, kasjer, zegar, błąd NAK zgłoszony użytkownikowi.
            int bledy = FiskalneTesty.UruchomWszystkie(out string raport);

            // The report is used as the assertion message, so a failure shows which self-test step
            // went wrong.
            Assert.True(bledy == 0, raport);
            // Confirms that the Novitus error path actually ran and was counted as passing.
            Assert.Contains("OK    Novitus pokazal komunikat o bledzie", raport);
        }

        [Fact]
        public void Stawki_PTU_zaprogramowane_i_odczytane_z_Posneta()
        {
            var emulator = new EmulatorPosnet();
            var drukarka = new PosnetFiscalPrinterService(emulator);
            drukarka.Connect("COM3", 9600);

            // The seven rate slots are written in order: 100 is sent as "100" and read back as
            // "zw.", while each null is sent as "101" and read back as "nie używana".
            Assert.True(drukarka.ProgramujStawkiVAT(new decimal?[] { 23m, 8m, 5m, 0m, 100m, null, null }));

            Assert.Equal("23,00/8,00/5,00/0,00/100/101/101", emulator.StawkiPtu);
            Assert.Equal(new[] { "23", "8", "5", "0", "zw.", "nie używana", "nie używana" }, drukarka.OdczytajStawkiVAT());
            Assert.Equal(0, emulator.LiczbaZlychSum);
        }

        [Fact]
        public void Raport_dobowy_wplata_i_wyplata_na_Posnecie()
        {
            var emulator = new EmulatorPosnet();
            var drukarka = new PosnetFiscalPrinterService(emulator);
            drukarka.Connect("COM3", 9600);

            Assert.True(drukarka.PrintDailyReport());
            Assert.True(drukarka.Wplata(150.75m));
            Assert.True(drukarka.Wyplata(20m));

            // Commands must arrive in this order, and amounts always carry two decimals, so 20
            // becomes wa20.00.
            Assert.Equal(new[] { "dailyrep\tda\tcg1", "cashin\twa150.75", "cashout\twa20.00" },
                emulator.Komendy.ToArray());
        }

        [Fact]
        public void Blad_drukarki_anuluje_paragon_i_trafia_do_komunikatu_uzytkownika()
        {
            // The emulator answers with an error only to the trend frame. The service must then
            // send trcancl as its last frame and report a single message containing ERR.
            var emulator = new EmulatorPosnet { WymusBladDlaKomendy = "trend" };
            var drukarka = new PosnetFiscalPrinterService(emulator);
            drukarka.Connect("COM3", 9600);

            Assert.False(drukarka.PrintReceipt(FiskalneParagony.ZDokumentu(Paragon())));

            Assert.Equal("trcancl", emulator.Komendy.Last());
            var blad = Assert.Single(komunikaty);
            Assert.StartsWith("BLAD: ", blad);
            Assert.Contains("ERR", blad);
        }

        /// <summary>
        /// Posnet odpowiadający na komendę później niż po 100 ms: odpowiedź dochodzi dopiero po
        /// Dostarcz(); status DLE przychodzi od razu.
        /// </summary>
        private sealed class PosnetZPoznaOdpowiedzia : EmulatorPosnet
        {
            /// <summary>
            /// Holds the reply to the last 0x02 frame until Dostarcz releases it.
            /// </summary>
            private byte[] wDrodze = new byte[0];

            protected override void ObsluzRamke(byte[] ramka)
            {
                // Counts the bytes already waiting before the base emulator queues its reply, so
                // they can be told apart from that reply.
                int wczesniej = BytesToRead;
                base.ObsluzRamke(ramka);
                // Frames that do not start with 0x02 keep their immediate reply.
                if (ramka[0] != 0x02) return;
                var wszystko = new byte[BytesToRead];
                // Drains the whole input buffer, puts back only the bytes that were there before
                // this frame, and keeps the new reply aside.
                Read(wszystko, 0, wszystko.Length);
                Odpowiedz(wszystko.Take(wczesniej).ToArray());
                wDrodze = wszystko.Skip(wczesniej).ToArray();
            }

            public void Dostarcz()
            {
                // Queues the held reply and then empties the store, so each late reply is
                // delivered only once.
                Odpowiedz(wDrodze);
                wDrodze = new byte[0];
            }
        }

        [Fact]
        public void Spozniony_blad_poprzedniej_komendy_Posneta_nie_jest_odpowiedzia_na_nastepna()
        {
            var emulator = new PosnetZPoznaOdpowiedzia { WymusBladDlaKomendy = "cashin" };
            var drukarka = new PosnetFiscalPrinterService(emulator);
            drukarka.Connect("COM3", 9600);

            // Błąd wpłaty dochodzi już po czasie oczekiwania komendy, przed następną komendą.
            drukarka.Wplata(150.75m);
            // The late error for cashin lands in the buffer before the next command is sent. The
            // cash-out must still succeed, so that error cannot be taken as its answer.
            emulator.Dostarcz();
            Assert.True(drukarka.Wyplata(20m));

            drukarka.Wplata(150.75m);
            emulator.Dostarcz();
            // After a second late error, the status query must still return a clean status and
            // nothing may reach the user.
            Assert.Equal("Posnet: ONL=1 PE/AKK=0 ERR=0", drukarka.GetStatus());
            Assert.Empty(komunikaty);
        }

        [Fact]
        public void Ustawienia_wybieraja_drukarke_aktywna()
        {
            ustawienia.Ustaw("FiscalPrinterType", (int)FiscalPrinterType.Novitus);
            // Rebuilds Current on the manager from the FiscalPrinterType setting. Novitus gives
            // the Novitus service and 0 gives the null service.
            FiscalPrinterFactory.ZastosujUstawienia();
            Assert.IsType<NovitusFiscalPrinterService>(FiscalPrinterManager.Instance.Current);

            ustawienia.Ustaw("FiscalPrinterType", 0);
            FiscalPrinterFactory.ZastosujUstawienia();
            Assert.IsType<NullFiscalPrinterService>(FiscalPrinterManager.Instance.Current);
            // Zbuduj builds a service for the type it is given. For KasaElzab that is the
            // unsupported-device service.
            Assert.IsType<KasaFiskalnaNieobslugiwanaService>(FiscalPrinterFactory.Zbuduj(FiscalPrinterType.KasaElzab));
        }
    }
}
