/*
 * Finds unpaid sales documents whose due date (issue date plus payment-term days) is on or before
 * today plus a configured number of days. It turns them into grid rows with a recipient address
 * and send history. It shows them in a modal dialog only when at least one matches. SprawdzIPokaz
 * is the entry point, and the private constructor binds the rows and fills the reminder-type
 * combo. BtnWyslij_Click works on the same shared row list. It sends one e-mail per checked row
 * that has an address and records every attempt. It stamps successful documents with today's date
 * and saves those stamps in one SaveChanges after the loop.
 */
using DevExpress.Xpf.Grid;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.EntityFrameworkCore;
using Desktop2.Helpers;
using Desktop2.Properties;

namespace Desktop2.Views
{
    /// <summary>
    /// Okno z listą dokumentów przeterminowanych ze zbliżającym się terminem
    /// i możliwością wysłania przypomnienia e-mailem.
    /// </summary>
    public partial class PrzypomnieniaWindow : DevExpress.Xpf.Core.ThemedWindow
    {
        public class PrzypomnienieWiersz
        {
            public bool Wybrane { get; set; }
            public int DokumentID { get; set; }
            public string Numer { get; set; }
            public string Kontrahent { get; set; }
            public string Email { get; set; }
            public DateTime Termin { get; set; }
            /// <summary>
            /// Recomputed against today on every read, so it is negative for rows not yet due: a
            /// due date three days ahead gives -3. The cast truncates any fractional day toward
            /// zero.
            /// </summary>
            public int DniPoTerminie => (int)(DateTime.Today - Termin).TotalDays;
            public decimal Pozostalo { get; set; }
            public DateTime? Ostatnie { get; set; }

            /// <summary>Lista poprzednich wysyłek.</summary>
            public List<WpisHistorii> Historia { get; set; } = new List<WpisHistorii>();

            /// <summary>Czytelne podsumowanie historii wysyłek.</summary>
            public string Podsumowanie
            {
                get
                {
                    // With no history the grid cell stays blank and the service is not called.
                    if (Historia == null || Historia.Count == 0) return "";
                    return HistoriaWysylkiService.Podsumuj(Historia.Select(w => w.Zrodlo));
                }
            }

            /// <summary>Dopisuje właśnie wysłane przypomnienie na początek listy.</summary>
            public void DopiszDoHistorii(TypWezwaniaEnum typ, string email, string blad)
            {
                // The public setter may have left the list null, so it is recreated before
                // inserting.
                if (Historia == null) Historia = new List<WpisHistorii>();
                // Index 0 keeps the newest attempt first. The entry exists only in memory;
                // persisting it is done separately through HistoriaWysylkiService.Zapisz in the
                // send handler. Sukces is true exactly when no error text was passed.
                Historia.Insert(0, WpisHistorii.Utworz(new HistoriaWysylkiWindykacyjnej
                {
                    TypWezwaniaEnum = typ,
                    DataWyslania = DateTime.Now,
                    Email = email ?? "",
                    Sukces = blad == null,
                    Blad = blad
                }));
            }
        }
        /// <summary>
        /// This same list instance is the grid's ItemsSource, so checkbox edits and history
        /// appended during sending land in the objects the grid displays.
        /// </summary>
        private readonly List<PrzypomnienieWiersz> _wiersze;

        /// <summary>Wpis historii wysyłek do wyświetlenia w oknie.</summary>
        public class WpisHistorii
        {
            public DateTime Data { get; set; }
            public string Rodzaj { get; set; }
            public string Email { get; set; }
            public string Status { get; set; }
            public HistoriaWysylkiWindykacyjnej Zrodlo { get; set; }
            /// <summary>
            /// A failed attempt shows as "Błąd: " plus its message. The source record is kept in
            /// Zrodlo so Podsumowanie can hand the originals back to the service.
            /// </summary>
            public static WpisHistorii Utworz(HistoriaWysylkiWindykacyjnej h) => new WpisHistorii
            {
                Data = h.DataWyslania,
                Rodzaj = HistoriaWysylkiService.NazwaStopnia(h.TypWezwaniaEnum),
                Email = h.Email,
                Status = h.Sukces ? "Wysłano" : "Błąd: " + h.Blad,
                Zrodlo = h
            };
        }

