/*
 * Shows a popup with a title, a message and two button captions, and reports the choice as a bool
 * to a callback from the caller. Show builds the page, pushes it onto the popup stack and returns
 * it. The XAML binds to the page itself, so the property setters raise change notifications for
 * the template. The back button runs TapButtomCommand with false, and ToClose pops the page before
 * passing the result on.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using XamarinFormsLibrary.Common;
using XamarinFormsLibrary.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinFormsLibrary.Pages {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MessageModalPage : BasePopupPage {

        string _titulo, _mensaje, _acceptButton, _cancelButton;

        /// <summary>
        /// Private, so pages are built only through Show. The default styles and template are
        /// merged into application resources before InitializeComponent, because the XAML looks up
        /// MessageModalPageTemplate as a dynamic resource. A non-null configure dictionary is
        /// applied after those defaults.
        /// </summary>
        MessageModalPage (ResourceDictionary current) : base (null) {

            AppResources.MergeIfNotExist (new MessageModalPageStyles ());
            AppResources.MergeIfNotExist (new MessageModalPageTemplate ());

            if (current != null)
                AppResources.ReplaceResources (current, true);

            InitializeComponent ();

        }

        public static async Task<MessageModalPage> Show (

            string title, string message,
            string titleButtonOk, string titlebuttonCancel,
            Action<bool> response, ResourceDictionary configure = null) {

            var modalPage = new MessageModalPage (configure) {

                Mensaje = message,
                Titulo = title,
                AcceptButton = titleButtonOk,
                CancelButton = titlebuttonCancel,
                Respuesta = response
            };

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync (modalPage, true);
            return modalPage;

        }

        public string Titulo {
            get => _titulo;
            set => this.ChangeObservableProperty (ref _titulo, value);
        }

        public string Mensaje {
            get => _mensaje;
            set => this.ChangeObservableProperty (ref _mensaje, value);
        }

        public string AcceptButton {
            get => _acceptButton;
            set => this.ChangeObservableProperty (ref _acceptButton, value);
        }

        public string CancelButton {
            get => _cancelButton;
            set => this.ChangeObservableProperty (ref _cancelButton, value);
        }

        public Action<bool> Respuesta { get; set; }

        BussyCommand<bool> _tapButtomCommand;
        public BussyCommand<bool> TapButtomCommand =>
            BussyCommand.CreateOrGet (ref _tapButtomCommand,
                async (val) => {
                    await ToClose (val);
                });

        /// <summary>
        /// Acts only while Respuesta is set, and clears it after the call, so a repeated tap or a
        /// later back press does nothing more. The page is removed before the callback runs.
        /// </summary>
        protected async Task ToClose (bool resp) {
            if (Respuesta != null) {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync (this, true);
                Respuesta?.Invoke (resp);
                Respuesta = null;
            }
        }

    }

}
