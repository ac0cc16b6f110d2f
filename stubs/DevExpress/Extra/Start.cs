// Part of the DevExpress stand-in (stubs/DevExpress): the members that the program's start views
// use (login, password reset, registration). Plain work, no DevExpress code.
using System;
using System.Windows.Markup;
using DevExpress.Mvvm.POCO;

namespace DevExpress.Xpf.Editors
{
    /// <summary>Edytor hasła; wartość (EditValue) to wpisany tekst.</summary>
    public class PasswordBoxEdit : BaseEdit
    {
    }
}

namespace DevExpress.Mvvm.UI
{
    /// <summary>
    /// {dxmvvm:ViewModelSource Type=...}: nowa instancja view modelu typu Type, utworzona jak przez
    /// ViewModelSource.Create.
    /// </summary>
    public class ViewModelSourceExtension : MarkupExtension
    {
        public Type Type { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Type == null ? null : Activator.CreateInstance(ViewModelSource.GetPOCOType(Type));
        }
    }
}
