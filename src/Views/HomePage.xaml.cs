/*
 * The code behind the home tab lays out its banner carousel and its product, trending, featured,
 * favourite and social sections, and sends taps to the right tab or page. The constructor attaches
 * item templates built in code to the named views, then sets a HomeViewModel as the binding
 * context. OnSizeAllocated derives every section height and per-item image and icon size from the
 * page size, using width instead of height in landscape. Most tap handlers find the enclosing
 * TabbedPage, wrap tab 1 (products) or tab 2 (gallery) in a NavigationPage when needed, switch to
 * that tab and push a detail page. Every handler logs exceptions through ExceptionHandling instead
 * of throwing.
 */
using DorraLio.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using DorraLio.BO;
using DorraLio.ViewModels;
using System.Linq;
using DorraLio.Views.Popup;
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using Newtonsoft.Json;
using Label = Xamarin.Forms.Label;


namespace DorraLio.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Last size passed to OnSizeAllocated. Both start at 0, so the first real allocation
        /// always counts as a change and the layout math runs.
        /// </summary>
        double width = 0;
        double height = 0;

        HomeViewModel viewModel;
        /// <summary>
        /// Static, so the last insets read on iOS stay shared by every instance of this page. The
        /// value is set only in OnAppearing.
        /// </summary>
        public static Thickness safeAreaInset;
        public ProductType productType;

        /// <summary>
        /// If InitializeComponent or LoadTemplates throws, the exception is only logged and
        /// viewModel stays null. Handlers that use it later then fail inside their own try blocks.
        /// </summary>
        public HomePage()
        {
            try
            {
                // Shared flag in Constant, set again on each OnAppearing so it holds whenever this
                // page is visible.
                Constant.Product_Page = "false";
                InitializeComponent();
                // Must come after InitializeComponent, because the named collection views exist
                // only once the XAML is loaded. It also runs before the BindingContext is set.
                LoadTemplates();
                this.BindingContext = viewModel = new HomeViewModel();

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Acts only on iOS. Tabs 1 and 2 of the parent TabbedPage are replaced by a NavigationPage
        /// around a new ProductsPage or GalleryPage, so that later PushAsync calls on those tabs
        /// have a navigation stack. A tab that is already a NavigationPage is left alone.
        /// </summary>
        private void NavPageInitalize(bool isGallery)
        {
            try
            {
                // Assumes the page sits in a NavigationPage inside a TabbedPage. Any other parent
                // gives null here, and the resulting exception is caught and logged.
                var tabbedPage = Parent.Parent as TabbedPage;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // With isGallery false, tab 1 is wrapped if needed. Otherwise control reaches
                    // the else-if, which checks and wraps tab 2.
                    if (!isGallery && tabbedPage.Children[1] != null && !(tabbedPage.Children[1] is NavigationPage))
                    {
                        // A new root page is created, so whatever stack tab 1 had before is
                        // replaced.
                        tabbedPage.Children[1] = new NavigationPage(new ProductsPage())
                        {
                            Title = "Products",
                            IconImageSource = "ic_products"
                        };
                    }
                    else if (tabbedPage.Children[2] != null && !(tabbedPage.Children[2] is NavigationPage))
                    {
                        tabbedPage.Children[2] = new NavigationPage(new GalleryPage())
                        {
                            Title = "Gallery",
                            IconImageSource = "ic_gallery"
                        };
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// An async void override, so work after the await is still covered by this try/catch and
        /// nothing reaches the caller.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                Constant.Product_Page = "false";
                base.OnAppearing();
                // Favourites are reloaded on every appearance, but only once App.screen_height is
                // no longer -1.
                if (App.screen_height != -1)
                {
                    viewModel.getFavoriteProducts();
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    //get safe area offsets
                    safeAreaInset = On<iOS>().SafeAreaInsets();
                    // The background view at the top is sized to the top safe-area inset, and the
                    // page padding takes the bottom inset, so content avoids the notch and home
                    // indicator.
                    bgiOSSafeAreaTop.HeightRequest = safeAreaInset.Top;
                    //add padding to bottom
                    this.Padding = new Thickness(0, 0, 0, safeAreaInset.Bottom);

                    // Asks for location-when-in-use permission each time the page appears on iOS;
                    // the result is not used here.
                    var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }





        /// <summary>
        /// Runs on every layout pass. The size guard below means the section and item sizes are
        /// recomputed only when the page size actually changes, for example on rotation.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // Exact double comparison against the stored size. A repeat allocation of the same
                // size skips all the work below.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    HomeBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;
                    // Portrait baseline for a height of 800: banner 448, new releases 304 (0.35 ×
                    // 800 + 24), trending 256, featured 256, product finder 200 and social icons
                    // 23.2. The branches below can override these values.
                    HomeBannerCarousel.HeightRequest = height * 0.56;
                    newReleaseCollectionView.HeightRequest = (height * 0.35) + 24;
                    TrendingNowCollectionView.HeightRequest = (height * 0.29) + 24;
                    FeaturedProductsCollectionView.HeightRequest = height * 0.29 + 24;

                    this.productfinder.HeightRequest = height * 0.25;

                    viewModel.Social_icon_height = height * 0.029; //pintrest icon is min in size

                    // The list is detached and then reassigned after each item's tile width is set
                    // to a third of the page width. Assigning null first turns the reassignment
                    // into a real change of value, so the bound view reads the list again.
                    if (viewModel.FeaturedCategoriesList != null)
                    {
                        var list = viewModel.FeaturedCategoriesList;
                        // The local keeps the items, so setting null here loses nothing.
                        viewModel.FeaturedCategoriesList = null;
                        list.ForEach(x =>
                        {
                            x.FeaturedProductTypeWidth = width * 0.33;
                        });
                        viewModel.FeaturedCategoriesList = list;
                    }



                    // Tablets always size items from height, even in landscape. Only phones reach
                    // the width-based branch below.
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        //available height check
                        viewModel?.newproductsList?.ForEach(x =>
                        {
                            // With a height of 800: image 232, secondary image width 112,
                            // favourite circle 26.2, heart 11.8 and NEW badge 58. Each icon is a
                            // fixed fraction of the image height just above it.
                            x.Product_Image_hight = height * 0.29;
                            x.secondary_Product_Image_width = height * (.14);
                            x.FavHeight = x.Product_Image_hight * 0.113; //fav icon is max in size
                            x.Heart_icon_Height = x.FavHeight * 0.45; //heart icon is max in size
                            x.NewicHeight = x.Product_Image_hight * 0.25;
                        });
                        viewModel?.trendingNowList?.ForEach(x =>
                        {
                            // Trending images for a height of 800: 172, favourite circle 25.8,
                            // heart about 11.6 and badge 60.2.
                            x.Product_Image_hight = height * 0.215;
                            x.FavHeight = x.Product_Image_hight * 0.15; //fav icon is max in size
                            x.Heart_icon_Height = x.FavHeight * 0.45; //heart icon is max in size
                            x.NewicHeight = x.Product_Image_hight * 0.35;
                        });
                        viewModel?.FeaturedProductsList?.ForEach(x =>
                        {
                            x.Product_Image_hight = height * 0.215;
                        });

                        // Same null-then-reassign step, so the featured tiles pick up their new
                        // Product_Image_hight.
                        var featuredProducts = viewModel?.FeaturedProductsList;
                        viewModel.FeaturedProductsList = null;
                        viewModel.FeaturedProductsList = featuredProducts;

                    }
                    else if (width > height)
                    {


                        //if width>height then just give images sizes constraint to width not height;
                        viewModel?.newproductsList?.ForEach(x =>
                        {
                            // In landscape on a phone the same ratios are applied to width instead
                            // of height. For a width of 800 the new-release image is 232 and its
                            // secondary image width is 112.
                            x.Product_Image_hight = width * 0.29;
                            x.secondary_Product_Image_width = width * (.14);
                            x.FavHeight = x.Product_Image_hight * 0.113; //fav icon is max in size
                            x.Heart_icon_Height = x.FavHeight * 0.45; //heart icon is max in size
                            x.NewicHeight = x.Product_Image_hight * 0.25;
                        });
                        viewModel?.trendingNowList?.ForEach(x =>
                        {
                            x.Product_Image_hight = width * 0.215;
                            x.FavHeight = x.Product_Image_hight * 0.15; //fav icon is max in size
                            x.Heart_icon_Height = x.FavHeight * 0.45; //heart icon is max in size
                            x.NewicHeight = x.Product_Image_hight * 0.35;
                        });
                        viewModel?.FeaturedProductsList?.ForEach(x =>
                        {
                            x.Product_Image_hight = width * 0.215;
                        });

                        var featuredProducts = viewModel?.FeaturedProductsList;
                        viewModel.FeaturedProductsList = null;
                        viewModel.FeaturedProductsList = featuredProducts;
                        // Overrides the height-based section sizes set earlier. For a width of 800
                        // the product finder is 200 and the banner 448.
                        this.productfinder.HeightRequest = width * 0.25;
                        this.newReleaseCollectionView.HeightRequest = (width * 0.35) + 24;
                        this.TrendingNowCollectionView.HeightRequest = (width * 0.29) + 24;
                        FeaturedProductsCollectionView.HeightRequest = width * 0.29;
                        HomeBannerCarousel.HeightRequest = width * 0.56;

                        // The banner slides are swapped for an empty list and then restored, which
                        // makes the carousel rebuild its items at the new height.
                        var slides = viewModel?.slides;
                        viewModel.slides = new List<Banners>();
                        viewModel.slides = slides;

                        viewModel.Social_icon_height = width * 0.029; //pintrest icon is min in size

                    }
                    else
                    {
                        //carousels are generated automatically once images aleardy saved (even if no internet)
                        //so we can regenerate them by just calling onpropertychange to trigger event

                        var slides = viewModel?.slides;
                        viewModel.slides = new List<Banners>();
                        viewModel.slides = slides;

                        viewModel?.newproductsList?.ForEach(x =>
                        {
                            x.Product_Image_hight = height * 0.29;
                            x.secondary_Product_Image_width = height * (.14);
                            x.FavHeight = x.Product_Image_hight * 0.113; //fav icon is max in size
                            x.Heart_icon_Height = x.FavHeight * 0.45; //heart icon is max in size
                            x.NewicHeight = x.Product_Image_hight * 0.25;
                        });
                        viewModel?.trendingNowList?.ForEach(x =>
                        {
                            x.Product_Image_hight = height * 0.215;
                            x.FavHeight = x.Product_Image_hight * 0.15; //fav icon is max in size
                            x.Heart_icon_Height = x.FavHeight * 0.45; //heart icon is max in size
                            x.NewicHeight = x.Product_Image_hight * 0.35;
                        });

                        viewModel?.FeaturedProductsList?.ForEach(x =>
                        {
                            x.Product_Image_hight = height * 0.215;
                        });

                        // The portrait branch ends with the same re-notify step as the other two
                        // branches, after the per-item sizes are written.
                        var featuredProducts = viewModel?.FeaturedProductsList;
                        viewModel.FeaturedProductsList = null;
                        viewModel.FeaturedProductsList = featuredProducts;
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }




        /// <summary>
        /// Pushes search onto this tab's own navigation stack, not onto another tab. The push is
        /// not awaited.
        /// </summary>
        private void SearchTapped(object sender, EventArgs e)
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

        /// <summary>
        /// The cast assumes the sender is the StackLayout bound to a FeatureCategoriesList. Any
        /// other sender throws, and the exception is logged.
        /// </summary>
        private void FeaturedProductTypeTapped(object sender, System.EventArgs e)
        {
            try
            {
                FeatureCategoriesList featuredCategory = (FeatureCategoriesList)((StackLayout)sender).BindingContext;
                if (!featuredCategory.IsSelected)
                {
                    // Tapping the category that is already selected does nothing. Otherwise the
                    // featured list is scrolled back to its first item, then the view model
                    // reloads it for the chosen category.
                    FeaturedProductsCollectionView.ScrollTo(0, -1, Xamarin.Forms.ScrollToPosition.MakeVisible, true);
                    viewModel.ReloadProductsType(featuredCategory);
                }
               
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Chooses the target from the item's url. A url containing "/products/" opens
        /// ProductDetailPage on tab 1. One containing "/gallery/browse-by-material" opens the
        /// three-argument GalleryDetailsPage on tab 2. Any other url opens GalleryDetailsPage with
        /// just the id.
        /// </summary>
        private async void TrendingNowTappedEvent(object sender, System.EventArgs e)
        {
            try
            {
                // Only a Grid sender is handled; taps from any other view are ignored.
                var _selectedProduct = sender as Grid;
                if (_selectedProduct != null)
                {
                    var _trendingProduct = (ProductsList)_selectedProduct.BindingContext;
                    // The last url segment is computed here but the branches below use only id,
                    // displayName and url.
                    string[] _parentpath = _trendingProduct.url.Split('/');
                    string _productsubcategoryid = _parentpath[_parentpath.Length - 1];
                    // Tab 1 is taken to be products and tab 2 gallery, matching what
                    // NavPageInitalize wraps.
                    var tabbedPage = Parent.Parent as TabbedPage;
                    // Order matters: a url containing both markers goes to the product branch.
                    if (_trendingProduct.url.Contains("/products/"))
                    {
                        NavPageInitalize(false);
                        tabbedPage.Children[1].Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage = tabbedPage.Children[1];
                        tabbedPage.CurrentPage.Focus();
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductDetailPage(_trendingProduct.id));
                        
                    }
                    else if(_trendingProduct.url.Contains("/gallery/browse-by-material"))
                    {
                        NavPageInitalize(true);
                        tabbedPage.Children[2].Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage = tabbedPage.Children[2];
                        tabbedPage.CurrentPage.Focus();
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(_trendingProduct.id,true, _trendingProduct.displayName));
                    }
                    else
                    {

                        NavPageInitalize(true);
                        tabbedPage.Children[2].Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage = tabbedPage.Children[2];
                        tabbedPage.CurrentPage.Focus();
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(_trendingProduct.id));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }

        /// <summary>
        /// Every new-release item is treated as a product and opens its detail page on top of the
        /// products tab's root.
        /// </summary>
        private async void newProductTappedEvent(object sender, System.EventArgs e)
        {
            try
            {
                var _selectedProduct = sender as Grid;
                if (_selectedProduct != null)
                {
                    var _newProduct = (ProductsList)_selectedProduct.BindingContext;
                    string[] _parentpath = _newProduct.url.Split('/');
                    string _productsubcategoryid = _parentpath[_parentpath.Length - 1];

                    var tabbedPage = Parent.Parent as TabbedPage;
                    // The products tab is wrapped before its stack is popped to the root and the
                    // tab is selected, so the pushed detail page sits directly above the root.
                    NavPageInitalize(false);
                    tabbedPage.Children[1].Navigation.PopToRootAsync();
                    tabbedPage.CurrentPage = tabbedPage.Children[1];
                    tabbedPage.CurrentPage.Focus();

                    await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductDetailPage(_newProduct.id));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }


        /// <summary>
        /// Favourite products always open ProductDetailPage on tab 1, using the FavoriteBO's
        /// productId.
        /// </summary>
        private async void FavProductTappedEvent(object sender, System.EventArgs e)
        {
            try
            {
                var _selectedFavProduct = sender as Grid;
                if (_selectedFavProduct != null)
                {
                    // The cast assumes the Grid is bound to a FavoriteBO; a different binding
                    // context throws and is logged.
                    var _favProduct = (FavoriteBO)_selectedFavProduct.BindingContext;

                    var tabbedPage = Parent.Parent as TabbedPage;
                    NavPageInitalize(false);
                    tabbedPage.Children[1].Navigation.PopToRootAsync();
                    tabbedPage.CurrentPage = tabbedPage.Children[1];
                    tabbedPage.CurrentPage.Focus();

                    await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductDetailPage(_favProduct.productId));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Used by the favourite-gallery template below. It switches to tab 2 and opens one of
        /// three pages depending on the favourite's url.
        /// </summary>
        private async void FavGalleryTapped(object sender, System.EventArgs e)
        {
            try
            {
                var _selectedFavProduct = sender as Grid;
                if (_selectedFavProduct != null)
                {
                    var _favProduct = (FavoriteBO)_selectedFavProduct.BindingContext;
                    var tabbedPage = Parent.Parent as TabbedPage;
                    NavPageInitalize(true);
                    tabbedPage.Children[2].Navigation.PopToRootAsync();
                    tabbedPage.CurrentPage = tabbedPage.Children[2];
                    tabbedPage.CurrentPage.Focus();
                    // The whitespace check comes first so Contains is never called on a null url.
                    if (!string.IsNullOrWhiteSpace(_favProduct.url) && _favProduct.url.Contains("/gallery/browse-by-material"))
                    {
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(_favProduct.productId, true, _favProduct.displayName));
                    }
                    else if (_favProduct?.url?.Split('/')?.Length== 5) {
                        // A url splitting into exactly five parts, such as "/a/b/c/d" (an empty
                        // first part plus four segments), opens a ProductListPage. A null url
                        // makes the whole chain null, which is not 5, so it falls to the plain
                        // GalleryDetailsPage.
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductListPage(_favProduct.productId,true,_favProduct.displayName));
                    }
                    else
                    {
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(_favProduct.productId));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Compares against the exact text "Add now  " with two trailing spaces. Any other
        /// call-to-action text opens FavoritePage on this tab with a localized title, while that
        /// exact text only switches to the products tab.
        /// </summary>
        async void ViewAllFavProductsClicked(object sender, System.EventArgs e)
        {
            try
            {

                if (viewModel.FavProductsCTA != "Add now  ")
                {
                    String favtitle = Application.Current.Resources["cta_favourite_products"].ToString();
                    await Navigation.PushAsync(new FavoritePage(favtitle));
                }
                else {
                    // Nothing is pushed in this path; the user lands on the products tab's root
                    // page.
                    var tabbedPage = Parent.Parent as TabbedPage;
                    NavPageInitalize(false);
                    tabbedPage.Children[1].Navigation.PopToRootAsync();
                    tabbedPage.CurrentPage = tabbedPage.Children[1];
                    tabbedPage.CurrentPage.Focus();
                }

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Opens the full product list, with no arguments, on top of the products tab's root.
        /// </summary>
        private async void newReleaseViewAllCtaClicked(object sender, EventArgs e)
        {
            try
            {
                var tabbedPage = Parent.Parent as TabbedPage;
                NavPageInitalize(false);
                tabbedPage.Children[1].Navigation.PopToRootAsync();
                tabbedPage.CurrentPage = tabbedPage.Children[1];
                tabbedPage.CurrentPage.Focus();
               await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductListPage());

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// The title picks the heading, and FeaturedListPage later passes it to
        /// LoadFeaturedListView, which uses it to choose the list to show. Only the trending title
        /// selects the trending list, so every title set here leads to the featured list.
        /// </summary>
        async void ViewAllCtaClicked(object sender, System.EventArgs e)
        {
            try
            {
                String featuretitle;
                // isSelectedProductType is compared with the literals "products" and "gallery";
                // any other value takes the last branch.
                if(viewModel.isSelectedProductType =="products")
                {
                    featuretitle = Application.Current.Resources["cta_featured_products"].ToString();
                   Xamarin.Forms.Internals.Log.Warning("localizedValue", Application.Current.Resources["cta_featured_products"].ToString());
                }
                else if (viewModel.isSelectedProductType == "gallery")
                {
                    
                    featuretitle = Application.Current.Resources["President_Awards"].ToString();
                    Xamarin.Forms.Internals.Log.Warning("localizedValue", Application.Current.Resources["cta_finished_galleries"].ToString());
                }
                else
                {
                    featuretitle = Application.Current.Resources["President_Awards"].ToString();

                    Xamarin.Forms.Internals.Log.Warning("localizedValue", Application.Current.Resources["cta_finished_galleries"].ToString());
                }

                // Pushed on this page's own stack, not on another tab.
                await Navigation.PushAsync(new FeaturedListPage(featuretitle));

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// The cta_trending_now title is what LoadFeaturedListView checks to bind the trending
        /// list, so both places must use the same resource key.
        /// </summary>
        async void TrendingViewAllCtaClicked(object sender, System.EventArgs e)
        {
            try
            {
                String featuretitle = Application.Current.Resources["cta_trending_now"].ToString();
                Xamarin.Forms.Internals.Log.Warning("localizedValue", Application.Current.Resources["cta_finished_galleries"].ToString());

                await Navigation.PushAsync(new FeaturedListPage(featuretitle));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Product categories open a ProductListPage on the products tab. Any other url opens a
        /// SubGalleryScreen on this tab's own stack.
        /// </summary>
        private async void ProductCategoryTappedEvent(object sender, System.EventArgs e)
        {
            try
            {
                var _selectedProduct = sender as Grid;
                if (_selectedProduct != null)
                {
                    //only passing Url from Featured categories 

                    var _featProduct = (ProductType)((Grid)sender).BindingContext;
                    // The last url segment is written into the bound ProductType's key, so the
                    // item itself is changed. "/products/doors" gives "doors", while a trailing
                    // slash gives an empty key.
                    string[] _parentpath = _featProduct.url.Split('/');
                    _featProduct.key = _parentpath[_parentpath.Length - 1];

                    // Only urls containing "/products/" go to the products tab; everything else is
                    // treated as a gallery.
                    if (_featProduct.url.Contains("/products/"))
                    {
                        var tabbedPage = Parent.Parent as TabbedPage;
                        NavPageInitalize(false);
                        tabbedPage.Children[1].Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage = tabbedPage.Children[1];
                        tabbedPage.CurrentPage.Focus();
                      await  tabbedPage.CurrentPage.Navigation.PushAsync(new ProductListPage(_featProduct,false));
                    }
                    else
                    {

                        // Same object as _featProduct, with its key already updated above.
                        ProductType galleryType = (ProductType)((Grid)sender).BindingContext;
                        await this.Navigation.PushAsync(new SubGalleryScreen(galleryType));
                       
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }

        /// <summary>
        /// All five social handlers open a Uri built from a Constant link. A null or malformed link
        /// makes the Uri constructor throw, and that is logged.
        /// </summary>
        private async void ic_twitter_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Launcher.OpenAsync gives the link to the system, which opens it outside the app.
                await Launcher.OpenAsync(new Uri(Constant.social_link_twitter_url));

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }

        private async void ic_fb_Tapped(object sender, EventArgs e)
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

        private async void ic_houzz_Tapped(object sender, EventArgs e)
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

        private async void ic_pinterest_Tapped(object sender, EventArgs e)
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

        private async void ic_youtube_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri
                (Constant.social_link_youtube_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());

            }
        }

        // joins the item views of the layout (HomePage.xaml) to their template builders
        private void LoadTemplates()
        {
            // Item views are built in code through factory methods instead of XAML DataTemplates.
            // Each DataTemplate calls its factory once for every item view it creates.
            HomeBannerCarousel.ItemTemplate = new DataTemplate(LoadBannerTemplate);
            FeaturedProductsCollectionView.ItemTemplate = new DataTemplate(new ProductCategoryTemplate { root = this }.LoadDataTemplate);
            newReleaseCollectionView.ItemTemplate = new DataTemplate(CreateNewProductItem);
            // The trending template is one shared instance, which LoadFeaturedListView reuses.
            TrendingNowCollectionView.ItemTemplate = TrendingItemTemplate;
            FavProductsCollectionView.ItemTemplate = new DataTemplate(CreateFavouriteProductTemplate);
            FavGalleryCollectionView.ItemTemplate = new DataTemplate(CreateFavouriteGalleryTemplate);
        }

        // the list of FeaturedListPage ("view all"): trending now, or the tiles of the selected featured tab
        internal void LoadFeaturedListView(CollectionView listView, string title)
        {
            // The list's mode comes from matching the title against the localized trending text,
            // so it depends on the current resource values.
            bool trending = title == Application.Current.Resources["cta_trending_now"].ToString();
            // The ProductCategoryTemplate gets this page as root, like the one built in
            // LoadTemplates.
            listView.ItemTemplate = trending ? TrendingItemTemplate : new DataTemplate(new ProductCategoryTemplate { root = this }.LoadDataTemplate);
            // Binds to this page's own view model, so the view-all list shows the same item
            // objects and the sizes computed in OnSizeAllocated.
            listView.BindingContext = viewModel;
            listView.SetBinding(ItemsView.ItemsSourceProperty, trending ? "trendingNowList" : "FeaturedProductsList");
        }

        #region Product template
        /// <summary>
        /// Builds one favourite-gallery cell as a two-row grid: a square cached image with the name
        /// below it. On top of the image sit a NEW badge and a favourite icon with its own tap
        /// handler. Tapping the cell opens the item through FavGalleryTapped.
        /// </summary>
        View CreateFavouriteGalleryTemplate()
        {
            var itemGrid = new Grid
            {
                RowSpacing = 6,
                VerticalOptions = LayoutOptions.Start,
            };
            // Row 0 holds the image, the badge and the favourite overlay; row 1 holds the name.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var itemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            itemTap.Tapped += FavGalleryTapped;
            itemGrid.GestureRecognizers.Add(itemTap);

            // Cached image with a 50-day cache, downsampled to its view size, retried 3 times 600
            // ms apart. "loading" is shown while loading and on error.
            var ffimg = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(50),
                DownsampleToViewSize = true,
                ErrorPlaceholder = "loading",
                LoadingPlaceholder = "loading",
                RetryCount = 3,
                RetryDelay = 600,
            };
            // Height and width both bind to Product_Image_hight, so the image is square at
            // whatever size OnSizeAllocated set.
            ffimg.SetBinding(VisualElement.HeightRequestProperty, "Product_Image_hight");
            ffimg.SetBinding(CachedImage.SourceProperty, "Image_url");
            ffimg.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
            itemGrid.Children.Add(ffimg);

            var nameLabel = new Label
            {
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 14,
                TextColor = (Color)FindResource("az_black_text_color"),
            };
            // The name label's width is also bound to the image size, so long names wrap under the
            // image instead of widening the cell.
            Grid.SetRow(nameLabel, 1);
            // The converter comes from resources through FindResource and is given "u" as its
            // parameter.
            nameLabel.SetBinding(Label.TextProperty, new Binding("displayName", converter: (IValueConverter)FindResource("LowerToUpper"), converterParameter: "u"));
            nameLabel.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
            itemGrid.Children.Add(nameLabel);

            var newGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
            };
            // The badge group and its image both follow newProducts, so the badge and its "NEW"
            // label show only for items marked new.
            newGrid.SetBinding(VisualElement.IsVisibleProperty, "newProducts");

            var newImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                Source = "ic_new",
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            // The badge size follows the image's rendered Width through the FavImgConvert
            // converter with parameter "0.35", so it tracks the actual layout rather than the
            // requested size.
            newImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", converter: (IValueConverter)FindResource("FavImgConvert"), converterParameter: "0.35", source: ffimg));
            newImage.SetBinding(VisualElement.IsVisibleProperty, "newProducts");
            newImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", converter: (IValueConverter)FindResource("FavImgConvert"), converterParameter: "0.35", source: ffimg));
            newGrid.Children.Add(newImage);

            var newLabel = new Label
            {
                Margin = new OnIdiom<Thickness> { Phone = new Thickness(4, 8, 0, 0), Tablet = new Thickness(6, 15, 0, 0) },
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = new OnIdiom<double> { Phone = 9, Tablet = 15 },
                Text = "NEW",
                TextColor = Color.White,
            };
            newGrid.Children.Add(newLabel);
            itemGrid.Children.Add(newGrid);

            // Placed in row 0 over the image. Its height binds to the image's Width, so the
            // overlay is square and matches the image.
            var favHolder = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            favHolder.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: ffimg));
            // The 0.22/0.78 star split keeps the favourite icon in the top 22 percent of the
            // image.
            favHolder.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.22, GridUnitType.Star) });
            favHolder.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.78, GridUnitType.Star) });

            var favIcon = new Grid
            {
                Padding = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };
            // The icon's own tap recognizer sends taps to Fav_Gal_iconTapped, separate from the
            // cell-wide tap.
            Grid.SetRow(favIcon, 0);
            var favTap = new TapGestureRecognizer();
            favTap.Tapped += Fav_Gal_iconTapped;
            favIcon.GestureRecognizers.Add(favTap);

            var favOnImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = (Color)FindResource("dorralio_blue"),
                },
            };
            // The filled circle shows only when isFav is true. The ring and heart added after it
            // always show, drawn on top in the order they are added.
            favOnImage.SetBinding(VisualElement.IsVisibleProperty, "isFav");
            favIcon.Children.Add(favOnImage);

            // A white outline circle at 0.9 opacity keeps the icon visible on any photo.
            var favRingImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.9,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)FindResource("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White,
                },
            };
            favIcon.Children.Add(favRingImage);

            // The heart is a centred font glyph laid over both circles. Its font family comes from
            // resources.
            var heartLabel = new Label
            {
                FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                FontSize = 11,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "\uF004",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };
            favIcon.Children.Add(heartLabel);

            favHolder.Children.Add(favIcon);
            itemGrid.Children.Add(favHolder);

            return itemGrid;
        }

        /// <summary>
        /// Looks up a resource first in the page's own dictionary, then in the application's.
        /// </summary>
        object FindResource(string key)
        {
            // Resources is checked for null first, so a page without local resources goes straight
            // to the application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application dictionary's indexer throws if the key is missing there too.
            return Application.Current.Resources[key];
        }
        #endregion
    }
}
