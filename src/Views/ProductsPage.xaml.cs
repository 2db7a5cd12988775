/*
 * Shows a grid of product categories, built in one of three modes: the top-level catalogue, a
 * given list of subcategories, or a gallery category. Each constructor creates a ProductsViewModel
 * and binds the page to it. Size changes then set the view model's SpanValue and the banner
 * height. A category tap opens a gallery details page, another ProductsPage or a product list,
 * chosen from the item's url and the view model's subcategory list. The static
 * Constant.Product_Page flag is "true" while this page is in front and is set to "false" after
 * each push, and on iOS the layout in OnSizeAllocated runs only while it is "true".
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : ContentPage
    {
        /// <summary>
        /// The last size handled by OnSizeAllocated. Starting at 0 makes the first real allocation
        /// differ, so the layout is always applied once.
        /// </summary>
        private double width = 0;
        private double height = 0;
        bool isNewProductScreen;
        /// <summary>
        /// Passed on to every child page and stored on favourites. Only the gallery constructor can
        /// make it true; the other two leave it false.
        /// </summary>
        bool isGallery;
        ProductsViewModel viewModel;
        /// <summary>
        /// True when this page already lists subcategories. ProductCategoryTappedEvent then skips
        /// drilling down and goes straight to the product list.
        /// </summary>
        bool Is_subCategory = false;

        /// <summary>
        /// Set only by the gallery constructor. The favourite handler reads its category and url.
        /// </summary>
        private GalleryBO GalleryCategory;

        public ProductsPage()
        {
            InitializeComponent();
            // Both platform branches hide the top safe-area background. OnAppearing sizes it later
            // on iOS.
            if (Device.RuntimePlatform == Device.iOS)
            {
                bgiOSSafeAreaTop.IsVisible = false;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                bgiOSSafeAreaTop.IsVisible = false;
            }

            isNewProductScreen = false;
            Tabs.IsVisible = true;
            // The same instance is kept in viewModel so the size and tap handlers can change it
            // after binding.
            BindingContext = viewModel = new ProductsViewModel(isNewProductScreen);
            CloseBtn.IsVisible = false;
            Constant.Product_Page = "true";
        }

        /// <summary>
        /// Builds a subcategory page: the title is the upper-cased CategoryTitle, the banner is
        /// collapsed, and the close button and product finder are shown.
        /// </summary>
        public ProductsPage(List<ProductType> productTypes, string CategoryTitle, bool isSubCategory = false)
        {
            try
            {
                Is_subCategory = isSubCategory;
                InitializeComponent();
                isGallery = false;
                // A height of 0 collapses the banner area on drilled-down pages. OnSizeAllocated
                // still sets the carousel's own height.
                BannerStack.HeightRequest = 0;
                CloseBtn.IsVisible = true;
                lbl_Title.Text = CategoryTitle.ToUpper();
                ProductFinder.IsVisible = true;
                Constant.Product_Page = "true";
                BindingContext = viewModel = new ProductsViewModel(productTypes);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a page for a gallery category, titled with its heading. Errors are logged, not
        /// rethrown, so a failure here still returns a page that may be only partly set up.
        /// </summary>
        public ProductsPage(GalleryBO GalleryCategory, Boolean isGallery)
        {
            try
            {
                this.GalleryCategory = GalleryCategory;
                InitializeComponent();
                this.isGallery = isGallery;
                BannerStack.HeightRequest = 0;
                CloseBtn.IsVisible = true;
                lbl_Title.Text = GalleryCategory.heading.ToUpper();
                Constant.Product_Page = "true";
                // On gallery pages the product finder and the footer space are removed.
                if (isGallery)
                {
                    ProductFinder.IsVisible = false;
                    FooterSpace.HeightRequest = 0;
                }
                else
                {
                    ProductFinder.IsVisible = true;
                }

                BindingContext = viewModel = new ProductsViewModel(GalleryCategory, isGallery);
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
                // The push is not awaited, so the flag becomes "false" as soon as the push starts.
                // On iOS this stops the relayout in OnSizeAllocated while the search page is on
                // top.
                Navigation.PushAsync(new SearchPage());
                Constant.Product_Page = "false";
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
                    // On iOS the top background and bottom padding take the insets stored in
                    // HomePage.safeAreaInset.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                // Setting the flag back to "true" on return lets the iOS relayout in
                // OnSizeAllocated run again.
                Constant.Product_Page = "true";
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
                {
                    if ((Device.RuntimePlatform == "iOS"))
                    {
                        if (Constant.Product_Page == "true")
                        {
                            // Work is done only when the size really changed. Example for a phone
                            // at 375x667: carousel height 667 × 0.34 = 226.78 and SpanValue 2.
                            if (this.width != width || this.height != height)
                            {
                                this.width = width;
                                this.height = height;
                                ProductBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;
                                ProductBannerCarousel.HeightRequest = height * 0.34;
                                if (Device.Idiom == TargetIdiom.Phone)
                                {
                                    if (viewModel != null)
                                    {
                                        viewModel.SpanValue = 2;
                                    }
                                }
                                else
                                {
                                    // On a tablet in landscape, such as 1024x768, width exceeds
                                    // height. The carousel height becomes 1024 × 0.34 = 348.16 and
                                    // the grid uses 3 columns.
                                    if (width > height)
                                    {
                                        ProductBannerCarousel.HeightRequest = width * 0.34;
                                    }
                                    if (viewModel != null)
                                    {
                                        viewModel.SpanValue = 3;
                                        // Assigning an empty list and then the original one gives
                                        // the productCategoryList setter two changes. Anything
                                        // bound to it then re-reads the same items under the new
                                        // span.
                                        var editSource = viewModel.productCategoryList;
                                        viewModel.productCategoryList = new List<ProductType>();
                                        viewModel.productCategoryList = editSource;
                                    }
                                }
                            }
                        }
                    }
                    else
                    if (this.width != width || this.height != height)
                    {
                        this.width = width;
                        this.height = height;
                        ProductBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        ProductBannerCarousel.HeightRequest = height * 0.34;
                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            if (viewModel != null)
                            {
                                viewModel.SpanValue = 2;
                            }
                        }
                        else
                        {
                            if (width > height)
                            {
                                ProductBannerCarousel.HeightRequest = width * 0.34;
                            }
                            if (viewModel != null)
                            {
                                viewModel.SpanValue = 3;
                                var editSource = viewModel.productCategoryList;
                                viewModel.productCategoryList = new List<ProductType>();
                                viewModel.productCategoryList = editSource;
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        async void Primary_cta_Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Unlike the search and finder handlers, this push is awaited before the flag is
                // cleared.
                await Navigation.PushAsync(new DorraLio.Views.ProductListPage());
                Constant.Product_Page = "false";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        async void ProductCategoryTappedEvent(object sender, EventArgs e)
        {
            try
            {
                // The sender is the Grid whose BindingContext is the tapped ProductType. Any other
                // sender is ignored.
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    var itemSelectedBO = (ProductType)grid.BindingContext;
                    // For material gallery urls, four parts after splitting on '/' means a leaf.
                    // For example, "/gallery/browse-by-material/x" splits into "", "gallery",
                    // "browse-by-material" and "x", and opens the details page. Longer urls are
                    // another category level and open as a gallery ProductsPage built from the
                    // item's fields.
                    if (itemSelectedBO.url.Contains("gallery/browse-by-material")){
                        if (itemSelectedBO.url.Split('/').Length == 4){
                            await this.Navigation.PushAsync(new GalleryDetailsPage(itemSelectedBO.id, isGallery, itemSelectedBO.displayName));
                            Constant.Product_Page = "false";
                        }
                        else{
                            GalleryBO gallery = new GalleryBO
                            {
                                id = itemSelectedBO.id,
                                category = itemSelectedBO.key,
                                url = itemSelectedBO.url,
                                heading = itemSelectedBO.displayName
                            };
                            await this.Navigation.PushAsync(new ProductsPage(gallery, isGallery));
                            Constant.Product_Page = "false";
                        }
                    }
                    else
                    {
                        // Drilling down needs loaded subcategories, a non-gallery page, and a page
                        // that is not already a subcategory page. In every other case the tap goes
                        // straight to the product list.
                        if ((viewModel.productSubCategoryList != null && viewModel.productSubCategoryList.Count > 0) && !isGallery && !Is_subCategory)
                        {
                            List<ProductType> subCategories = new List<ProductType>();
                            // Candidates are subcategories whose url contains the tapped item's
                            // url.
                            subCategories = viewModel.productSubCategoryList.Where(x => x.url.Contains(itemSelectedBO.url)).ToList();
                            if (subCategories.Count != 0)
                            {
                                if (subCategories.Count > 0)
                                {
                                    // Drops entries with the tapped item's name, compared
                                    // case-insensitively, and entries whose url splits into four
                                    // parts. If nothing is left, the tap falls back to the product
                                    // list.
                                    subCategories = subCategories.Where(x => !x.displayName.ToLower().Equals(itemSelectedBO.displayName.ToLower()) && x.url.Split('/').Length != 4).ToList();
                                }
                                if (subCategories.Count >= 1 && !isGallery)
                                {
                                    await this.Navigation.PushAsync(new ProductsPage(subCategories, itemSelectedBO.displayName, true));
                                    Constant.Product_Page = "false";
                                }
                                else
                                {
                                    await this.Navigation.PushAsync(new ProductListPage(itemSelectedBO, isGallery));
                                    Constant.Product_Page = "false";
                                }
                            }
                            else
                            {
                                // No subcategory matched the url at all, so a message is shown
                                // instead of navigating. iOS uses an alert dialog; other platforms
                                // use the IMessage ShortAlert from the dependency service.
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Oops!", "This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.", "OK");
                                }
                                else
                                {
                                    DependencyService.Get<IMessage>().ShortAlert("Oops! This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.");
                                }
                            }
                        }
                        else
                        {
                            await this.Navigation.PushAsync(new ProductListPage(itemSelectedBO, isGallery));
                            Constant.Product_Page = "false";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Pops this page without awaiting and without touching Constant.Product_Page.
        /// </summary>
        void CloseClick_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        void ProductFinder_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new ProductFinderFilterPage());
                Constant.Product_Page = "false";
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void Fav_productsGallery_iconTapped(object sender, EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    var itemSelectedBO = (ProductType)grid.BindingContext;
                    // Toggles the favourite. If the item is not yet a favourite, a FavoriteBO is
                    // stored, taking its name, key, id and images from the item and its category
                    // and url from GalleryCategory. If it is already a favourite, it is deleted by
                    // id.
                    if (!itemSelectedBO.isFav)
                    {
                        FavoriteBO favoriteBO = new FavoriteBO();
                        favoriteBO.displayName = itemSelectedBO.displayName;
                        favoriteBO.key = itemSelectedBO.key;
                        favoriteBO.productId = itemSelectedBO.id;
                        favoriteBO.productCategory = GalleryCategory.category;
                        favoriteBO.Product_Image_hight = 0.0;
                        favoriteBO.url = GalleryCategory.url;
                        favoriteBO.Image_url = itemSelectedBO.squareImage.imageUrl;
                        favoriteBO.media_url = itemSelectedBO.squareImage.src;
                        // Favourites remember whether they came from a gallery page, taken from
                        // isGallery.
                        if (!isGallery)
                        {
                            favoriteBO.isGallery = false;
                        }
                        else
                        {
                            favoriteBO.isGallery = true;
                        }
                        new TableCreation().DB_storeFavProducts(favoriteBO);
                    }
                    else
                    {

                        // Braces and spaces are trimmed from the id, so "{ABC}" becomes "ABC". The
                        // refresh below trims ids the same way.
                        new TableCreation().DeleteFavItem(itemSelectedBO.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                    }
                    // Every listed category rereads its isFav from the table, creating a new
                    // TableCreation per item. This keeps the icons in step with what is stored
                    // after the toggle.
                    viewModel.productCategoryList.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.id.TrimStart('{', ' ').TrimEnd('}', ' ')));

                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }
    }
}
