// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm.UI): the WPF side of the services
// (a service is a behaviour that registers itself, under its x:Name, in the service container of
// its element's view model), the message box, EventToCommand and the converters, written for
// Desktop2 from its callers. Not DevExpress code.
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Expression = System.Linq.Expressions.Expression;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Mvvm.UI.Interactivity;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm.UI")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm.UI.Interactivity")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "dxmvvm")]

namespace DevExpress.Mvvm.UI {
    /// <summary>
    /// A service attached to an element: it is registered in the service container of the element's
    /// view model (DataContext) under its Name, and moves along when the DataContext changes.
    /// </summary>
    public abstract class ServiceBase : Behavior<FrameworkElement> {
        ISupportServices zarejestrowanyW;

        protected override void OnAttached() {
            base.OnAttached();
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            Zarejestruj(AssociatedObject.DataContext);
        }
        protected override void OnDetaching() {
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            Zarejestruj(null);
            base.OnDetaching();
        }
        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            Zarejestruj(e.NewValue);
        }
        void Zarejestruj(object viewModel) {
            zarejestrowanyW?.ServiceContainer.UnregisterService(this);
            zarejestrowanyW = viewModel as ISupportServices;
            zarejestrowanyW?.ServiceContainer.RegisterService(string.IsNullOrEmpty(Name) ? null : Name, this);
        }

        /// <summary>The view model of the element the service is attached to.</summary>
        protected object OwnerViewModel { get { return AssociatedObject?.DataContext; } }
    }

    /// <summary>Finds a view by its type name among the program's types, and gives it its view model.</summary>
    public static class ViewHelper {
        static readonly ConcurrentDictionary<string, Type> widoki = new ConcurrentDictionary<string, Type>();

        public static FrameworkElement CreateView(string documentType) {
            Type typ = widoki.GetOrAdd(documentType, nazwa =>
                new[] { Application.Current?.GetType().Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies())
                    .Where(a => a != null && !a.IsDynamic)
                    .SelectMany(a => { try { return a.GetTypes(); } catch(System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => t.Name == nazwa && typeof(FrameworkElement).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null));
            if(typ == null)
                throw new InvalidOperationException("Nie znaleziono widoku \"" + documentType + "\".");
            return (FrameworkElement)Activator.CreateInstance(typ);
        }

        /// <summary>
        /// Puts the view model on the view (or, with none, takes the view's own), then gives it its
        /// parent view model and parameter. Returns the view model.
        /// </summary>
        public static object InitializeView(FrameworkElement view, object viewModel, object parameter, object parentViewModel) {
            if(viewModel != null)
                view.DataContext = viewModel;
            else
                viewModel = view.DataContext;
            if(viewModel is ISupportParentViewModel dziecko && parentViewModel != null && parentViewModel != viewModel)
                dziecko.ParentViewModel = parentViewModel;
            if(viewModel is ISupportParameter zParametrem && parameter != null)
                zParametrem.Parameter = parameter;
            return viewModel;
        }
    }

    /// <summary>The window that shows a view model, given to it as ICurrentWindowService / ICurrentDialogService.</summary>
    public class CurrentWindowService : ICurrentWindowService, ICurrentDialogService {
        public CurrentWindowService(Window window) {
            ActualWindow = window;
        }
        public Window ActualWindow { get; private set; }
        public void Close() {
            ActualWindow.Close();
        }
    }

    /// <summary>Shows messages in the WPF message box.</summary>
    public class MessageBoxService : IMessageBoxService {
        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult) {
            Window wlasciciel = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            MessageBoxResult wynik = wlasciciel == null
                ? MessageBox.Show(messageBoxText, caption, (MessageBoxButton)(int)button, Ikona(icon), Wynik(defaultResult))
                : MessageBox.Show(wlasciciel, messageBoxText, caption, (MessageBoxButton)(int)button, Ikona(icon), Wynik(defaultResult));
            switch(wynik) {
                case MessageBoxResult.OK: return MessageResult.OK;
                case MessageBoxResult.Cancel: return MessageResult.Cancel;
                case MessageBoxResult.Yes: return MessageResult.Yes;
                case MessageBoxResult.No: return MessageResult.No;
                default: return MessageResult.None;
            }
        }
        static MessageBoxImage Ikona(MessageIcon icon) {
            switch(icon) {
                case MessageIcon.Error: return MessageBoxImage.Error;
                case MessageIcon.Question: return MessageBoxImage.Question;
                case MessageIcon.Warning: return MessageBoxImage.Warning;
                case MessageIcon.Information: return MessageBoxImage.Information;
                case MessageIcon.Stop: return MessageBoxImage.Stop;
                default: return MessageBoxImage.None;
            }
        }
        static MessageBoxResult Wynik(MessageResult result) {
            switch(result) {
                case MessageResult.OK: return MessageBoxResult.OK;
                case MessageResult.Cancel: return MessageBoxResult.Cancel;
                case MessageResult.Yes: return MessageBoxResult.Yes;
                case MessageResult.No: return MessageBoxResult.No;
                default: return MessageBoxResult.None;
            }
        }
    }

    /// <summary>Keeps the layout of its element; registered like any service.</summary>
    public class LayoutSerializationService : ServiceBase { }

    /// <summary>Turns an event's sender and arguments into a command parameter.</summary>
    public interface IEventArgsConverter {
        object Convert(object sender, object args);
    }

    /// <summary>
    /// Runs Command with CommandParameter when its element raises the event named EventName (Loaded
    /// unless set).
    /// </summary>
    public class EventToCommand : Behavior<FrameworkElement> {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(EventToCommand));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(EventToCommand));
        Delegate obsluga;

        public string EventName { get; set; } = "Loaded";
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }

        protected override void OnAttached() {
            base.OnAttached();
            // A behaviour has no DataContext of its own: a binding without a source reads the element's.
            foreach(var wlasciwosc in new[] { CommandProperty, CommandParameterProperty })
                if(BindingOperations.GetBinding(this, wlasciwosc) is Binding b && b.Source == null && b.ElementName == null && b.RelativeSource == null)
                    BindingOperations.SetBinding(this, wlasciwosc, new Binding(("DataContext." + b.Path?.Path).TrimEnd('.')) { Source = AssociatedObject });
            var zdarzenie = AssociatedObject.GetType().GetEvent(EventName);
            var parametry = zdarzenie.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Action wykonaj = () => { if(Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter); };
            obsluga = Expression.Lambda(zdarzenie.EventHandlerType, Expression.Invoke(Expression.Constant(wykonaj)), parametry).Compile();
            zdarzenie.AddEventHandler(AssociatedObject, obsluga);
        }
        protected override void OnDetaching() {
            AssociatedObject.GetType().GetEvent(EventName).RemoveEventHandler(AssociatedObject, obsluga);
            base.OnDetaching();
        }
    }

    /// <summary>true to Visible, false to Collapsed (the other way round with Inverse).</summary>
    public class BooleanToVisibilityConverter : IValueConverter {
        public bool Inverse { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return (value is bool b && b) != Inverse ? Visibility.Visible : Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return (value is Visibility v && v == Visibility.Visible) != Inverse;
        }
    }

    /// <summary>Negates a bool both ways; usable inline as {dxmvvm:BooleanNegationConverter}.</summary>
    public class BooleanNegationConverter : MarkupExtension, IValueConverter {
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is bool b ? !b : value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is bool b ? !b : value;
        }
    }
}
