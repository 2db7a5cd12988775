/*
 * Sets up a yard map page whose bindings point at YardVM, then starts the view model's async setup
 * after a short delay off the constructor path. A cancel button is shown while the view model's
 * search text is non-empty. Search runs only when that button is shown and the model is idle.
 * Cancel clears the text and refreshes the page. Setup failures are shown in an alert, while
 * search and refresh failures are logged to App Center and debug output.
 */
using DorraLio.CustomControl;
using DorraLio.Helpers;
using DorraLio.Model;
using DorraLio.ViewModels;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : ContentPage
    {

        /// <summary>
        /// Yard Page constructor
        /// all views are binded to YardViewModel properties.
        /// </summary>
        public LocationPage()
        {
            // Set before InitializeComponent so bindings created from the XAML resolve against
            // YardVM straight away.
            BindingContext = YardVM;
            InitializeComponent();

            // yardMap exists only after InitializeComponent, so this call must follow it.
            yardMap.MoveToRegion(yardMap.LastMoveToRegion);
            SafeAreaSetting();

            Task.Run(() =>
            {
                // Blocks a pool thread rather than the UI thread, so the constructor returns
                // before setup begins.
                Thread.Sleep(600);
                // Marshals setup back onto the UI thread.
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await YardVM.SetupPageAsync();
                    }
                    catch (Exception ex)
                    {
                        // Only setup failures reach the user; the handlers below just log.
                        await ShowAlert(ex.Message);
                    }
                });

            });
        }



        #region Methods      
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // A visible cancel button means SearchText is non-empty, so empty searches and
            // overlapping calls while busy are skipped.
            if (btnCancel.IsVisible && !YardVM.IsBusy)
            {
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await YardVM.SearchTextChanged();
                    }
                    catch (Exception ex)
                    {
                        AppCenterLogger.TrackError(ex, GetType().Name);
                        Crashes.TrackError(ex);
                        Debug.WriteLine($"YardPage SearchBar_SearchButtonPressed  : {ex.Message}");
                    }
                });
            }

        }
        private void scrLocationSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnCancel.IsVisible = !string.IsNullOrEmpty(YardVM.SearchText);
        }
        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            btnCancel.IsVisible = !string.IsNullOrEmpty(YardVM.SearchText);
            // Setting Text raises TextChanged, which recomputes the button's visibility.
            scrLocationSearch.Text = string.Empty;

            Device.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await YardVM.RefreshPage();
                }
                catch (Exception ex)
                {
                    AppCenterLogger.TrackError(ex, GetType().Name);
                    Crashes.TrackError(ex);
                    Debug.WriteLine($"YardPage btnCancel_Clicked  : {ex.Message}");
                }
            });

        }
        #endregion
    }
}
