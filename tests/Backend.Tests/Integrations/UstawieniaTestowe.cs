using System;
using System.Collections.Generic;
using Desktop2.Properties;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Zmienia wybrane ustawienia programu (bez zapisu na dysk) i przywraca je przy Dispose.
    /// </summary>
    public sealed class UstawieniaTestowe : IDisposable
    {
        private readonly Dictionary<string, object> _poprzednie = new Dictionary<string, object>();

        public UstawieniaTestowe Ustaw(string nazwa, object wartosc)
        {
            if (!_poprzednie.ContainsKey(nazwa))
                _poprzednie[nazwa] = Settings.Default[nazwa];
            Settings.Default[nazwa] = wartosc;
            return this;
        }

        /// <summary>Kod programu zapisuje ustawienia (Save): po przywróceniu zapisz je ponownie.</summary>
        public bool ZapisywanePrzezProgram { get; set; }

        public void Dispose()
        {
            foreach (var p in _poprzednie)
                Settings.Default[p.Key] = p.Value;
            if (ZapisywanePrzezProgram)
                Settings.Default.Save();
        }
    }
}
