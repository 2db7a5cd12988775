/*
 * Builds, in code, a page of social-network links. It has an iOS-only top strip, a black header
 * with a back control and an upper-cased title, and six tappable rows. Each row opens an external
 * URL through Launcher. The constructor builds the view tree before it sets the title, and
 * OnAppearing later sizes the iOS strip and bottom padding from HomePage.safeAreaInset. Tap
 * handlers log any exception through ExceptionHandling instead of letting it escape.
 */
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
        /// <summary>
        /// Shown only on iOS; its initial 15 height is replaced by the safe-area top inset in
        /// OnAppearing.
        /// </summary>
        private StackLayout bgiOSSafeAreaTop;
        private StackLayout CloseBtn;
        private Label lbl_Title;

        public GetSocial()
        {
            // Must run before the next lines, because lbl_Title is created here; swapping the
            // order would dereference a null label.
            InitializeComponent();
            Constant.Product_Page = "false";
            lbl_Title.Text = Application.Current.Resources["cta_get_social"].ToString().ToUpper();
        }
        /// <summary>
        /// Header is a single 54-high grid cell in which CloseBtn and lbl_Title overlap; the
        /// title's 44 left and right margins equal the 44-wide close area, so centered text never
        /// sits under the chevron.
        /// </summary>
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
            socialList.Children.Add(CreateSocialRow(24, "youtube_icon_font", "youtube", youtubeTapped));
            socialList.Children.Add(CreateSeparator());

            var mainStack = new StackLayout { Spacing = 0 };
            mainStack.Children.Add(bgiOSSafeAreaTop);
            mainStack.Children.Add(header);
            mainStack.Children.Add(socialList);

            var root = new Grid();
            root.Children.Add(mainStack);
            Content = root;
        }

        /// <summary>
        /// Direct cast, so a resource of a different type throws InvalidCastException.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// glyphKey and textKey are resource keys, not literal text, and iconWidth varies per brand
        /// (19 to 24). The handler is attached to the whole 54-high row, so a tap anywhere on the
        /// row fires it.
        /// </summary>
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

        /// <summary>
        /// Drawn between rows, and after the last one, as a 0.5-high line.
        /// </summary>
        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = 0.5,
                BackgroundColor = GetResource<Color>("az_border_color")
            };
        }

        /// <summary>
        /// Runs on every appearance, not once. On iOS with insets of top 44 and bottom 34, the
        /// strip becomes 44 high and the page gets 34 bottom padding.
        /// </summary>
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
        /// <summary>
        /// Same pattern as the five handlers below: new Uri throws on a malformed string, and that
        /// or a launcher failure is caught and logged, so the async void handler never throws into
        /// the UI.
        /// </summary>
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
        async void youtubeTapped(object sender, EventArgs e)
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
        /// <summary>
        /// Returns to the previous page by removing this one from the navigation stack.
        /// </summary>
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
