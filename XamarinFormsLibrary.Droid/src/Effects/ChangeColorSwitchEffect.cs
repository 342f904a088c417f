/*
 * Tints an Android switch from three colors set on the Forms element. On attach it reads the
 * thumb, false and true colors and multiplies the thumb drawable by the thumb color. It then tints
 * the track with the true or false color for the current checked state. CheckedChange re-tints the
 * track on each toggle until detach unsubscribes, and all of this runs only on JellyBean or later.
 */
using Android.Graphics;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using XamarinFormsLibrary.Extensions;
using Xamarin.Forms.Platform.Android;
using FormsEffects = XamarinFormsLibrary.Effects;
using DroidEffects = XamarinFormsLibrary.Droid.Effects;
using Android.Runtime;

[assembly: Xamarin.Forms.ExportEffect(typeof(DroidEffects.ChangeColorSwitchEffect), nameof(DroidEffects.ChangeColorSwitchEffect))]

namespace XamarinFormsLibrary.Droid.Effects
{
    [Preserve(AllMembers = true)]
    public class ChangeColorSwitchEffect : 
        global::Xamarin.Forms.Platform.Android.PlatformEffect
    {
        /// <summary>
        /// Cached once in OnAttached and never reread, so a color changed on the element after
        /// attach has no effect until the effect is attached again.
        /// </summary>
        private Color _trueColor;
        private Color _falseColor;
        private Color _thumbColor;

        protected override void OnAttached()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
            {
                _thumbColor = Element.GetValue(FormsEffects.ChangeColorSwitchEffect.ThumbColorProperty).Convert(default(Xamarin.Forms.Color)).ToAndroid();
                _falseColor = Element.GetValue(FormsEffects.ChangeColorSwitchEffect.FalseColorProperty).Convert(default(Xamarin.Forms.Color)).ToAndroid();
                _trueColor = Element.GetValue(FormsEffects.ChangeColorSwitchEffect.TrueColorProperty).Convert(default(Xamarin.Forms.Color)).ToAndroid();
                // Multiply mode multiplies each drawable pixel by the color, so the drawable's
                // shading and alpha are kept while its hue changes.
                Control.ThumbDrawable.SetColorFilter(_thumbColor, PorterDuff.Mode.Multiply);
                Control.CheckedChange += OnCheckedChange;
                // CheckedChange fires only on later toggles, so the track is tinted once here to
                // match the switch's state at attach time.
                SetColor(Control.Checked);
            }
        }


        protected override void OnDetached()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
            {
                Control.CheckedChange -= OnCheckedChange;
            }
        }


        public SwitchCompat Control => base.Control as SwitchCompat;
        

        void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs checkedChangeEventArgs)
        {
            SetColor(checkedChangeEventArgs.IsChecked);
        }


        void SetColor(bool state)
        {
            Control.TrackDrawable.SetColorFilter(state ? _trueColor : _falseColor, PorterDuff.Mode.Multiply);
        }
    }
}
