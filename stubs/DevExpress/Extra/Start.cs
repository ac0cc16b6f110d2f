// Part of the DevExpress stand-in (stubs/DevExpress): the members that the program's start views
// use (login, password reset, registration). Plain work, no DevExpress code.
using System;
using System.Linq;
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
            if (Type == null)
                return null;
            // Jak w DevExpress: także konstruktor, którego wszystkie parametry mają wartości domyślne.
            var bazowy = Type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .Where(k => k.GetParameters().All(p => p.IsOptional)).OrderBy(k => k.GetParameters().Length).FirstOrDefault();
            if (bazowy == null)
                return Activator.CreateInstance(ViewModelSource.GetPOCOType(Type));
            var parametry = bazowy.GetParameters();
            return ViewModelSource.GetPOCOType(Type).GetConstructor(parametry.Select(p => p.ParameterType).ToArray())
                .Invoke(parametry.Select(p => p.DefaultValue).ToArray());
        }
    }
}
