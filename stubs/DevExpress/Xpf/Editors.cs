// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Editors and
// DevExpress.Xpf.Editors.Settings. Editors derive from the nearest WPF control (TextBox, ComboBox,
// CheckBox, ListBox) and add the DevExpress EditValue with its change event; they draw nothing
// beyond what that control draws.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.Editors
{
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
    }

    public delegate void ProcessNewValueEventHandler(DependencyObject sender, ProcessNewValueEventArgs e);

    public class ProcessNewValueEventArgs : RoutedEventArgs
    {
        public ProcessNewValueEventArgs(string displayText)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class CustomDisplayTextEventArgs : RoutedEventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);

    public class ValidationEventArgs : RoutedEventArgs
    {
        public ValidationEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
        public bool IsValid { get; set; } = true;
        public object ErrorContent { get; set; }
        public DevExpress.XtraEditors.DXErrorProvider.ErrorType ErrorType { get; set; }
    }

    public enum MaskType
    {
        /// <summary>
        /// Only three mask kinds exist here; the DevExpress MaskType also has others, such as
        /// Simple and RegEx.
        /// </summary>
        None,
        Numeric,
        DateTime,
    }

    public enum GlyphKind
    {
        None,
    }

    /// <summary>Przycisk edytora (bez rysowania).</summary>
    public class ButtonInfo : DependencyObject
    {
        public bool IsDefaultButton { get; set; }
        public GlyphKind GlyphKind { get; set; }
        public DataTemplate ContentTemplate { get; set; }
    }

    /// <summary>Opcje maski liczbowej dołączane do edytora lub ustawień edytora.</summary>
    public static class NumericMaskOptions
    {
        public static readonly DependencyProperty AlwaysShowDecimalSeparatorProperty =
            DependencyProperty.RegisterAttached("AlwaysShowDecimalSeparator", typeof(bool), typeof(NumericMaskOptions), new PropertyMetadata(true));

        public static bool GetAlwaysShowDecimalSeparator(DependencyObject obj) => (bool)obj.GetValue(AlwaysShowDecimalSeparatorProperty);
        public static void SetAlwaysShowDecimalSeparator(DependencyObject obj, bool value) => obj.SetValue(AlwaysShowDecimalSeparatorProperty, value);
    }

    /// <summary>Wspólna obsługa EditValue: zdarzenie zmiany po każdej zmianie wartości.</summary>
    internal static class EditValueSupport
    {
        public static DependencyProperty Register(Type owner, Action<DependencyObject, DependencyPropertyChangedEventArgs> changed) =>
            DependencyProperty.Register("EditValue", typeof(object), owner,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => changed(d, e)));
    }

    /// <summary>Edytor tekstowy: EditValue i Text są tą samą wartością.</summary>
    public class BaseEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty =
            EditValueSupport.Register(typeof(BaseEdit), (d, e) => ((BaseEdit)d).OnEditValueChanged(e.NewValue));

        private bool synchronizacja;

        public BaseEdit()
        {
            TextChanged += (s, e) =>
            {
                if (synchronizacja)
                    return;
                synchronizacja = true;
                try { EditValue = TextToEditValue(Text); }
                finally { synchronizacja = false; }
            };
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        /// <summary>
        /// Mask, MaskType and MaskUseAsDisplayFormat are only stored: typed input is neither
        /// checked nor shaped by the mask here, whereas a DevExpress editor enforces its mask while
        /// the user types.
        /// </summary>
        public string Mask { get; set; }
        public MaskType MaskType { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }

        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>Tekst wpisany przez użytkownika jako wartość edytora.</summary>
        protected virtual object TextToEditValue(string text) => text;

        protected virtual void OnEditValueChanged(object newValue)
        {
            if (!synchronizacja)
            {
                synchronizacja = true;
                try { Text = Convert.ToString(newValue, CultureInfo.CurrentCulture); }
                finally { synchronizacja = false; }
            }
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(newValue));
        }
    }

    public class TextEdit : BaseEdit
    {
    }

    public class ButtonEdit : TextEdit
    {
        public bool AllowDefaultButton { get; set; } = true;
        public ObservableCollection<ButtonInfo> Buttons { get; } = new ObservableCollection<ButtonInfo>();
    }

    /// <summary>Edytor liczby: wartość dziesiętna z tekstu, w granicach MinValue–MaxValue.</summary>
    public class SpinEdit : ButtonEdit
    {
        public decimal MinValue { get; set; } = decimal.MinValue;
        public decimal MaxValue { get; set; } = decimal.MaxValue;
        public bool IsFloatValue { get; set; } = true;

        public decimal Value
        {
            get => EditValue == null ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture);
            set => EditValue = value;
        }

        protected override object TextToEditValue(string text)
        {
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var liczba))
                return EditValue;
            return Math.Min(MaxValue, Math.Max(MinValue, liczba));
        }
    }

    public class PopupBaseEdit : ButtonEdit
    {
    }

    /// <summary>Edytor daty: wartość DateTime z tekstu.</summary>
    public class DateEdit : PopupBaseEdit
    {
        public DateTime DateTime
        {
            get => EditValue is DateTime d ? d : DateTime.MinValue;
            set => EditValue = value;
        }

        protected override object TextToEditValue(string text) =>
            DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var data) ? data : (string.IsNullOrWhiteSpace(text) ? null : EditValue);
    }

    /// <summary>Edytor kwoty z kalkulatorem: wartość dziesiętna z tekstu.</summary>
    public class PopupCalcEdit : PopupBaseEdit
    {
        public decimal Value
        {
            get => EditValue == null ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture);
            set => EditValue = value;
        }

        protected override object TextToEditValue(string text) =>
            decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var liczba) ? liczba : EditValue;
    }

    /// <summary>
    /// Lista wyboru: EditValue to wartość pola ValueMember wybranej pozycji (albo sama pozycja,
    /// gdy ValueMember nie ustawiono).
    /// </summary>
    public class LookUpEditBase : ComboBox
    {
        public static readonly DependencyProperty EditValueProperty =
            EditValueSupport.Register(typeof(LookUpEditBase), (d, e) => ((LookUpEditBase)d).OnEditValueChanged(e.NewValue));

        private bool synchronizacja;

        public LookUpEditBase()
        {
            SelectionChanged += (s, e) =>
            {
                if (!synchronizacja)
                {
                    synchronizacja = true;
                    try { EditValue = string.IsNullOrEmpty(ValueMember) ? SelectedItem : SelectedValue; }
                    finally { synchronizacja = false; }
                }
                SelectedIndexChanged?.Invoke(this, new RoutedEventArgs(e.RoutedEvent, this));
            };
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public string DisplayMember
        {
            get => DisplayMemberPath;
            set => DisplayMemberPath = value;
        }

        public string ValueMember
        {
            get => SelectedValuePath;
            set => SelectedValuePath = value;
        }

        public bool IsTextEditable
        {
            get => IsEditable;
            set => IsEditable = value;
        }

        public bool AutoComplete { get; set; }

        public event EditValueChangedEventHandler EditValueChanged;
        public event RoutedEventHandler SelectedIndexChanged;
        public event ProcessNewValueEventHandler ProcessNewValue;
        public event CustomDisplayTextEventHandler CustomDisplayText;

        private void OnEditValueChanged(object newValue)
        {
            if (!synchronizacja)
            {
                synchronizacja = true;
                try
                {
                    if (string.IsNullOrEmpty(ValueMember))
                        SelectedItem = newValue;
                    else
                        SelectedValue = newValue;
                }
                finally { synchronizacja = false; }
            }
            // Tekst pola edytowalnego może podać program (CustomDisplayText).
            var tekst = new CustomDisplayTextEventArgs(newValue, Text);
            CustomDisplayText?.Invoke(this, tekst);
            // Custom text is applied only in an editable box and only when EditValue changes;
            // DevExpress asks for CustomDisplayText whenever it refreshes the display text and
            // shows it in non-editable editors too.
            if (tekst.Handled && IsEditable)
                Text = tekst.DisplayText;
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(newValue));
        }

        /// <summary>Tekst wpisany w pole, którego nie ma na liście, zgłaszany jest jako nowa wartość.</summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (IsEditable && SelectedItem == null && !string.IsNullOrWhiteSpace(Text))
                ProcessNewValue?.Invoke(this, new ProcessNewValueEventArgs(Text));
        }
    }

    public class ComboBoxEdit : LookUpEditBase
    {
    }

    public class ComboBoxEditItem : ComboBoxItem
    {
    }

    /// <summary>Pole wyboru: EditValue to IsChecked.</summary>
    public class CheckEdit : CheckBox
    {
        /// <summary>
        /// This is a plain property over IsChecked, not a dependency property, so it can't be a
        /// binding target and raises no EditValueChanged, unlike DevExpress, where
        /// CheckEdit.EditValue is the editor's bindable dependency property; setting any value that
        /// is not a bool gives null, the indeterminate state.
        /// </summary>
        public object EditValue
        {
            get => IsChecked;
            set => IsChecked = value as bool?;
        }
    }

    /// <summary>Lista wyboru; przy wyborze wielu pozycji EditValue to lista wartości pola ValueMember zaznaczonych.</summary>
    public class ListBoxEdit : ListBox
    {
        /// <summary>
        /// Setting EditValue here only raises EditValueChanged and selects nothing, unlike
        /// DevExpress, where assigning EditValue selects the matching items.
        /// </summary>
        public static readonly DependencyProperty EditValueProperty = EditValueSupport.Register(typeof(ListBoxEdit),
            (d, e) => ((ListBoxEdit)d).EditValueChanged?.Invoke(d, new EditValueChangedEventArgs(e.NewValue)));

        public ListBoxEdit()
        {
            SelectionChanged += (s, e) => EditValue = SelectionMode == SelectionMode.Single ? SelectedValue
                : System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>(SelectedItems),
                    x => string.IsNullOrEmpty(ValueMember) ? x : x.GetType().GetProperty(ValueMember)?.GetValue(x)));
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public string ValueMember { get => SelectedValuePath; set => SelectedValuePath = value; }
        public string DisplayMember { get => DisplayMemberPath; set => DisplayMemberPath = value; }

        public event EditValueChangedEventHandler EditValueChanged;
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public enum EditSettingsHorizontalAlignment
    {
        Default,
        Left,
        Right,
        Center,
        Stretch,
    }

    /// <summary>Ustawienia edytora komórki kolumny (przechowywane, bez rysowania).</summary>
    public class BaseEditSettings : DependencyObject
    {
        public EditSettingsHorizontalAlignment HorizontalContentAlignment { get; set; }
        public string DisplayFormat { get; set; }
        public IValueConverter DisplayTextConverter { get; set; }

        /// <summary>Tekst wartości wg DisplayTextConverter albo DisplayFormat.</summary>
        internal virtual string Formatuj(object value)
        {
            if (DisplayTextConverter != null)
                return Convert.ToString(DisplayTextConverter.Convert(value, typeof(string), null, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
            if (!string.IsNullOrEmpty(DisplayFormat) && value != null)
            {
                if (DisplayFormat.Contains("{0"))
                    return string.Format(CultureInfo.CurrentCulture, DisplayFormat, value);
                if (value is IFormattable f)
                    return f.ToString(DisplayFormat, CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    public class TextEditSettings : BaseEditSettings
    {
        public string Mask { get; set; }
        public DevExpress.Xpf.Editors.MaskType MaskType { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }

        internal override string Formatuj(object value)
        {
            if (DisplayTextConverter == null && string.IsNullOrEmpty(DisplayFormat) && MaskUseAsDisplayFormat
                && MaskType == DevExpress.Xpf.Editors.MaskType.Numeric && !string.IsNullOrEmpty(Mask) && value is IFormattable f)
                return f.ToString(Mask, CultureInfo.CurrentCulture);
            return base.Formatuj(value);
        }
    }

    public class ComboBoxEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboBoxEditSettings));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool IsTextEditable { get; set; } = true;
    }

    public class CheckEditSettings : BaseEditSettings
    {
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>Rodzaj błędu walidacji edytora.</summary>
    public enum ErrorType
    {
        /// <summary>
        /// Only two members exist here; the DevExpress ErrorType also has others, such as Warning
        /// and Critical.
        /// </summary>
        Default,
        Information,
    }
}
