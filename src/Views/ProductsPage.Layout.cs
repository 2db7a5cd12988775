/*
 * Builds the products page's whole visual tree in code and wires its gestures and view-model
 * bindings. InitializeComponent lays out a three-row root grid: an iOS-only top strip, a black
 * header with close and search taps, and a category CollectionView that fills the rest. The list's
 * scrolling header holds the banner carousel and a tab bar, which starts hidden; CreateTab builds
 * each tab, and LoadProductCategoryTemplate builds one grid cell per category. A product finder
 * button floats over the bottom of the list. GetStaticResource resolves every font, colour and
 * converter from the application resources.
 */
using System;
using System.Runtime.CompilerServices;
using DorraLio.CustomControl;
using FFImageLoading.Forms;
using DorraLio.ViewModels;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    public partial class ProductsPage : ContentPage
    {
        /// <summary>
        /// Holds this page so the item template can bind to the page's BindingContext instead of
        /// each item's context.
        /// </summary>
        private ProductsPage productsPage;
        private StackLayout bgiOSSafeAreaTop;
        private StackLayout CloseBtn;
        private Label lbl_Title;
        private CollectionView ProductCategoryListView;
        private StackLayout BannerStack;
        private CarouselView ProductBannerCarousel;
        private Grid Tabs;
        private StackLayout FooterSpace;
        private Frame ProductFinder;

        public int Isvisited;

        /// <summary>
        /// Property paths in the bindings set here resolve against whatever BindingContext the page
        /// is given. The finder button spans rows 0 to 2 and is end-aligned, so it floats over the
        /// bottom of the list. The list's 48-unit footer matches the button's height, so the last
        /// row can scroll out from under it. Tabs starts hidden, and nothing in this method makes
        /// it visible.
        /// </summary>
        private void InitializeComponent()
        {
            productsPage = this;
            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Top safe area strip
            bgiOSSafeAreaTop = new StackLayout
            {
                HeightRequest = 15,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Black,
                IsVisible = Device.RuntimePlatform == Device.iOS
            };
            Grid.SetRow(bgiOSSafeAreaTop, 0);
            rootGrid.Children.Add(bgiOSSafeAreaTop);

            // Header
            var headerGrid = new Grid
            {
                BackgroundColor = Color.Black,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerGrid, 1);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(54) });

            CloseBtn = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 44,
                WidthRequest = 44
            };
            Grid.SetRow(CloseBtn, 0);
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += CloseClick_Tapped;
            CloseBtn.GestureRecognizers.Add(closeTap);
            CloseBtn.Children.Add(new Label
            {
                FontFamily = GetStaticResource<string>("Font-Awesome-5-Pro-Light"),
                Margin = new Thickness(16, 0, 0, 0),
                Text = GetStaticResource<string>("close_icon_font"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 20,
                TextColor = Color.White
            });
            headerGrid.Children.Add(CloseBtn);

            lbl_Title = new Label
            {
                Text = "PRODUCTS",
                FontSize = 17,
                Margin = new Thickness(44, 0, 44, 0),
                FontFamily = GetStaticResource<string>("Arial-Regular"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(lbl_Title, 0);
            headerGrid.Children.Add(lbl_Title);

            var searchStack = new StackLayout
            {
                WidthRequest = 44,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(searchStack, 0);
            var searchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            searchTap.Tapped += SearchTapped;
            searchStack.GestureRecognizers.Add(searchTap);
            searchStack.Children.Add(new Image
            {
                Source = "ic_search",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 8, 16, 8),
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 18
            });
            headerGrid.Children.Add(searchStack);
            rootGrid.Children.Add(headerGrid);

            // Product category list
            ProductCategoryListView = new CollectionView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(ProductCategoryListView, 2);
            ProductCategoryListView.SetBinding(ItemsView.ItemsSourceProperty, "productCategoryList");

            BannerStack = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0, 0, 0, 24)
            };

            ProductBannerCarousel = new CarouselView
            {
                Margin = new Thickness(-1),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            ProductBannerCarousel.SetBinding(ItemsView.ItemsSourceProperty, "slides");
            ProductBannerCarousel.ItemTemplate = LoadBannerTemplate();
            BannerStack.Children.Add(ProductBannerCarousel);

            Tabs = new Grid
            {
                BackgroundColor = Color.White,
                ColumnSpacing = 0,
                Margin = new Thickness(0, 20, 0, 0),
                IsVisible = false
            };
            Grid.SetRow(Tabs, 0);
            Tabs.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            var tabsFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(2),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(8, 0, 8, 0)
            };
            Grid.SetRow(tabsFrame, 0);

            var tabsGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            tabsGrid.Children.Add(CreateTab(0, "TILE", "SelectTileCommand", "TileTabTextColor", "IsTileSelected", "IsTileBorderLineVisible", LayoutOptions.CenterAndExpand, LineBreakMode.WordWrap));
            tabsGrid.Children.Add(CreateTab(1, "SLAB", "SelectSlabCommand", "SlabTabtextColor", "IsSlabSelected", "IsSlabBorderLineVisible", LayoutOptions.Center, LineBreakMode.WordWrap));
            tabsGrid.Children.Add(CreateTab(2, "OUTER LIMITS", "SelectOuterCommand", "OuterLimitTabtextColor", "IsOuterLimitSelected", "IsOuterLimitBorderLineVisible", LayoutOptions.Center, LineBreakMode.TailTruncation));

            tabsFrame.Content = tabsGrid;
            Tabs.Children.Add(tabsFrame);
            BannerStack.Children.Add(Tabs);
            ProductCategoryListView.Header = BannerStack;

            FooterSpace = new StackLayout { HeightRequest = 48 };
            ProductCategoryListView.Footer = FooterSpace;

            var itemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0
            };
            itemsLayout.SetBinding(GridItemsLayout.SpanProperty, "SpanValue");
            ProductCategoryListView.ItemsLayout = itemsLayout;
            ProductCategoryListView.ItemTemplate = new DataTemplate(LoadProductCategoryTemplate);
            rootGrid.Children.Add(ProductCategoryListView);

            // Product finder button
            ProductFinder = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                WidthRequest = 170,
                HasShadow = true,
                HeightRequest = 48,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 18),
                CornerRadius = 24,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.White
            };
            Grid.SetRow(ProductFinder, 0);
            Grid.SetRowSpan(ProductFinder, 3);
            var finderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            finderTap.Tapped += ProductFinder_Tapped;
            ProductFinder.GestureRecognizers.Add(finderTap);

            var finderStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            finderStack.Children.Add(new Image
            {
                Source = "ic_filter",
                HeightRequest = 14,
                WidthRequest = 12
            });
            finderStack.Children.Add(new Label
            {
                Text = GetStaticResource<string>("product_finder"),
                TextColor = GetStaticResource<Color>("dorralio_blue"),
                FontSize = 12,
                LineHeight = 1.16,
                FontFamily = GetStaticResource<string>("Montserrat-SemiBold")
            });
            ProductFinder.Content = finderStack;
            rootGrid.Children.Add(ProductFinder);

            Content = rootGrid;
        }

        /// <summary>
        /// Builds one tab cell in the given column of the three-column tab grid. The tap command,
        /// text colour and font size are bound to view-model paths. Two bars sit under the label: a
        /// blue underline shown by selectedPath and a grey border line shown by boxViewPath. For
        /// example, column 2 passes "OUTER LIMITS" with TailTruncation, so the longest caption is
        /// cut with an ellipsis rather than wrapped.
        /// </summary>
        private StackLayout CreateTab(int column, string text, string commandPath, string textColorPath, string selectedPath, string boxViewPath, LayoutOptions labelHorizontalOptions, LineBreakMode lineBreakMode)
        {
            var tab = new StackLayout();
            Grid.SetColumn(tab, column);

            var tap = new TapGestureRecognizer();
            // The command is bound by path, so a tap does nothing until the context exposes that
            // command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            tab.GestureRecognizers.Add(tap);

            var label = new Label
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = labelHorizontalOptions,
                LineBreakMode = lineBreakMode,
                Text = text,
                FontFamily = GetStaticResource<string>("Montserrat-Bold")
            };
            label.SetBinding(Label.TextColorProperty, textColorPath);
            // Every tab shares one font-size path, so the three captions always change size
            // together.
            label.SetBinding(Label.FontSizeProperty, "ProductCategoryFontSize");
            tab.Children.Add(label);

            var selectedLine = new BoxView
            {
                HeightRequest = 1.5,
                CornerRadius = 1,
                BackgroundColor = GetStaticResource<Color>("dorralio_blue"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            selectedLine.SetBinding(VisualElement.IsVisibleProperty, selectedPath);
            tab.Children.Add(selectedLine);

            var borderLine = new CustomBoxView
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetStaticResource<Color>("az_border_color")
            };
            borderLine.SetBinding(VisualElement.IsVisibleProperty, boxViewPath);
            tab.Children.Add(borderLine);

            return tab;
        }

        /// <summary>
        /// Passed as a DataTemplate factory, so the CollectionView calls it for each cell it
        /// creates and gets a fresh view tree each time. All bindings here are relative to the
        /// category item, except the cell height.
        /// </summary>
        private object LoadProductCategoryTemplate()
        {
            var itemGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                MinimumHeightRequest = 150,
                Padding = new Thickness(3, 0),
                RowSpacing = 6
            };
            // The source is the page, so this path reads CollectionItemHeight from the page's view
            // model rather than from the item.
            itemGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.CollectionItemHeight", source: productsPage));
            var categoryTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            categoryTap.Tapped += ProductCategoryTappedEvent;
            itemGrid.GestureRecognizers.Add(categoryTap);
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var imageGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(imageGrid, 0);
            imageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // While loading, and when loading fails, the cell shows the app icon. A downloaded
            // image stays in the cache for 14 days.
            var imgitems = new CachedImage
            {
                StyleId = "imgitems",
                Aspect = Aspect.AspectFill,
                ErrorPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                LoadingPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                CacheDuration = TimeSpan.FromDays(14),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            imgitems.SetBinding(CachedImage.SourceProperty, "squareImage.imageUrl");
            // Binding the image's height to its own rendered width keeps it square whatever the
            // span count. For example, a 180-wide cell gets a 180-high image.
            imgitems.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: imgitems));
            imageGrid.Children.Add(imgitems);

            var favGrid = new Grid();
            // Whether the favourite overlay appears is decided per item by IsGalleryFav.
            favGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGalleryFav", BindingMode.TwoWay));
            var favRowsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0
            };
            // Gives this grid the same square size as the image so its star rows split that
            // height. With a width of 180, the icon row gets about 39.6 and the rest about 140.4.
            favRowsGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: imgitems));
            favRowsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.22, GridUnitType.Star) });
            favRowsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.78, GridUnitType.Star) });

            var favIconGrid = new Grid
            {
                Padding = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(favIconGrid, 0);
            // The favourite tap is handled separately from the cell tap on itemGrid, and both
            // recognisers sit in the same cell's tree.
            var favTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            favTap.Tapped += Fav_productsGallery_iconTapped;
            favIconGrid.GestureRecognizers.Add(favTap);

            var favCircle = new Image
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = GetStaticResource<string>("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = GetStaticResource<Color>("dorralio_blue")
                }
            };
            // The two triggers switch the filled circle on the item's isFav value: blue at full
            // opacity for "True", grey at 0.35 opacity for "False".
            var isFavTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("isFav"), Value = "True" };
            isFavTrigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new FontImageSource
                {
                    FontFamily = GetStaticResource<string>("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = GetStaticResource<Color>("dorralio_blue")
                }
            });
            isFavTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
            favCircle.Triggers.Add(isFavTrigger);
            var notFavTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("isFav"), Value = "False" };
            notFavTrigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = new FontImageSource
                {
                    FontFamily = GetStaticResource<string>("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = Color.FromHex("#9B9B9B")
                }
            });
            notFavTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.35 });
            favCircle.Triggers.Add(notFavTrigger);
            favIconGrid.Children.Add(favCircle);

            // Children added to the same grid cell are drawn in order. The white light-weight
            // outline therefore sits over the filled circle, and the heart label is drawn on top
            // of both.
            favIconGrid.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.7,
                Source = new FontImageSource
                {
                    FontFamily = GetStaticResource<string>("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White
                }
            });
            favIconGrid.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 11,
                FontFamily = GetStaticResource<string>("Font-Awesome-5-Pro-Solid"),
                Text = "\uF004",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            favRowsGrid.Children.Add(favIconGrid);
            favGrid.Children.Add(favRowsGrid);
            imageGrid.Children.Add(favGrid);
            itemGrid.Children.Add(imageGrid);

            var nameLabel = new Label
            {
                FontSize = 14,
                FontFamily = GetStaticResource<string>("Montserrat-SemiBold"),
                TextColor = GetStaticResource<Color>("az_black_text_color"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MaxLines = 2,
                HeightRequest = 50,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(nameLabel, 1);
            // The name passes through the LowerToUpper converter resource with parameter "u".
            // MaxLines 2 plus a fixed height of 50 keep cells aligned, whatever the name's length.
            nameLabel.SetBinding(Label.TextProperty, new Binding("displayName", converter: GetStaticResource<IValueConverter>("LowerToUpper"), converterParameter: "u"));
            itemGrid.Children.Add(nameLabel);

            return itemGrid;
        }

        /// <summary>
        /// Platform-specific resources are stored as OnPlatform&lt;T&gt;, and its implicit
        /// conversion returns the value for the running platform. Any other value is cast directly.
        /// An absent key makes the resource dictionary indexer throw KeyNotFoundException, and a
        /// value of another type makes the cast throw InvalidCastException.
        /// </summary>
        private static T GetStaticResource<T>(string key)
        {
            var value = Application.Current.Resources[key];
            if (value is OnPlatform<T> onPlatform)
            {
                return onPlatform;
            }
            return (T)value;
        }
    }
}
