// Stand-in for FreshMvvm and its popup extensions: the container, the page model resolver, the
// navigation container and the page models' navigation calls that the Songbook app makes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace FreshMvvm
{
    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public PageModelCoreMethods CoreMethods { get; set; }

        public virtual void Init(object initData)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Builds objects, filling constructor arguments from its registrations. A registration
    /// gives one instance, made on first use; an unregistered class is made anew each time.
    /// </summary>
    public class FreshIOCContainer
    {
        private readonly Dictionary<Type, Lazy<object>> registrations = new Dictionary<Type, Lazy<object>>();

        public void Register<TInterface, TImplementation>() where TImplementation : class, TInterface
        {
            registrations[typeof(TInterface)] = new Lazy<object>(() => Create(typeof(TImplementation)));
        }

        public void Register<TInterface>(TInterface instance) where TInterface : class
        {
            registrations[typeof(TInterface)] = new Lazy<object>(() => instance);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            return registrations.TryGetValue(type, out Lazy<object> instance) ? instance.Value : Create(type);
        }

        /// <summary>
        /// Uses the constructor with the most arguments.
        /// </summary>
        private object Create(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            object[] arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }

    public static class FreshIOC
    {
        public static FreshIOCContainer Container { get; } = new FreshIOCContainer();
    }

    public static class FreshPageModelResolver
    {
        /// <summary>
        /// Pairs XxxPageModel in a PageModels namespace with XxxPage in the Pages namespace beside
        /// it; both come from the container, and the page model gets the page, then Init(initData).
        /// </summary>
        public static Page ResolvePageModel<T>(object initData = null) where T : FreshBasePageModel
        {
            var pageModel = (FreshBasePageModel)FreshIOC.Container.Resolve(typeof(T));
            Type pageType = typeof(T).Assembly.GetType(typeof(T).FullName.Replace("PageModel", "Page"), true);
            var page = (Page)FreshIOC.Container.Resolve(pageType);

            page.BindingContext = pageModel;
            pageModel.CoreMethods = new PageModelCoreMethods();
            pageModel.Init(initData);
            return page;
        }
    }

    public class FreshNavigationContainer : NavigationPage
    {
        public FreshNavigationContainer(Page page) : base(page)
        {
        }
    }

    /// <summary>
    /// Navigation for page models: pages go onto the app's navigation page, popups onto the popup
    /// stack. Each call runs on the main thread, whatever thread makes it.
    /// </summary>
    public class PageModelCoreMethods
    {
        private static INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task PushPageModel<T>(object data) where T : FreshBasePageModel
        {
            return Device.InvokeOnMainThreadAsync(() => Navigation.PushAsync(FreshPageModelResolver.ResolvePageModel<T>(data)));
        }

        public Task PopPageModel(bool modal = false, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() => modal ? Navigation.PopModalAsync(animate) : Navigation.PopAsync(animate));
        }

        public Task PushPopupPageModel<T>(object data = null, bool animate = true) where T : FreshBasePageModel
        {
            return Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.PushAsync((PopupPage)FreshPageModelResolver.ResolvePageModel<T>(data), animate));
        }

        public Task PopPopupPageModel(bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }

        public Task PopAllPopups(bool animate = true)
        {
            return PopupNavigation.Instance.PopAllAsync(animate);
        }
    }
}
