/*
 * Builds the product finder results page in code and binds it to a results view model whose flags
 * decide which of the grouped results, the view-more list, the empty message and the floating
 * finder button show.
 */
using System;
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DorraLio.Models;

namespace DorraLio.Views {     
    public partial class ProductFinderResults : ContentPage {
            

        #region Private Variables
        ProductFinderResultsViewModel viewModel;
        ContentPage ProductFinderResultPage;
        StackLayout bgiOSSafeAreaTop;
        Label LblTitle;
        Grid Tabview;
        Grid Tabs;
        CollectionView OverAllResultView;
        CollectionView ResultView;
        Frame Productfinder;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor to initlaize view  with view model object 
        /// </summary>
        public ProductFinderResults() {           
            this.InitializeComponent();                      
            // The binding context is set after the layout is built, so every binding created there
            // resolves against this view model.
            this.BindingContext = CurrentViewModel = viewModel = new ProductFinderResultsViewModel(Navigation, "", "", "", "", "", "", "");           
        }
       #endregion

        #region Layout
        private static object GetResource(string key) {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// ShowMoreResults switches between the grouped results grid and the view-more list, since
        /// BooleanInverter hides one whenever the other shows.
        /// </summary>
        private void InitializeComponent() {
            ProductFinderResultPage = this;
            this.BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);

            IValueConverter booleanInverter = (IValueConverter)GetResource("BooleanInverter");

            Grid rootGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            StackLayout mainStack = new StackLayout { Spacing = 0 };

            bgiOSSafeAreaTop = new StackLayout {
                BackgroundColor = Color.Black,
                HeightRequest = 15,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.iOS
            };
            mainStack.Children.Add(bgiOSSafeAreaTop);

            Grid headerGrid = new Grid {
                Padding = new Thickness(16, 0),
                BackgroundColor = Color.Black,
                VerticalOptions = LayoutOptions.Start
            };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(54) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Label backLabel = new Label {
                FontFamily = (string)GetResource("Font-Awesome-5-Pro-Light"),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start,
                Text = "\uF053",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            TapGestureRecognizer closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "CloseCommand");
            backLabel.GestureRecognizers.Add(closeTap);
            headerGrid.Children.Add(backLabel);

            LblTitle = new Label {
                Margin = new Thickness(20, 0, 20, 0),
                FontFamily = (string)GetResource("Montserrat-Medium"),
                FontSize = 17,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            LblTitle.SetBinding(Label.TextProperty, "ViewMoreCategoryName", BindingMode.TwoWay);
            headerGrid.Children.Add(LblTitle);
            mainStack.Children.Add(headerGrid);

            Tabview = new Grid();
            Tabview.SetBinding(VisualElement.IsVisibleProperty, "isTabEnabled", BindingMode.TwoWay);
            Tabview.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
            Tabview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Tabs = new Grid {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Black,
                ColumnSpacing = 0,
                IsVisible = false
            };
            Grid.SetRow(Tabs, 0);
            Tabs.RowDefinitions.Add(new RowDefinition { Height = new GridLength(29) });

            Frame tabsFrame = new Frame {
                Margin = new Thickness(8, 0, 8, 0),
                Padding = new Thickness(2),
                BorderColor = Color.White,
                CornerRadius = 5,
                HasShadow = false
            };
            Grid.SetRow(tabsFrame, 0);

            Grid tabsGrid = new Grid();
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });

            StackLayout productsTab = new StackLayout();
            Grid.SetColumn(productsTab, 0);
            productsTab.SetBinding(VisualElement.BackgroundColorProperty, "ProductsTabBgColor");
            TapGestureRecognizer productsTap = new TapGestureRecognizer();
            productsTap.SetBinding(TapGestureRecognizer.CommandProperty, "ProductCommand");
            productsTab.GestureRecognizers.Add(productsTap);

