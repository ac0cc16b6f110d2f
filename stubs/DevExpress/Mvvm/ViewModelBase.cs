// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm), written for Desktop2 from its
// callers. Not DevExpress code. No WPF types here (see BindableBase.cs).
namespace DevExpress.Mvvm {
    /// <summary>
    /// A view model with its own service container and a parent view model, which services (dialogs,
    /// documents) set when they show it.
    /// </summary>
    public abstract class ViewModelBase : BindableBase, ISupportServices, ISupportParentViewModel {
        IServiceContainer serviceContainer;
        object parentViewModel;

        /// <summary>True only inside a visual designer; the program and tests run outside one.</summary>
        public static bool IsInDesignMode { get; set; }

        protected IServiceContainer ServiceContainer {
            get { return serviceContainer ?? (serviceContainer = new ServiceContainer(this)); }
        }
        IServiceContainer ISupportServices.ServiceContainer { get { return ServiceContainer; } }

        object ISupportParentViewModel.ParentViewModel {
            get { return parentViewModel; }
            set {
                if(parentViewModel == value)
                    return;
                parentViewModel = value;
                OnParentViewModelChanged(value);
            }
        }
        protected virtual void OnParentViewModelChanged(object parentViewModel) { }

        /// <summary>The service of type T: this view model's, its parent's or a default one (null when none).</summary>
        protected T GetService<T>() where T : class {
            return ServiceContainer.GetService<T>();
        }
        protected T GetService<T>(string key) where T : class {
            return ServiceContainer.GetService<T>(key);
        }
    }
}
