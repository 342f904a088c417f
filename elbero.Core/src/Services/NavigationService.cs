/*
 * Drives page navigation and dialogs on top of one NavigationPage that InitPage creates with a
 * splash page at its root. InitPage must run before any other member, because every navigation
 * call and the Navigation property go through _main. ShowMenu replaces the splash with the menu as
 * the new root; the other Show methods build a page and its view model through CreatePage, some
 * with a callback that feeds the view model its data, and hand the page to the base Show. The
 * dialog helpers wrap the injected IUserDialogs and hide any Loading passed in before an alert or
 * confirmation appears.
 */
using elbero.Core.Common;
using elbero.Core.i18n;
using elbero.Core.Models;
using elbero.Core.Pages;
using elbero.Core.ViewModels;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using XamarinFormsLibrary.Services;
using Acr.UserDialogs;
namespace elbero.Core.Services
{
    public class NavigationService : XamarinFormsLibrary.Services.NavigationService
    {
        #region Attributs
        private NavigationPage _main;
        private SplashPage _splash;
        protected readonly XamarinFormsLibrary.Services.DeviceService _device;

        protected readonly PermissionsService _permisionsService;

        protected readonly IUserDialogs _dialog;
        #endregion

        #region Constructor
        public NavigationService(
            IUserDialogs dialog, 
            XamarinFormsLibrary.Services.DeviceService device,
            PermissionsService permissions)
        {
            _device = device;
            _permisionsService = permissions;
            _dialog = dialog;
        }
        #endregion

        #region Pages

        public override Page InitPage()
        {
            // The splash page starts as the only page on the stack; ShowMenu later removes it.
            _main = new NavigationPage(new SplashPage());
            return _main;
        }

        public async void ShowMenu()
        {            
            //Inserto la página como base
            var page = CreatePage<MenuPage, MenuViewModel>();
            // Inserting before index 0 makes the menu the new root under the splash, and
            // PopToRootAsync then removes everything above it, splash included. Example: the stack
            // [Splash] becomes [Menu, Splash], then [Menu], so Back cannot return to the splash.
            _main.Navigation.InsertPageBefore(page, _main.Navigation.NavigationStack[0]);

            //Muestro la página
            await _main.Navigation.PopToRootAsync();
        }

        public async void GoBackToMenu()
        {
            // Returns to the stack's root, which is the menu once ShowMenu has run.
            await _main.Navigation.PopToRootAsync();
        }

        public async void GoBack()
        {
            await _main.Navigation.PopAsync();
        }

        public async void ShowExamen()
        {
            var page = CreatePage<ExamenPage, ExamenViewModel>();
            await Show(page);
        }

        public async void ShowPreguntas()
        {
            var page = CreatePage<PreguntasPage, PreguntasViewModel>();
            await Show(page);
        }

        public async void ShowPreguntasResultado(Examen examen, bool origenEstadisticas)
        {
            // The callback passes the exam and the origin flag to the view model's Init.
            var page = CreatePage<PreguntasResultadoPage, PreguntasResultadoViewModel>((vm) => { vm.Init(examen, origenEstadisticas); });
            await Show(page);
        }

        public async void ShowRevisarPreguntas(Examen examen)
        {
            var page = CreatePage<RevisarPreguntasPage, RevisarPreguntasViewModel>((vm) => { vm.Init(examen); });
            await Show(page);
        }

        public async void ShowRevisarExamen(Examen examen)
        {
            var page = CreatePage<RevisarExamenPage, RevisarExamenViewModel>((vm) => { vm.Init(examen); });
            await Show(page);
        }

        public async void ShowEstadisticaExamen()
        {
            // Same page and view-model types as ShowEstadisticaPregunta; only the callback
            // differs, calling ShowExamenes here and ShowPreguntas there.
            var page = CreatePage<EstadisticaExamenPage, EstadisticaExamenViewModel>((vm) => { vm.ShowExamenes(); });
            await Show(page);
        }

        public async void ShowEstadisticaPregunta()
        {
            var page = CreatePage<EstadisticaExamenPage, EstadisticaExamenViewModel>((vm) => { vm.ShowPreguntas(); });
            await Show(page);
        }

        public async void ShowRecomendaciones()
        {
            var page = CreatePage<RecomendacionesPage, RecomendacionesViewModel>();
            await Show(page);
        }

        #endregion

        #region Navigation
        protected override INavigation Navigation
        {
            get
            {
                // Supplies _main's stack to the base class's navigation helpers; reading it before
                // InitPage throws a NullReferenceException because _main is still null.
                return _main.Navigation;
            }
        }
        #endregion

        #region Dialogs
        /// <summary>
        /// Being async void, this cannot be awaited: code after a call runs before the user
        /// dismisses the alert.
        /// </summary>
        public async void ShowAlertError(string message, Loading loading = null)
        {
            await ShowAlert(LocalizableStrings.dialog_title_error, message, LocalizableStrings.action_accept, loading);
        }
        public async void ShowAlertInfo(string message, Loading loading = null)
        {
            await ShowAlert(LocalizableStrings.dialog_title_info, message, LocalizableStrings.action_accept, loading);
        }
        /// <summary>
        /// The loading dialog is hidden when the action ends; if it throws, the error is logged.
        /// </summary>
        public async void ShowLoading(Func<Loading, Task> action, string title = null)
        {
            // The action receives this indicator wrapped in a Loading, which it can pass to the
            // alert helpers so they hide it before showing a dialog.
            var loading = _dialog.Loading(title);
            try
            {
                await action(new Loading(loading));
            }
            catch (Exception e)
            {
                // Exceptions from the action are only logged and not rethrown, so the caller sees
                // no error beyond the log.
                LogService.WriteLine(e);
            }
            finally
            {
                // Runs on both success and failure, so the indicator is hidden however the action
                // ends.
                loading.Hide();
            }
        }

        public async Task ShowAlert(string title, string message, string butonOk, Loading loading = null)
        {
            var config = new AlertConfig()
            {
                OkText = butonOk,
                Title = title,
                Message = message,
            };
            // Hides the caller's loading indicator before the alert; with null nothing is hidden.
            loading?.Hide();
            await _dialog.AlertAsync(config);
        }
        /// <summary>
        /// Confirmation overload with a cancel button: it returns true when the user confirms and
        /// false when they cancel.
        /// </summary>
        public async Task<bool> ShowAlert(string title, string message, string butonOk, string buttonCancel, Loading loading = null)
        {
            var config = new ConfirmConfig()
            {
                OkText = butonOk,
                Title = title,
                CancelText = buttonCancel,
                Message = message
            };

            loading?.Hide();

            var respuesta = await _dialog.ConfirmAsync(config);

            return respuesta;
        }
        #endregion

    }
}
