/*
 * Builds the gallery details page in code: a black header with close, share and favourite icons,
 * then a colour grid whose header holds the photo carousel, title, description and call-to-action
 * button.
 */
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DorraLio.Models;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;

namespace DorraLio.Views
{
    public partial class GalleryDetailsPage : ContentPage
    {
        private GalleryDetailsPage GalleryDetailPage;
        private StackLayout bgiOSSafeAreaTop;
        private StackLayout CloseBtn;
        private StackLayout Add_fav;
        private StackLayout remove_fav;
        private CollectionView AvaliableColorList;
        private StackLayout outerStack;
        private CarouselView ProductDetailBannerCarousel;
        private StackLayout innerStack;
        private Button product_Detail_Cta_btn;
        private Frame AddtoFavCTA;
        private Frame RemoveFavCTA;

        /// <summary>
        /// The favourite frames share grid row 2 with the list and sit at its bottom, over the
        /// list; the list's 60-high footer matches their height so the last items can scroll clear.
        /// </summary>
        private void InitializeComponent()
        {
            object Resource(string key) => Application.Current.Resources[key];

            GalleryDetailPage = this;
            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Top safe area filler, shown on iOS only
            bgiOSSafeAreaTop = new StackLayout
            {
                BackgroundColor = Color.Black,
                HeightRequest = 15,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.iOS
            };
            Grid.SetRow(bgiOSSafeAreaTop, 0);
            mainGrid.Children.Add(bgiOSSafeAreaTop);

            // Header bar
            var headerBar = new StackLayout
            {
                BackgroundColor = Color.Black,
                HeightRequest = 54,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerBar, 1);

            CloseBtn = new StackLayout
            {
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 44
            };
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += CloseClick_Tapped;
            CloseBtn.GestureRecognizers.Add(closeTap);
            CloseBtn.Children.Add(new Image
            {
                Margin = new Thickness(16, 0, 0, 0),
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Start,
                Rotation = 90,
                Source = "chevron_down_white",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 16
            });
            headerBar.Children.Add(CloseBtn);

            var shareButton = new StackLayout
            {
                Padding = new Thickness(16, 0),
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.End
            };
            var shareTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            shareTap.Tapped += ic_share_Tapped;
            shareButton.GestureRecognizers.Add(shareTap);
            shareButton.Children.Add(new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                Source = "ic_share",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 14
            });
            headerBar.Children.Add(shareButton);

            Add_fav = new StackLayout
            {
                Padding = new Thickness(16, 0),
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.End
            };
            Add_fav.SetBinding(VisualElement.IsVisibleProperty, "add_fav_Isvisible");
            var addFavTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            addFavTap.Tapped += ic_fav_Tapped;
            Add_fav.GestureRecognizers.Add(addFavTap);
            Add_fav.Children.Add(new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
                Source = new FontImageSource
                {
                    FontFamily = (string)Resource("Font-Awesome-5-Pro-Light"),
                    Glyph = (string)Resource("heart_icon_font"),
                    Color = Color.White
                }
            });
            headerBar.Children.Add(Add_fav);

