/*
 * Switches a content page between a loading control template and a normal one according to
 * IsLoading, and can fade in a named part of the applied template. Every change of IsLoading, and
 * every non-positive AutoLoadingTimer value, leads to RefreshTemplates, which does its work on the
 * main thread. A positive AutoLoadingTimer turns loading on and schedules it off again after that
 * delay.
 */
using System;
using XamarinFormsLibrary.Controls;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Behaviours
{
    public class PageLoadingBehaviours : BehaviorBase<ContentPage>
    {
        public static readonly BindableProperty LoadingTemplateProperty = BindableProperty.Create(nameof(LoadingTemplate), typeof(ControlTemplate), typeof(PageLoadingBehaviours));

        public ControlTemplate LoadingTemplate
        {
            get { return this.GetValue<ControlTemplate>(LoadingTemplateProperty); }
            set { SetValue(LoadingTemplateProperty, value); }
        }

        public static readonly BindableProperty NormalTemplateProperty = BindableProperty.Create(nameof(NormalTemplate), typeof(ControlTemplate), typeof(PageLoadingBehaviours));

        public ControlTemplate NormalTemplate
        {
            get { return this.GetValue<ControlTemplate>(NormalTemplateProperty); }
            set { SetValue(NormalTemplateProperty, value); }
        }

        /// <summary>
        /// Only a real change fires the callback, so setting the current value again leaves the
        /// template as it is.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(PageLoadingBehaviours), false, propertyChanged: IsLoadingPropertyChanged);

        public bool IsLoading
        {
            get { return this.GetValue<bool>(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        private static void IsLoadingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is PageLoadingBehaviours control)
            {
                control.RefreshTemplates();
            }
        }

        /// <summary>
        /// The default is not positive, so no timer runs until a positive value is set.
        /// </summary>
        public static readonly BindableProperty AutoLoadingTimerProperty = BindableProperty.Create(nameof(AutoLoadingTimer), typeof(int), typeof(PageLoadingBehaviours), int.MinValue, propertyChanged: AutoLoadingTimerPropertyChanged);

        public int AutoLoadingTimer
        {
            get { return this.GetValue<int>(AutoLoadingTimerProperty); }
            set { SetValue(AutoLoadingTimerProperty, value); }
        }

        private static void AutoLoadingTimerPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is PageLoadingBehaviours control)
            {
                // A positive value such as 2000 sets IsLoading true and schedules it back to false
                // after that delay; zero or less sets it false.
                control.IsLoading = control.AutoLoadingTimer > 0;
                if (control.IsLoading)
                {
                    Tasks.RunDelay(control.AutoLoadingTimer, () => { control.IsLoading = false; });
                }
                else
                {
                    // Refreshes explicitly because IsLoading may already have been false, in which
                    // case its change callback does not fire.
                    control.RefreshTemplates();
                }
            }
        }

        /// <summary>
        /// Fade length in milliseconds passed to FadeTo; zero or less disables the fade.
        /// </summary>
        public static readonly BindableProperty FadingNormalTemplateProperty = BindableProperty.Create(nameof(FadingNormalTemplate), typeof(int), typeof(PageLoadingBehaviours), 0);

        public int FadingNormalTemplate
        {
            get { return this.GetValue<int>(FadingNormalTemplateProperty); }
            set { SetValue(FadingNormalTemplateProperty, value); }
        }

        /// <summary>
        /// Name looked up among the page's template children after a template is applied.
        /// </summary>
        public static readonly BindableProperty FadingViewNameProperty = BindableProperty.Create(nameof(FadingViewName), typeof(string), typeof(PageLoadingBehaviours), null);

        public string FadingViewName
        {
            get { return this.GetValue<string>(FadingViewNameProperty); }
            set { SetValue(FadingViewNameProperty, value); }
        }

        private void RefreshTemplates()
        {
            // Runs on the main thread because it replaces the page's template and animates a view.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    AssociatedObject.ControlTemplate = IsLoading ? LoadingTemplate : NormalTemplate;

                    // The fade runs after either template is applied, not only the normal one,
                    // whenever both settings are given.
                    if (!FadingViewName.IsNullOrEmpty() && FadingNormalTemplate > 0)
                    {
                        var fadingControl = AssociatedObject.GetTemplateChild<View>(FadingViewName);

                        if (fadingControl != null)
                        {
                            // Opacity starts at 0, so the view fades in from invisible; with
                            // FadingNormalTemplate at 250, for example, it reaches full opacity
                            // over 250 ms.
                            fadingControl.Opacity = 0;
                            await fadingControl.FadeTo(1, (uint)FadingNormalTemplate);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures while applying the template or fading are logged, tagged with the
                    // state being shown, and not rethrown.
                    LogService.WriteLine($"error loading template {(IsLoading ? "Busy" : "Normal")}: {ex}");
                }
            });
        }
    }
}
