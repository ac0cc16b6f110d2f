// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm.UI.Interactivity): behaviours attached
// to WPF elements in XAML (dxmvvm:Interaction.Behaviors), written for Desktop2 from its callers.
// Not DevExpress code.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

namespace DevExpress.Mvvm.UI.Interactivity {
    /// <summary>Something attached to one element (its AssociatedObject), e.g. a service.</summary>
    [RuntimeNameProperty("Name")]
    public abstract class Behavior : DependencyObject {
        readonly Type typObiektu;

        protected Behavior(Type associatedType) {
            typObiektu = associatedType;
        }

        /// <summary>Set by x:Name in XAML; services are registered under it.</summary>
        public string Name { get; set; }
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject obj) {
            if(obj == AssociatedObject)
                return;
            if(!typObiektu.IsInstanceOfType(obj))
                throw new InvalidOperationException(GetType().Name + " można dołączyć tylko do " + typObiektu.Name + ".");
            AssociatedObject = obj;
            OnAttached();
        }
        public void Detach() {
            if(AssociatedObject == null)
                return;
            OnDetaching();
            AssociatedObject = null;
        }
        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject {
        protected Behavior() : base(typeof(T)) { }
        public new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }

    /// <summary>The behaviours of one element; adding one attaches it to the element.</summary>
    public class BehaviorCollection : Collection<Behavior> {
        readonly DependencyObject wlasciciel;

        internal BehaviorCollection(DependencyObject owner) {
            wlasciciel = owner;
        }
        protected override void InsertItem(int index, Behavior item) {
            base.InsertItem(index, item);
            item.Attach(wlasciciel);
        }
        protected override void SetItem(int index, Behavior item) {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(wlasciciel);
        }
        protected override void RemoveItem(int index) {
            this[index].Detach();
            base.RemoveItem(index);
        }
        protected override void ClearItems() {
            foreach(Behavior b in this)
                b.Detach();
            base.ClearItems();
        }
    }

    public static class Interaction {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The element's behaviours; the collection is made on first use.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj) {
            var kolekcja = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if(kolekcja == null) {
                kolekcja = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, kolekcja);
            }
            return kolekcja;
        }
    }
}
