namespace Desktop2.Helpers
{
    /// <summary>
    /// Kod serwisowy do resetu hasła administratora (ResetHaslaWindow), wydawany przez serwis
    /// producenta. Sposób wyliczania kodów przez producenta nie jest częścią programu, więc żaden
    /// kod nie jest tu przyjmowany — reset hasła kodem serwisowym zawsze zgłasza błędny kod.
    /// </summary>
    public static class KodSerwisowy
    {
        public static bool Zweryfikuj(string kod)
        {
            return false;
        }
    }
}
