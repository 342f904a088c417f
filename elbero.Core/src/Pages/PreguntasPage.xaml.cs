/*
 * Code-behind for a compiled XAML page that only loads its markup.
 */
using elbero.Core.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace elbero.Core.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PreguntasPage : CustomPage
	{
		public PreguntasPage()
		{
			// Named XAML elements stay null until this runs.
			InitializeComponent();
		}
	}
}
