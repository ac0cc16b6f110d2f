// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm): the service interfaces and the
// service container, written for Desktop2 from its callers. Not DevExpress code. No WPF types in
// these signatures, so view models that use them load on Linux.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm {
    public interface ISupportServices {
        IServiceContainer ServiceContainer { get; }
    }
    public interface ISupportParentViewModel {
        object ParentViewModel { get; set; }
    }
    public interface ISupportParameter {
        object Parameter { get; set; }
    }

    public enum ServiceSearchMode { PreferLocal }

    public interface IServiceContainer {
        void RegisterService(object service);
        void RegisterService(string key, object service);
        void UnregisterService(object service);
        T GetService<T>(ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class;
        T GetService<T>(string key, ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class;
    }

    /// <summary>
    /// Services registered for one view model, by key (null for unnamed; asked without a key, an unnamed
    /// one comes first, then any). A service missing here is looked for in the parent view model's
    /// container, then in <see cref="Default"/>.
    /// </summary>
    public class ServiceContainer : IServiceContainer {
        static IServiceContainer domyslny;
        /// <summary>
        /// Services seen by every view model. With no IMessageBoxService registered in it, it gives
        /// the WPF message box, created only when first asked for.
        /// </summary>
        public static IServiceContainer Default {
            get { return domyslny ?? (domyslny = new ServiceContainer(null)); }
            set { domyslny = value; }
        }

        readonly object owner;
        readonly List<KeyValuePair<string, object>> uslugi = new List<KeyValuePair<string, object>>();

        public ServiceContainer(object owner) {
            this.owner = owner;
        }

        public void RegisterService(object service) {
            RegisterService(null, service);
        }
        public void RegisterService(string key, object service) {
            if(service == null)
                throw new ArgumentNullException(nameof(service));
            lock(uslugi) {
                uslugi.RemoveAll(x => x.Value == service || (key != null && x.Key == key));
                uslugi.Add(new KeyValuePair<string, object>(key, service));
            }
        }
        public void UnregisterService(object service) {
            lock(uslugi)
                uslugi.RemoveAll(x => x.Value == service);
        }

        public T GetService<T>(ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class {
            return Znajdz<T>(null, false);
        }
        public T GetService<T>(string key, ServiceSearchMode searchMode = ServiceSearchMode.PreferLocal) where T : class {
            return Znajdz<T>(key, true);
        }

        T Znajdz<T>(string key, bool poKluczu) where T : class {
            for(ServiceContainer kontener = this; kontener != null; kontener = kontener.Rodzic()) {
                T usluga = kontener.Lokalna<T>(key, poKluczu);
                if(usluga != null)
                    return usluga;
            }
            var domyslnyKontener = Default as ServiceContainer;
            if(domyslnyKontener == null)
                return Default.GetService<T>();
            return domyslnyKontener.Lokalna<T>(key, poKluczu) ?? (poKluczu ? null : domyslnyKontener.DomyslnaUsluga<T>());
        }

        T Lokalna<T>(string key, bool poKluczu) where T : class {
            lock(uslugi)
                return (T)(uslugi.LastOrDefault(x => x.Value is T && x.Key == key).Value ?? (poKluczu ? null : uslugi.LastOrDefault(x => x.Value is T).Value));
        }

        ServiceContainer Rodzic() {
            object rodzic = (owner as ISupportParentViewModel)?.ParentViewModel;
            if(rodzic == null || rodzic == owner)
                return null;
            return (rodzic as ISupportServices)?.ServiceContainer as ServiceContainer;
        }

        T DomyslnaUsluga<T>() where T : class {
            if(typeof(T) != typeof(IMessageBoxService))
                return null;
            lock(uslugi) {
                if(!uslugi.Any(x => x.Value is IMessageBoxService))
                    uslugi.Add(new KeyValuePair<string, object>(null, UtworzOknoKomunikatu()));
            }
            return Lokalna<T>(null, false);
        }
        static object UtworzOknoKomunikatu() {
            // Named, not referenced, so that nothing loads WPF unless this message box is needed.
            return Activator.CreateInstance(Type.GetType("DevExpress.Mvvm.UI.MessageBoxService, DevExpress", true));
        }
    }
}
