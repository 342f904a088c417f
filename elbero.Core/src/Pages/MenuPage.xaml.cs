/*
 * Sizes the menu's left column from the app's small-size setting, and shows a cookies warning
 * until the user accepts, which is saved in preferences so the warning stays hidden.
 */
using FFImageLoading.Forms;
using elbero.Core.ViewModels;
using System;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using XamarinFormsLibrary.Pages;

namespace elbero.Core.Pages
{
	public partial class MenuPage : CustomPage
	{

    /// <summary>
    /// The same key is read on appearing and loading and written on acceptance, so all three must
    /// agree.
    /// </summary>
    string cookiesAcceptedKey = "CookiesAccepted";


    public MenuPage()
		{
			InitializeComponent();
      CalculateWidthLeftColumn();
		}

    protected override void OnAppearing()
    {
      CookiesWarning.IsVisible = !Preferences.Get(cookiesAcceptedKey, false);
      base.OnAppearing();
    }

    public override void OnLoaded()
    {
      CalculateWidthLeftColumn();
      CookiesWarning.IsVisible = !Preferences.Get(cookiesAcceptedKey, false);
    }

    private void CalculateWidthLeftColumn()
    {
      LeftColumn.Width = App.Current.SmallSize.Checked ? 90 : 110;
    }

    private void CookiesAccepted(object sender, EventArgs e)
    {
      // Storing the flag before hiding means later OnAppearing and OnLoaded calls keep the warning
      // hidden.
      Preferences.Set(cookiesAcceptedKey, true);
      CookiesWarning.IsVisible = false;
    }
  }
}
