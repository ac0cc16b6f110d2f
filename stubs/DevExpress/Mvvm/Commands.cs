// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm): commands, written for Desktop2 from
// its callers. Not DevExpress code. No WPF types in these signatures (ICommand lives in
// System.ObjectModel), see BindableBase.cs.
using System;
using System.Windows.Input;

namespace DevExpress.Mvvm {
    /// <summary>Runs its delegate; CanExecute asks the canExecute delegate (true without one).</summary>
    public class DelegateCommand<T> : ICommand {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;
        EventHandler canExecuteChanged;

        public DelegateCommand(Action<T> execute) : this(execute, null) { }
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute) {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Also raised whenever WPF re-queries commands (on Windows), so bound buttons follow CanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add {
                canExecuteChanged += value;
                if(OperatingSystem.IsWindows())
                    WpfCommandManager.Add(value);
            }
            remove {
                canExecuteChanged -= value;
                if(OperatingSystem.IsWindows())
                    WpfCommandManager.Remove(value);
            }
        }

        public bool CanExecute(T parameter) {
            return canExecute == null || canExecute(parameter);
        }
        public void Execute(T parameter) {
            if(CanExecute(parameter))
                execute(parameter);
        }
        public void RaiseCanExecuteChanged() {
            canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter) {
            return CanExecute(Konwertuj(parameter));
        }
        void ICommand.Execute(object parameter) {
            Execute(Konwertuj(parameter));
        }
        static T Konwertuj(object parameter) {
            if(parameter == null || parameter is T)
                return (T)parameter;
            Type cel = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if(cel.IsEnum)
                return (T)Enum.Parse(cel, parameter.ToString());
            return (T)Convert.ChangeType(parameter, cel, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class DelegateCommand : DelegateCommand<object> {
        public DelegateCommand(Action execute) : this(execute, null) { }
        public DelegateCommand(Action execute, Func<bool> canExecute)
            : base(x => execute(), canExecute == null ? null : new Func<object, bool>(x => canExecute())) {
            if(execute == null)
                throw new ArgumentNullException(nameof(execute));
        }
    }

    /// <summary>Kept apart so that only Windows ever loads WPF's CommandManager.</summary>
    static class WpfCommandManager {
        public static void Add(EventHandler handler) {
            CommandManager.RequerySuggested += handler;
        }
        public static void Remove(EventHandler handler) {
            CommandManager.RequerySuggested -= handler;
        }
    }
}