            Label productsLabel = new Label {
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = (string)GetResource("Montserrat-Medium"),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Products",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            productsLabel.SetBinding(Label.TextColorProperty, "ProductsTabTextColor");
            productsTab.Children.Add(productsLabel);
            tabsGrid.Children.Add(productsTab);

            StackLayout galleryTab = new StackLayout { Padding = new Thickness(0) };
            Grid.SetColumn(galleryTab, 1);
            galleryTab.SetBinding(VisualElement.BackgroundColorProperty, "GalleryTabBgColor");
            TapGestureRecognizer galleryTap = new TapGestureRecognizer();
            galleryTap.SetBinding(TapGestureRecognizer.CommandProperty, "GalleryCommand");
            galleryTab.GestureRecognizers.Add(galleryTap);

            Label galleryLabel = new Label {
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = (string)GetResource("Montserrat-Medium"),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Gallery",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            galleryLabel.SetBinding(Label.TextColorProperty, "GalleryTabtextColor");
            galleryTab.Children.Add(galleryLabel);
            tabsGrid.Children.Add(galleryTab);

            tabsFrame.Content = tabsGrid;
            Tabs.Children.Add(tabsFrame);
            Tabview.Children.Add(Tabs);

            Label noResultLabel = new Label {
                Margin = new Thickness(10, 24, 0, 0),
                FontFamily = (string)GetResource("Arial-Regular"),
                FontSize = 17,
                HorizontalOptions = LayoutOptions.Start,
                LineHeight = 1.29,
                TextColor = (Color)GetResource("az_black_text_color"),
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(noResultLabel, 1);
            noResultLabel.SetBinding(VisualElement.IsVisibleProperty, "searchnoresultVisiblity");
            noResultLabel.SetBinding(Label.TextProperty, "noresulttext");
            Tabview.Children.Add(noResultLabel);
            mainStack.Children.Add(Tabview);

            Grid resultsGrid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            resultsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowMoreResults", converter: booleanInverter));
            resultsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            OverAllResultView = new CollectionView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IsGrouped = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            OverAllResultView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowProductFinderEmptyView", converter: booleanInverter));
            OverAllResultView.SetBinding(ItemsView.ItemsSourceProperty, "ResultsCollection");

            GridItemsLayout resultsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) {
                HorizontalItemSpacing = 0,
                VerticalItemSpacing = 0
            };
            resultsLayout.SetBinding(GridItemsLayout.SpanProperty, "SpanValue");
            OverAllResultView.ItemsLayout = resultsLayout;
            OverAllResultView.GroupHeaderTemplate = new DataTemplate(CreateGroupHeaderView);
            OverAllResultView.ItemTemplate = new DataTemplate(CreateResultItemView);
            OverAllResultView.GroupFooterTemplate = new DataTemplate(CreateGroupFooterView);
            resultsGrid.Children.Add(OverAllResultView);

            Label emptyLabel = new Label {
                Margin = new Thickness(24),
                FontFamily = (string)GetResource("Arial-Regular"),
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Your search returned no results. Please go back and modify the product finder filters.",
                TextColor = (Color)GetResource("az_black_text_color")
            };
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowProductFinderEmptyView");
            resultsGrid.Children.Add(emptyLabel);
            mainStack.Children.Add(resultsGrid);

            ResultView = new CollectionView {
                Margin = new Thickness(7, 12),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            ResultView.SetBinding(VisualElement.IsVisibleProperty, "ShowMoreResults");
            ResultView.SetBinding(ItemsView.ItemsSourceProperty, "ViewMoreItemsCollection");

            GridItemsLayout viewMoreLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) {
                HorizontalItemSpacing = 0,
                VerticalItemSpacing = 0
            };
            viewMoreLayout.SetBinding(GridItemsLayout.SpanProperty, "ResultviewSpanValue");
            ResultView.ItemsLayout = viewMoreLayout;
            ResultView.ItemTemplate = new DataTemplate(CreateViewMoreItemView);
            mainStack.Children.Add(ResultView);

            rootGrid.Children.Add(mainStack);

            Productfinder = new Frame {
                Margin = new Thickness(0, 0, 0, 18),
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                CornerRadius = 24,
                HasShadow = true,
                HeightRequest = 48,
                HorizontalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 170
            };
            Productfinder.SetBinding(VisualElement.IsVisibleProperty, new Binding("HideProdFinder", converter: booleanInverter));

            TapGestureRecognizer productFinderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            productFinderTap.Tapped += ProductFinder_Tapped;
            Productfinder.GestureRecognizers.Add(productFinderTap);

            StackLayout productFinderStack = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };

            Image filterImage = new Image {
                HeightRequest = 14,
                Source = "ic_filter",
                WidthRequest = 12
            };
            productFinderStack.Children.Add(filterImage);

            Label productFinderLabel = new Label {
                FontFamily = (string)GetResource("Montserrat-SemiBold"),
                FontSize = 12,
                LineHeight = 1.16,
                Text = (string)GetResource("product_finder"),
                TextColor = (Color)GetResource("dorralio_blue")
            };
            productFinderStack.Children.Add(productFinderLabel);

            Productfinder.Content = productFinderStack;
            rootGrid.Children.Add(Productfinder);

            this.Content = rootGrid;
        }
        #endregion
    }
}
