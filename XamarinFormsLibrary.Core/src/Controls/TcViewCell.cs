/*
 * A list cell with a bindable command that is executed, with the cell itself as parameter, each
 * time the cell's binding context changes, such as when the list assigns it an item. It also
 * declares two bindable color properties, SelectedBackgroundColor and BackgroundColor, each
 * defaulting to Color.Default.
 */
using System;
using System.Windows.Input;
using System.Text;
using Xamarin.Forms;
using XamarinFormsLibrary.Extensions;

namespace XamarinFormsLibrary.Controls
{
    public class TcViewCell : ViewCell
    {
        #region CommandBindingContextChanged

        public ICommand CommandBindingContextChanged
        {
            get => this.GetValue(CommandBindingContextChangedProperty) as ICommand;
            set => SetValue(CommandBindingContextChangedProperty, value);
        }

        public static readonly BindableProperty CommandBindingContextChangedProperty =
            BindableProperty.Create(
                nameof(CommandBindingContextChanged), typeof(ICommand), typeof(TcViewCell),
                default(ICommand), BindingMode.TwoWay
            );

        #endregion CommandBindingContextChanged

        #region SelectedBackgroundColor

        public Color SelectedBackgroundColor
        {
            get => this.GetValue(SelectedBackgroundColorProperty).Convert(Color.Default);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(
                nameof(SelectedBackgroundColor), typeof(Color), typeof(TcViewCell), Color.Default,
                BindingMode.TwoWay
            );

        #endregion SelectedBackgroundColor

        #region BackgroundColor

        public Color BackgroundColor
        {
            get => this.GetValue(BackgroundColorProperty).Convert(Color.Default);
            set => SetValue(BackgroundColorProperty, value);
        }

        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(
                nameof(BackgroundColor), typeof(Color), typeof(TcViewCell), Color.Default,
                BindingMode.TwoWay
            );

        #endregion BackgroundColor

        /// <summary>
        /// The handler reads the command at each change, so a command bound later still runs, and a
        /// null command is skipped. Changes raised before the command is set are not replayed.
        /// </summary>
        public TcViewCell() => base.BindingContextChanged += (sender, e) => { CommandBindingContextChanged?.Execute(this); };
    }
}
