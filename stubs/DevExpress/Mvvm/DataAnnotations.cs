// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm.DataAnnotations), written for
// Desktop2 from its callers. Not DevExpress code.
using System;

namespace DevExpress.Mvvm.DataAnnotations {
    /// <summary>Marks a class whose instances ViewModelSource creates (see POCO.cs).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class POCOViewModelAttribute : Attribute { }
}
