using System;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Sprawdzenie hasła użytkownika przy logowaniu (LoginWindow). Hasło w Uzytkownik.Password
    /// zapisują okno użytkownika i reset hasła (ResetHaslaWindow) w postaci wpisanej, więc jest
    /// porównywane dokładnie (wielkość liter ma znaczenie); brak hasła = hasło puste.
    /// </summary>
    public static class PasswordHasher
    {
        public static bool Zweryfikuj(string haslo, string zapisane)
        {
            return string.Equals(haslo ?? string.Empty, zapisane ?? string.Empty, StringComparison.Ordinal);
        }
    }
}