            remove_fav = new StackLayout
            {
                Padding = new Thickness(16, 0),
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.End
            };
            remove_fav.SetBinding(VisualElement.IsVisibleProperty, "remove_fav_IsVisible");
            var removeFavTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            removeFavTap.Tapped += ic_remove_fav_Tapped;
            remove_fav.GestureRecognizers.Add(removeFavTap);
            remove_fav.Children.Add(new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
                Source = new FontImageSource
                {
                    FontFamily = (string)Resource("Font-Awesome-5-Pro-Solid"),
                    Glyph = (string)Resource("heart_icon_font"),
                    Color = Color.White
                }
            });
            headerBar.Children.Add(remove_fav);
            mainGrid.Children.Add(headerBar);

            // Available colours list, with the gallery details as its header
            AvaliableColorList = new CollectionView
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(AvaliableColorList, 2);
            AvaliableColorList.SetBinding(ItemsView.ItemsSourceProperty, "variations");

            var listHeader = new StackLayout
            {
                Padding = new Thickness(-2, -2, -2, 20),
                Spacing = 0
            };

            outerStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var bannerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            var bannerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            bannerGrid.SetBinding(VisualElement.IsVisibleProperty, "CarouselViewVisiblity");

            ProductDetailBannerCarousel = new CarouselView
            {
                BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            ProductDetailBannerCarousel.SetBinding(ItemsView.ItemsSourceProperty, "galleryPhotos");
            ProductDetailBannerCarousel.SetBinding(CarouselView.PositionProperty, "CarouselImagePosition");
            ProductDetailBannerCarousel.SetBinding(CarouselView.PositionChangedCommandProperty, "CarouselPositionChangedCommand");
            ProductDetailBannerCarousel.ItemTemplate = CreateBannerPhotoTemplate();
            bannerGrid.Children.Add(ProductDetailBannerCarousel);

            var indicatorView = new ContentView
            {
                Margin = new Thickness(0, 0, 0, 16),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            indicatorView.SetBinding(ContentView.ContentProperty, "IndicatorGRID");
            bannerGrid.Children.Add(indicatorView);

            bannerStack.Children.Add(bannerGrid);
            outerStack.Children.Add(bannerStack);

            innerStack = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 0),
                Spacing = 0
            };

            var titleLabel = new Label
            {
                Margin = new Thickness(0, 17, 0, 0),
                FontFamily = (string)Resource("Montserrat-Medium"),
                FontSize = 34,
                TextColor = (Color)Resource("az_black_text_color")
            };
            titleLabel.SetBinding(Label.TextProperty, "ProductDetail.displayName");
            innerStack.Children.Add(titleLabel);

            var descriptionView = new ContentView
            {
                Margin = new Thickness(0, 12, 0, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            descriptionView.SetBinding(ContentView.ContentProperty,
                new Binding("GalleryDesc", converter: (IValueConverter)Resource("HTMLtoView")));
            innerStack.Children.Add(descriptionView);

            product_Detail_Cta_btn = new Button
            {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                BorderColor = (Color)Resource("az_black_text_color"),
                BorderWidth = 2,
                CornerRadius = 0,
                FontFamily = (string)Resource("Montserrat-Bold"),
                FontSize = 13,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.Center,
                Text = (string)Resource("cta_product_details"),
                TextColor = (Color)Resource("az_black_text_color"),
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 194
            };
            product_Detail_Cta_btn.Clicked += ProductDetailsCtaCliked;
            innerStack.Children.Add(product_Detail_Cta_btn);

            outerStack.Children.Add(innerStack);
            listHeader.Children.Add(outerStack);

            var availableColorsHeader = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                BackgroundColor = (Color)Resource("az_avaliable_bg_color"),
                Spacing = 0
            };
            availableColorsHeader.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("HideAvailableColorVisiblity", converter: (IValueConverter)Resource("BooleanInverter")));
            availableColorsHeader.Children.Add(new BoxView
            {
                BackgroundColor = (Color)Resource("az_border_color"),
                HeightRequest = 1
            });
            availableColorsHeader.Children.Add(new Label
            {
                Margin = new Thickness(10, 10, 0, 10),
                FontFamily = (string)Resource("Arial-Regular"),
                FontSize = 12,
                LineHeight = 1.2,
                Text = (string)Resource("available_colors"),
                TextColor = (Color)Resource("az_avaliable_color")
            });
            listHeader.Children.Add(availableColorsHeader);

            AvaliableColorList.Header = listHeader;

            var colorsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                HorizontalItemSpacing = 0,
                VerticalItemSpacing = 0
            };
            colorsLayout.SetBinding(GridItemsLayout.SpanProperty, "SpanValue");
            AvaliableColorList.ItemsLayout = colorsLayout;

            AvaliableColorList.ItemTemplate = CreateAvailableColorTemplate();

            AvaliableColorList.Footer = new StackLayout
            {
                HeightRequest = 60,
                Spacing = 0
            };
            mainGrid.Children.Add(AvaliableColorList);

            // Add to favourites button
            AddtoFavCTA = new Frame
            {
                Margin = new Thickness(-2, 24, 0, 0),
                Padding = new Thickness(0),
                BackgroundColor = (Color)Resource("dorralio_blue"),
                CornerRadius = 0,
                HasShadow = false,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(AddtoFavCTA, 2);
            AddtoFavCTA.SetBinding(VisualElement.IsVisibleProperty, "add_fav_Isvisible");
            var addToFavouritesTap = new TapGestureRecognizer();
            addToFavouritesTap.Tapped += cta_add_to_favourites_Tapped;
            AddtoFavCTA.GestureRecognizers.Add(addToFavouritesTap);

            var addToFavContent = new StackLayout
            {
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                VerticalOptions = LayoutOptions.Center
            };
            addToFavContent.Children.Add(new Label
            {
                FontFamily = (string)Resource("Font-Awesome-5-Pro-Light"),
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start,
                Text = (string)Resource("heart_icon_font"),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });
            addToFavContent.Children.Add(new Label
            {
                FontFamily = (string)Resource("Arial-Regular"),
                FontSize = 17,
                LineHeight = 1.17,
                Text = (string)Resource("cta_add_to_favourites"),
                TextColor = Color.White
            });
            AddtoFavCTA.Content = addToFavContent;
            mainGrid.Children.Add(AddtoFavCTA);

            // Remove from favourites button
            RemoveFavCTA = new Frame
            {
                Margin = new Thickness(-2, 24, 0, 0),
                Padding = new Thickness(0),
                BackgroundColor = (Color)Resource("az_border_color"),
                CornerRadius = 0,
                HasShadow = false,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(RemoveFavCTA, 2);
            RemoveFavCTA.SetBinding(VisualElement.IsVisibleProperty, "remove_fav_IsVisible");
            var removeFromFavouritesTap = new TapGestureRecognizer();
            removeFromFavouritesTap.Tapped += cta_remove_to_favourites_Tapped;
            RemoveFavCTA.GestureRecognizers.Add(removeFromFavouritesTap);

            var removeFavContent = new StackLayout
            {
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                VerticalOptions = LayoutOptions.Center
            };
            removeFavContent.Children.Add(new Image
            {
                HeightRequest = 18,
                WidthRequest = 15,
                Source = new FontImageSource
                {
                    FontFamily = (string)Resource("Font-Awesome-5-Pro-Solid"),
                    Glyph = (string)Resource("heart_icon_font"),
                    Color = Color.White
                }
            });
            removeFavContent.Children.Add(new Label
            {
                FontFamily = (string)Resource("Arial-Regular"),
                FontSize = 17,
                LineHeight = 1.17,
                Text = (string)Resource("remove_favourties"),
                TextColor = Color.White
            });
            RemoveFavCTA.Content = removeFavContent;
            mainGrid.Children.Add(RemoveFavCTA);

            Content = mainGrid;
        }
    }
}
