// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm), written for Desktop2 from its
// callers: only the members the program uses. Not DevExpress code. No WPF types here, so the
// view models that derive from these classes load on Linux too.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm {
    /// <summary>Base class that raises PropertyChanged and keeps a bag of property values.</summary>
    public abstract class BindableBase : INotifyPropertyChanged {
        readonly Dictionary<string, object> wartosci = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public static string GetPropertyName<T>(Expression<Func<T>> expression) {
            return PropertyNameHelper.GetName(expression);
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression) {
            RaisePropertyChanged(GetPropertyName(expression));
        }
        protected void RaisePropertiesChanged(params string[] propertyNames) {
            if(propertyNames == null || propertyNames.Length == 0) {
                RaisePropertyChanged(string.Empty);
                return;
            }
            foreach(string name in propertyNames)
                RaisePropertyChanged(name);
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) {
            if(EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> expression) => SetProperty(ref storage, value, GetPropertyName(expression));

        protected T GetProperty<T>(Expression<Func<T>> expression) {
            return GetValue<T>(GetPropertyName(expression));
        }
        protected bool SetProperty<T>(Expression<Func<T>> expression, T value) {
            return SetValue(value, GetPropertyName(expression));
        }
        T GetValue<T>(string propertyName) {
            object wartosc;
            return wartosci.TryGetValue(propertyName, out wartosc) ? (T)wartosc : default(T);
        }
        bool SetValue<T>(T value, string propertyName) {
            if(EqualityComparer<T>.Default.Equals(GetValue<T>(propertyName), value))
                return false;
            wartosci[propertyName] = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }

    static class PropertyNameHelper {
        public static string GetName(LambdaExpression expression) {
            Expression body = expression.Body;
            if(body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
                body = unary.Operand;
            if(body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("Wyrażenie musi wskazywać właściwość: " + expression);
        }
    }
}
