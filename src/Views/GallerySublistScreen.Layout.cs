/*
 * Builds the page's view tree in code: a header, a scrolling carousel with details and an options
 * list, and favourite bars stacked in the bottom row. It registers twelve named elements and
 * stores them in fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.Views
{
    public partial class GallerySublistScreen : ContentPage
    {
        private GallerySublistScreen productsDetailPage;
        private StackLayout bgiOSSafeAreaTop;
        private StackLayout CloseBtn;
        private Label lbl_Title;
        private CarouselView ProductsListView;
        private StackLayout outerStack;
        private StackLayout innerStack;
        private Button product_Detail_Cta_btn;
        private CollectionView AvaliableColorList;
        private StackLayout FooterSpace;
        private Frame AddtoFavCTA;
        private Frame RemoveFavCTA;

        /// <summary>
        /// The favourite tap looks up its command through the carousel's BindingContext rather than
        /// its own.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            var pageGrid = new Grid { Margin = new Thickness(0), RowSpacing = 0 };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(54) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var safeAreaTop = new StackLayout
            {
                BackgroundColor = Color.Black,
                HeightRequest = 15,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.iOS
            };
            pageGrid.Children.Add(safeAreaTop);

            var header = new Grid
            {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(header, 1);

            var closeButton = new StackLayout
            {
                HeightRequest = 54,
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 44
            };
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += CloseClick_Tapped;
            closeButton.GestureRecognizers.Add(closeTap);
            closeButton.Children.Add(new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = (string)resources["Font-Awesome-5-Pro-Light"],
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start,
                Text = (string)resources["close_icon_font"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });
            header.Children.Add(closeButton);

            var titleLabel = new Label
            {
                Margin = new Thickness(44, 0, 44, 0),
                FontFamily = (string)resources["Arial-Regular"],
                FontSize = 17,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Text = "",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            header.Children.Add(titleLabel);
            pageGrid.Children.Add(header);

            var scrollView = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(scrollView, 2);

            var contentGrid = new Grid { Margin = new Thickness(0) };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var mediaGrid = new Grid { Margin = new Thickness(0) };
            mediaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mediaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mediaGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var carousel = new CarouselView
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            carousel.SetBinding(ItemsView.ItemsSourceProperty, "ProductsList");
            carousel.SetBinding(CarouselView.PositionProperty, "CarouselImagePosition");
            carousel.SetBinding(CarouselView.PositionChangedCommandProperty, "CarouselPositionChangedCommand");
            carousel.SetBinding(CarouselView.PositionChangedCommandParameterProperty, ".");
            carousel.ItemTemplate = CreateBannerImageTemplate();
            mediaGrid.Children.Add(carousel);

            var favouriteBadge = new Grid
            {
                Padding = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            var favouriteTap = new TapGestureRecognizer();
            favouriteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FavouriteIconClicked", source: carousel));
            favouriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            favouriteBadge.GestureRecognizers.Add(favouriteTap);

            var favouriteState = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)resources["Font-Awesome-5-Pro-Solid"],
                    Glyph = "\uF111",
                    Color = (Color)resources["dorralio_blue"]
                }
            };
            var isFavouriteTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("isFav"), Value = "True" };
            isFavouriteTrigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new FontImageSource
                {
                    FontFamily = (string)resources["Font-Awesome-5-Pro-Solid"],
                    Glyph = "\uF111",
                    Color = (Color)resources["dorralio_blue"]
                }
            });
            isFavouriteTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
            favouriteState.Triggers.Add(isFavouriteTrigger);
            var notFavouriteTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("isFav"), Value = "False" };
            notFavouriteTrigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new FontImageSource
                {
                    FontFamily = (string)resources["Font-Awesome-5-Pro-Solid"],
                    Glyph = "\uF111",
                    Color = new Color(0.6078431606292725d, 0.6078431606292725d, 0.6078431606292725d, 1d)
                }
            });
            notFavouriteTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.35d });
            favouriteState.Triggers.Add(notFavouriteTrigger);
            favouriteBadge.Children.Add(favouriteState);

            favouriteBadge.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.7d,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)resources["Font-Awesome-5-Pro-Light"],
                    Glyph = "\uF111",
                    Color = Color.White
                }
            });

            favouriteBadge.Children.Add(new Label
            {
                FontFamily = (string)resources["Font-Awesome-5-Pro-Solid"],
                FontSize = 11,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "\uF004",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });
            mediaGrid.Children.Add(favouriteBadge);

            var indicatorView = new ContentView
            {
                Margin = new Thickness(0, 20, 0, 0),
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(indicatorView, 1);
            indicatorView.SetBinding(ContentView.ContentProperty, "IndicatorGRID");
            mediaGrid.Children.Add(indicatorView);

            var detailsStack = new StackLayout();
            Grid.SetRow(detailsStack, 3);
            detailsStack.SetBinding(VisualElement.IsVisibleProperty, "Displayname");

            var outerStackLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            var innerStackLayout = new StackLayout { Spacing = 0 };

            var nameLabel = new Label
            {
                Margin = new Thickness(10, 5, 0, 0),
                FontFamily = (string)resources["Montserrat-SemiBold"],
                FontSize = 24,
                TextColor = (Color)resources["az_black_text_color"]
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("ProductDetail.displayName", converter: (IValueConverter)resources["LowerToUpper"], converterParameter: "u"));
            innerStackLayout.Children.Add(nameLabel);

            var descriptionView = new ContentView
            {
                Margin = new Thickness(10, 10, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            descriptionView.SetBinding(ContentView.ContentProperty, new Binding("GalleryDesc", converter: (IValueConverter)resources["HTMLtoView"]));
            innerStackLayout.Children.Add(descriptionView);

            var detailsButton = new Button
            {
                BackgroundColor = Color.Transparent,
                BorderColor = (Color)resources["az_black_text_color"],
                BorderWidth = 2,
                CornerRadius = 0,
                FontFamily = (string)resources["Montserrat-SemiBold"],
                FontSize = 13,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.Center,
                Text = (string)resources["cta_product_details"],
                TextColor = (Color)resources["az_black_text_color"],
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 194
            };
            detailsButton.Clicked += ProductDetailsCtaCliked;
            innerStackLayout.Children.Add(detailsButton);

            outerStackLayout.Children.Add(innerStackLayout);
            detailsStack.Children.Add(outerStackLayout);

            var optionsHeader = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 20),
                BackgroundColor = (Color)resources["az_avaliable_bg_color"],
                Spacing = 0
            };
            optionsHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("HideAvailableColorVisiblity", converter: (IValueConverter)resources["BooleanInverter"]));
            optionsHeader.Children.Add(new BoxView
            {
                BackgroundColor = (Color)resources["az_border_color"],
                HeightRequest = 1
            });
            optionsHeader.Children.Add(new Label
            {
                Margin = new Thickness(10, 10, 0, 10),
                FontFamily = (string)resources["Arial-Regular"],
                FontSize = 12,
                LineHeight = 1.2d,
                Text = (string)resources["available_options"],
                TextColor = (Color)resources["az_avaliable_color"]
            });
            detailsStack.Children.Add(optionsHeader);

            mediaGrid.Children.Add(detailsStack);
            contentGrid.Children.Add(mediaGrid);

            var colorItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                HorizontalItemSpacing = 0,
                VerticalItemSpacing = 0
            };
            colorItemsLayout.SetBinding(GridItemsLayout.SpanProperty, "SpanValue");

            var footerSpace = new StackLayout { HeightRequest = 48 };

            var colorList = new CollectionView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = colorItemsLayout
            };
            Grid.SetRow(colorList, 1);
            colorList.SetBinding(VisualElement.HeightRequestProperty, "AvailableColorHeight");
            colorList.SetBinding(VisualElement.IsVisibleProperty, new Binding("HideAvailableColorVisiblity", converter: (IValueConverter)resources["BooleanInverter"]));
            colorList.SetBinding(ItemsView.ItemsSourceProperty, "variations");
            colorList.ItemTemplate = new DataTemplate(LoadDataTemplate);
            colorList.Footer = footerSpace;
            contentGrid.Children.Add(colorList);

            scrollView.Content = contentGrid;
            pageGrid.Children.Add(scrollView);

            var addToFavouritesFrame = new Frame
            {
                Margin = new Thickness(-5, 0, -5, -5),
                Padding = new Thickness(0),
                BackgroundColor = (Color)resources["dorralio_blue"],
                HasShadow = false,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(addToFavouritesFrame, 3);
            var addToFavouritesStack = new StackLayout
            {
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                VerticalOptions = LayoutOptions.Center
            };
            var addToFavouritesTap = new TapGestureRecognizer();
            addToFavouritesTap.Tapped += cta_add_to_favourites_Tapped;
            addToFavouritesStack.GestureRecognizers.Add(addToFavouritesTap);
            addToFavouritesStack.Children.Add(new Label
            {
                FontFamily = (string)resources["Font-Awesome-5-Pro-Light"],
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start,
                Text = (string)resources["heart_icon_font"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });
            addToFavouritesStack.Children.Add(new Label
            {
                FontSize = 17,
                LineHeight = 1.17d,
                Text = (string)resources["cta_add_to_favourites"],
                TextColor = Color.White
            });
            addToFavouritesFrame.Content = addToFavouritesStack;
            pageGrid.Children.Add(addToFavouritesFrame);

            var removeFavouritesFrame = new Frame
            {
                Margin = new Thickness(-5, 0, -5, -15),
                Padding = new Thickness(0),
                BackgroundColor = (Color)resources["az_border_color"],
                HasShadow = false,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(removeFavouritesFrame, 3);
            removeFavouritesFrame.SetBinding(VisualElement.IsVisibleProperty, "remove_fav_IsVisible");
            var removeFavouritesStack = new StackLayout
            {
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                VerticalOptions = LayoutOptions.Center
            };
            var removeFavouritesTap = new TapGestureRecognizer();
            removeFavouritesTap.Tapped += cta_remove_to_favourites_Tapped;
            removeFavouritesStack.GestureRecognizers.Add(removeFavouritesTap);
            removeFavouritesStack.Children.Add(new Image
            {
                HeightRequest = 18,
                WidthRequest = 15,
                Source = new FontImageSource
                {
                    FontFamily = (string)resources["Font-Awesome-5-Pro-Solid"],
                    Glyph = (string)resources["heart_icon_font"],
                    Color = Color.White
                }
            });
            removeFavouritesStack.Children.Add(new Label
            {
                FontSize = 17,
                LineHeight = 1.17d,
                Text = (string)resources["remove_favourties"],
                TextColor = Color.White
            });
            removeFavouritesFrame.Content = removeFavouritesStack;
            pageGrid.Children.Add(removeFavouritesFrame);

            Register("productsDetailPage", this);
            Register("bgiOSSafeAreaTop", safeAreaTop);
            Register("CloseBtn", closeButton);
            Register("lbl_Title", titleLabel);
            Register("ProductsListView", carousel);
            Register("outerStack", outerStackLayout);
            Register("innerStack", innerStackLayout);
            Register("product_Detail_Cta_btn", detailsButton);
            Register("AvaliableColorList", colorList);
            Register("FooterSpace", footerSpace);
            Register("AddtoFavCTA", addToFavouritesFrame);
            Register("RemoveFavCTA", removeFavouritesFrame);

            productsDetailPage = this;
            bgiOSSafeAreaTop = safeAreaTop;
            CloseBtn = closeButton;
            lbl_Title = titleLabel;
            ProductsListView = carousel;
            outerStack = outerStackLayout;
            innerStack = innerStackLayout;
            product_Detail_Cta_btn = detailsButton;
            AvaliableColorList = colorList;
            FooterSpace = footerSpace;
            AddtoFavCTA = addToFavouritesFrame;
            RemoveFavCTA = removeFavouritesFrame;

            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);
            Content = pageGrid;
        }
    }
}
