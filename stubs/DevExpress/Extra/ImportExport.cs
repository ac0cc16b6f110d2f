// Part of the DevExpress stand-in (DevExpress is not served by any registry): the toggle switch
// editor that the configuration view (KonfiguracjaView) uses for on/off settings. Plain work: it
// is a check box whose EditValue is its state and which raises EditValueChanged when it changes.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ToggleSwitchEdit : CheckBox
    {
        public ToggleSwitchEdit()
        {
            Checked += (s, e) => EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(true));
            Unchecked += (s, e) => EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(false));
        }

        public object EditValue
        {
            get => IsChecked;
            set => IsChecked = value as bool?;
        }

        public event EditValueChangedEventHandler EditValueChanged;
    }
}
