/*
 * Mirrors the Forms ElevationProperty onto the native view's Android elevation. It is applied at
 * attach, re-applied whenever that property changes on the element, and reset to 0 on detach.
 */
using AndroidX.Core.View;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using System;
using System.ComponentModel;
using FormsEffects = XamarinFormsLibrary.Effects;
using DroidEffects = XamarinFormsLibrary.Droid.Effects;
using XamarinFormsLibrary.Controls;

[assembly: Xamarin.Forms.ExportEffect(typeof(DroidEffects.ElevationEffect), nameof(DroidEffects.ElevationEffect))]

namespace XamarinFormsLibrary.Droid.Effects
{
    public class ElevationEffect : 
        global::Xamarin.Forms.Platform.Android.PlatformEffect
    {
        protected override void OnAttached()
        {
            SetElevation(Element.GetValue<float>(FormsEffects.ElevationEffect.ElevationProperty));
        }

        protected override void OnDetached()
        {
            SetElevation(0);
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);

            // Other property changes are ignored, so elevation is only recomputed when this one
            // property changes.
            if (args.PropertyName.Equals(FormsEffects.ElevationEffect.ElevationProperty.PropertyName))
            {
                SetElevation(Element.GetValue<float>(FormsEffects.ElevationEffect.ElevationProperty));
            }
        }

        /// <summary>
        /// Falls back to Container for elements that have no separate native control, so the effect
        /// still has a view to raise.
        /// </summary>
        private View Control
        {
            get { return base.Control ?? Container; }
        }

        private void SetElevation(float value)
        {
            // With neither a control nor a container, the call is skipped instead of passing null
            // to ViewCompat.
            if (Control != null)
            {
                ViewCompat.SetElevation(Control, value);
            }
        }
    }
}
