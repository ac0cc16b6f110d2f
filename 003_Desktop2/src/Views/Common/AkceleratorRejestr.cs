using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views.Common;

/// <summary>
/// Rejestr akceleratorów (<see cref="KeyBinding"/>) dodawanych do okna zawierającego widok;
/// <see cref="Wyczysc"/> zdejmuje je z okna.
/// </summary>
public sealed class AkceleratorRejestr
{
    /// <summary>
    /// The window found at the first successful registration is kept until Wyczysc. Later elements
    /// from another window are still bound to this one.
    /// </summary>
    private Window _okno;
    private readonly System.Collections.Generic.List<KeyBinding> _bindings = new();

    /// <summary>Rejestruje akcelerator wywołujący akcję w oknie zawierającym <paramref name="wnetrze"/>.</summary>
    public void Zarejestruj(DependencyObject wnetrze, Key? key, ModifierKeys mod, Action akcja)
    {
        if (akcja is null) return;
        DodajKeyBinding(wnetrze, key, mod, new AkceleratorKomenda(akcja));
    }

    /// <summary>
    /// Akcelerator z komendą od VM — komenda i parametr pobierane w momencie użycia
    /// (getter, nie snapshot). Gdy <paramref name="komenda"/> zwraca null — nic nie robi.
    /// </summary>
    public void Zarejestruj(DependencyObject wnetrze, Key? key, ModifierKeys mod, Func<ICommand> komenda, Func<object> parametr)
    {
        if (komenda is null) return;
        DodajKeyBinding(wnetrze, key, mod, new KomendaLeniwa(komenda, parametr));
    }

    private void DodajKeyBinding(DependencyObject wnetrze, Key? key, ModifierKeys mod, ICommand komenda)
    {
        // A null key, for example from LiteraAkceleratora, registers nothing.
        if (key is null) return;
        // GetWindow gives null while the element is not yet in a window. The binding is then
        // dropped, and _okno stays null, so the next call looks the window up again.
        _okno ??= Window.GetWindow(wnetrze);
        if (_okno is null) return;
        KeyBinding ao = new KeyBinding(komenda, key.Value, mod);
        _okno.InputBindings.Add(ao);
        // Only bindings tracked here are removed by Wyczysc; other InputBindings of the window
        // stay.
        _bindings.Add(ao);
    }

    /// <summary>Zdejmuje wszystkie zarejestrowane akceleratory z okna.</summary>
    public void Wyczysc()
    {
        if (_okno is not null)
        {
            foreach (KeyBinding ao in _bindings)
                _okno.InputBindings.Remove(ao);
        }
        _bindings.Clear();
        // After this reset, the next registration looks up the window again.
        _okno = null;
    }

    /// <summary>ICommand akceleratora wywołujący akcję.</summary>
    private sealed class AkceleratorKomenda : ICommand
    {
        private readonly Action _akcja;
        public AkceleratorKomenda(Action akcja) => _akcja = akcja;
        public event EventHandler CanExecuteChanged
        {
            // Refreshing CanExecute follows the global CommandManager requery.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => _akcja?.Invoke();
    }

    /// <summary>
    /// ICommand akceleratora pobierający komendę i parametr w momencie użycia.
    /// Gdy komenda jest null — CanExecute false, Execute nic nie robi.
    /// </summary>
    private sealed class KomendaLeniwa : ICommand
    {
        private readonly Func<ICommand> _komenda;
        private readonly Func<object> _parametr;
        public KomendaLeniwa(Func<ICommand> komenda, Func<object> parametr)
        {
            _komenda = komenda;
            // A null parameter getter is replaced, so _parametr() can always be called.
            _parametr = parametr ?? (() => null);
        }
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        public bool CanExecute(object parameter)
        {
            ICommand cmd = _komenda();
            return cmd is not null && cmd.CanExecute(_parametr());
        }
        public void Execute(object parameter)
        {
            ICommand cmd = _komenda();
            // The command and parameter are fetched again here, because the binding may fire long
            // after the last CanExecute query.
            if (cmd is not null && cmd.CanExecute(_parametr())) cmd.Execute(_parametr());
        }
    }
}
