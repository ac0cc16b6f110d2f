/*
 * Runs the login dialog: the user name is trimmed and looked up by exact name, the stored password
 * hash is checked, and a match starts the session and closes the dialog with true. Unknown names,
 * wrong passwords and database errors each count as one failed attempt.
 */
using System.Linq;
using System.Windows;
using FakturaData;
using Desktop2.Helpers;

namespace Desktop2.Views;

public partial class LoginWindow : DevExpress.Xpf.Core.ThemedWindow
  {
  /// <summary>
  /// Counts failed attempts for this window instance only.
  /// </summary>
  int _proby = 0;

  public LoginWindow()
    {
    InitializeComponent();
    Loaded += (s, e) => loginView.Uzytkownik.Focus();
    }

  void BtnZaloguj_Click(object sender, RoutedEventArgs e)
    {
    string? nazwa = loginView.Uzytkownik.EditValue as string;
    nazwa = nazwa?.Trim();
    string? haslo = loginView.Haslo.EditValue as string ?? "";
    // A blank name returns without counting an attempt.
    if(string.IsNullOrEmpty(nazwa))
      return;

    try
      {
      Uzytkownik? u;
      using(var db = new FakturaDBContext())
        {
        u = db.Uzytkownicy.FirstOrDefault(x => x.Name == nazwa);
        }
      // Clearing u sends a wrong password down the same path as an unknown name, so both get the
      // same message.
      if(u != null && !PasswordHasher.Zweryfikuj(haslo, u.Password))
        u = null;

      if(u != null)
        {
        SesjaUzytkownika.Zaloguj(u);
        DialogResult = true;
        return;
        }
      }
    catch(System.Exception ex)
      {
      // Baza nie odpowiada — nie wpuszczaj, licz jako nieudaną próbę.
      try { App.LogStartup("LoginWindow: blad weryfikacji: " + ex.Message); } catch { }
      }

    _proby++;
    // The third failure, such as two wrong passwords and then a database error, closes the dialog
    // with false.
    if(_proby >= 3)
      {
      Komunikaty.Ostrzezenie("Trzykrotnie podano błędne dane. Program zostanie zamknięty.", "Weryfikacja użytkownika");
      DialogResult = false;
      }
    else
      {
      Komunikaty.Ostrzezenie("Błędna nazwa użytkownika lub hasło.", "Weryfikacja użytkownika");
      loginView.Haslo.EditValue = null;
      loginView.Haslo.Focus();
      }
    }

  void BtnZapomnialem_Click(object sender, RoutedEventArgs e)
    {
    var w = new ResetHaslaWindow { Owner = this };
    if(w.ShowDialog() == true)
      {
      // Hasło zresetowane — wyczyść pole hasła i daj mu fokus.
      loginView.Haslo.EditValue = null;
      loginView.Haslo.Focus();
      }
    }
  }
