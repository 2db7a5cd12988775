/*
 * Sets up a location page with a tab carousel and a yard map, adds top padding on notched iPhones,
 * and handles pin taps. A tapped pin recentres the map and, if it has a label, is passed to the
 * view model's bottom sheet command.
 */
using DorraLio.CustomControl;
using DorraLio.Helpers;
using DorraLio.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DorraLio.Views
{
    public partial class LocationPage : ContentPage
    {
        public LocationPage()
        {
            InitializeComponent();
            // Padding is added only when the device type string is "iOS" and the iPhone X check
            // passes; the top inset is the bar height minus 10.
            if (UIHelper.GetDeviceType() == "iOS" && UIHelper.IsiPhoneX())
            {
                bgiOSSafeAreaTop.Padding = new Thickness(0, UIHelper.GetiOSTopBarHeight() - 10, 0, 0);
            }
            TabsCarousel.ItemTemplate = LoadDataTemplate();
            yardMap.ItemTemplate = LoadPinTemplate();
        }
        /// <summary>
        /// Looks in the page's own resources first, then in the application's resources, and
        /// returns null if neither has the key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
        private void Pin_MarkerClicked(object sender, PinClickedEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Centres a span of 30 degrees of latitude and 30 of longitude on the tapped
                    // pin.
                    var camera = new MapSpan(new Position(e.Pin.Position.Latitude, e.Pin.Position.Longitude), 30, 30);
                    yardMap.MoveToRegion(camera);
                    

                    // Pins whose label is empty or whitespace only recentre the map and never open
                    // the bottom sheet.
                    if (!string.IsNullOrWhiteSpace(e.Pin.Label))
                    {
                        ((LocationPageViewModel)BindingContext).BottomSheetControl.PinClickCommand.Execute(e.Pin);
                    }
                });
            }
            catch (Exception ex)
            {

            }
        }
    }
}
