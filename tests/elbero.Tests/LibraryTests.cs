/*
 * Tests library commands, validators, behaviours, effects and extensions on plain controls built
 * in code. No app is started and no Settle is used, so everything checked here happens
 * synchronously as properties are set, behaviours are attached or events are fired. Validation is
 * checked both per entry and through a ValidationGroupBehavior that collects the state of several
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using XamarinFormsLibrary.Behaviours;
using XamarinFormsLibrary.Behaviours.Validators;
using XamarinFormsLibrary.Common;
using XamarinFormsLibrary.Effects;
using XamarinFormsLibrary.Extensions;
using Xunit;

namespace elbero.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void BussyCommandRefusesToRunWhileBusy()
        {
            var runs = new List<bool>();
            BussyCommand<bool> field = null;
            // With field null, CreateOrGet builds the command and stores it in field; the next
            // call finds it there and returns it, ignoring its new action.
            var command = BussyCommand.CreateOrGet(ref field, value => runs.Add(value));

            Assert.Same(command, BussyCommand.CreateOrGet(ref field, value => { }));
            command.IsBussy = true;
            Assert.False(command.CanExecute(null));
            // Refused while busy, so true is never recorded.
            command.Execute(true);
            command.IsBussy = false;
            // The string "false" reaches the action as the bool false, so runs ends as { false }.
            command.Execute("false");

            Assert.Equal(new[] { false }, runs);
        }

        [Fact]
        public void RequiredValidationMarksAnEmptyEntryInvalid()
        {
            var entry = new Entry();
            var validation = new ValidationBehavior { PropertyName = nameof(Entry.Text) };
            validation.Validators.Add(new RequiredValidator());
            entry.Behaviors.Add(validation);

            // The rule is checked as soon as the behaviour is attached, so an empty entry is
            // invalid before any typing.
            Assert.False(validation.IsValid);
            Assert.Equal("This field is required", validation.Message);

            entry.Text = "Madrid";
            Assert.True(validation.IsValid);
            // A valid entry leaves an empty message, not null.
            Assert.Equal("", validation.Message);

            var postal = new Entry();
            // With OnMaxLeng the validators only run once the text reaches Maxlength 5: "280"
            // leaves Message null, while the five characters "2800A" fail the format.
            var porLongitud = new ValidationBehavior { PropertyName = nameof(Entry.Text), ValidateMode = RaiseValidationType.OnMaxLeng, Maxlength = 5 };
            porLongitud.Validators.Add(new FormatValidator { Format = @"^\d{5}$" });
            postal.Behaviors.Add(porLongitud);
            postal.Text = "280";
            Assert.Null(porLongitud.Message);
            postal.Text = "2800A";
            Assert.NotEmpty(porLongitud.Message);
        }

        [Fact]
        public void ATappedChildGivesItsItemToTheLayoutsCommand()
        {
            var layout = new StackLayout();
            object tapped = null;
            // The layout's command receives the tapped child's BindingContext, which is also kept
            // as the layout's TapItem.
            BindableLayoutEffect.SetTapCommand(layout, new RelayCommand<object>(item => tapped = item));
            var child = new Label { BindingContext = 42 };
            layout.Children.Add(child);

            // The child received its tap recognizer when it was added to the layout.
            child.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(child);
            Assert.Equal(42, tapped);
            Assert.Equal(42, BindableLayoutEffect.GetTapItem(layout));
        }

        [Fact]
        public void AViewInNoLayoutHasItsOwnTop()
        {
            var view = new BoxView();
            view.Layout(new Rectangle(0, 10, 5, 5));
            // With no parent layout, GetTop gives the view's own Y, 10.
            Assert.Equal(10, view.GetTop());
        }
    
        [Fact]
        public void AValidationGroupReportsItsInvalidField()
        {
            // The group is attached to a layout, and each validation behaviour below joins it
            // through its Group property.
            var group = new ValidationGroupBehavior();
            new StackLayout().Behaviors.Add(group);
            var nombre = new Entry { Text = "Ana" };
            var ciudad = new Entry();
            foreach (var entry in new[] { nombre, ciudad })
            {
                var validation = new ValidationBehavior { PropertyName = nameof(Entry.Text), Group = group };
                validation.Validators.Add(new RequiredValidator());
                entry.Behaviors.Add(validation);
            }

            // Update recomputes the group: ciudad is still empty, so the group is invalid and
            // FirstMessage is its message.
            group.Update();
            Assert.False(group.IsValid);
            Assert.Equal("This field is required", group.FirstMessage);

            ciudad.Text = "Madrid";
            group.Update();
            Assert.True(group.IsValid);
            Assert.Equal("", group.AllMessages);
        }
    
        [Fact]
        public void AnEventRunsItsCommandAndAnUnknownEventIsRefused()
        {
            var entry = new Entry();
            object parameter = null;
            // The behaviour hooks the named event and passes its event arguments to the command as
            // the parameter.
            entry.Behaviors.Add(new EventToCommandBehavior { EventName = nameof(Entry.TextChanged), Command = new Command(p => parameter = p) });

            entry.Text = "Sevilla";
            Assert.Equal("Sevilla", Assert.IsType<TextChangedEventArgs>(parameter).NewTextValue);

            var refused = new EventToCommandBehavior { EventName = "Pulsado" };
            // Attaching fails with ArgumentException because the Entry has no event of that name.
            Assert.Throws<System.ArgumentException>(() => new Entry().Behaviors.Add(refused));
        }
    
        [Fact]
        public void FormatAndDateValidatorsCheckTheirRules()
        {
            var postal = new FormatValidator { Format = @"^\d{5}$" };
            Assert.True(postal.Check("28001"));
            Assert.False(postal.Check("28A01"));
            Assert.False(postal.Check(""));

            var fecha = new DateTimeValidator { Format = "dd/MM/yyyy" };
            Assert.True(fecha.Check("25/12/2026"));
            // February 2026 has no 31st, so the text fails the dd/MM/yyyy format.
            Assert.False(fecha.Check("31/02/2026"));
            // Nullable lets the empty text pass.
            Assert.True(new DateTimeValidator { Nullable = true }.Check(""));
        }
    }
}
