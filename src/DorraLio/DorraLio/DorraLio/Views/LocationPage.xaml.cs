using DorraLio.Common;
using DorraLio.DependencyInterface;
using DorraLio.Models;
using DorraLio.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : ContentPage
    {
        private LocationViewModel currentContext;
        public LocationPage()
        {
            try
            {
                Constant.Product_Page = "false";
                InitializeComponent();
                currentContext = new LocationViewModel(Navigation, yardMap);
                BindingContext = currentContext;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected async override void OnAppearing()
        {
            try
            {
                Constant.Product_Page = "false";
                base.OnAppearing();
                if (Device.RuntimePlatform == Device.iOS)
                {
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                if (!currentContext.IsInitialized)
                {
                    await currentContext.getLocationDetails();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void Pin_MarkerClicked(object sender, Xamarin.Forms.Maps.PinClickedEventArgs e)
        {
            try
            {
                e.HideInfoWindow = true;
                currentContext.MarkerSelected((sender as Xamarin.Forms.Maps.Pin).BindingContext as YardMarkerModel);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                btnCancel.IsVisible = false;
                DependencyService.Get<IPlatformAPIs>().HideKeyboard();
                currentContext.SearchYardLocations(scrLocationSearch.Text);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void scrLocationSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    imgCurLocSearch.IsVisible = true;
                }
                else
                {
                    imgCurLocSearch.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                scrLocationSearch.Text = string.Empty;
                DependencyService.Get<IPlatformAPIs>().HideKeyboard();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }        
    }
}
