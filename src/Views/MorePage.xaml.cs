/*
 * Serves as the app's "More" menu screen: each tap handler either pushes another page onto the
 * navigation stack or opens an external URL through Xamarin.Essentials' Launcher. Both the
 * constructor and OnAppearing set the shared Constant.Product_Page flag to "false", so the flag is
 * cleared on first build and again on every return to this page. On iOS, OnAppearing reads
 * HomePage.safeAreaInset to clear the notch and home indicator. Apart from RateOurAppTapped, every
 * handler catches its exceptions and passes the text to ExceptionHandling.writeExceptionData
 * rather than letting them escape.
 */
using System;

using DorraLio.Common;
using DorraLio.CustomControl;
using DorraLio.DependencyInterface;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePage : ContentPage, IAppRating
    {
        /// <summary>
        /// Builds the page once; a failure anywhere in the try block is logged and the page is
        /// still constructed.
        /// </summary>
        public MorePage()
        {
            try
            {
                // Set before InitializeComponent so the flag is already cleared even if XAML
                // loading throws.
                Constant.Product_Page = "false";
                InitializeComponent();
                // The version text comes from the platform-specific IPlatformAPIs implementation
                // resolved through DependencyService.
                lbl_version.Text = DependencyService.Get<IPlatformAPIs>().GetVersionNumber();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Repeated here because a cached page is not rebuilt, so only OnAppearing runs
                // when the user comes back to it.
                Constant.Product_Page = "false";
                // Only iOS needs manual safe-area handling; other platforms keep the XAML layout
                // unchanged.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // The top spacer takes the inset height, and the page's bottom padding takes
                    // the bottom inset, so content sits between both system areas.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Unlike the other handlers, PushAsync is not awaited, so this method returns as soon as
        /// navigation starts.
        /// </summary>
        void SearchTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new SearchPage());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// The handlers are async void, so an exception that left one would not reach any caller;
        /// each one catches and logs its own errors instead.
        /// </summary>
        async void MakePaymentClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Constant.Product_Page = "false";
                // new Uri throws on a malformed URL string, and that is caught and logged like a
                // launch failure.
                await Launcher.OpenAsync(new Uri(Constant.payment_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void FavProductsTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The resource indexer throws if the key is missing, which is caught below; the
                // value becomes the title passed to FavoritePage.
                var title = Application.Current.Resources["cta_favourite_products"].ToString();
                await Navigation.PushAsync(new FavoritePage(title));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Opens the same FavoritePage type as FavProductsTapped and differs only in the resource
        /// key used for the title.
        /// </summary>
        async void FavGalleryTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                var title = Application.Current.Resources["cta_favourite_galleries"].ToString();
                await Navigation.PushAsync(new FavoritePage(title));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void OnlineSlabYardTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.slab_yard_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void JustDesignTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.just_design_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void JustImagineTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.just_imagine_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void GetSocialTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new GetSocial());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void ContactUsTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.contact_us_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Has no try/catch of its own and hands the work directly to RateApp from the IAppRating
        /// interface.
        /// </summary>
        void RateOurAppTapped(System.Object sender, System.EventArgs e)
        {
            RateApp();
        }
        async void PrivacyPolicyTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.PRIVACY_POLICY_URL));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void TermsofUseTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.TERMS_OF_USET_URL));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void AccessibilityTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.ACCESSIBILITY_URL));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Follows the same open-URL pattern as the other link handlers above, with
        /// Constant.DO_NOT_SELL_URL as the target.
        /// </summary>
        async void DoNotSellTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.DO_NOT_SELL_URL));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
