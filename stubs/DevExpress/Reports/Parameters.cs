// Stand-in for the DevExpress report parameters (DevExpress.XtraReports.Parameters), written from
// the calls in Desktop2; not DevExpress's code. A parameter holds its value; until one is set,
// its Value is ValueInfo converted to Type.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        private object value;
        private bool valueSet;

        public string Name { get; set; }
        public string Description { get; set; }
        public Type Type { get; set; } = typeof(string);
        public string ValueInfo { get; set; }
        public bool Visible { get; set; } = true;
        public LookUpSettings LookUpSettings { get; set; }

        public object Value
        {
            get
            {
                if (valueSet) return value;
                if (ValueInfo == null) return Type != null && Type.IsValueType ? Activator.CreateInstance(Type) : null;
                if (Type == null || Type == typeof(string)) return ValueInfo;
                return Convert.ChangeType(ValueInfo, Type, CultureInfo.InvariantCulture);
            }
            set
            {
                this.value = value;
                valueSet = true;
            }
        }
    }

    public class ParameterCollection : Collection<Parameter>
    {
        public void AddRange(Parameter[] parameters)
        {
            foreach (var p in parameters) Add(p);
        }

        public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
    }

    public abstract class LookUpSettings
    {
    }

    public class LookUpValue
    {
        public LookUpValue() { }

        public LookUpValue(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; set; }
        public string Description { get; set; }
    }

    public class LookUpValueCollection : Collection<LookUpValue>
    {
    }

    public class StaticListLookUpSettings : LookUpSettings
    {
        public LookUpValueCollection LookUpValues { get; } = new LookUpValueCollection();
    }
}
