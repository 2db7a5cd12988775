/*
 * Builds a product list page in code: a black title bar, a CollectionView of products whose header
 * holds a category title and a collapsible description, and a floating product finder button. Each
 * of the three constructors picks a mode (new products, a category by id, or a ProductType) and
 * sets a ProductsViewModel as BindingContext, which feeds the list's items, margin and column
 * span. Favourite flags on the products are reloaded from TableCreation on size changes, on
 * appearing and after a favourite tap. The shared Constant.Product_List_Page flag must be "true"
 * for OnSizeAllocated to do anything, and scrolling shows or clears the title depending on how far
 * the category header has moved.
 */
using System;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using DorraLio.DependencyInterface;
using Label = Xamarin.Forms.Label;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ContentPage
    {
        /// <summary>
        /// Name of the visual state applied to the three description labels. The parameterless
        /// constructor never sets it, so it stays null until the first Read more tap, where null is
        /// not "ReadLess" and it becomes "ReadLess".
        /// </summary>
        string _currentState;
        (string ReadLess, string ReadMore) _states = ("ReadLess", "ReadMore");
        /// <summary>
        /// Last size handled by OnSizeAllocated. Both start at 0, so the first real allocation
        /// always passes the change check.
        /// </summary>
        double width;
        double height;
        bool isProductList;
        /// <summary>
        /// Chooses which detail page a tapped product opens, sets the flag stored on a new
        /// favourite, and turns off the scroll-driven title.
        /// </summary>
        bool isGallery;
        ProductsViewModel viewModel;
        /// <summary>
        /// Set only by the ProductType constructor and null in the other modes.
        /// </summary>
        ProductType productType;

        /// <summary>
        /// Every view field below is assigned in InitializeComponent, so that call must come before
        /// any use of them.
        /// </summary>
        private ProductListPage productsListPage;
        private StackLayout bgiOSSafeAreaTop;
        private StackLayout CloseBtn;
        private Label lbl_Title;
        private CollectionView ProductsListView;
        private StackLayout Category_Details_Stack;
        private Label lbl_Category_Title;
        private StackLayout CategoryLabelStack;
        private Label ShortDescriptionLabel;
        private Label FullDescriptionLabel;
        private Label readmorelabel;
        private StackLayout FooterSpace;
        private Frame Productfinder;

        public ProductListPage()
        {
            try
            {
                InitializeComponent();
                // Sets the shared flag that OnSizeAllocated checks before doing any work.
                Constant.Product_List_Page = "true";
                lbl_Title.Text = "NEW PRODUCTS";
                isProductList = true;
                // The category header is hidden and collapsed to zero height, so the list starts
                // directly under the title bar.
                Category_Details_Stack.IsVisible = false;
                Category_Details_Stack.HeightRequest = 0;
                BindingContext = viewModel = new ProductsViewModel(isProductList);
            }
            catch (Exception exc)
            {
                Common.ExceptionHandling.writeExceptionData(exc.ToString());
            }
        }

        /// <summary>
        /// Reads and writes the full description label's Text property directly, separate from its
        /// FormattedText binding.
        /// </summary>
        public string Text
        {
            get { return (string)FullDescriptionLabel.GetValue(Label.TextProperty); }
            set { FullDescriptionLabel.SetValue(Label.TextProperty, value); }
        }

        /// <summary>
        /// An exception, such as a null displayName reaching ToUpper, is caught and logged, leaving
        /// the page only partly set up.
        /// </summary>
        public ProductListPage(string id, bool isGallery, string displayName)
        {
            try
            {
                InitializeComponent();
                Constant.Product_List_Page = "true";
                this.isGallery = isGallery;
                lbl_Category_Title.Text = displayName;
                isProductList = true;
                Productfinder.IsVisible = false;
                // The 66-unit footer matches the finder button's 48 height plus its 18 bottom
                // margin. With the button hidden, that space is not needed.
                FooterSpace.HeightRequest = 0;
                Category_Details_Stack.IsVisible = false;
                Category_Details_Stack.HeightRequest = 0;
                lbl_Title.Text = displayName.ToUpper().Trim();
                // Starts collapsed: in ReadLess the short label shows, the full label hides and
                // the link reads "Read more".
                _currentState = _states.ReadLess;
                ToggleState();
                BindingContext = viewModel = new ProductsViewModel(id);
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Applies _currentState to all three labels. Any exception is rethrown, so the caller's
        /// catch logs it.
        /// </summary>
        void ToggleState()
        {
            try
            {
                VisualStateManager.GoToState(ShortDescriptionLabel, _currentState);
                VisualStateManager.GoToState(FullDescriptionLabel, _currentState);
                VisualStateManager.GoToState(readmorelabel, _currentState);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ProductListPage(ProductType productType, bool isGallery)
        {
            try
            {
                InitializeComponent();
                Constant.Product_List_Page = "true";
                this.productType = productType;
                this.isGallery = isGallery;
                lbl_Category_Title.Text = productType.displayName.Trim();
                isProductList = true;
                _currentState = _states.ReadLess;
                ToggleState();
                // In gallery mode the finder button and category header are hidden and the title
                // is set at once. Otherwise the header stays visible and the title starts empty
                // until scrolling fills it.
                if (isGallery)
                {
                    FooterSpace.HeightRequest = 0;
                    Productfinder.IsVisible = false;
                    Category_Details_Stack.IsVisible = false;
                    Category_Details_Stack.HeightRequest = 0;
                    lbl_Title.Text = productType.displayName.ToUpper().Trim();


                }
                else
                {
                    Productfinder.IsVisible = true;
                }

                BindingContext = viewModel = new ProductsViewModel(productType);
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Largest Y of the description stack seen while the title is cleared. Scroll percentages
        /// are measured against it.
        /// </summary>
        double InitialCategoryPanelY;
        bool IsHeaderTransformed;

        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call is skipped too when the flag is not "true".
            if (Constant.Product_List_Page == "true")
            {
                try
                {
                    base.OnSizeAllocated(width, height);

                    if (this.width != width || this.height != height)
                    {
                        this.width = width;
                        this.height = height;
                        // Product ids are stripped of braces and spaces before the lookup, so "{
                        // 12 }" is checked as "12".
                        viewModel?.ProductsList?.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));
                        // Phones get two columns; other idioms get three, along with tighter
                        // header margins.
                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            if (viewModel != null)
                            {
                                viewModel.CollectionViewMargin = new Thickness(10, 0, 10, 0);
                                viewModel.SpanValue = 2;
                            }
                        }
                        else
                        {
                            if (viewModel != null)
                            {
                                viewModel.CollectionViewMargin = new Thickness(10, 0, 10, 0);
                                CategoryLabelStack.Margin = new Thickness(0, 0, 0, 0);
                                lbl_Category_Title.Margin = new Thickness(0, 20, 0, 12);
                                viewModel.SpanValue = 3;
                                // Assigning an empty collection and then the same list again gives
                                // the ItemsSource binding a different value before restoring the
                                // original items, with the new span in place.
                                var dumyList = viewModel.ProductsList;
                                viewModel.ProductsList = new System.Collections.ObjectModel.ObservableCollection<ProductBO>();
                                viewModel.ProductsList = dumyList;
                            }
                            // On iOS in landscape, on a non-phone, this replaces the margins just
                            // set, moving horizontal padding from the list to the header.
                            if (width > height && Device.RuntimePlatform == Device.iOS) //landscape mode
                            {
                                viewModel.CollectionViewMargin = new Thickness(0, 10, 0, 10);
                                CategoryLabelStack.Margin = new Thickness(10, 0, 10, 0);
                                lbl_Category_Title.Margin = new Thickness(10, 20, 10, 12);
                            }
                        }
                    }

                }
                catch (Exception exc)
                {
                    Common.ExceptionHandling.writeExceptionData(exc.ToString());
                }
            }
        }

        private void SearchTapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new SearchPage());
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private async void ProductTappedEvent(object sender, EventArgs e)
        {
            try
            {
                // Items raise this from their Grid, whose BindingContext is the ProductBO for that
                // cell.
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    ProductBO product = (ProductBO)grid.BindingContext;
                    if (!isGallery)
                    await Navigation.PushAsync(new ProductDetailPage(product));
                    else
                        await this.Navigation.PushAsync(new GalleryDetailsPage(product));
                }

            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ReadMoreButtonTapped(object sender, EventArgs e)
        {
            try
            {
                // With no short description there is nothing to expand, so the tap is ignored.
                if (string.IsNullOrWhiteSpace(ShortDescriptionLabel.Text))
                {
                    return;
                }
                // Flips the state: for example, ReadLess becomes ReadMore, which shows the full
                // label and changes the link to "Read less".
                _currentState = _currentState == _states.ReadLess ? _states.ReadMore : _states.ReadLess;
                ToggleState();
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ProductFinder_Tapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new ProductFinderFilterPage());
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The flag is set again on every appearance, so size changes are handled again
                // after returning to this page.
                Constant.Product_List_Page = "true";

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Sizes the black top strip and the bottom padding from the safe area insets
                    // that HomePage holds.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                if (viewModel.ProductsList != null && viewModel.ProductsList.Count > 0)
                    viewModel.ProductsList.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));
                if (!string.IsNullOrWhiteSpace(viewModel.description))
                {
                    // A description of 130 characters or fewer, say 120, hides the Read more link.
                    // Nothing here shows it again.
                    if (viewModel?.description.Length <= 130)
                        readmorelabel.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void Fav_products_iconTapped(object sender, EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;

                if (grid != null)
                {
                    ProductBO product = (ProductBO)grid.BindingContext;
                    // Toggles the favourite: a product not yet marked is stored as a new
                    // FavoriteBO, and a marked one is deleted by its trimmed id.
                    if (!product.isFav)
                    {
                        FavoriteBO favoriteBO = new FavoriteBO();
                        favoriteBO.displayName = product.displayName;
                        favoriteBO.key = product.key;
                        favoriteBO.productId = product.productId;
                        // The category comes from the page's ProductType when there is one,
                        // otherwise from the product itself.
                        if (productType != null && productType.displayName != null)
                            favoriteBO.productCategory = productType.displayName;
                        else
                            favoriteBO.productCategory = product.productcategory;
                        favoriteBO.Product_Image_hight = 0;
                        favoriteBO.newProducts = product.isNew;
                        favoriteBO.url = productType?.url;
                        favoriteBO.Image_url = product.squareImage.imageUrl;
                        favoriteBO.media_url = product.squareImage.src;
                        if (!isGallery)
                            favoriteBO.isGallery = false;
                        else
                            favoriteBO.isGallery = true;
                        new TableCreation().DB_storeFavProducts(favoriteBO);
                    }
                    else
                    {
                        new TableCreation().DeleteFavItem(product.productId.TrimStart('{', ' ').TrimEnd('}', ' '));
                    }

                    // After the change, every product's flag is reloaded from storage so the icons
                    // match the table.
                    viewModel.ProductsList.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));
                }
            }

            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ProductsListViewScrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            try
            {
                // Runs only for non-gallery category lists; "NEW PRODUCTS" marks the parameterless
                // mode, whose header is hidden.
                if (!isGallery && lbl_Title.Text != "NEW PRODUCTS")
                {
                    var viewPosition = DependencyService.Get<IPlatformAPIs>().GetCoordinates(CategoryLabelStack);
                    double HeaderPanelY = viewPosition.Y;
                    // The baseline only grows while the title is cleared, so it settles at the
                    // header's lowest resting position.
                    if (!IsHeaderTransformed && InitialCategoryPanelY < HeaderPanelY)
                        InitialCategoryPanelY = HeaderPanelY;
                    // For example, with a baseline of 200 and a current Y of 100, the result is
                    // 50, which is under 60, so the category name goes into the title bar. At 150
                    // the result is 75 and the title is cleared.
                    double percentage = (HeaderPanelY / InitialCategoryPanelY) * 100;

                    if (percentage < 60)
                    {
                        IsHeaderTransformed = true;
                        lbl_Title.Text = productType.displayName.ToUpper().Trim();
                    }
                    else if (percentage >= 60)
                    {
                        IsHeaderTransformed = false;
                        lbl_Title.Text = "";

                    }

                }

            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the view tree in code as a grid with three rows: the iOS strip, the 54-high title
        /// bar and a star-sized list. The finder Frame spans all three rows and sits at the bottom,
        /// so it floats over the list. The bound names CollectionViewMargin, ProductsList,
        /// SpanValue and description must exist on the view model, and the item template gets this
        /// page as its root so item taps reach the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            productsListPage = this;
            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);

            var mainGrid = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Top safe area strip, shown on iOS only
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

            // Title bar
            var headerGrid = new Grid
            {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(54) });
            Grid.SetRow(headerGrid, 1);

            CloseBtn = new StackLayout
            {
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 44
            };
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.Tapped += CloseClick_Tapped;
            CloseBtn.GestureRecognizers.Add(closeTap);
            CloseBtn.Children.Add(new Label
            {
                Margin = new Thickness(16, 0, 0, 0),
                FontFamily = (string)Application.Current.Resources["Font-Awesome-5-Pro-Light"],
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start,
                Text = (string)Application.Current.Resources["close_icon_font"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });
            headerGrid.Children.Add(CloseBtn);

            lbl_Title = new Label
            {
                Margin = new Thickness(44, 0, 44, 0),
                FontFamily = (string)Application.Current.Resources["Arial-Regular"],
                FontSize = 17,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Text = "",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            headerGrid.Children.Add(lbl_Title);

            var searchStack = new StackLayout
            {
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 44
            };
            var searchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            searchTap.Tapped += SearchTapped;
            searchStack.GestureRecognizers.Add(searchTap);
            searchStack.Children.Add(new Image
            {
                Margin = new Thickness(0, 8, 16, 8),
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.End,
                Source = "ic_search",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 18
            });
            headerGrid.Children.Add(searchStack);
            mainGrid.Children.Add(headerGrid);

            // Product list
            ProductsListView = new CollectionView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(ProductsListView, 2);
            ProductsListView.SetBinding(View.MarginProperty, "CollectionViewMargin");
            ProductsListView.SetBinding(ItemsView.ItemsSourceProperty, "ProductsList");
            ProductsListView.Scrolled += ProductsListViewScrolled;

            // Category header with expandable description
            Category_Details_Stack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 24),
                Spacing = 0
            };

            lbl_Category_Title = new Label
            {
                Margin = new Thickness(0, 20, 0, 12),
                CharacterSpacing = -0.2,
                FontFamily = (string)Application.Current.Resources["Montserrat-Medium"],
                FontSize = 34,
                LineHeight = 1.2,
                TextColor = (Color)Application.Current.Resources["az_black_text_color"]
            };
            Category_Details_Stack.Children.Add(lbl_Category_Title);

            CategoryLabelStack = new StackLayout { Spacing = 0 };

            ShortDescriptionLabel = new Label
            {
                FontFamily = (string)Application.Current.Resources["Arial-Regular"],
                FontSize = 17,
                LineHeight = 1.2,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ShortDescriptionLabel.SetBinding(Label.TextProperty, new Binding("description", converter: (IValueConverter)Application.Current.Resources["SubString"]));
            VisualStateManager.GetVisualStateGroups(ShortDescriptionLabel).Add(new VisualStateGroup
            {
                States =
                {
                    new VisualState { Name = "ReadLess", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } } },
                    new VisualState { Name = "ReadMore", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } } }
                }
            });
            CategoryLabelStack.Children.Add(ShortDescriptionLabel);

            FullDescriptionLabel = new Label
            {
                FontFamily = (string)Application.Current.Resources["Arial-Regular"],
                FontSize = 17,
                LineHeight = 1.2,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            FullDescriptionLabel.SetBinding(Label.FormattedTextProperty, new Binding("description", converter: (IValueConverter)Application.Current.Resources["HtmlLabelConverter"]));
            VisualStateManager.GetVisualStateGroups(FullDescriptionLabel).Add(new VisualStateGroup
            {
                States =
                {
                    new VisualState { Name = "ReadLess", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } } },
                    new VisualState { Name = "ReadMore", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } } }
                }
            });
            CategoryLabelStack.Children.Add(FullDescriptionLabel);

            readmorelabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontFamily = (string)Application.Current.Resources["Arial-Bold"],
                FontSize = 17,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineHeight = 1.2,
                TextColor = (Color)Application.Current.Resources["dorralio_blue"]
            };
            var readMoreTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            readMoreTap.Tapped += ReadMoreButtonTapped;
            readmorelabel.GestureRecognizers.Add(readMoreTap);
            VisualStateManager.GetVisualStateGroups(readmorelabel).Add(new VisualStateGroup
            {
                States =
                {
                    new VisualState { Name = "ReadLess", Setters = { new Setter { Property = Label.TextProperty, Value = "Read more" } } },
                    new VisualState { Name = "ReadMore", Setters = { new Setter { Property = Label.TextProperty, Value = "Read less" } } }
                }
            });
            CategoryLabelStack.Children.Add(readmorelabel);

            Category_Details_Stack.Children.Add(CategoryLabelStack);
            ProductsListView.Header = Category_Details_Stack;

            var itemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                HorizontalItemSpacing = 0,
                VerticalItemSpacing = 0
            };
            itemsLayout.SetBinding(GridItemsLayout.SpanProperty, "SpanValue");
            ProductsListView.ItemsLayout = itemsLayout;

            ProductsListView.ItemTemplate = new DataTemplate(new ProductItemTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate);

            FooterSpace = new StackLayout { HeightRequest = 66 };
            ProductsListView.Footer = FooterSpace;
            mainGrid.Children.Add(ProductsListView);

            // Product finder button
            Productfinder = new Frame
            {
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
            Grid.SetRow(Productfinder, 0);
            Grid.SetRowSpan(Productfinder, 3);
            var productFinderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            productFinderTap.Tapped += ProductFinder_Tapped;
            Productfinder.GestureRecognizers.Add(productFinderTap);

            var productFinderStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            productFinderStack.Children.Add(new Image
            {
                HeightRequest = 14,
                Source = "ic_filter",
                WidthRequest = 12
            });
            productFinderStack.Children.Add(new Label
            {
                FontFamily = (string)Application.Current.Resources["Montserrat-SemiBold"],
                FontSize = 12,
                LineHeight = 1.16,
                Text = (string)Application.Current.Resources["product_finder"],
                TextColor = (Color)Application.Current.Resources["dorralio_blue"]
            });
            Productfinder.Content = productFinderStack;
            mainGrid.Children.Add(Productfinder);

            Content = mainGrid;
        }
    }
}
