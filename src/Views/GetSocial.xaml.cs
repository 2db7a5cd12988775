using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DorraLio.Common;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetSocial : ContentPage
    {
        public GetSocial()
        {
            InitializeComponent();
            Constant.Product_Page = "false";
            lbl_Title.Text = Application.Current.Resources["cta_get_social"].ToString().ToUpper();
        }
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Constant.Product_Page = "false";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    this.Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);

                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void TwitterTapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.social_link_twitter_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void FacebookTapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.social_link_facebook_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void houzzTapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.social_link_houzz_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void pintrestTapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.social_link_pintrest_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void instaTapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.social_link_instagram_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void yotubeTapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.social_link_youtube_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                this.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void snapchatTapped(object sender, EventArgs e)
        {
        }
    }
}
