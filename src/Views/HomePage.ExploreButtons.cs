/*
 * Two home-page button handlers that switch the surrounding tabbed page to another tab. Each first
 * calls NavPageInitalize and pops that tab's navigation back to its root, so the tab opens on its
 * first page.
 */
using DorraLio.ViewModels;
using FFImageLoading;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DorraLio.Common;

namespace DorraLio.Views
{
    public partial class HomePage : ContentPage
    {
        private async void ExploreGalleryClicked(object sender, EventArgs e)
        {
            try
            {
                // Assumes the TabbedPage is the parent of this page's parent; anything else leaves
                // MasterPage null, and its first use throws into the catch.
                var MasterPage = this.Parent.Parent as TabbedPage;

                NavPageInitalize(true);

                await MasterPage.Children[2].Navigation.PopToRootAsync();
                MasterPage.CurrentPage = MasterPage.Children[2];

                MasterPage.CurrentPage.Focus();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private async void ExploreProductsClicked(object sender, EventArgs e)
        {
            try
            {
                var MasterPage = this.Parent.Parent as TabbedPage;

                NavPageInitalize(false);

                // Tab index 1 here and 2 in ExploreGalleryClicked, so reordering the tabs changes
                // which tab each button opens.
                await MasterPage.Children[1].Navigation.PopToRootAsync();
                MasterPage.CurrentPage = MasterPage.Children[1];

                MasterPage.CurrentPage.Focus();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

    }
}
