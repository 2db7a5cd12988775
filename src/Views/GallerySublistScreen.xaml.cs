/*
 * Shows the products of one product type as a gallery page bound to a GallerySublistScreenVM built
 * from that type. When the page size changes, it re-reads the favourite flag of each listed
 * product. It then sizes the product list and colour grid for a tablet, a landscape phone or a
 * portrait phone, setting the view model's span to 3, 7 or 5. Each time the page appears, it
 * refreshes favourites again and shows exactly one of the add or remove favourite buttons. Each
 * method logs any exception through ExceptionHandling instead of letting it escape.
 */
using System;
using System.Collections.Generic;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GallerySublistScreen : ContentPage
    {
        public string id;
        /// <summary>
        /// Last allocated size, starting at 0 so the first real allocation always counts as a
        /// change.
        /// </summary>
        private double width = 0;
        private double height = 0;
        bool isProductList;
        ProductBO product = new ProductBO();
        string productkey;
        bool isGallery;
        GallerySublistScreenVM viewModel;
        ProductType productType;


        /// <summary>
        /// If anything in here throws, viewModel stays null; OnSizeAllocated guards against that
        /// with null checks, while the other methods rely on their catch blocks.
        /// </summary>
        public GallerySublistScreen(ProductType productType)
        {
            try
            {
                InitializeComponent();
                this.productType = productType;
                isProductList = true;
                lbl_Title.Text = productType.displayName.ToUpper().Trim();
                BindingContext = viewModel = new GallerySublistScreenVM(productType);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // OnSizeAllocated can fire repeatedly with the same size, so layout is redone only
                // on a real change, such as a rotation from 400x800 to 800x400.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;


                    ProductsListView.HorizontalOptions = LayoutOptions.FillAndExpand;

                    // Ids are stripped of surrounding braces and spaces before the favourite
                    // lookup, so "{ABC} " is checked as "ABC".
                    viewModel?.ProductsList?.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        // Tablets give the list 45% of the height, so a height of 1000 gives 450.
                        ProductsListView.HeightRequest = height * 0.45;
                        if (viewModel != null)
                        {
                            viewModel.SpanValue = 3;
                            // On tablets the favourite flag of the product type itself is also
                            // refreshed, using its id trimmed the same way.
                            viewModel.isFav = new TableCreation().CheckFavBO(productType.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                        }
                    }
                    else
                    {
                        ProductsListView.HorizontalOptions = LayoutOptions.FillAndExpand;
                        ProductsListView.HeightRequest = height * 0.34;
                        // Wider than tall is treated as phone landscape, which uses a seven-column
                        // colour grid and a square list.
                        if (width > height)
                        {
                            AvaliableColorList.ItemsLayout = new GridItemsLayout(7, ItemsLayoutOrientation.Vertical) { VerticalItemSpacing = 0, HorizontalItemSpacing = 0 };
                            if (viewModel != null)
                            {
                                viewModel.SpanValue = 7;
                                // The same list is restored after an empty one, so variations is
                                // set to a different value and then back rather than left
                                // untouched after the span change.
                                var currentVariations = viewModel.variations;
                                viewModel.variations = new List<Variation>();
                                viewModel.variations = currentVariations;
                            }
                            // The square is half the width in both directions, so a width of 800
                            // gives a 400x400 list.
                            ProductsListView.WidthRequest = width * 0.5;
                            ProductsListView.HeightRequest = width * 0.5;
                            ProductsListView.Margin = new Thickness(10, 10, 10, 0);
                        }
                        else
                        {
                            // Portrait phones use 34% of the height and a five-column colour grid
                            // with no margin.
                            ProductsListView.HeightRequest = height * 0.34;
                            ProductsListView.HorizontalOptions = LayoutOptions.FillAndExpand;
                            AvaliableColorList.ItemsLayout = new GridItemsLayout(5, ItemsLayoutOrientation.Vertical) { VerticalItemSpacing = 0, HorizontalItemSpacing = 0 };
                            if (viewModel != null)
                            {
                                viewModel.SpanValue = 5;
                                var currentVariations = viewModel.variations;
                                viewModel.variations = new List<Variation>();
                                viewModel.variations = currentVariations;
                            }
                            ProductsListView.Margin = new Thickness(0, 0, 0, 0);
                        }
                    }
                }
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
                // Closes the page from whichever stack it is on: the modal stack if it holds any
                // page, otherwise the navigation stack; neither pop is awaited.
                if (Navigation.ModalStack.Count > 0)
                {
                    Navigation.PopModalAsync();
                }
                else
                {
                    Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void SearchTapped(object sender, EventArgs e)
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

        public void cta_add_to_favourites_Tapped(object sender, EventArgs e)
        {
            try
            {
                viewModel.addFavouriteProducts();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        public void cta_remove_to_favourites_Tapped(object sender, EventArgs e)
        {
            try
            {
                viewModel.removeFav();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing unless the view model holds a product detail with a non-blank productId.
        /// </summary>
        async void ProductDetailsCtaCliked(object sender, EventArgs e)
        {
            try
            {
                if (viewModel != null)
                {
                    if (!string.IsNullOrWhiteSpace(viewModel.ProductDetail?.productId))
                    {
                        // The grandparent is cast to TabbedPage; if it is not one, parent is null
                        // and the failure is caught and logged.
                        var parent = this.Parent.Parent as TabbedPage;
                        // This must run before the tab's navigation is used, so that on iOS
                        // Children[1] is already a NavigationPage that can pop and push.
                        NavPageInitalize();
                        // The second tab is reset to its root without awaiting, then selected. The
                        // detail page is pushed onto that tab's stack rather than onto this
                        // page's.
                        parent.Children[1].Navigation.PopToRootAsync();
                        parent.CurrentPage = parent.Children[1];
                        parent.CurrentPage.Focus();
                        await parent.CurrentPage.Navigation.PushAsync(new ProductDetailPage(viewModel.ProductDetail.productId));
                    }
                   
                }
                
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());

            }
        }

        private void NavPageInitalize()
        {
            try
            {
                var parent = Parent.Parent as TabbedPage;
                // Only on iOS, and only when the second tab is not already a NavigationPage, it is
                // replaced with a fresh ProductsPage wrapped in one.
                if (Device.RuntimePlatform == "iOS")
                {
                    ///Products = Children[1]
                    if (parent.Children[1] != null)
                    {
                        if (!(parent.Children[1] is NavigationPage))
                        {
                            parent.Children[1] = new NavigationPage(new ProductsPage())
                            {
                                Title = "Products",
                                IconImageSource = "ic_products"
                            };
                        }
                    }
                }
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
                if (Device.RuntimePlatform == "iOS")
                {
                    // The iOS safe-area insets stored on HomePage pad the top background view and
                    // the page bottom.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }

                // Favourite flags are re-read on every appearance, not only when the size changes.
                viewModel.ProductsList?.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));

                // The add and remove buttons are kept mutually exclusive. A missing productId, or
                // one not stored as a favourite, shows add; a stored favourite shows remove.
                if (viewModel.ProductDetail.productId != null)
                {
                    if (new TableCreation().CheckFavBO((viewModel?.ProductDetail?.productId.TrimStart('{', ' ').TrimEnd('}', ' '))))
                    {
                        viewModel.add_fav_Isvisible = false;
                        viewModel.remove_fav_IsVisible = true;
                    }
                    else
                    {
                        viewModel.add_fav_Isvisible = true;
                        viewModel.remove_fav_IsVisible = false;
                    }
                }
                else
                {
                    viewModel.add_fav_Isvisible = true;
                    viewModel.remove_fav_IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
