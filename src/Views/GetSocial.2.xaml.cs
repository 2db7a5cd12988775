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
        private StackLayout bgiOSSafeAreaTop;
        private StackLayout CloseBtn;
        private Label lbl_Title;

        public GetSocial()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

        }

        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);

            bgiOSSafeAreaTop = new StackLayout
            {
                HeightRequest = 15,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Black,
                IsVisible = Device.RuntimePlatform == Device.iOS
            };

            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += CloseClick_Tapped;

            CloseBtn = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 44,
                WidthRequest = 44
            };
            CloseBtn.GestureRecognizers.Add(closeTap);
            CloseBtn.Children.Add(new Image
            {
                Source = "chevron_down_white",
                Rotation = 90,
                WidthRequest = 16,
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(16, 0, 0, 0)
            });

            lbl_Title = new Label
            {
                FontSize = 17,
                Margin = new Thickness(44, 0, 44, 0),
                FontFamily = GetResource<string>("Arial-Regular"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var header = new Grid { BackgroundColor = Color.Black };
            header.RowDefinitions.Add(new RowDefinition { Height = 54 });
            header.Children.Add(CloseBtn);
            header.Children.Add(lbl_Title);

            var socialList = new StackLayout { Spacing = 0 };
            socialList.Children.Add(CreateSocialRow(21, "twitter_icon_font", "twitter", TwitterTapped));
            socialList.Children.Add(CreateSeparator());
            socialList.Children.Add(CreateSocialRow(21, "fb_icon_font", "facebook", FacebookTapped));
            socialList.Children.Add(CreateSeparator());
            socialList.Children.Add(CreateSocialRow(19, "houzz_icon_font", "houzz", houzzTapped));
            socialList.Children.Add(CreateSeparator());
            socialList.Children.Add(CreateSocialRow(21, "pintrest_icon_font", "pintrest", pintrestTapped));
            socialList.Children.Add(CreateSeparator());
            socialList.Children.Add(CreateSocialRow(19, "insta_icon_font", "instagram", instaTapped));
            socialList.Children.Add(CreateSeparator());
            socialList.Children.Add(CreateSocialRow(24, "youtube_icon_font", "youtube", yotubeTapped));
            socialList.Children.Add(CreateSeparator());

            var mainStack = new StackLayout { Spacing = 0 };
            mainStack.Children.Add(bgiOSSafeAreaTop);
            mainStack.Children.Add(header);
            mainStack.Children.Add(socialList);

            var root = new Grid();
            root.Children.Add(mainStack);
            Content = root;
        }

        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static StackLayout CreateSocialRow(double iconWidth, string glyphKey, string textKey, EventHandler tapped)
        {
            var row = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(14, 0, 0, 0),
                HeightRequest = 54,
                Orientation = StackOrientation.Horizontal
            };

            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            row.GestureRecognizers.Add(tap);

            row.Children.Add(new Image
            {
                WidthRequest = iconWidth,
                HeightRequest = 25,
                Source = new FontImageSource
                {
                    FontFamily = GetResource<string>("Font-Awesome-5-Brands-Regular"),
                    Glyph = GetResource<string>(glyphKey),
                    Color = GetResource<Color>("az_black_text_color")
                }
            });

            row.Children.Add(new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = GetResource<string>(textKey),
                FontSize = 17,
                FontFamily = GetResource<string>("Arial-Regular"),
                TextColor = GetResource<Color>("az_black_text_color")
            });

            return row;
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = 0.5,
                BackgroundColor = GetResource<Color>("az_border_color")
            };
        }

        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
                VMHelper.settingPageShowing = false;
            }
            catch (Exception ex)
            {

            }


        }

        private async void FacebookTapped(object sender, EventArgs e)
        {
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

        private async void yotubeTapped(object sender, EventArgs e)
        {
            NavigationHelper.HomeShare(Helpers.AppResource.com_zennovik_obtelor + "/default.aspx?keyword=" + Helpers.AppResource.YouTube + "&TabIndex=0", "YouTube", SuccessYouTubekUrl, null);
        }
    }
}