        /// <summary>
        /// Sprawdza dokumenty i (jeżeli są przeterminowane) pokazuje okno.
        /// </summary>
        public static void SprawdzIPokaz()
        {
            try
            {
                // When reminders are switched off, the method returns before touching the
                // database.
                if (!Settings.Default.MailPrzypomnieniaWlaczone) return;

                // This day count has two uses. It widens the due-date window, and it is the quiet
                // period for pre-checking rows. With 3 days and today the 10th, a document last
                // reminded on the 6th is pre-checked, but one reminded on the 7th is not.
                int dni = Settings.Default.MailDniDoPrzeterminowania;
                // With 3 days and today the 10th, the limit is the 13th. Documents due up to and
                // including the 13th are listed, together with all already overdue ones.
                DateTime limit = DateTime.Today.AddDays(dni);
                List<PrzypomnienieWiersz> wiersze;
                using (var ctx = new FakturaDBContext())
                {
                    // Only sales documents with a positive remaining amount and a payment term
                    // qualify. ToList materializes them so the projection, which calls
                    // EmailService, runs in memory. Rows are then ordered by due date, earliest
                    // first.
                    wiersze = ctx.Dokumenty
                        .Include(d => d.Kotrahent)
                        .Include(d => d.TerminZaplaty)
                        .Where(d => d.Pozostalo > 0 && d.TerminZaplaty != null
                                 && d.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == (int)KategorieDokumentowEnum.DokumentySprzedazowe
                                 && d.DataWystawienia.AddDays(d.TerminZaplaty.IloscDni) <= limit)
                        .ToList()
                        .Select(d => new PrzypomnienieWiersz
                        {
                            DokumentID = d.DokumentID,
                            Numer = d.NumerDokumentu,
                            Kontrahent = d.Kotrahent != null ? d.Kotrahent.Name : d.NazwaNabywcy,
                            Email = EmailService.AdresDlaDokumentu(d),
                            Termin = d.DataWystawienia.AddDays(d.TerminZaplaty.IloscDni),
                            Pozostalo = d.Pozostalo,
                            Ostatnie = d.DataOstatniegoPrzypomnienia,
                            Wybrane = !string.IsNullOrWhiteSpace(EmailService.AdresDlaDokumentu(d))
                                      && (d.DataOstatniegoPrzypomnienia == null || d.DataOstatniegoPrzypomnienia < DateTime.Today.AddDays(-dni))
                        })
                        .OrderBy(w => w.Termin)
                        .ToList();

                    // Podpinamy pełną historię wysyłek per dokument.
                    var historia = HistoriaWysylkiService.Pobierz(ctx, wiersze.Select(w => w.DokumentID).ToList());
                    // Documents without any history keep the empty list from the property
                    // initializer.
                    foreach (var wiersz in wiersze)
                        if (historia.TryGetValue(wiersz.DokumentID, out var h))
                            wiersz.Historia = h.Select(WpisHistorii.Utworz).ToList();
                }

                // Nothing to remind about, so no window appears.
                if (wiersze.Count == 0) return;

                var okno = new PrzypomnieniaWindow(wiersze);
                // The main window becomes the owner only if it exists and is loaded; otherwise the
                // dialog opens without an owner.
                if (Application.Current?.MainWindow != null && Application.Current.MainWindow.IsLoaded)
                    okno.Owner = Application.Current.MainWindow;
                // Blocks until the user closes the window.
                okno.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure, including database errors, is logged and swallowed, and no window
                // is shown.
                App.LogStartup("Przypomnienia: WYJATEK - " + ex.Message);
            }
        }

        /// <summary>
        /// Only SprawdzIPokaz creates this window, always with a non-empty row list.
        /// </summary>
        private PrzypomnieniaWindow(List<PrzypomnienieWiersz> wiersze)
        {
            InitializeComponent();
            _wiersze = wiersze;
            grid.ItemsSource = _wiersze;

            // Lista dopuszczalnych typów wezwań = wpisy słownikowe z bazy, z fallbackiem na 3 bazowe.
            var lista = new List<RodzajWezwania>();
            // A failure reading reminder types is ignored; the fallback below then applies.
            try
            {
                using (var ctx = new FakturaDBContext())
                {
                    foreach (var t in ctx.TypyWezwania.OrderBy(t => t.TypWezwaniaEnum).ToList())
                        lista.Add(new RodzajWezwania { Typ = t.TypWezwaniaEnum, Nazwa = t.Name });
                }
            }
            catch { }
            // Used when the table is empty or could not be read.
            if (lista.Count == 0)
            {
                lista.Add(new RodzajWezwania { Typ = TypWezwaniaEnum.Przypomnienie, Nazwa = "Przypomnienie" });
                lista.Add(new RodzajWezwania { Typ = TypWezwaniaEnum.Wezwanie, Nazwa = "Wezwanie do zapłaty" });
                lista.Add(new RodzajWezwania { Typ = TypWezwaniaEnum.WezwanieOstateczne, Nazwa = "Ostateczne wezwanie do zapłaty" });
            }
            cmbRodzajWezwania.ItemsSource = lista;
            // Preselects the basic reminder by its enum value.
            cmbRodzajWezwania.EditValue = TypWezwaniaEnum.Przypomnienie;
        }

