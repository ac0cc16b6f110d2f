/*
 * Lets the user set a new password on an administrator account once a code check passes. The click
 * handler checks the code first and allows three wrong attempts before closing with DialogResult
 * false. It then requires the first password field to be non-empty and both fields to match.
 * Finally it writes the password to the first administrator found in the database and closes with
 * DialogResult true.
 */
using System.Linq;
using System.Windows;
using FakturaData;
using Desktop2.Helpers;

namespace Desktop2.Views;

public partial class ResetHaslaWindow : DevExpress.Xpf.Core.ThemedWindow
  {
  /// <summary>
  /// Counts failed code checks for the lifetime of the window; it is never reset, so the count
  /// keeps growing across clicks.
  /// </summary>
  int _proby = 0;

  public ResetHaslaWindow()
    {
    InitializeComponent();
    // Moves focus to the code field once the window has loaded.
    Loaded += (s, e) => txtKod.Focus();
    }

  void BtnResetuj_Click(object sender, RoutedEventArgs e)
    {
    string? kod = txtKod.EditValue as string;
    string haslo1 = txtHaslo1.EditValue as string ?? "";
    string haslo2 = txtHaslo2.EditValue as string ?? "";

    // The code is checked before any password field, so password input is ignored until it passes;
    // for example, the first and second wrong codes warn and refocus, and the third brings _proby
    // to 3 and closes the window.
    if(!KodSerwisowy.Zweryfikuj(kod))
      {
      _proby++;
      if(_proby >= 3)
        {
        Komunikaty.Ostrzezenie("Trzykrotnie podano błędny kod serwisowy. Zamykanie okna resetu.", "Reset hasła");
        DialogResult = false;
        return;
        }
      Komunikaty.Ostrzezenie("Błędny kod serwisowy.", "Reset hasła");
      txtKod.Focus();
      return;
      }

    if(string.IsNullOrEmpty(haslo1))
      {
      Komunikaty.Informacja("Podaj nowe hasło.", "Reset hasła");
      txtHaslo1.Focus();
      return;
      }
    // Only haslo1 is checked for emptiness; when it is non-empty, a blank haslo2 fails this
    // comparison.
    if(haslo1 != haslo2)
      {
      Komunikaty.Ostrzezenie("Hasła nie są zgodne.", "Reset hasła");
      txtHaslo2.EditValue = null;
      txtHaslo2.Focus();
      return;
      }

    try
      {
      string nazwa;
      using(var db = new FakturaDBContext())
        {
        // Prefers the lowest-ID user whose profile carries the administrator flag, and falls back
        // to the lowest-ID user typed as Administrator only when there is none.
        var admin = db.Uzytkownicy
          .Where(u => u.Profil != null && u.Profil.CzyAdministrator)
          .OrderBy(u => u.UzytkownikID)
          .FirstOrDefault()
          ?? db.Uzytkownicy
          .Where(u => u.TypUzytkownika != null && u.TypUzytkownika.TypUzytkownikaEnum == TypUzytkownikaEnum.Administrator)
          .OrderBy(u => u.UzytkownikID)
          .FirstOrDefault();

        if(admin == null)
          {
          Komunikaty.Ostrzezenie("W bazie nie ma konta administratora do zresetowania.", "Reset hasła");
          return;
          }

        admin.Password = haslo1;
        db.SaveChanges();
        // The name is read inside the using block so it stays available after the context is
        // disposed.
        nazwa = admin.Name;
        }

      // Logging errors are swallowed so that a reset already saved is not reported as a failure
      // below.
      try { App.LogStartup("Reset hasla administratora kodem serwisowym: konto '" + nazwa + "'."); } catch { }
      Komunikaty.Informacja($"Hasło administratora \"{nazwa}\" zostało zmienione.\nZaloguj się nowym hasłem.", "Reset hasła");
      DialogResult = true;
      }
    catch(System.Exception ex)
      {
      // Any failure in the database work is reported, and the window stays open for another
      // attempt.
      Komunikaty.Blad("Nie udało się zresetować hasła: " + ex.Message, "Reset hasła");
      }
    }
  }
