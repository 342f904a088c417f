/*
 * Xamarin.Forms page whose XAML is compiled at build time and loaded on construction.
 */
using elbero.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace elbero.Core.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RevisarPreguntasPage : CustomPage
	{	
		public RevisarPreguntasPage()
		{
			// Loads the XAML layout; named elements stay unset until this runs.
			InitializeComponent();
		}
	}
}
