/*
 * A page, shown without a navigation bar, that offers social network links. Closing pops the
 * current modal page and clears the shared VMHelper.settingPageShowing flag. Each network tap
 * builds a default.aspx URL from a base resource, that network's keyword resource and TabIndex=0,
 * then hands it to NavigationHelper.HomeShare with a display name and that network's success URL.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DorraLio.Resources;
using DorraLio.ViewModels;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetSocial : ContentPage
    {
        public GetSocial()
        {
            // Hides the navigation bar on this page itself.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

        }

        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                // If PopModalAsync throws before returning, the catch skips the next line, so
                // settingPageShowing stays true.
                Application.Current.MainPage.Navigation.PopModalAsync();
                VMHelper.settingPageShowing = false;
            }
            catch (Exception ex)
            {

            }


        }

        private async void FacebookTapped(object sender, EventArgs e)
        {
            // The URL is the base resource followed by "/default.aspx?keyword=", the FaceBook
            // resource and "&TabIndex=0"; the five handlers below differ only in keyword resource,
            // label and success URL.
            NavigationHelper.HomeShare(Helpers.AppResource.com_zennovik_obtelor + "/default.aspx?keyword=" + Helpers.AppResource.FaceBook + "&TabIndex=0", "Facebook", SuccessFacebookUrl, null);
        }

        private async void TwitterTapped(object sender, EventArgs e)
        {
            NavigationHelper.HomeShare(Helpers.AppResource.com_zennovik_obtelor + "/default.aspx?keyword=" + Helpers.AppResource.Twitter + "&TabIndex=0", "Twitter", SuccessTwitterUrl, null);

        }

        private async void houzzTapped(object sender, EventArgs e)
        {
            NavigationHelper.HomeShare(Helpers.AppResource.com_zennovik_obtelor + "/default.aspx?keyword=" + Helpers.AppResource.Houzz + "&TabIndex=0", "Houzz", SuccessHouzzUrl, null);
        }

        private async void pintrestTapped(object sender, EventArgs e)
        {
            NavigationHelper.HomeShare(Helpers.AppResource.com_zennovik_obtelor + "/default.aspx?keyword=" + Helpers.AppResource.pinterest + "&TabIndex=0", "Pinterest", SuccessPinterestkUrl, null);
        }

        private async void instaTapped(object sender, EventArgs e)
        {
            NavigationHelper.HomeShare(Helpers.AppResource.com_zennovik_obtelor + "/default.aspx?keyword=" + Helpers.AppResource.Instagram + "&TabIndex=0", "Instagram", SuccessInstaUrl, null);
        }

        private async void youtubeTapped(object sender, EventArgs e)
        {
            NavigationHelper.HomeShare(Helpers.AppResource.com_zennovik_obtelor + "/default.aspx?keyword=" + Helpers.AppResource.YouTube + "&TabIndex=0", "YouTube", SuccessYouTubekUrl, null);
        }
    }
}
