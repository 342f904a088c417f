/*
 * A rounded button whose bindable properties are the data source for its own XAML layout. Each
 * child added to the view gets the view itself as BindingContext, so the layout's bindings read
 * these properties directly; removing a child clears that context. A tap on the inner stack runs
 * ButtonTouch, which calls ButtonClicked. ButtonClicked raises Clicked, executes Command with
 * CommandParameter, and then blocks further taps for 500 ms. The block uses IsBussy, which
 * disables the view, shows the spinner and hides the image, or a private flag when AutoBussy is
 * false, which blocks taps without any visual change.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Common;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Markups;
using XamarinFormsLibrary.Converters;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Forms;

namespace XamarinFormsLibrary.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TcRoundedButtonView : ContentView
	{
		/// <summary>
		/// Command and CommandParameter are read only in ButtonClicked, where a null Command is
		/// skipped.
		/// </summary>
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(TcRoundedButtonView), null, BindingMode.TwoWay);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(TcRoundedButtonView), null, BindingMode.TwoWay);
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(TcRoundedButtonView), 0, BindingMode.TwoWay);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(TcRoundedButtonView), Color.Transparent, BindingMode.TwoWay);
		/// <summary>
		/// A null ImageSource hides the image, because the XAML converts it to a bool and ANDs it
		/// with not-busy.
		/// </summary>
		public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(TcRoundedButtonView), null, BindingMode.TwoWay);
		public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create(nameof(ImageHeightRequest), typeof(int), typeof(TcRoundedButtonView), 0, BindingMode.TwoWay);
		public static readonly BindableProperty ImageWidthRequestProperty = BindableProperty.Create(nameof(ImageWidthRequest), typeof(int), typeof(TcRoundedButtonView), 0, BindingMode.TwoWay);
		public static readonly BindableProperty PaddingImageProperty = BindableProperty.Create(nameof(PaddingImage), typeof(Thickness), typeof(TcRoundedButtonView), new Thickness(0), BindingMode.TwoWay);
		public static readonly BindableProperty PaddingTextProperty = BindableProperty.Create(nameof(PaddingText), typeof(Thickness), typeof(TcRoundedButtonView), new Thickness(0), BindingMode.TwoWay);
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TcRoundedButtonView), string.Empty, BindingMode.OneWay);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TcRoundedButtonView), Color.Transparent, BindingMode.TwoWay);
		/// <summary>
		/// The default is read from Font.Default once, when the type is initialised.
		/// </summary>
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TcRoundedButtonView), Font.Default.FontSize, BindingMode.TwoWay);
		public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(TcRoundedButtonView), null, BindingMode.OneWay);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(TcRoundedButtonView), FontAttributes.None, BindingMode.OneWay);
		public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(TcRoundedButtonView), TextAlignment.Start, BindingMode.TwoWay);
		/// <summary>
		/// When true, the XAML disables the whole view, runs and shows the spinner, and hides the
		/// image; ButtonClicked also ignores taps, even when IsBussy was set from outside.
		/// </summary>
		public static readonly BindableProperty IsBussyProperty = BindableProperty.Create(nameof(IsBussy), typeof(bool), typeof(TcRoundedButtonView), false, BindingMode.TwoWay);
		/// <summary>
		/// This sets the width of both outer grid columns around the two Auto columns. With the
		/// default Star on each side, spare width is split evenly, which centres the image and
		/// text.
		/// </summary>
		public static readonly BindableProperty PadingContentProperty = BindableProperty.Create(nameof(PadingContent), typeof(GridLength), typeof(TcRoundedButtonView), GridLength.Star, BindingMode.TwoWay);
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(TcRoundedButtonView), new Thickness(), BindingMode.OneWay);
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(TcRoundedButtonView), Color.Transparent, BindingMode.TwoWay);
		public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(TcRoundedButtonView), 0, BindingMode.TwoWay);
		public static readonly BindableProperty AutoBussyProperty = BindableProperty.Create(nameof(AutoBussy), typeof(bool), typeof(TcRoundedButtonView), true, BindingMode.TwoWay);
		/// <summary>
		/// A value of -1 is the Xamarin.Forms unset size request, so by default the spinner keeps
		/// its platform size. In the XAML the spinner spans columns 0 and 1, covering the left
		/// padding column and the image slot.
		/// </summary>
		public static readonly BindableProperty BussyHeightRequestProperty = BindableProperty.Create(nameof(BussyHeightRequest), typeof(int), typeof(TcRoundedButtonView), -1, BindingMode.OneWay);
		public static readonly BindableProperty BussyWidthRequestProperty = BindableProperty.Create(nameof(BussyWidthRequest), typeof(int), typeof(TcRoundedButtonView), -1, BindingMode.OneWay);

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
		public int CornerRadius
		{
			get { return (int)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}
		/// <summary>
		/// This hides ContentView.BackgroundColor. The XAML feeds it to both gradient ends of the
		/// stack, so the rounded shape gets one solid fill.
		/// </summary>
		new public Color BackgroundColor
		{
			get { return (Color)GetValue(BackgroundColorProperty); }
			set { SetValue(BackgroundColorProperty, value); }
		}
		public ImageSource ImageSource
		{
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}
		public int ImageHeightRequest
		{
			get { return (int)GetValue(ImageHeightRequestProperty); }
			set { SetValue(ImageHeightRequestProperty, value); }
		}
		public int ImageWidthRequest
		{
			get { return (int)GetValue(ImageWidthRequestProperty); }
			set { SetValue(ImageWidthRequestProperty, value); }
		}
		public Thickness PaddingImage
		{
			get { return (Thickness)GetValue(PaddingImageProperty); }
			set { SetValue(PaddingImageProperty, value); }
		}
		public Thickness PaddingText
		{
			get { return (Thickness)GetValue(PaddingTextProperty); }
			set { SetValue(PaddingTextProperty, value); }
		}
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		new public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}
		new public double FontSize
		{
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}
		new public string FontFamily
		{
			get { return (string)GetValue(FontFamilyProperty); }
			set { SetValue(FontFamilyProperty, value); }
		}
		new public FontAttributes FontAttributes
		{
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}
		public TextAlignment TextAlignment
		{
			get { return (TextAlignment)GetValue(TextAlignmentProperty); }
			set { SetValue(TextAlignmentProperty, value); }
		}
		public bool IsBussy
		{
			get { return (bool)GetValue(IsBussyProperty); }
			set { SetValue(IsBussyProperty, value); }
		}
		public GridLength PadingContent
		{
			get { return (GridLength)GetValue(PadingContentProperty); }
			set { SetValue(PadingContentProperty, value); }
		}
		new public Thickness Padding
		{
			get { return (Thickness)GetValue(PaddingProperty); }
			set { SetValue(PaddingProperty, value); }
		}
		public Color BorderColor
		{
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}
		public int BorderThickness
		{
			get { return (int)GetValue(BorderThicknessProperty); }
			set { SetValue(BorderThicknessProperty, value); }
		}
		public bool AutoBussy
		{
			get { return (bool)GetValue(AutoBussyProperty); }
			set { SetValue(AutoBussyProperty, value); }
		}
		public int BussyHeightRequest
		{
			get { return (int)GetValue(BussyHeightRequestProperty); }
			set { SetValue(BussyHeightRequestProperty, value); }
		}
		public int BussyWidthRequest
		{
			get { return (int)GetValue(BussyWidthRequestProperty); }
			set { SetValue(BussyWidthRequestProperty, value); }
		}

		/// <summary>
		/// Raised once for each tap that is accepted, before Command runs.
		/// </summary>
		public event EventHandler Clicked;

		private BussyCommand _buttonTouch;
		/// <summary>
		/// The tap recognizer in the XAML binds to this command, which wraps ButtonClicked.
		/// </summary>
		public ICommand ButtonTouch
		{
			get { return BussyCommand.CreateOrGet(ref _buttonTouch, ButtonClicked); }
		}

		/// <summary>
		/// This flag replaces IsBussy when AutoBussy is false. It blocks repeat taps without
		/// changing anything the layout binds to.
		/// </summary>
		bool _isBusy = false;

		public TcRoundedButtonView()
		{
			// The converters must be registered before InitializeComponent, because the XAML looks
			// them up as StaticResource while it is parsed.
			this.GetAppResources().AddIfNotExist<ValueToBooleanConverter>(nameof(ValueToBooleanConverter));
			this.GetAppResources().AddIfNotExist<CollectionBoolConverter>(nameof(CollectionBoolConverter));

			InitializeComponent();
			// The real background stays transparent, so only the rounded stack is painted and the
			// square corners outside it do not show.
			base.BackgroundColor = Color.Transparent;
		}

		/// <summary>
		/// InitializeComponent sets Content, which adds the stack as a child here. Giving it this
		/// view as context makes its bindings read this control and not the page's view model.
		/// </summary>
		protected override void OnChildAdded(Element child)
		{
			base.OnChildAdded(child);

			if (child != null)
			{
				child.BindingContext = this;
			}
		}

		/// <summary>
		/// Clearing the context stops a removed layout from still reading this view's properties.
		/// </summary>
		protected override void OnChildRemoved(Element child)
		{
			base.OnChildRemoved(child);

			if (child != null)
			{
				child.BindingContext = null;
			}
		}

		/// <summary>
		/// Trace with AutoBussy true: on the first tap IsBussy becomes true and the spinner shows.
		/// Clicked and then Command run, and after 500 ms IsBussy returns to false. A second tap
		/// inside that window returns at the first check. With AutoBussy false, the same sequence
		/// uses _isBusy and the view never looks busy.
		/// </summary>
		void ButtonClicked()
		{
			if (IsBussy || _isBusy)
				return;

			if (AutoBussy)
				IsBussy = true;
			else
				_isBusy = true;

			Clicked?.Invoke(this, new EventArgs());
			Command?.Execute(CommandParameter);

			// The block ends when this delayed callback runs. It does not wait for any work that
			// Clicked handlers or Command start, so long work can still receive a new tap after
			// 500 ms.
			Tasks.RunDelay(500, () => 
			{
				if (AutoBussy)
					IsBussy = false;
				else
					_isBusy = false;
			});
		}
	}
}
