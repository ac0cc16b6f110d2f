using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Ochrona haseł zapisywanych w ustawieniach użytkownika (baza na serwerze, SMTP): hasło nie
    /// leży w user.config jawnym tekstem. AES z kluczem wyliczonym z konta i komputera
    /// użytkownika; zapis = Base64(IV + szyfrogram).
    /// </summary>
    public static class OchronaHasla
    {
        public static string Zaszyfruj(string haslo)
        {
            if (string.IsNullOrEmpty(haslo))
                return string.Empty;

            using (Aes aes = Aes.Create())
            {
                aes.Key = Klucz();
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    byte[] tekst = Encoding.UTF8.GetBytes(haslo);
                    byte[] szyfr = aes.EncryptCbc(tekst, aes.IV);
                    ms.Write(szyfr, 0, szyfr.Length);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Puste lub nieczytelne (np. zapisane na innym koncie) daje pusty tekst.
        /// </summary>
        public static string Odszyfruj(string zaszyfrowane)
        {
            if (string.IsNullOrEmpty(zaszyfrowane))
                return string.Empty;

            try
            {
                byte[] dane = Convert.FromBase64String(zaszyfrowane);
                using (Aes aes = Aes.Create())
                {
                    int dlugoscIV = aes.BlockSize / 8;
                    if (dane.Length <= dlugoscIV)
                        return string.Empty;
                    aes.Key = Klucz();
                    byte[] iv = new byte[dlugoscIV];
                    Array.Copy(dane, iv, dlugoscIV);
                    byte[] szyfr = new byte[dane.Length - dlugoscIV];
                    Array.Copy(dane, dlugoscIV, szyfr, 0, szyfr.Length);
                    return Encoding.UTF8.GetString(aes.DecryptCbc(szyfr, iv));
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        private static byte[] Klucz()
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes("Desktop2|" + Environment.UserName + "|" + Environment.MachineName));
        }
    }
}
