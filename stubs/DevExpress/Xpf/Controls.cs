// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Controls.
// The step bar is a WPF ItemsControl (its steps are its items); it draws nothing more.
using System.Windows.Controls;

namespace DevExpress.Xpf.Controls
{
    public class StepProgressBar : ItemsControl
    {
        /// <summary>Odstęp między krokami (ustawiany przez program).</summary>
        public double Offset { get; set; }
    }
}
