/*
 * Abstract service locator: a concrete subclass supplies registration, lookup and removal, and
 * this class builds replace and reset operations from them and registers the library's default
 * services. RegisterDefaultServices also sets StringExtension.CurrentLocalize from the locator
 * when none is set, so ILocalizableService has to be resolvable when it runs.
 */
using System;
using XamarinFormsLibrary.i18n;

namespace XamarinFormsLibrary.Services
{
    public abstract class LocatorService
    {
        public abstract void Register<TInterface, TClass>()
            where TInterface : class
            where TClass : class, TInterface;


        public abstract void Register<T>()
            where T : class;
        public abstract T GetInstance<T>();

        public abstract T GetInstanceWithoutCaching<T>();

        public void Replace<TInterface, TClass>()
            where TInterface : class
            where TClass : class, TInterface
        {
            Ungegister<TInterface>();
            Register<TInterface, TClass>();
        }

        public void ReplaceForInstance<TInterface, TClass>()
            where TInterface : class
            where TClass : class, TInterface
        {
            Ungegister<TInterface>();
            // TInterface is mapped to a factory that resolves TClass, so both share whatever
            // instance the locator keeps for TClass.
            Register<TInterface>(() => GetInstance<TClass>());
        }

        public abstract void Register<T>(Func<T> p) where T : class;

        public void Clean<T>() where T: class
        {
            // Re-registers T by its own type, dropping any earlier mapping such as one made by
            // Replace or a factory.
            Ungegister<T>();
            Register<T>();
        }

        public abstract void Cleanup();

        public abstract void Ungegister<T>() where T : class;

        public abstract void CustomPlatforms(Action<LocatorService> execute);

        public virtual void RegisterDefaultServices()
        {
            Register<DeviceService>();
            Register<EncryptionService>();
            Register<ExternalAppsService>();
            Register<ExternalAppsService.ExternalAppPhone>();
            Register<ExternalAppsService.ExternalAppWeb>();
            Register<ExternalAppsService.ExternalAppMail>();
            Register<FileManagerService>();
            Register<GpsService>();
            Register<JsonService>();
            Register<PermissionsService>();
            Register<SettingsService>();
            Register<TimerService>();


            // A localizer that is already set is kept; otherwise the locator must resolve
            // ILocalizableService at this point.
            if (StringExtension.CurrentLocalize == null)
            {
                StringExtension.CurrentLocalize = GetInstance<ILocalizableService>();
            }
         }
    }

}
