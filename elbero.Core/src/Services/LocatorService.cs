/*
 * Wraps the shared MvvmLight SimpleIoc default container behind the library's LocatorService base
 * and fills it with the app's services and view models. Construction runs Init only when
 * LocatorService itself is not yet registered, so later instances reuse the registrations already
 * in the container. Every Register overload skips a type that is already registered, so the first
 * registration wins. GetInstance and GetInstanceWithoutCaching return default(T) for unregistered
 * types instead of asking the container. RegisterAll builds a locator and passes it to a platform
 * action so each platform can add its own registrations on top.
 */
using elbero.Core.i18n;
using elbero.Core.Services.Sqlite;
using elbero.Core.ViewModels;
using elbero.Services.Sevices;
using GalaSoft.MvvmLight.Ioc;
using System;
using XamarinFormsLibrary.Services;

namespace elbero.Core.Services
{
    public class LocatorService : XamarinFormsLibrary.Services.LocatorService
    {
        #region Constructores

        public LocatorService()
        {
            // The container is SimpleIoc.Default, a process-wide static, so this check lets the
            // shared registrations run only for the first LocatorService created after the
            // container is empty.
            if (!_current.IsRegistered<LocatorService>())
            {
                Init();
            }
        }

        #endregion

        #region Atributos y métodos privados

        private void Init()
        {
            // Registering this instance under LocatorService is what the constructor's
            // IsRegistered check looks for on later constructions.
            Register(() => { return this; });
            Register<NavigationService>();
            // The base NavigationService type resolves through this method group, called at
            // resolution time, so asking for either type goes through the container's GetInstance
            // for the app's NavigationService.
            Register<XamarinFormsLibrary.Services.NavigationService>(GetInstance<NavigationService>);

            Register<LocalizableService>();
            Register<ILocalizableService>(GetInstance<LocalizableService>);

            Register<AppWebService>();

            Register<SqliteService>();
            Register<ISqliteService>(GetInstance<SqliteService>);

            // IUserDialogs is bound to the library's static instance rather than constructed by
            // the container.
            Register<Acr.UserDialogs.IUserDialogs>(() => Acr.UserDialogs.UserDialogs.Instance);

            Register<AnalyticsService>();

            //ViewsModels
            Register<SplashViewModel>();
            Register<MenuViewModel>();
            Register<PreguntasViewModel>();
            Register<PreguntasResultadoViewModel>();
            Register<RevisarPreguntasViewModel>();
            Register<ExamenViewModel>();
            Register<RevisarExamenViewModel>();
            Register<EstadisticaExamenViewModel>();
            Register<RecomendacionesViewModel>();
        }

        /// <summary>
        /// Every access reads SimpleIoc.Default, so all locator instances act on one shared
        /// container.
        /// </summary>
        private SimpleIoc _current { get { return SimpleIoc.Default; } }

        #endregion
        #region Métodos Publicos

        /// <summary>
        /// Lanza la carga en cada plataforma (lo tiene que ejecutar cada plataforma)
        /// </summary>
        /// <param name="execute"></param>
        public override void CustomPlatforms(Action<XamarinFormsLibrary.Services.LocatorService> execute)
        {
            if (execute != null)
            {
                execute.Invoke(this);
            }
        }

        public override void Cleanup()
        {
            // Reset empties the shared container, so the next LocatorService created runs Init
            // again.
            _current.Reset();
        }

        #endregion

        #region Servicios

        public override T GetInstance<T>()
        {
            // Checking registration first means an unknown type yields null, or the default of a
            // value type, without calling into the container.
            if (!_current.IsRegistered<T>()) { return default(T); }
            return _current.GetInstance<T>();
        }

        public override T GetInstanceWithoutCaching<T>()
        {
            if (!_current.IsRegistered<T>()) { return default(T); }
            // The view-model properties below rely on this to get a newly built object on each
            // call.
            return _current.GetInstanceWithoutCaching<T>();
        }

        public override void Register<TInterface, TClass>()
        {
            // Keyed on the interface alone: a second registration for the same interface is
            // ignored even when it names a different class.
            if (!_current.IsRegistered<TInterface>())
            {
                _current.Register<TInterface, TClass>();
            }
        }

        public override void Register<T>()
        {
            if (!_current.IsRegistered<T>())
            {
                _current.Register<T>();
            }
        }

        /// <summary>
        /// The factory is stored, not invoked here; it runs when the type is resolved.
        /// </summary>
        public override void Register<T>(Func<T> p)
        {
            if (!_current.IsRegistered<T>())
            {
                _current.Register<T>(p);
            }
        }

        public override void Ungegister<T>()
        {
            // Unregistering only when present makes a call for an unknown type a no-op.
            if (_current.IsRegistered<T>())
            {
                _current.Unregister<T>();
            }
        }

        #endregion

        #region Métodos estáticos

        public static void RegisterAll(Action<XamarinFormsLibrary.Services.LocatorService> execute)
        {
            // The constructor performs the shared registrations (once per container), then the
            // platform action adds its own; with a null action only the shared part happens.
            new LocatorService().CustomPlatforms(execute);
        }

        #endregion

        #region ViewsModels
        public SplashViewModel SplashViewModel
        {
            get
            {
                // Each read returns a new view model, so two bindings to this property get
                // separate, independently initialized objects.
                return GetInstanceWithoutCaching<SplashViewModel>();
            }
        }
        public MenuViewModel MenuViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<MenuViewModel>();
            }
        }
        public PreguntasViewModel PreguntasViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<PreguntasViewModel>();
            }
        }
        public PreguntasResultadoViewModel PreguntasResultadoViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<PreguntasResultadoViewModel>();
            }
        }
        public RevisarPreguntasViewModel RevisarPreguntasViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<RevisarPreguntasViewModel>();
            }
        }
        public ExamenViewModel ExamenViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<ExamenViewModel>();
            }
        }
        public RevisarExamenViewModel RevisarExamenViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<RevisarExamenViewModel>();
            }
        }
        public EstadisticaExamenViewModel EstadisticaExamenViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<EstadisticaExamenViewModel>();
            }
        }
        public RecomendacionesViewModel RecomendacionesViewModel
        {
            get
            {
                return GetInstanceWithoutCaching<RecomendacionesViewModel>();
            }
        }
        #endregion
    }
}
