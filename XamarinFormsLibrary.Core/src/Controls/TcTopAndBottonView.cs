/*
 * Lays out an optional top view across the full width at its measured height, and places a grid
 * below it that holds the separator in an auto-height first row and the bottom view in a
 * star-height second row. GetSizeBottonView computes where the grid's top edge goes and records
 * the resting position in _miny. Changing IsMaximizedBottonView animates the grid up to
 * MarginTopMaximized from the top and fades in a box over the top view; the change can come from
 * the property, the exposed command, a tap on the separator or a swipe. In Pan mode the separator
 * drags the grid directly, and on release the grid snaps back to _miny if it ended lower than
 * that. The tap and pan recognizers sit on whichever view is the current separator and move with
 * it when SeparatorView changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using XamarinFormsLibrary.Extensions;

namespace XamarinFormsLibrary.Controls
{
    public class TcTopAndBottonView : Layout<View>
    {
        #region TopViewProperty

        public View TopView
        {
            get => this.GetValue(TopViewProperty) as View;
            set => SetValue(TopViewProperty, value);
        }

        public static readonly BindableProperty TopViewProperty = BindableProperty.Create(
            "TopView", typeof(View), typeof(TcTopAndBottonView), default(View), BindingMode.TwoWay,
            null, propertyChanged: ChangeTopView
        );

        private static void ChangeTopView(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcTopAndBottonView layout)
                layout.ChangeInternalView(oldValue as View, newValue as View, TypeView.Top);
        }

        #endregion TopViewProperty

        #region SeparatorView

        public View SeparatorView
        {
            get => this.GetValue(SeparatorViewProperty) as View;
            set => SetValue(SeparatorViewProperty, value);
        }

        public static readonly BindableProperty SeparatorViewProperty = BindableProperty.Create(
            "SeparatorView", typeof(View), typeof(TcTopAndBottonView), default(View), BindingMode.TwoWay,
            null, propertyChanged: ChangeSeparatorView
        );

        private static void ChangeSeparatorView(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcTopAndBottonView layout)
            {
                layout.ChangeSeparator(oldValue as View, newValue as View);
                // Runs after the swap so the newly placed separator picks up the current
                // IsVisibleSeparatorView value.
                layout.ChangeVisibilitySeparator();
            }
        }

        #endregion SeparatorView

        #region BottonViewProperty

        public View BottonView
        {
            get => this.GetValue(BottonViewProperty) as View;
            set => SetValue(BottonViewProperty, value);
        }

        public static readonly BindableProperty BottonViewProperty = BindableProperty.Create(
            "BottonView", typeof(View), typeof(TcTopAndBottonView), default(View), BindingMode.TwoWay,
            null, propertyChanged: ChangeBottonView
        );

        private static void ChangeBottonView(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcTopAndBottonView layout)
                layout.ChangeInternalView(oldValue as View, newValue as View, TypeView.Botton);
        }

        #endregion BottonViewProperty

        #region IsMaximizedBottonView

        /// <summary>
        /// Every change, including one pushed through a binding, runs the open or close animation
        /// through ChangeMaximizeSeparatorView. If BottonView is null, the flag changes but the
        /// grid does not move.
        /// </summary>
        public bool IsMaximizedBottonView
        {
            get => this.GetValue<bool>(IsMaximizedBottonViewProperty);
            set => SetValue(IsMaximizedBottonViewProperty, value);
        }

        public static readonly BindableProperty IsMaximizedBottonViewProperty =
            BindableProperty.Create(
                nameof(IsMaximizedBottonView), typeof(bool), typeof(TcTopAndBottonView),
                false, BindingMode.TwoWay, null, propertyChanged: ChangeIsMaximizedBottonView
            );

        private static void ChangeIsMaximizedBottonView(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcTopAndBottonView layout)
                layout.ChangeMaximizeSeparatorView();
        }

        #endregion IsMaximizedBottonView

        #region BottonBackgroundColor

        public Color BottonBackgroundColor
        {
            get => this.GetValue(BottonBackgroundColorProperty).Convert(Color.Transparent);
            set => SetValue(BottonBackgroundColorProperty, value);
        }

        public static readonly BindableProperty BottonBackgroundColorProperty =
            BindableProperty.Create(nameof(BottonBackgroundColor), typeof(Color), typeof(TcTopAndBottonView),
                                    Color.Transparent, BindingMode.TwoWay,
                                    propertyChanged: BottonLayoutBackgroundLayout);

        private static void BottonLayoutBackgroundLayout(BindableObject bindable, object oldValue, object newValue)
        {
            // A bindable property's default value does not raise its change callback, so the
            // constructor gives the grid that default background itself.
            if (bindable is TcTopAndBottonView layout)
                layout._gridBotton.BackgroundColor = newValue.Convert(Color.Transparent);
        }

        #endregion BottonBackgroundColor

        #region IsVisibleSeparatorView

        public bool IsVisibleSeparatorView
        {
            get => this.GetValue<bool>(IsVisibleSeparatorViewProperty);
            set => SetValue(IsVisibleSeparatorViewProperty, value);
        }

        public static readonly BindableProperty IsVisibleSeparatorViewProperty =
            BindableProperty.Create(
                nameof(IsVisibleSeparatorView), typeof(bool), typeof(TcTopAndBottonView), true,
                BindingMode.TwoWay, propertyChanged: ChangeVisibleSeparatorView
            );

        private static void ChangeVisibleSeparatorView(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcTopAndBottonView layout)
                layout.ChangeVisibilitySeparator();
        }

        #endregion IsVisibleSeparatorView

        #region MovementMode

        /// <summary>
        /// Read on every pan update, so a new mode applies from the next gesture event. Swipe
        /// toggles the maximized state by direction, and Pan drags the grid.
        /// </summary>
        public ModeMovementTopAndBottonView MovementMode
        {
            get => this.GetValue<ModeMovementTopAndBottonView>(MovementModeProperty);
            set => SetValue(MovementModeProperty, value);
        }

        public static readonly BindableProperty MovementModeProperty =
            BindableProperty.Create(
                nameof(MovementMode), typeof(ModeMovementTopAndBottonView), typeof(TcTopAndBottonView),
                ModeMovementTopAndBottonView.Swipe, BindingMode.TwoWay
            );

        #endregion MovementMode

        #region MarginTopMaximized

        /// <summary>
        /// Added to the grid's top edge only while maximized, which leaves that strip of the top
        /// view uncovered.
        /// </summary>
        public int MarginTopMaximized
        {
            get => this.GetValue<int>(MarginTopMaximizedProperty);
            set => SetValue(MarginTopMaximizedProperty, value);
        }

        public static readonly BindableProperty MarginTopMaximizedProperty =
            BindableProperty.Create(
                nameof(MarginTopMaximized), typeof(int), typeof(TcTopAndBottonView), 0,
                BindingMode.TwoWay
            );

        #endregion MarginTopMaximized

        #region FadeTopInMaximized

        /// <summary>
        /// Target opacity of the fade box when maximizing; minimizing always fades it to 0.
        /// </summary>
        public double FadeTopInMaximized
        {
            get => this.GetValue<double>(FadeTopInMaximizedProperty);
            set => SetValue(FadeTopInMaximizedProperty, value);
        }

        public static readonly BindableProperty FadeTopInMaximizedProperty =
            BindableProperty.Create(
                nameof(FadeTopInMaximized), typeof(double), typeof(TcTopAndBottonView), 0.8,
                BindingMode.TwoWay
            );

        #endregion FadeTopInMaximized

        #region MaximizedBackgroundColor

        /// <summary>
        /// Copied onto the fade box at the start of each animation, so a new value shows from the
        /// next open or close.
        /// </summary>
        public Color MaximizedBackgroundColor
        {
            get => this.GetValue(MaximizedBackgroundColorProperty).Convert(Color.Black);
            set => SetValue(MaximizedBackgroundColorProperty, value);
        }

        public static readonly BindableProperty MaximizedBackgroundColorProperty =
            BindableProperty.Create(
                nameof(MaximizedBackgroundColor), typeof(Color), typeof(TcTopAndBottonView), Color.Black,
                BindingMode.TwoWay
            );

        #endregion MaximizedBackgroundColor

        #region NumberOfTapToMaximize

        /// <summary>
        /// The default of 2 is applied in the constructor. Later values update the shared tap
        /// recognizer through the change callback.
        /// </summary>
        public int NumberOfTapToMaximize
        {
            get => this.GetValue<int>(NumberOfTapToMaximizeProperty);
            set => SetValue(NumberOfTapToMaximizeProperty, value);
        }

        public static readonly BindableProperty NumberOfTapToMaximizeProperty =
            BindableProperty.Create(
                nameof(NumberOfTapToMaximize), typeof(int), typeof(TcTopAndBottonView), 2,
                BindingMode.TwoWay, propertyChanged: NumberOfTapToMaximizeDelegate
            );

        private static void NumberOfTapToMaximizeDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcTopAndBottonView layout && newValue is int value)
                layout._tapSeparatorGesture.NumberOfTapsRequired = value;
        }

        #endregion NumberOfTapToMaximize

        #region ChangeStateMaximizeCommand

        /// <summary>
        /// The setter is private; the constructor installs a command that toggles
        /// IsMaximizedBottonView.
        /// </summary>
        public ICommand ChangeStateMaximizeCommand
        {
            get => this.GetValue(ChangeStateMaximizeCommandProperty) as ICommand;
            private set => SetValue(ChangeStateMaximizeCommandProperty, value);
        }

        public static readonly BindableProperty ChangeStateMaximizeCommandProperty =
            BindableProperty.Create(
                nameof(ChangeStateMaximizeCommand), typeof(ICommand), typeof(TcTopAndBottonView),
                default(ICommand), BindingMode.TwoWay
            );

        #endregion ChangeStateMaximizeCommand

        private readonly TapGestureRecognizer _tapSeparatorGesture;
        private readonly PanGestureRecognizer _panSeparatorGesture;
        private readonly Grid _gridBotton;
        private readonly BoxView _fadeTopView;
        /// <summary>
        /// Grid top edge in the non-maximized layout, refreshed by each non-maximized
        /// GetSizeBottonView call. The pan gesture uses it as the largest allowed drag offset and
        /// as the snap-back position.
        /// </summary>
        private double _miny;
        /// <summary>
        /// Grid bounds captured when a pan starts; drag offsets are applied to this copy, not to
        /// the live bounds.
        /// </summary>
        private Rectangle _current;
        /// <summary>
        /// TotalY at swipe start and at the latest running update, compared when the swipe
        /// completes to find its direction.
        /// </summary>
        private double _last, _first;

        public TcTopAndBottonView()
        {
            VerticalOptions = HorizontalOptions = LayoutOptions.FillAndExpand;

            _tapSeparatorGesture = new TapGestureRecognizer { NumberOfTapsRequired = NumberOfTapToMaximize };
            _tapSeparatorGesture.Tapped += TappedGestureSeparatorExecute;

            _panSeparatorGesture = new PanGestureRecognizer();
            _panSeparatorGesture.PanUpdated += PanGestureSeparatorExecute;

            // Starts hidden at opacity 0; AnimateGridBottonView drives its opacity and keeps
            // IsVisible in step with it.
            _fadeTopView = new BoxView
            {
                Opacity = 0, IsVisible = false, BackgroundColor = MaximizedBackgroundColor
            };
            // Added before the grid so the grid draws over it; the top view is lowered beneath
            // both when it is set.
            Children.Add(_fadeTopView);

            _gridBotton = new Grid { RowSpacing = 0, ColumnSpacing = 0, BackgroundColor = BottonBackgroundColor };
            // Row 0 (auto) receives the separator and row 1 (star) the bottom view; see
            // ChangeInternalView.
            _gridBotton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _gridBotton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Children.Add(_gridBotton);

            ChangeStateMaximizeCommand = new Command(() => { IsMaximizedBottonView = !IsMaximizedBottonView; });
        }

        private IList<View> Children => base.Children;

        /// <summary>
        /// Positions come from the Width and Height properties rather than from the passed
        /// rectangle. The fade box extends 40 units past the top view's bottom edge, into the area
        /// the grid covers.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            if (TopView != null)
            {
                LayoutChildIntoBoundingRegion(TopView, GetSizeTopView());
                LayoutChildIntoBoundingRegion(_fadeTopView, GetSizeTopView().Add(height: 40));
            }
            LayoutChildIntoBoundingRegion(_gridBotton, GetSizeBottonView());
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Lays the children out during measuring as well, then lets the base class compute the
            // size request.
            LayoutChildren(0, 0, widthConstraint, heightConstraint);
            return base.OnMeasure(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Rectangle at the origin with the full layout width and the top view's requested height
        /// including margins; the height is zero when there is no top view.
        /// </summary>
        private Rectangle GetSizeTopView()
        {
            var measure = TopView?.Measure(Width, Height, MeasureFlags.IncludeMargins)
                          ?? new SizeRequest(Size.Zero);
            return Rectangle.Zero.Set(width: Width, height: measure.Request.Height);
        }

        /// <summary>
        /// Example: Height 800, a top view measuring 300 and a separator of 40. Not maximized, this
        /// gives topY 300, height 500 and _miny 300. Maximized with MarginTopMaximized 20, it gives
        /// topY 20 and height 780. A missing top view, or one of height 0, puts the grid at Height
        /// / 2.
        /// </summary>
        private Rectangle GetSizeBottonView()
        {
            var topY = 0d;
            var scale = 0d;

            _gridBotton.Measure(Width, Height, MeasureFlags.IncludeMargins);
            var separatorSize = SeparatorView?.Measure(Width, Height, MeasureFlags.IncludeMargins)
                                ?? new SizeRequest(Size.Zero);

            if (!IsMaximizedBottonView)
            {
                var topRectangle = GetSizeTopView();
                topY = topRectangle.Height <= 0 ? Height / 2 : topRectangle.Height;
            }

            // Make sure the botton view doesn't go beyond the bottom of the screen
            if (topY + separatorSize.Request.Height > Height)
            {
                // Example: Height 800, a top view of 790 and a separator of 40 give topY 760, so
                // the separator stays fully inside the layout.
                topY = Height - separatorSize.Request.Height;
            }

            if (IsMaximizedBottonView)
            {
                topY += MarginTopMaximized;
            }


            // Updated only in the resting state, so _miny keeps the non-maximized position while
            // maximized.
            if (!IsMaximizedBottonView)
            {
                _miny = topY;
            }

            scale = Height - topY;

            return Rectangle.Zero.Set(x: 0, y: topY, width: Width, height: scale);
        }

        /// <summary>
        /// Top views go into this layout's own children, while separator and bottom views go into
        /// the grid (row 0 for the separator, row 1 for the bottom view). The old view is removed
        /// before the new one is added, and a null on either side skips that step.
        /// </summary>
        private void ChangeInternalView(View view1, View view2, TypeView type)
        {
            if (type == TypeView.Top)
            {
                if (view1 != null)
                    Children.Remove(view1);

                if (view2 != null)
                {
                    Children.Add(view2);
                    // Lowering puts the top view behind the fade box and the grid so both draw
                    // over it.
                    LowerChild(view2);
                }
            }
            else
            {
                if (view1 != null)
                    _gridBotton.Children.Remove(view1);
                if (view2 != null)
                    _gridBotton.Children.Add(view2, 0, type == TypeView.Separator ? 0 : 1);
            }
        }

        /// <summary>
        /// The same two recognizer instances move from the old separator to the new one, so only
        /// the current separator responds to taps and pans.
        /// </summary>
        private void ChangeSeparator(View view1, View view2)
        {
            ChangeInternalView(view1, view2, TypeView.Separator);
            if (view1 != null)
            {
                view1.GestureRecognizers.Remove(_tapSeparatorGesture);
                view1.GestureRecognizers.Remove(_panSeparatorGesture);
            }

            if (view2 != null)
            {
                view2.GestureRecognizers.Add(_tapSeparatorGesture);
                view2.GestureRecognizers.Add(_panSeparatorGesture);
            }
        }

        private void ChangeMaximizeSeparatorView()
        {
            if (BottonView == null)
            {
                return;
            }

            // Animates toward the layout GetSizeBottonView computes for the new state. toUpAnimate
            // follows the flag, so maximizing fades the box in and minimizing fades it out.
            AnimateGridBottonView(GetSizeBottonView(), IsMaximizedBottonView);
        }

        private void TappedGestureSeparatorExecute(object sender, EventArgs e)
        {
            if (BottonView == null)
            {
                return;
            }

            // Toggling the property starts the animation through its change callback.
            IsMaximizedBottonView = !IsMaximizedBottonView;
        }

        private void PanGestureSeparatorExecute(object sender, PanUpdatedEventArgs e)
        {
            if (BottonView == null)
            {
                return;
            }

            switch (MovementMode)
            {
                case ModeMovementTopAndBottonView.Swipe:
                    SwipeGesture(sender, e);
                    break;

                case ModeMovementTopAndBottonView.Pan:
                    PanGesture(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Direction comes from diff = first - last. A finger moving up makes TotalY go negative
        /// (for example 0 to -60 gives diff 60), which maximizes; moving down minimizes. A swipe
        /// toward the state already in place does nothing.
        /// </summary>
        private void SwipeGesture(Object sender, PanUpdatedEventArgs e)
        {

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    this._first = this._last = e.TotalY;
                    break;

                case GestureStatus.Running:
                    this._last = e.TotalY;
                    break;

                case GestureStatus.Completed:
                    var diff = this._first - this._last;
                    if (diff < 0 && IsMaximizedBottonView)
                    {
                        IsMaximizedBottonView = false;
                    }
                    else if (diff > 0 && !IsMaximizedBottonView)
                    {
                        IsMaximizedBottonView = true;
                    }

                    break;
            }
        }

        

        /// <summary>
        /// While running, the grid follows the finger. The offset is capped at _miny from above
        /// and, from below, at minus the gap between the grid's height at pan start and the layout
        /// height. Example: Height 800, grid at Y 300 with height 500 and _miny 300. Dragging by
        /// -100 gives -100 and moves the grid up; dragging by -400 is clamped to -300.
        /// </summary>
        private void PanGesture(Object sender, PanUpdatedEventArgs e)
        {
            var y = 0d;

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    this._current = this._gridBotton.Bounds.Clone();
                    break;

                case GestureStatus.Running:
                    y = e.TotalY;
                    var yCalcular = Math.Max(Math.Min(this._miny, y), -Math.Abs(this._current.Height - Height));

                    // Skips the update when the offset would carry the grid's top above the
                    // layout's top; -_current.Y is the offset that reaches 0.
                    if (yCalcular >= -_current.Y)
                    {
                        var botton = this._current.AddY(yCalcular).RemainingHeight(Height);
                        LayoutChildIntoBoundingRegion(_gridBotton, botton);
                    }

                    break;

                case GestureStatus.Completed:
                    var botom = this._gridBotton.Bounds.Clone();

                    // A grid released at or above its resting position stays where it was dropped,
                    // and IsMaximizedBottonView is left unchanged.
                    if (botom.Y <= this._miny)
                    {
                        return;
                    }

                    // Released lower than rest, the grid snaps back to _miny, fills the remaining
                    // height, the fade box fades out and the view is no longer maximized.
                    botom = botom.SetY(this._miny).RemainingHeight(Height);
                    IsMaximizedBottonView = false;
                    AnimateGridBottonView(botom, toUpAnimate: false);
                    break;
            }
        }

        /// <summary>
        /// Runs three sub-animations over the same span. The grid's top edge and height go from
        /// their current values to the target, and the fade box opacity goes from its current value
        /// to FadeTopInMaximized or 0. Both grid animations re-lay out the grid from the shared
        /// current rectangle, each replacing only its own coordinate. The whole is committed as
        /// animateOpenClose with 16 ms steps over 400 ms.
        /// </summary>
        private void AnimateGridBottonView(Rectangle botton, bool toUpAnimate)
        {
            var easing = toUpAnimate ? Easing.SpringIn : Easing.SpringOut;
            var current = _gridBotton.Bounds.Clone();
            _fadeTopView.BackgroundColor = MaximizedBackgroundColor;

            var animation = new Animation();
            animation.Add(
                0, 1,
                new Animation(v => _gridBotton.Layout(current = current.SetY(v)),
                              _gridBotton.Y, botton.Y, easing)
            );
            animation.Add(
                0, 1,
                new Animation(v => _gridBotton.Layout(current = current.SetHeight(v)),
                              _gridBotton.Height, botton.Height, easing)
            );

            animation.Add(
                0, 1, new Animation(v =>
                {
                    _fadeTopView.Opacity = v;
                    // Keeps IsVisible in step with opacity on every frame, hiding the box whenever
                    // opacity is exactly 0.
                    _fadeTopView.IsVisible = !_fadeTopView.Opacity.Equals(0);
                }, _fadeTopView?.Opacity ?? 0, toUpAnimate ? FadeTopInMaximized : 0, Easing.Linear)
            );

            animation.Commit(this, "animateOpenClose", 16, 400, null, (a, b) =>
            {
                // When the animation finishes, the top view is disabled while maximized and
                // re-enabled otherwise, and the fade box is hidden if its opacity ended at 0.
                TopView.RunSafe(view => view.IsEnabled = !IsMaximizedBottonView);
                _fadeTopView.IsVisible = !_fadeTopView.Opacity.Equals(0);
            });
        }

        /// <summary>
        /// Applies IsVisibleSeparatorView to the current separator. Called whenever either of those
        /// two properties changes.
        /// </summary>
        private void ChangeVisibilitySeparator()
        {
            var view = SeparatorView;
            if (view != null)
                view.IsVisible = IsVisibleSeparatorView;
        }

        /// <summary>
        /// Tells ChangeInternalView where to place a view.
        /// </summary>
        private enum TypeView
        {
            Top, Separator, Botton
        }
    }
}
