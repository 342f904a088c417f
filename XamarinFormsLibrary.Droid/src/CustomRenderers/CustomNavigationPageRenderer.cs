/*
 * Customizes the Android navigation bar for a NavigationPage. The current page's title icon is
 * loaded into an ImageView with id toolbarIcon, and a page Icon becomes the toolbar's navigation
 * icon. The title icon is refreshed when the renderer attaches and when TitleIcon or CurrentPage
 * changes. The navigation icon is applied on each layout pass and when the Icon property changes.
 * Both loads are async, so each drawable is applied only after its awaited load completes.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(XamarinFormsLibrary.Droid.CustomRenderers.CustomNavigationPageRenderer))]

namespace XamarinFormsLibrary.Droid.CustomRenderers 
{
    public class CustomNavigationPageRenderer : NavigationPageRenderer
    {

        public CustomNavigationPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            SetImageIcon(NavigationPage.GetTitleIcon(Element?.CurrentPage));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Layout runs often, so SetDrawerArrow is reapplied repeatedly while the current page
            // has an Icon.
            base.OnLayout(changed, l, t, r, b);
            Page currentPage = Element?.CurrentPage;
            if (currentPage != null && currentPage.Icon != null)
            {
                SetDrawerArrow(currentPage.Icon);
            }
        }

        /// <summary>
        /// Set while a navigation icon load is pending, so repeated calls from OnLayout skip
        /// starting another load until the await finishes.
        /// </summary>
        private bool _isSearchDrawableArrow;
        async void SetDrawerArrow(ImageSource img)
        {
            if (img != null && !_isSearchDrawableArrow)
            {
                _isSearchDrawableArrow = true;
                var toolbarView = FindViewById(Resource.Id.toolbar);
                if (toolbarView is Toolbar toolbar)
                {
                    var iconDrawable = await img.LoadDrawableAsync(Context);
                    toolbar.NavigationIcon = iconDrawable;
                }
                _isSearchDrawableArrow = false;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == NavigationPage.TitleIconProperty.PropertyName || e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName)
                SetImageIcon(NavigationPage.GetTitleIcon(Element?.CurrentPage));
            else if (e.PropertyName == Page.IconProperty.PropertyName)
                SetDrawerArrow(Element?.Icon);
        }

        async void SetImageIcon(ImageSource source)
        {
            var toolbarIcon = FindViewById<ImageView>(Resource.Id.toolbarIcon);

            if (toolbarIcon != null)
            {
                // Hidden first, so a null source leaves the icon gone.
                toolbarIcon.Visibility = ViewStates.Gone;

                if (source != null)
                {
                    var imageDrawable = await source.LoadDrawableAsync(Context);

                    if (imageDrawable != null)
                    {
                        toolbarIcon.SetImageDrawable(imageDrawable);
                    }

                    // Source is non-null in this branch, so the view is always made visible, even
                    // when the load returned null and the earlier image remains.
                    toolbarIcon.Visibility = source != null ? ViewStates.Visible : ViewStates.Gone;
                }

            }
        }
    }
}
