/*
 * Draws a horizontal step-progress bar by stacking up to three child views in one layout: a
 * background and a foreground that both fill the control, and a progress view between them whose
 * width is the share CurrentStep/Steps of the content width. Each view can be set directly or
 * built from a ControlTemplate; the template handlers only assign the matching view property.
 * Every view change goes through one path that replaces the child, restores the stacking order and
 * pushes a binding context onto the sub-views. Coercion keeps Steps at 1 or more and CurrentStep
 * within 0..Steps, and a change to either forces a new layout so the progress width follows.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
namespace XamarinFormsLibrary.Controls
{
    /// <summary>
    /// Layout with no fixed child list; the children are exactly whichever of BackgroundView,
    /// ProgressView and ForegroundView are non-null.
    /// </summary>
    public class TcProgressBarView : Layout<View>
    {
        /// <summary>
        /// Setting any of the three view properties swaps the child through ChangeViewProperty, so
        /// these are the only supported way to add or remove children.
        /// </summary>
        public View BackgroundView
        {
            get { return (View)GetValue(BackgroundViewProperty); }
            set { SetValue(BackgroundViewProperty, value); }
        }
        public View ForegroundView
        {
            get { return (View)GetValue(ForegroundViewProperty); }
            set { SetValue(ForegroundViewProperty, value); }
        }
        public View ProgressView
        {
            get { return (View)GetValue(ProgressViewProperty); }
            set { SetValue(ProgressViewProperty, value); }
        }

        /// <summary>
        /// A non-null template builds a new view each time it is set; setting null leaves the
        /// current BackgroundView in place.
        /// </summary>
        public ControlTemplate BackgroundTemplate
        {
            get { return (ControlTemplate)GetValue(BackgroundTemplateProperty); }
            set { SetValue(BackgroundTemplateProperty, value); }
        }
        static void ChangeBackgroundTemplate(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcProgressBarView progress)
            {
                if (newValue is ControlTemplate controlTemplate)
                {
                    // If the template content is not a View, this assigns null, which removes the
                    // existing background child.
                    progress.BackgroundView = controlTemplate.CreateContent() as View;
                }
            }
        }

        public ControlTemplate ForegroundTemplate
        {
            get { return (ControlTemplate)GetValue(ForegroundTemplateProperty); }
            set { SetValue(ForegroundTemplateProperty, value); }
        }
        static void ChangeForegroundTemplate(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcProgressBarView progress)
            {
                if (newValue is ControlTemplate controlTemplate)
                {
                    progress.ForegroundView = controlTemplate.CreateContent() as View;
                }
            }
        }

        public ControlTemplate ProgressTemplate
        {
            get { return (ControlTemplate)GetValue(ProgressTemplateProperty); }
            set { SetValue(ProgressTemplateProperty, value); }
        }
        static void ChangeProgressTemplate(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcProgressBarView progress)
            {
                if (newValue is ControlTemplate controlTemplate)
                {
                    progress.ProgressView = controlTemplate.CreateContent() as View;
                }
            }
        }


        /// <summary>
        /// Coerced into 0..Steps before it is stored.
        /// </summary>
        public int CurrentStep
        {
            get { return (int)GetValue(CurrentStepProperty); }
            set { SetValue(CurrentStepProperty, value); }
        }
        /// <summary>
        /// The parameter named oldValue is the incoming value; with Steps 4, setting 7 stores 4 and
        /// setting -2 stores 0. It reads the Steps value held at the time of the call.
        /// </summary>
        static object CoerceCurrentStep(BindableObject bindable, object oldValue)
        {
            if (bindable is TcProgressBarView progress)
            {
                if (oldValue is int value)
                {
                    oldValue = value < 0 ? 0 : value >= progress.Steps ? progress.Steps : value;
                }
            }
            return oldValue;
        }
        /// <summary>
        /// Shared change handler for CurrentStep and Steps; the progress width is only computed
        /// during layout, so a relayout is needed for the bar to move.
        /// </summary>
        static void ChangeStepsValue(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcProgressBarView progress)
            {
                progress.ResizeProgressView();
            }
        }



        /// <summary>
        /// Defaults to 2 and never falls below 1 after coercion.
        /// </summary>
        public int Steps
        {
            get { return (int)GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }
        /// <summary>
        /// Raises values below 1 to 1, e.g. 0 or -3 become 1, so WidthProgress never divides by
        /// zero.
        /// </summary>
        static object CoerceSteps(BindableObject bindable, object oldValue)
        {
            if (bindable is TcProgressBarView progress)
            {
                if (oldValue is int value)
                {
                    value = value < 1 ? 1 : value;

                    // Lowers CurrentStep during coercion so it stays within range: with
                    // CurrentStep 3, setting Steps to 2 first sets CurrentStep to 2, then stores
                    // 2.
                    if (progress.CurrentStep > value)
                    {
                        progress.CurrentStep = value;
                    }

                    oldValue = value;
                }
            }
            return oldValue;
        }



        /// <summary>
        /// Sub-views can bind to Title when BindingContextToParentView makes the control their
        /// binding context.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }


        /// <summary>
        /// Chooses the sub-views' binding context: the control itself when true, otherwise the
        /// control's own BindingContext.
        /// </summary>
        public bool BindingContextToParentView
        {
            get { return (bool)GetValue(BindingContextToParentViewProperty); }
            set { SetValue(BindingContextToParentViewProperty, value); }
        }
        static void ChangeBindingContextToParentView(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcProgressBarView progressBar)
            {
                progressBar.ChangeBindingContextSubViews();
            }
        }


        /// <summary>
        /// Like Title, available to sub-views bound to the control.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }



        public TcProgressBarView()
        {
            // Fills and expands horizontally so the full-width track gives the step fraction a
            // meaningful width.
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Background and foreground get the same rectangle; the progress view shares its origin
        /// and height but is cut to WidthProgress. With Padding left 10 and top 5, width 300 and
        /// height 20, background and foreground get (10,5,300,20), and the progress view at step 1
        /// of 4 gets (10,5,70,20) if the padding totals 20.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var rect = new Rectangle(Padding.Left, Padding.Top, width, height);
            if (BackgroundView != null)
                LayoutChildIntoBoundingRegion(BackgroundView, rect);
            if (ProgressView != null)
            {
                var progressRect = new Rectangle(rect.Location, new Size(WidthProgress, rect.Height));
                LayoutChildIntoBoundingRegion(ProgressView, progressRect);
            }
            if (ForegroundView != null)
                LayoutChildIntoBoundingRegion(ForegroundView, rect);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // While RealHeight is negative (no HeightRequest and no height from a layout pass
            // yet), the height is left unconstrained so the children's measured heights decide it.
            return new SizeRequest(GetRealWidth(widthConstraint, RealHeight < 0 ? double.PositiveInfinity : heightConstraint));
        }



        /// <summary>
        /// All three view properties share one change handler, which keeps the children and
        /// stacking order in step with the properties.
        /// </summary>
        public static readonly BindableProperty BackgroundViewProperty = BindableProperty.Create("BackgroundView", typeof(View), typeof(TcProgressBarView), default(View), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeViewProperty));
        public static readonly BindableProperty ForegroundViewProperty = BindableProperty.Create("ForegroundView", typeof(View), typeof(TcProgressBarView), default(View), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeViewProperty));
        public static readonly BindableProperty ProgressViewProperty = BindableProperty.Create("ProgressView", typeof(View), typeof(TcProgressBarView), default(View), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeViewProperty));

        public static readonly BindableProperty BackgroundTemplateProperty = BindableProperty.Create("BackgroundTemplate", typeof(ControlTemplate), typeof(TcProgressBarView), default(ControlTemplate), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeBackgroundTemplate));
        public static readonly BindableProperty ForegroundTemplateProperty = BindableProperty.Create("ForegroundTemplate", typeof(ControlTemplate), typeof(TcProgressBarView), default(ControlTemplate), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeForegroundTemplate));
        public static readonly BindableProperty ProgressTemplateProperty = BindableProperty.Create("ProgressTemplate", typeof(ControlTemplate), typeof(TcProgressBarView), default(ControlTemplate), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeProgressTemplate));

        /// <summary>
        /// CurrentStep defaults to 0, so the bar starts empty.
        /// </summary>
        public static readonly BindableProperty CurrentStepProperty = BindableProperty.Create("CurrentStep", typeof(int), typeof(TcProgressBarView), 0, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeStepsValue), null, new BindableProperty.CoerceValueDelegate(CoerceCurrentStep));
        public static readonly BindableProperty StepsProperty = BindableProperty.Create("Steps", typeof(int), typeof(TcProgressBarView), 2, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeStepsValue), null, new BindableProperty.CoerceValueDelegate(CoerceSteps));


        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(TcProgressBarView));
        public static readonly BindableProperty BindingContextToParentViewProperty = BindableProperty.Create("BindingContextToParentView", typeof(bool), typeof(TcProgressBarView), false, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(ChangeBindingContextToParentView));


        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(TcProgressBarView));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(TcProgressBarView));



        static void ChangeViewProperty(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcProgressBarView progress)
            {
                // The casts turn anything other than a View into null, which the next method
                // treats as "no view".
                progress.ChangeInternalView(oldValue as View, newValue as View);
            }
        }

        /// <summary>
        /// Removes the old child before adding the new one so the same slot never holds two
        /// children.
        /// </summary>
        void ChangeInternalView(View oldView, View newView)
        {
            if (oldView != null)
                Children.Remove(oldView);

            if (newView != null)
                Children.Add(newView);

            // Adding a child puts it on top, so progress and then foreground are raised again
            // after every change; this keeps background at the bottom and foreground above the
            // progress fill.
            if (ProgressView != null)
                RaiseChild(ProgressView);
            if (ForegroundView != null)
                RaiseChild(ForegroundView);

            // A newly added view needs the binding context too; it is reapplied to all three views
            // here.
            ChangeBindingContextSubViews();
        }

        /// <summary>
        /// Returns a full Size, not only a width. Each present child is measured with margins
        /// included, and any infinite constraint is replaced by the largest child request on that
        /// axis.
        /// </summary>
        Size GetRealWidth(double width, double height)
        {
            var backgroundSize = BackgroundView == null ? Size.Zero : BackgroundView.Measure(width, height, MeasureFlags.IncludeMargins).Request;
            var foregroundSize = ForegroundView == null ? Size.Zero : ForegroundView.Measure(width, height, MeasureFlags.IncludeMargins).Request;
            var progressSize = ProgressView == null ? Size.Zero : ProgressView.Measure(width, height, MeasureFlags.IncludeMargins).Request;
            // With a width constraint of 300, an infinite height and child heights 12, 20 and 16,
            // the result is 300 by 20.
            if (double.IsInfinity(height))
                height = Math.Max(Math.Max(backgroundSize.Height, foregroundSize.Height), progressSize.Height);
            if (double.IsInfinity(width))
                width = Math.Max(Math.Max(backgroundSize.Width, foregroundSize.Width), progressSize.Width);
            return new Size(width, height);
        }

        /// <summary>
        /// No relayout is needed without a progress view because background and foreground do not
        /// depend on the step values.
        /// </summary>
        void ResizeProgressView()
        {
            if (ProgressView != null)
            {
                ForceLayout();
            }
        }


        /// <summary>
        /// Width of the progress fill; 0 when there is no progress view or the width is infinite.
        /// </summary>
        double WidthProgress
        {
            get
            {
                if (ProgressView != null && !double.IsInfinity(Width) && Steps > 0)
                {
                    // With a width of 300 and padding 10 left and right, ContentWidth is 280; at
                    // step 1 of 4 this is 280 * 1 / 4 = 70. ContentWidth is a double, so the
                    // division is not integer division.
                    return ContentWidth * CurrentStep / Steps;
                }
                return 0;
            }
        }

        /// <summary>
        /// A positive HeightRequest takes priority over the laid-out Height.
        /// </summary>
        double RealHeight
        {
            get
            {
                return HeightRequest > 0 ? HeightRequest : Height;
            }
        }

        /// <summary>
        /// The track length the step fraction is taken from, i.e. the width minus the horizontal
        /// padding.
        /// </summary>
        double ContentWidth
        {
            get
            {
                return Width - Padding.Left - Padding.Right;
            }
        }


        /// <summary>
        /// Called when BindingContextToParentView changes and whenever a view is swapped, so the
        /// sub-views always hold the context the flag selects at that moment.
        /// </summary>
        void ChangeBindingContextSubViews()
        {
            // The cast to object lets both branches share one type; with true the templates can
            // bind directly to CurrentStep, Steps, Title or Command on the control.
            var bindingContext = BindingContextToParentView ? this : BindingContext;
            if (ForegroundView != null)
                ForegroundView.BindingContext = bindingContext;
            if (BackgroundView != null)
                BackgroundView.BindingContext = bindingContext;
            if (ProgressView != null)
                ProgressView.BindingContext = bindingContext;
        }
    }
}
