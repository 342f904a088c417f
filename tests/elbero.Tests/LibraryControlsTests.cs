/*
 * Tests the library's check boxes, switches, rounded button, top-and-bottom view, progress bar,
 * loading behaviour and markups, built directly in code. Most tests first reach the menu with
 * HostApp.AtTheMenu so the app's main thread is running. Timers, animations and Toggled events
 * then only advance inside Settle, which pumps that thread until the test's condition holds or 20
 * seconds pass. Being in the ExamServer collection, these tests do not run in parallel with the
 * other classes of that xUnit collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using elbero.Host;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Behaviours;
using XamarinFormsLibrary.Controls;
using XamarinFormsLibrary.i18n;
using XamarinFormsLibrary.Markups;
using Xunit;

namespace elbero.Tests
{
    /// <summary>
    /// The library's controls, behaviours and markups on the Host's platform, with the app
    /// started so that timers, animations and the main thread run.
    /// </summary>
    [Collection(nameof(ExamServer))]
    public class LibraryControlsTests
    {
        /// <summary>
        /// Fires the view's first tap recognizer directly, with the view as sender; First throws if
        /// the view has none.
        /// </summary>
        static void Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);

        [Fact]
        public void CheckBoxesAndSwitchesOfAnOptionalListActAsRadioButtons()
        {
            var app = HostApp.AtTheMenu();
            // si starts checked, so the group begins with one item on; both check boxes print "Sí"
            // or "No" for their state.
            var si = new TcCheckBoxView { Checked = true, CheckedText = "Sí", UncheckedText = "No" };
            var no = new TcCheckBoxView { CheckedText = "Sí", UncheckedText = "No" };
            var nsnc = new TcSwitchView();
            var group = new StackLayout { Children = { si, no, nsnc } };
            OptionalListBehavior.SetAlwaysItemChecked(group, true);
            OptionalListBehavior.SetElements(group, new List<View> { si, no, nsnc });
            var toggles = new List<bool>();
            nsnc.Toggled += (sender, e) => toggles.Add(e.Value);

            // The tap recognizer is looked up on the check box's Content view, not on the check
            // box itself.
            Tap((View)no.Content);
            Assert.True(no.Checked);
            Assert.False(si.Checked);
            // Now unchecked, si shows its UncheckedText, so a Label in its content layout reads
            // "No".
            Assert.Contains(((StackLayout)si.Content).Children.OfType<Label>(), label => label.Text == "No");

            Tap(nsnc);
            // The switch's change only surfaces through Toggled once the main thread has run, so
            // Settle waits for the first event.
            app.Settle(() => toggles.Count > 0);
            Assert.True(nsnc.IsToggled);
            Assert.False(no.Checked);

            // Switched off, the only checked item is set on again from its Toggled handler, and
            // the thumb slides back.
            Tap(nsnc);
            // Three events are expected: on from the first tap, off from the second, then on
            // again.
            app.Settle(() => toggles.Count > 2);
            Assert.Equal(new[] { true, false, true }, toggles);
            Assert.True(nsnc.IsToggled);
        }

        [Fact]
        public void TheRoundedButtonRunsItsCommandOnceUntilItsBusyTimeEnds()
        {
            var app = HostApp.AtTheMenu();
            var runs = 0;
            // The command only counts runs, so a second run would show up in runs.
            var button = new TcRoundedButtonView { Command = new Command(() => runs++) };

            button.ButtonTouch.Execute(null);
            // This second call comes while IsBussy is still set by the first, so the command is
            // not run again and runs stays 1.
            button.ButtonTouch.Execute(null);
            Assert.Equal(1, runs);
            Assert.True(button.IsBussy);

            // The busy time ends on a timer that only the app's thread advances.
            app.Settle(() => !button.IsBussy);
            button.ButtonTouch.Execute(null);
            Assert.Equal(2, runs);

            var onMainThread = new List<bool>();
            button.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(VisualElement.IsEnabled))
                    onMainThread.Add(HostMainThread.IsCurrent);
            };
            // Disabling for 50 ms raises IsEnabled twice, off and then back on; both changes must
            // be raised where HostMainThread.IsCurrent holds, giving { true, true }.
            button.DisabledForTime(50);
            app.Settle(() => button.IsEnabled);
            Assert.Equal(new[] { true, true }, onMainThread);
        }

        [Fact]
        public void ABottomViewDraggedBelowItsRestIsNoLongerMaximized()
        {
            var app = HostApp.AtTheMenu();
            var top = new BoxView { HeightRequest = 300 };
            var separator = new BoxView { HeightRequest = 40 };
            var view = new TcTopAndBottonView { TopView = top, SeparatorView = separator, BottonView = new BoxView(), MovementMode = ModeMovementTopAndBottonView.Pan, MarginTopMaximized = 20 };
            // The view's single Grid child starts with a transparent background.
            Assert.Equal(Color.Transparent, ((Layout<View>)view).Children.OfType<Grid>().Single().BackgroundColor);
            // A 400 by 800 layout gives the views real sizes, so the 500 pan below is measured
            // against them.
            view.Layout(new Rectangle(0, 0, 400, 800));

            view.IsMaximizedBottonView = true;
            // Maximizing the bottom view disables the top view once the main thread has run.
            app.Settle(() => !top.IsEnabled);
            var pan = separator.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
            // A whole drag of gesture 1 on the separator: start, move 500 down, complete.
            pan.SendPanStarted(separator, 1);
            pan.SendPan(separator, 0, 500, 1);
            pan.SendPanCompleted(separator, 1);
            app.Settle(() => top.IsEnabled);

            Assert.False(view.IsMaximizedBottonView);
            Assert.True(top.IsEnabled);
        }

        [Fact]
        public void TheProgressBarKeepsItsStepWithinItsSteps()
        {
            // The initializer sets Steps before CurrentStep, so 9 is clamped to 4.
            var bar = new TcProgressBarView { Steps = 4, CurrentStep = 9 };
            Assert.Equal(4, bar.CurrentStep);

            bar.CurrentStep = -2;
            Assert.Equal(0, bar.CurrentStep);
            bar.CurrentStep = 3;
            // Steps 0 is raised to 1, and the current step 3 is clamped down to that 1.
            bar.Steps = 0;
            Assert.Equal(1, bar.Steps);
            Assert.Equal(1, bar.CurrentStep);
        }

        [Fact]
        public void APageShowsItsLoadingTemplateUntilTheTimerEnds()
        {
            var app = HostApp.AtTheMenu();
            var loading = new ControlTemplate(() => new ActivityIndicator());
            var normal = new ControlTemplate(() => new ContentPresenter());
            var page = new ContentPage();
            var behaviour = new PageLoadingBehaviours { LoadingTemplate = loading, NormalTemplate = normal };
            page.Behaviors.Add(behaviour);
            var shown = new List<ControlTemplate>();
            page.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ContentPage.ControlTemplate))
                    shown.Add(page.ControlTemplate);
            };

            // Setting the timer shows the loading template at once, so IsLoading is already true;
            // when the 300 ms run out the normal template follows, recorded as loading then
            // normal.
            behaviour.AutoLoadingTimer = 300;
            Assert.True(behaviour.IsLoading);
            app.Settle(() => shown.Count > 1);
            Assert.Equal(new[] { loading, normal }, shown);
            Assert.False(behaviour.IsLoading);
        }

        [Fact]
        public void TheMarkupsGiveATranslatedTextAndARenderedSvgFile()
        {
            var app = HostApp.AtTheMenu();
            var image = new Image();
            var target = new Target(image);

            // A known key gives its translation; the unknown key below gives null rather than the
            // key itself.
            Assert.Equal("Aciertos", ((IMarkupExtension)new StringExtension { Text = "estadistica_aciertos" }).ProvideValue(target));
            Assert.Null(((IMarkupExtension)new StringExtension { Text = "no_existe" }).ProvideValue(target));

            // The SVG is rendered to a PNG whose name carries the source name and the 40 by 30
            // size, and the image's Source is set only later, hence the Settle.
            new FileSvgExtension { Name = "logo.svg", Width = 40, Height = 30 }.ProvideValue(target);
            app.Settle(() => image.Source != null);
            var file = Assert.IsType<FileImageSource>(image.Source).File;
            Assert.Equal("logo_svg_40_30.png", Path.GetFileName(file));
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// Stands in as both service provider and value target for the markups, pointing them at
        /// the image's Source property; it answers only IProvideValueTarget and returns null for
        /// any other service.
        /// </summary>
        sealed class Target : IProvideValueTarget, System.IServiceProvider
        {
            public Target(object targetObject) => TargetObject = targetObject;

            public object TargetObject { get; }

            public object TargetProperty => Image.SourceProperty;

            public object GetService(System.Type serviceType) => serviceType == typeof(IProvideValueTarget) ? this : null;
        }
    }
}
