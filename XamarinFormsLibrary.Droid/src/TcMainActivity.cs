/*
 * Launcher activity that hosts the Forms app. OnCreate sets the tab and toolbar layouts before the
 * Forms base runs, then initializes Popup and Essentials and logs the screen density.
 * RegisterForLocatorService adds the platform services and exposes this activity as Context and
 * Activity, and its Window. Back presses and toolbar navigation are routed through a chain: the
 * current BasePage's BackButtonCommand, then an open popup, then the MasterDetail menu, then the
 * navigation stack, and finally minimizing the app. Permission results are passed on to the base
 * class, Essentials and ServiceForPermisions.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using XamarinFormsLibrary.Controls;
using XamarinFormsLibrary.Droid.Extensions;
using XamarinFormsLibrary.Droid.Services;
using XamarinFormsLibrary.Pages;
using XamarinFormsLibrary.Services;
using Rg.Plugins.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Droid
{
    [Activity(
        Label = "Quavevan",
        Icon = "@drawable/Quavevan_icon",
        Theme = "@style/MainTheme",
        MainLauncher = true,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class TcMainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity, global::Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Set once the toolbar has become the support action bar. ActionBarSupport is called from
        /// both OnPostCreate and OnCreateView, and this flag keeps SetSupportActionBar from running
        /// twice.
        /// </summary>
        private bool _isSetActionbar;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            //Registrar tabLayout para Toolbar o ActionBar
            if (Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource == 0)
            {
                // Only assigned while still 0, so a value set earlier, for example by a subclass
                // before calling this OnCreate, is kept.
                Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            }
            //Registrar toolbar si existe
            if (Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource == 0)
            {
                Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            }

            // Both layout resources are assigned before this call because the Forms activity uses
            // them when it builds its layout.
            base.OnCreate(savedInstanceState);

            // Fix reload popup android
            Popup.Init(this, savedInstanceState);

            //Inicializacion de Essentials
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            //Codigo Específico para debug
            ShowDisplayMetricsDebug();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // The null-conditional chain skips the forward when the app, its locator or the
            // service isn't available.
            TcApp.Current?.Locator?.GetInstance<ServiceForPermisions>()?.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public void RegisterForLocatorService(LocatorService locator)
        {
            Platform.RegisterForLocatorService(locator);
            // Each factory returns this activity or its current Window at resolution time.
            // StatusBarEffect uses the Window registration.
            locator.Register<global::Android.Content.Context>(() =>
            {
                return this;
            });
            locator.Register<global::Android.App.Activity>(() =>
            {
                return this;
            });
            locator.Register<global::Android.Views.Window>(() =>
            {
                return Window;
            });
            //Register Locator
            LogService.WriteLine("Se registran los servicios de XamarinFormsLibrary.Android.MainActivity.");
        }

        protected override void OnPostCreate(Android.OS.Bundle savedInstanceState)
        {
            // Runs before base.OnPostCreate; if the toolbar isn't found yet, the flag stays false
            // so OnCreateView can try again.
            ActionBarSupport();

            base.OnPostCreate(savedInstanceState);
        }

        public override void OnBackPressed()
        {
            try
            {
                // A page command takes priority over popups, menus and the navigation stack.
                if (ExistBackCommand)
                {
                    OnBackCommand();
                    return;
                }

                // Si no hay popup entonces evento para pagina.
                if (TcApp.Current?.Navigation?.HasShowPopup() != true)
                {
                    // Cierra menu
                    if (Xamarin.Forms.Application.Current.MainPage is MasterDetailPage md)
                    {
                        // Si el menu esta presentado, no muestre nada en el control.
                        if (md.IsPresented)
                        {
                            // With the menu open, back only closes it and goes no further.
                            md.IsPresented = false;
                            return;
                        }

                        // Si no hay pagina tipo menu mostrado.
                        if (!md.IsPresented)
                        {
                            // Si es pila de navegacion solo aqui se puede seguir retrocediendo
                            if (md.Detail is NavigationPage navigationMenu && navigationMenu.Navigation.NavigationStack.Count != 1)
                            {
                                // Reached when Detail is a NavigationPage whose stack count isn't
                                // 1; for example, a stack of 3 pops to 2. With exactly one page,
                                // or a Detail that isn't a NavigationPage, control falls through
                                // to MoveTaskToBack(true), so the app is minimized, not finished.
                                base.OnBackPressed();
                                return;
                            }
                        }

                        // Control del comportamiento del regresar de Android por defecto.
                        // Minimizamos la aplicación
                        MoveTaskToBack(true);
                    }
                    else
                    {
                        // A main page that isn't a MasterDetailPage gets Android's default back
                        // behavior.
                        base.OnBackPressed();
                    }
                }
                else
                {
                    // El popup abierto recibe el regresar y se cierra si no lo impide.
                    Popup.SendBackPressed();
                }
            }
            catch (Exception e)
            {
                // Any exception in the chain is logged and swallowed, so that back press does
                // nothing further.
                LogService.WriteLine($"ERR Rg.Plugins.Popup.Popup.SendBackPressed -> {e}");
            }
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.View parent, string name, Context context, Android.Util.IAttributeSet attrs)
        {
            var view = base.OnCreateView(parent, name, context, attrs);

            // When a view named as the support-library Toolbar is inflated, the action bar setup
            // is tried again.
            if (name.Equals("android.support.v7.widget.Toolbar"))
            {
                ActionBarSupport();
            }

            return view;
        }

        protected void ActionBarSupport(int? id = null)
        {
            var idToolbar = id ?? Resource.Id.toolbar;

            // Once the action bar is set, later calls return here, even if they pass a different
            // id.
            if (_isSetActionbar)
            {
                return;
            }

            var toolbar = this.SafeFindViewById<AndroidX.AppCompat.Widget.Toolbar>(idToolbar);

            // If no toolbar is found, the flag stays false, so a later call can retry.
            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);

                SupportActionBar.SetDisplayHomeAsUpEnabled(true);

                _isSetActionbar = true;
            }
        }

        /// <summary>
        /// Makes this activity the listener for the toolbar's navigation icon, so taps on it go to
        /// OnClick and not to the default up handling.
        /// </summary>
        internal void SetBackCommand()
        {
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            if (toolbar != null)
            {
                toolbar.SetNavigationOnClickListener(this);
            }
        }

        /// <summary>
        /// The toolbar navigation chain differs from OnBackPressed: after the page command, it
        /// opens a MasterDetail menu instead of closing one, and otherwise falls back to the
        /// default back.
        /// </summary>
        public void OnClick(global::Android.Views.View v)
        {
            // Comando de la clase basepage, puede venir de whennavigation o del onbuttonpressed en basepage
            // O el back button command especifico de la pagina si lo tiene.
            if (OnBackCommand())
            {
                LogService.WriteLine("");
                return;
            }

            // Si estamos en un navigation tipo MD mostrar el menu al presionar el back del sistema
            var masterDetail = GetMasterDetailPageIfExist();
            if (masterDetail != null)
            {
                masterDetail.IsPresented = true;
                return;
            }

            // Si no exite un MD controlar el evento normalmente
            base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
        {
            // When the Home item runs a page command, it returns false without calling base, so
            // the default up handling doesn't run as well.
            if (item.ItemId == global::Android.Resource.Id.Home
                && OnBackCommand())
            {
                return false;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected void ShowDisplayMetricsDebug()
        {
            // Exact float matching against the standard density buckets: a density such as 2.625
            // matches no case and is logged by the default branch.
            switch (Resources.DisplayMetrics.Density)
            {
                case 0.75f:
                    LogService.WriteLine("LDPI");
                    break;
                case 1.0f:
                    LogService.WriteLine("MDPI");
                    break;
                case 1.5f:
                    LogService.WriteLine("HDPI");
                    break;
                case 2.0f:
                    LogService.WriteLine("XHDPI");
                    break;
                case 3.0f:
                    LogService.WriteLine("XXHDPI");
                    break;
                case 4.0f:
                    LogService.WriteLine("XXXHDPI");
                    break;
                default:
                    LogService.WriteLine($"Unknow resolution for metric:{Resources.DisplayMetrics.Density}");
                    break;
            }
        }

        // Devuelve la pagina MasterDetailPage que esta activa.
        private MasterDetailPage GetMasterDetailPageIfExist()
        {
            // Only searched when IsPreviousPages is false. The loop climbs Parent links from
            // PageRoot, and setting page to null after a match ends it at the first
            // MasterDetailPage found; if none is found, null is returned.
            MasterDetailPage response = null;
            if (!TcApp.Current.Navigation.IsPreviousPages)
            {
                Page page = TcApp.Current.Navigation.PageRoot;
                while (page != null)
                {
                    if (page is MasterDetailPage menu)
                    {
                        page = null;
                        response = menu;
                        continue;
                    }

                    page = page.Parent as Page;
                }
            }

            return response;
        }

        private bool OnBackCommand()
        {
            if (ExistBackCommand)
            {
                // The command is executed with the page's BackButtonCommandParameter without
                // consulting CanExecute, and true is reported so callers stop their own handling.
                if (TcApp.Current.Navigation.Current is BasePage basePage
                    && basePage.BackButtonCommand is ICommand backCommand)
                {
                    backCommand?.Execute(basePage.BackButtonCommandParameter);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the current page is a BasePage whose BackButtonCommand is set.
        /// OnBackPressed and OnBackCommand both test it before running the command.
        /// </summary>
        private bool ExistBackCommand
            => TcApp.Current.Navigation.Current is BasePage basePage
            && basePage.BackButtonCommand != null;
    }
}
