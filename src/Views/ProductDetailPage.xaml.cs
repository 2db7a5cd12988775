/*
 * Code-behind for a product detail page, built from a ProductBO, a RelatedProduct, an id string,
 * or nothing. Each constructor inflates the XAML and clears two Constant flags. All but the
 * parameterless one also create a ProductDetailViewModel that gets the product and four XAML
 * layout controls, then subscribe to its scroll and detail-stack events. OnSizeAllocated resizes
 * the carousel, grids and per-item image heights by device idiom and orientation, handing the
 * edited lists back to the view model. Tap handlers open related products or information sheets,
 * share, launch the PDF link, and add or remove favourites through TableCreation, keyed by the id
 * field with braces and spaces trimmed. OnAppearing re-attaches the scroll handler and recomputes
 * favourite state for the product and its related items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated. Both start at 0, so the first non-zero allocation
        /// always passes the change check, while a 0 by 0 allocation is skipped.
        /// </summary>
        double width;
        double height;

        #region Declaration
        /// <summary>
        /// Created only by the three constructors that take an argument, so it stays null after the
        /// parameterless one; several handlers check it for null before use.
        /// </summary>
        ProductDetailViewModel productDetailViewModel;
        /// <summary>
        /// Set only by the RelatedProduct constructor.
        /// </summary>
        RelatedProduct itemSelectedBO;
        /// <summary>
        /// Product key used for favourite lookups. It is trimmed of surrounding braces and spaces
        /// each time it is used, e.g. "{AB-12}" becomes "AB-12".
        /// </summary>
        string id;
        /// <summary>
        /// Set only by the ProductBO constructor.
        /// </summary>
        public ProductBO product;
        bool isScrollingStarted;
        #endregion Declaration

        #region Constructor
        /// <summary>
        /// Builds the page without a view model or an id, so only the XAML and item templates are
        /// prepared here.
        /// </summary>
        public ProductDetailPage()
        {
            try
            {
                Constant.Product_Page = "false";
                Constant.Product_List_Page = "false";
                InitializeComponent();
                SetItemTemplates();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// InitializeComponent runs before the view model is built because ColourList, SizesList,
        /// TrimList and FinshList are XAML-named controls that are still null until the markup is
        /// loaded.
        /// </summary>
        public ProductDetailPage(ProductBO product)
        {
            try
            {
                InitializeComponent();
                SetItemTemplates();
                DorraLio.Common.Constant.Product_Page = "false";
                DorraLio.Common.Constant.Product_List_Page = "false";
                this.product = product;
                id = product.productId;
                // The same instance becomes both the binding source and the field that the
                // handlers below use.
                BindingContext = productDetailViewModel = new ProductDetailViewModel(product,
                ColourList, SizesList, TrimList, FinshList);
                // Attached here, removed in OnDisappearing and re-attached in OnAppearing, so the
                // page reacts only while it is shown.
                productDetailViewModel.ScrollEventHandler += ScrollToTopEvent;
                // Whenever the view model raises this event, the stack it carries is passed to
                // AddProductDetails.
                productDetailViewModel.detailStackEvent += async (sender, args) =>
                {
                    AddProductDetails(args.detailsStack);
                };
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Joins the arguments, skipping null and empty ones, e.g. ("a", null, "", "b") gives "ab".
        /// </summary>
        static string ConcatenateNonNullAndNotEmpty(params string[] strings)
        {
            return string.Concat(strings.Where(s => !string.IsNullOrEmpty(s)));
        }
        /// <summary>
        /// The second search starts one character after the first match, so overlapping matches
        /// count: "aaa" with target "aa" finds index 0 and then index 1, and returns "a". "a-b-c"
        /// with "-" returns "a-bc".
        /// </summary>
        static string RemoveOneOccurrence(string input, string target)
        {
            int firstIndex = input.IndexOf(target);
            if (firstIndex != -1)
            {
                int secondIndex = input.IndexOf(target, firstIndex + 1);
                if (secondIndex != -1)
                {
                    // Remove the second occurrence
                    return input.Remove(secondIndex, target.Length);
                }
            }

            // If there are less than two occurrences or no occurrence, return the input unchanged
            return input;
        }
        /// <summary>
        /// Keeps web content from navigating inside the page by cancelling each navigation and
        /// passing its URL to the system launcher.
        /// </summary>
        async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                e.Cancel = true; // Cancel the default navigation

                // Open the link outside the app
                await Launcher.OpenAsync(e.Url);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Raised by the view model. It returns the banner carousel to its first item and scrolls
        /// the page back to its top-left corner.
        /// </summary>
        void ScrollToTopEvent(object sender, EventArgs e)
        {
            try
            {
                ProductDetailBannerCarousel.ScrollTo(0, position: ScrollToPosition.MakeVisible, animate:true);
                Product_ScrollView.ScrollToAsync(currentX: 0, currentY: 0, animated: true);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Detaches the scroll handler so a hidden page does not scroll when the view model raises
        /// the event.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                productDetailViewModel.ScrollEventHandler -= ScrollToTopEvent;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Same setup as the ProductBO constructor, but the id comes from relatedProductId. This is
        /// the constructor that related_product_Tapped uses to open a related item.
        /// </summary>
        public ProductDetailPage(RelatedProduct itemSelectedBO)
        {
            try
            {
                this.itemSelectedBO = itemSelectedBO;
                id = itemSelectedBO.relatedProductId;
                DorraLio.Common.Constant.Product_Page = "false";
                DorraLio.Common.Constant.Product_List_Page = "false";
                InitializeComponent();
                SetItemTemplates();
                BindingContext = productDetailViewModel = new ProductDetailViewModel(itemSelectedBO,
                ColourList, SizesList, TrimList, FinshList);
                productDetailViewModel.ScrollEventHandler += ScrollToTopEvent;
                productDetailViewModel.detailStackEvent += async (sender, args) =>
                {
                    AddProductDetails(args.detailsStack);
                };
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Builds the page from the product key alone and leaves it to the view model to load the
        /// rest.
        /// </summary>
        public ProductDetailPage(string id)
        {
            try
            {
                this.id = id;
                InitializeComponent();
                SetItemTemplates();
                DorraLio.Common.Constant.Product_Page = "false";
                DorraLio.Common.Constant.Product_List_Page = "false";
                BindingContext = productDetailViewModel = new ProductDetailViewModel(id,
                ColourList, SizesList, TrimList, FinshList);
                productDetailViewModel.ScrollEventHandler += ScrollToTopEvent;
                productDetailViewModel.detailStackEvent += async (sender, args) =>
                {
                    AddProductDetails(args.detailsStack);
                };

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion Constructor

        #region Method

        /// <summary>
        /// Runs on every layout pass, but the body only runs when the size differs from the cached
        /// one. Phones always get the portrait sizing. Other idioms split on width &gt; height and
        /// rebuild the colour layout each time. Heights are fractions of the current dimension,
        /// e.g. on a phone with height 800 the installation gallery images become 172, the
        /// installation grid 184, the carousel 448 and the similar-product grid 224.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    ProductDetailBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;

                    // The phone branch never tests orientation, so width is not used here.
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        outerStack.Margin = new Thickness(0);
                        outerStack.Padding = new Thickness(0);
                        // setting default value for Portrait mode for default loading time
                        if (productDetailViewModel != null)
                        {
                            productDetailViewModel.SpanValue = 3;
                            productDetailViewModel.landscape = false;
                        }

                        // The list is taken off the view model, each item's image height is
                        // edited, and the same list is assigned back, so the property's setter
                        // runs with the updated items.
                        if (productDetailViewModel != null && productDetailViewModel.InstallationGallery.Count > 0)
                        {
                            List<GalleryPhoto> installationAlbum = productDetailViewModel.InstallationGallery;
                            productDetailViewModel.InstallationGallery = null;
                            installationAlbum.ForEach(x =>
                            {
                                x.Product_Image_hight = height * .215;
                            });
                            productDetailViewModel.InstallationGallery = installationAlbum;
                        }

                        ////Related Product image height set
                        installation.HeightRequest = height * 0.23;
                        ProductDetailBannerCarousel.HeightRequest = height * 0.56;
                        SimilarProduct.HeightRequest = (height * .25) + 24;
                        // Related images get the same 0.215 fraction of height as the installation
                        // gallery, so both rows of thumbnails match.
                        if (productDetailViewModel.relatedProducts != null && productDetailViewModel.relatedProducts.Count > 0)
                        {
                            List<RelatedProduct> relatedProduct = productDetailViewModel.relatedProducts;
                            productDetailViewModel.relatedProducts = null;
                            relatedProduct.ForEach(x =>
                            {
                                x.Product_Image_hight = (height * .215);
                            });
                            productDetailViewModel.relatedProducts = relatedProduct;
                        }
                    }
                    else
                    {
                        ////Check for Landscape mode
                        if (width > height)
                        {
                            // Landscape on a non-phone idiom: most sizes scale from width instead.
                            // E.g. at 1200 by 800 the similar-product grid is 324, the
                            // installation grid 276, the video thumbnail 675 (a 16:9 box), related
                            // images 258, and installation images still 172, because they use
                            // height.
                            productDetailViewModel.CreateColourListLayout();

                            //Product Detail Image Carousel margin Set
                            ProductDetailBannerCarousel.Margin = new Thickness(10,10,10,0);

                            //Similar Product grid height and width
                            SimilarProduct.HeightRequest = (width * .25) + 24;

                            //Install top grid add on cart and info second theme height
                            installation.HeightRequest = width * 0.23;
                            // 0.5625 is 9/16, so the thumbnail keeps a 16:9 frame across the full
                            // width.
                            videoThumb.HeightRequest = width*0.5625;

                            //installtion Album image height set
                            if (productDetailViewModel != null && productDetailViewModel.InstallationGallery.Count > 0)
                            {
                                List<GalleryPhoto> installationAlbum = productDetailViewModel.InstallationGallery;
                                productDetailViewModel.InstallationGallery = null;
                                installationAlbum.ForEach(x =>
                                {
                                    x.Product_Image_hight = (height * .215);
                                });
                                productDetailViewModel.InstallationGallery = installationAlbum;
                            }

                            if (productDetailViewModel.relatedProducts != null && productDetailViewModel.relatedProducts.Count > 0)
                            {
                                List<RelatedProduct> relatedProduct = productDetailViewModel.relatedProducts;
                                productDetailViewModel.relatedProducts = null;
                                relatedProduct.ForEach(x =>
                                {
                                    x.Product_Image_hight = (width * .215);
                                });
                                productDetailViewModel.relatedProducts = relatedProduct;
                            }

                            // The gallery list is set to null and then assigned back unchanged.
                            // Only the two assignments matter here, since no item is edited.
                            if (productDetailViewModel != null && productDetailViewModel.galleryPhotos.Count > 0)
                            {
                                List<GalleryPhoto> galleryAlbum = productDetailViewModel.galleryPhotos;
                                productDetailViewModel.galleryPhotos = null;
                                productDetailViewModel.galleryPhotos = galleryAlbum;
                            }
                        }
                        else
                        {
                            // Portrait on a non-phone idiom. E.g. at height 1000 the carousel is
                            // 800 tall, the similar-product grid 274, the installation grid 230,
                            // and gallery and related images 215 each.
                            productDetailViewModel.CreateColourListLayout();

                            ////Product Detail Image Carousel height set
                            ProductDetailBannerCarousel.HeightRequest = height * 0.8;

                            // Clears the 10-unit side and top margins that the landscape branch
                            // sets, so the carousel spans the full width again.
                            ProductDetailBannerCarousel.Margin = new Thickness(0, 0, 0, 0);

                            //Similar Product grid height and width
                            SimilarProduct.HeightRequest = (height * .25) + 24;

                            //Install top grid add on cart and info second theme height
                            installation.HeightRequest = height * 0.23;

                            //Product  images  galleryAlbum /   installtionAlbum height set

                            if (productDetailViewModel != null && productDetailViewModel.galleryPhotos.Count > 0)
                            {
                                List<GalleryPhoto> galleryAlbum = productDetailViewModel.galleryPhotos;
                                productDetailViewModel.galleryPhotos = null;
                                productDetailViewModel.galleryPhotos = galleryAlbum;
                            }

                            if (productDetailViewModel != null && productDetailViewModel.InstallationGallery.Count > 0)
                            {
                                List<GalleryPhoto> installationAlbum = productDetailViewModel.InstallationGallery;
                                productDetailViewModel.InstallationGallery = null;
                                installationAlbum.ForEach(x =>
                                {
                                    x.Product_Image_hight = (height * .215);
                                });
                                productDetailViewModel.InstallationGallery = installationAlbum;
                            }

                            if (productDetailViewModel != null && productDetailViewModel.galleryPhotos.Count > 0)
                            {
                                List<GalleryPhoto> galleryAlbum = productDetailViewModel.galleryPhotos;
                                productDetailViewModel.galleryPhotos = null;
                                productDetailViewModel.galleryPhotos = galleryAlbum;
                            }

                            ////Related Product image height set
                            if (productDetailViewModel != null && productDetailViewModel.relatedProducts.Count > 0)
                            {
                                List<RelatedProduct> relatedProduct = productDetailViewModel.relatedProducts;
                                productDetailViewModel.relatedProducts = null;
                                relatedProduct.ForEach(x =>
                                {
                                    x.Product_Image_hight = (height * .215);
                                });
                                productDetailViewModel.relatedProducts = relatedProduct;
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

        /// <summary>
        /// Passes the reset request to the view model.
        /// </summary>
        private void Reset_Tapped(object sender, EventArgs e)
        {
            try
            {
                productDetailViewModel.ResetFilters();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Closes this page from whichever stack is in use: modal when any modal page is open,
        /// otherwise the navigation stack. The push handlers below use the same test, so a page
        /// opened modally is closed modally.
        /// </summary>
        void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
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

        /// <summary>
        /// Turns HTML into plain text in a fixed order: collapse whitespace, drop head and script
        /// blocks, decode a fixed set of entities, put a newline before br and p tags, then strip
        /// every tag. E.g. "&lt;p class=x&gt;A&amp;amp;B&lt;br&gt;C&lt;/p&gt;" becomes
        /// "\nA&amp;B\nC".
        /// </summary>
        public string HTMLToText(string HTMLCode)
        {
            // Remove new lines since they are not visible in HTML
            HTMLCode = HTMLCode.Replace("\n", " ");

            // Remove tab spaces
            HTMLCode = HTMLCode.Replace("\t", " ");

            // Remove multiple white spaces from HTML
            HTMLCode = Regex.Replace(HTMLCode, "\\s+", " ");

            // Remove HEAD tag
            HTMLCode = Regex.Replace(HTMLCode, "<head.*?</head>", ""
                                , RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // Remove any JavaScript
            HTMLCode = Regex.Replace(HTMLCode, "<script.*?</script>", ""
                , RegexOptions.IgnoreCase | RegexOptions.Singleline);

            
            // Replace special characters like &, <, >, " etc.
            StringBuilder sbHTML = new StringBuilder(HTMLCode);
            // OldWords and NewWords are matched by index, so both arrays must stay the same length
            // and in the same order.
            string[] OldWords = {"&nbsp;", "&amp;", "&quot;", "&lt;",
                                "&gt;", "&reg;", "&copy;", "&bull;", "&trade;","&#39;","&#038;","&#8211;"};
            string[] NewWords = { " ", "&", "\"", "<", ">", "®", "©", "•", "™", "'", "&", "–" };
            for (int i = 0; i < OldWords.Length; i++)
            {
                sbHTML.Replace(OldWords[i], NewWords[i]);
            }

            // Check if there are line breaks (<br>) or paragraph (<p>)
            sbHTML.Replace("<br>", "\n<br>");
            // Only "<p " with a following space gets a newline, so a bare "<p>" adds no line
            // break. The source's own newlines have already become spaces.
            sbHTML.Replace("<br ", "\n<br ");
            sbHTML.Replace("<p ", "\n<p ");

            // Remove all HTML tags
            return Regex.Replace(sbHTML.ToString(), @"<[^>]*>", "");

        }

        /// <summary>
        /// The tapped Grid's BindingContext must be a RelatedProduct, or the cast throws and the
        /// error is logged. A new detail page for that item is pushed modally when a modal stack
        /// exists, otherwise normally.
        /// </summary>
        private async void related_product_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Taps raised by anything other than a Grid are ignored.
                if(sender is Grid relatedGrid)
                {
                    RelatedProduct relatedProductSelected = (RelatedProduct)relatedGrid.BindingContext;
                    if (Navigation.ModalStack.Count > 0)
                    {
                        await Navigation.PushModalAsync(new ProductDetailPage(relatedProductSelected));
                    }
                    else
                    {
                        await Navigation.PushAsync(new ProductDetailPage(relatedProductSelected));
                    }
                }
                
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Opens an InformationSheetPage with the description as body and a title from the
        /// "cta_product_information" resource. It is the only sheet given the info-sheet URL. The
        /// last argument is the product's absolute address, App.site_url plus its relative url.
        /// </summary>
        private void cta_product_information_tapped(object sender, EventArgs e)
        {
            try
            {
                if (productDetailViewModel != null)
                {
                    if (Navigation.ModalStack.Count > 0)
                    {
                        // Pushed without await, so the handler returns before the navigation
                        // finishes.
                        Navigation.PushModalAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.description,Application.Current.Resources["cta_product_information"].ToString(),productDetailViewModel.ProductDetails.productInfoSheetURL,App.site_url + productDetailViewModel.ProductDetails.url));
                    }
                    else
                    {
                        Navigation.PushAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.description, Application.Current.Resources["cta_product_information"].ToString(), productDetailViewModel.ProductDetails.productInfoSheetURL, App.site_url + productDetailViewModel.ProductDetails.url));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Same pattern as the product information sheet, but it shows recommendedUsesText under
        /// the "cta_recommended_uses" title and passes null for the info-sheet URL.
        /// </summary>
        private void cta_recommended_uses_tapped(object sender, EventArgs e)
        {
            try
            {
                if (productDetailViewModel != null)
                {
                    if (Navigation.ModalStack.Count > 0)
                    {
                        Navigation.PushModalAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.recommendedUsesText, Application.Current.Resources["cta_recommended_uses"].ToString(),null, App.site_url + productDetailViewModel.ProductDetails.url));
                    }
                    else
                    {
                        Navigation.PushAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.recommendedUsesText, Application.Current.Resources["cta_recommended_uses"].ToString(), null, App.site_url + productDetailViewModel.ProductDetails.url));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Same pattern again, showing techSpecs under the "cta_tech_specs" title with no
        /// info-sheet URL.
        /// </summary>
        private void cta_tech_specs_tapped(object sender, EventArgs e)
        {
            try
            {
                if (productDetailViewModel != null)
                {
                    if (Navigation.ModalStack.Count > 0)
                    {
                        Navigation.PushModalAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.techSpecs, Application.Current.Resources["cta_tech_specs"].ToString(), null, App.site_url + productDetailViewModel.ProductDetails.url));
                    }
                    else
                    {
                        Navigation.PushAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.techSpecs, Application.Current.Resources["cta_tech_specs"].ToString(), null, App.site_url + productDetailViewModel.ProductDetails.url));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Shares only when the view model has a product and the relative url is not blank. The
        /// shared link is App.site_url joined with that url.
        /// </summary>
        private async void ic_share_Tapped(object sender, EventArgs e)
        {
            try
            {
                if(productDetailViewModel.product != null && !string.IsNullOrWhiteSpace(productDetailViewModel.ProductDetails.url))
                {
                    await ShareProductDetails(App.site_url + productDetailViewModel.ProductDetails.url);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Hands the link to the platform share sheet through Xamarin.Essentials.
        /// </summary>
        public async Task ShareProductDetails(string uri)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri
            });
        }
        /// <summary>
        /// The header icon and the add-to-favourites button both route to addFavProducts.
        /// </summary>
        private void ic_fav_Tapped(object sender, EventArgs e)
        {
            try
            {
                addFavProducts();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Opens the product information sheet URL with the system launcher.
        /// </summary>
        private async void ic_pdf_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(productDetailViewModel.ProductDetails.productInfoSheetURL);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        private void cta_add_to_favourites_Tapped(object sender, EventArgs e)
        {
            try
            {
                addFavProducts();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Builds a FavoriteBO from the loaded product details and the trimmed id, stores it, then
        /// swaps the add and remove buttons.
        /// </summary>
        private void addFavProducts()
        {
            try
            {
                FavoriteBO favBO = new FavoriteBO();
                favBO.displayName = productDetailViewModel.ProductDetails.displayName;
                favBO.key = productDetailViewModel.ProductDetails.key;
                // TrimStart and TrimEnd remove any run of the listed characters, e.g. " {X1} "
                // becomes "X1".
                favBO.productId = id.TrimStart('{', ' ').TrimEnd('}',' ');
                favBO.productCategory = productDetailViewModel?.ProductDetails?.category;
                favBO.isGallery = false;
                favBO.url = productDetailViewModel?.ProductDetails?.url;
                favBO.Product_Image_hight = 0;
                favBO.newProducts = productDetailViewModel.ProductDetails.newProduct;
                // The comparison with false is true when src contains "http" and also when any
                // link in the chain is null. So a null src stays null, an absolute src is kept,
                // and a relative "/m/a.jpg" becomes App.site_url + "/m/a.jpg".
                favBO.Image_url = productDetailViewModel.ProductDetails?.squareImage?.src?.Contains("http") != false ? productDetailViewModel.ProductDetails?.squareImage?.src : App.site_url + productDetailViewModel.ProductDetails?.squareImage?.src;
                favBO.media_url = productDetailViewModel.ProductDetails?.squareImage?.src;
                (new TableCreation()).DB_storeFavProducts(favBO);
                // Shows the remove button in place of the add button, matching the saved state.
                productDetailViewModel.add_fav_Isvisible = false ;
                productDetailViewModel.remove_fav_IsVisible = true;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// The page button and the header icon both route to removeFav.
        /// </summary>
        private void cta_remove_to_favourites_Tapped(object sender, EventArgs e)
        {
            try
            {
                removeFav();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Runs each time the page is shown, including after returning from a pushed page, so
        /// favourite state changed elsewhere is picked up again.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                Constant.Product_Page = "false";
                base.OnAppearing();
                // On iOS the top background is sized to the top safe-area inset stored on
                // HomePage, and the page is padded by the bottom inset.
                if (Device.RuntimePlatform == "iOS")
                {
                   
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    this.Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                // Removing before adding keeps exactly one subscription, since the constructor
                // already attached the handler and removing a delegate that is not attached does
                // nothing.
                productDetailViewModel.ScrollEventHandler -= ScrollToTopEvent;
                productDetailViewModel.ScrollEventHandler += ScrollToTopEvent;

                // Check if the product is fav
                if ((new TableCreation()).CheckFavBO(id?.TrimStart('{', ' ').TrimEnd('}', ' ')))
                {
                    productDetailViewModel.add_fav_Isvisible = false;
                    productDetailViewModel.remove_fav_IsVisible = true;
                }
                else
                {
                    productDetailViewModel.add_fav_Isvisible = true;
                    productDetailViewModel.remove_fav_IsVisible = false;
                }

                // Check if the product is fav in Related Product Grid
                productDetailViewModel.relatedProducts?.ForEach(x =>
                {
                    // Relative image paths get App.site_url prefixed. Paths containing "http" are
                    // used as they are.
                    if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                    {
                        x.squareImage.imageUrl = Convert.ToString(x.squareImage?.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                    }
                    // Uses the larger screen dimension, e.g. a 800 by 1200 screen gives 258 for
                    // every related image.
                    x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * .215;//All the related product image will be in square shape
                    // Each related item's favourite flag is checked against storage by its trimmed
                    // relatedProductId.
                    x.isFav = (new TableCreation()).CheckFavBO(x.relatedProductId.TrimStart('{', ' ').TrimEnd('}', ' '));

                });
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Deletes the favourite stored under the trimmed id and shows the add button again.
        /// </summary>
        private void removeFav()
        {
            try
            {
                (new TableCreation()).DeleteFavItem(id.TrimStart('{', ' ').TrimEnd('}', ' '));
                productDetailViewModel.add_fav_Isvisible = true;
                productDetailViewModel.remove_fav_IsVisible = false;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// The header remove icon and the remove button share removeFav.
        /// </summary>
        private void ic_remove_fav_Tapped(object sender, EventArgs e)
        {
            try
            {
                removeFav();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion Method


    }
}