        private async void BtnWyslij_Click(object sender, RoutedEventArgs e)
        {
            // Commits a pending grid edit, such as a just-clicked checkbox, into Wybrane before
            // the rows are filtered.
            grid.View.CommitEditing();
            var doWyslania = _wiersze.Where(w => w.Wybrane && !string.IsNullOrWhiteSpace(w.Email)).ToList();
            if (doWyslania.Count == 0)
            {
                Komunikaty.Informacja("Nie zaznaczono żadnego dokumentu z adresem e-mail.", "Przypomnienia", this);
                return;
            }

            // Rodzaj wezwania wybrany w combo.
            var wybranyTyp = cmbRodzajWezwania.EditValue is TypWezwaniaEnum t ? t : TypWezwaniaEnum.Przypomnienie;
            var z = cmbRodzajWezwania.SelectedItem as RodzajWezwania;
            // This name is used in the fallback subject and in the final summary message.
            var nazwaRodzaju = z?.Nazwa ?? "Przypomnienie o płatności";

            // Disabled while sends are awaited, so a second click cannot start a parallel run. The
            // finally block re-enables it.
            btnWyslij.IsEnabled = false;
            int wyslano = 0;
            var bledy = new List<string>();
            try
            {
                // One context tracks every loaded document, so all reminder dates are saved
                // together.
                using (var ctx = new FakturaDBContext())
                {
                    try
                    {
                    foreach (var wiersz in doWyslania)
                    {
                        // After 2 sent and 1 failed out of 5, this shows "Wysyłanie 4/5...".
                        txtStatus.Text = $"Wysyłanie {wyslano + bledy.Count + 1}/{doWyslania.Count}...";
                        // The document is reloaded with its related data for the template. If it
                        // no longer exists, the row is skipped, not counted, and gets no history.
                        var dok = ctx.Dokumenty.Include(d => d.Kotrahent).Include(d => d.TerminZaplaty)
                            .Include(d => d.FormaPlatnosci).Include(d => d.TypDokumentu).Include(d => d.Podatnik)
                            .FirstOrDefault(d => d.DokumentID == wiersz.DokumentID);
                        if (dok == null) continue;

                        // Szablon treści dla wybranego rodzaju wezwania.
                        int dni = dok.TerminZaplaty?.IloscDni ?? 0;
                        // Trim removes the stray space when the bank name or account number is
                        // empty. When no template is returned, the subject and body fall back to
                        // the texts below.
                        var szablonMail = SzablonEmailService.PrzygotujZWezwania(
                            wybranyTyp, dok.NumerDokumentu, dok.DataWystawienia,
                            dok.DataWystawienia.AddDays(dni), dok.Pozostalo,
                            dok.Podatnik, dok.Kotrahent, dni,
                            (dok.KontoNazwaBanku + " " + dok.KontoNumer).Trim());

                        // A null result means success; otherwise it is the error text.
                        string blad = await EmailService.WyslijAsync(new WiadomoscEmail
                        {
                            Odbiorca = wiersz.Email,
                            Temat = szablonMail?.Temat ?? nazwaRodzaju + " - " + wiersz.Numer,
                            Tresc = szablonMail?.Tresc ?? ("Przypominamy o nieuregulowanej płatności za dokument " + wiersz.Numer + "."),
                            Html = true
                        });

                        // Zapisujemy każdą próbę (sukces i błąd) - żeby widać było historię.
                        HistoriaWysylkiService.Zapisz(dok.DokumentID, wybranyTyp, wiersz.Email, blad);
                        // Mirrors the saved entry on the row so the grid shows it without
                        // reloading.
                        wiersz.DopiszDoHistorii(wybranyTyp, wiersz.Email, blad);

                        // Only successful sends stamp the date, which also decides whether the row
                        // is pre-checked next time.
                        if (blad == null)
                        {
                            dok.DataOstatniegoPrzypomnienia = DateTime.Today;
                            wiersz.Ostatnie = DateTime.Today;
                            wyslano++;
                        }
                        else
                        {
                            bledy.Add(wiersz.Numer + ": " + blad);
                            // On the third failure the loop stops, and the remaining rows are not
                            // attempted.
                            if (bledy.Count >= 3) break; // przerywamy po 3 błędach
                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        // The error is recorded, and execution continues to SaveChanges, so dates
                        // stamped before the failure are still saved.
                        bledy.Add(ex.Message);
                    }
                    // Reminder dates are saved once, after the loop. An exception in the loop
                    // stops the remaining rows, but dates already set are still saved here.
                    ctx.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Catches failures in creating the context or in SaveChanges. History written
                // through Zapisz, which does not receive this context, is not part of that save.
                bledy.Add(ex.Message);
            }
            finally
            {
                btnWyslij.IsEnabled = true;
                txtStatus.Text = "";
            }

            // Redraws the grid so updated Ostatnie dates and history appear.
            grid.RefreshData();
            var komunikat = "Wysłano wiadomości: " + wyslano + " (" + nazwaRodzaju + ")";
            if (bledy.Count > 0)
                komunikat += "\nBłędy:\n" + string.Join("\n", bledy);
            // Any error, even alongside successful sends, shows the error dialog with the full
            // summary.
            if (bledy.Count > 0)
                Komunikaty.Blad(komunikat, "Przypomnienia", this);
            else
                Komunikaty.Informacja(komunikat, "Przypomnienia", this);
        }

        /// <summary>Pozycja w combo "Rodzaj wezwania" - typ + nazwa wyświetlana.</summary>
        public class RodzajWezwania
        {
            /// <summary>
            /// The enum value that the handler reads back from the combo's EditValue.
            /// </summary>
            public TypWezwaniaEnum Typ { get; set; }
            public string Nazwa { get; set; }
        }
    }
}
