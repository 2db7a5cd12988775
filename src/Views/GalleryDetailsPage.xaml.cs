/*
 * Code-behind for a gallery detail page that binds a GalleryDetailPageVM built from a product
 * object or a product key. On each real size change it sizes the banner carousel and sets the view
 * model's SpanValue, with one layout for tablets and two for phone landscape and portrait. Tap
 * handlers close the page, share the product link, add or remove a favourite through
 * TableCreation, or open ProductDetailPage on the second tab of the enclosing TabbedPage.
 * OnAppearing reads the favourite state again so that exactly one of the add and remove favourite
 * controls is visible. HTMLToText is a standalone helper that turns an HTML fragment into plain
 * text.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;
using System;
using System.Text;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryDetailsPage : ContentPage
    {
        /// <summary>
        /// The last size handled by OnSizeAllocated. Both start at 0, so the first real allocation
        /// always differs and runs the layout code.
        /// </summary>
        double width;
        double height;

        ProductDetailViewModel productDetailViewModel;
        GalleryDetailPageVM GalleryscreenViewModel;
        ProductBO product = new ProductBO();
        /// <summary>
        /// The key used for favourite lookups and deletes. It is set by every constructor except
        /// the parameterless one.
        /// </summary>
        string productkey;


        public GalleryDetailsPage()
        {
            // Shared static flag that every constructor and OnAppearing reset to "false" for as
            // long as this page is in use.
            Constant.Product_Page = "false";
            InitializeComponent();
        }

        public GalleryDetailsPage(ProductBO product)
        {
            this.product = new ProductBO();
            // If product is null, reading productId throws. The exception is logged and the
            // binding context is left unset.
            try
            {
                Constant.Product_Page = "false";
                this.InitializeComponent();
                this.product = product;
                this.productkey = product.productId;
                this.BindingContext = GalleryscreenViewModel = new GalleryDetailPageVM(product);

            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }

        public GalleryDetailsPage(string productkey)
        {
            product = new ProductBO();
            Constant.Product_Page = "false";
            InitializeComponent();
            this.productkey = productkey;
            GalleryscreenViewModel = new GalleryDetailPageVM(productkey);
            BindingContext = GalleryscreenViewModel;
        }

        public GalleryDetailsPage(string id, bool isGallery, string displayName)
        {
            product = new ProductBO();
            Constant.Product_Page = "false";
            InitializeComponent();
            productkey = id;
            this.BindingContext = GalleryscreenViewModel = new GalleryDetailPageVM(id);
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // Xamarin calls this method many times with the same size, so the layout work runs
                // only when width or height has changed.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    ProductDetailBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        // Tablet: the carousel takes 40% of the page height and the grid uses 3
                        // columns, whatever the orientation.
                        ProductDetailBannerCarousel.HeightRequest = height * 0.4;
                        if (GalleryscreenViewModel != null)
                        {
                            GalleryscreenViewModel.SpanValue = 3;
                        }
                    }
                    else
                    {
                        // Phone landscape, e.g. 800x400: the carousel becomes 400x400 and the
                        // inner stack 400 wide, side by side, with SpanValue 7.
                        if (width > height)
                        {
                            outerStack.Orientation = StackOrientation.Horizontal;

                            if (GalleryscreenViewModel != null)
                            {
                                GalleryscreenViewModel.SpanValue = 7;
                                // The variations property is set to a new empty list and then back
                                // to the saved reference, so its setter runs twice after SpanValue
                                // changes and ends with the same list.
                                var currentVariations = GalleryscreenViewModel.variations;
                                GalleryscreenViewModel.variations = new List<Variation>();
                                GalleryscreenViewModel.variations = currentVariations;
                            }
                            ProductDetailBannerCarousel.WidthRequest = width * 0.5;
                            ProductDetailBannerCarousel.HeightRequest = width * 0.5;
                            innerStack.WidthRequest = width * 0.5;

                            ProductDetailBannerCarousel.Margin = new Thickness(10, 10, 10, 0);
                        }
                        else
                        {
                            outerStack.Orientation = StackOrientation.Vertical;

                            // Phone portrait, e.g. 400x800: the carousel height is 272 (34%), it
                            // fills the width with no margin, and SpanValue is 5.
                            ProductDetailBannerCarousel.HeightRequest = height * 0.34;
                            ProductDetailBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;

                            if (GalleryscreenViewModel != null)
                            {
                                GalleryscreenViewModel.SpanValue = 5;
                                var currentVariations = GalleryscreenViewModel.variations;
                                GalleryscreenViewModel.variations = new List<Variation>();
                                GalleryscreenViewModel.variations = currentVariations;
                            }
                            ProductDetailBannerCarousel.Margin = new Thickness(0, 0, 0, 0);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        

       
        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Pops the modal stack when this page was shown modally. Otherwise it pops the
                // navigation stack.
                if (Navigation.ModalStack.Count > 0)
                {
                    Navigation.PopModalAsync();
                }
                else
                {
                    Navigation.PopAsync();
                }
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

       

        private void NavPageInitalize()
        {
            try
            {
                // Expects the page to sit two levels below a TabbedPage, typically inside a
                // NavigationPage. Any other parent chain throws here, and the exception is logged.
                TabbedPage tabbedPage = this.Parent.Parent as TabbedPage;
                // On iOS, if the second tab is not a NavigationPage, it is replaced with one
                // rooted at ProductsPage so that pages can be pushed onto it.
                if (Device.RuntimePlatform == "iOS" && tabbedPage.Children[1] != null && !(tabbedPage.Children[1] is NavigationPage))
                {
                    tabbedPage.Children[1] = new NavigationPage(new ProductsPage())
                    {
                        Title = "Products",
                        IconImageSource = "ic_products"
                    };
                }
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
           
            
        }
        private async void ProductDetailsCtaCliked(object sender, EventArgs e)
        {
            try
            {
                // The button is disabled while navigation runs so repeated taps cannot push
                // several pages. It is re-enabled on both the normal path and the exception path.
                product_Detail_Cta_btn.IsEnabled = false;
                if (GalleryscreenViewModel != null)
                {
                    if (!string.IsNullOrWhiteSpace(GalleryscreenViewModel?.ProductDetail?.productId))
                    {
                        TabbedPage tabbedPage = this.Parent.Parent as TabbedPage;
                        NavPageInitalize();
                        // Children[1] is read again after NavPageInitalize so that any replacement
                        // NavigationPage is the one reset to its root, selected and pushed onto.
                        tabbedPage.Children[1].Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage = tabbedPage.Children[1];
                        tabbedPage.CurrentPage.Focus();
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductDetailPage(GalleryscreenViewModel.ProductDetail.productId));
                    }
                   
                }
                product_Detail_Cta_btn.IsEnabled = true;
            }
            catch(Exception ex)
            {
                product_Detail_Cta_btn.IsEnabled = true;
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        public string HTMLToText(string HTMLCode)
        {
            // Tabs and newlines become spaces and runs of whitespace collapse to one space, so the
            // only line breaks in the result are those added before br and p tags below.
            HTMLCode = HTMLCode.Replace("\n", " ");
            HTMLCode = HTMLCode.Replace("\t", " ");

            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, @"\s+", " ");

            // Singleline lets the lazy match span several lines, so head and script blocks are
            // removed whole with their content before the generic tag strip.
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, @"<head.*?</head>", "",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions
                    .RegexOptions.Singleline);
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, @"<script.*?</script>", "",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions
                    .RegexOptions.Singleline);

            StringBuilder sbHTML = new StringBuilder(HTMLCode);
            sbHTML.Replace("<br>", "\n<br>");
            sbHTML.Replace("<br ", "\n<br ");
            sbHTML.Replace("<p ", "\n<p ");

            // Removes every remaining tag. For example "<p class=x>A&amp;B</p>" has become "\n<p
            // class=x>A&amp;B</p>" and is now "\nA&amp;B".
            sbHTML = new StringBuilder(System.Text.RegularExpressions.Regex.Replace(sbHTML.ToString(), @"<[^>]*>", ""));
            // The from and to arrays are matched by index. "&amp;" comes last so that "&amp;lt;"
            // decodes to the text "&lt;" rather than to "<". The example above ends as "\nA&B".
            string[] from = { "&nbsp;", "&quot;", "&lt;", "&gt;", "&reg;", "&copy;", "&bull;", "&trade;", "&#39;", "&#038;", "&#8211;", "&amp;" };
            string[] to = { " ", "\"", "<", ">", "®", "©", "•", "™", "'", "&", "–", "&" };
            for (int i = 0; i < from.Length; i++)
            {
                sbHTML.Replace(from[i], to[i]);
            }

            return sbHTML.ToString();
        }


        private void cta_add_to_favourites_Tapped(object sender, EventArgs e)
        {
            try
            {
                addFavProducts();
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            
        }
      
        private void addFavProducts()
        {
            try
            {
                // Builds a favourite record from the view model's ProductDetail. Null-conditional
                // reads leave missing fields null, and newProducts falls back to false.
                FavoriteBO favBO = new FavoriteBO();
                favBO.displayName = GalleryscreenViewModel?.ProductDetail?.displayName;
                favBO.productId = productkey;
                favBO.key = GalleryscreenViewModel.ProductDetail?.key;
                favBO.productCategory = GalleryscreenViewModel.ProductDetail?.category;
                favBO.isGallery = false;
                favBO.url = GalleryscreenViewModel.url;
                // Uses the product's square image when it has a source and falls back to the
                // gallery photo's media URL otherwise.
                favBO.media_url = !string.IsNullOrWhiteSpace(GalleryscreenViewModel.ProductDetail?.squareImage?.src) ? GalleryscreenViewModel.ProductDetail?.squareImage?.src : GalleryscreenViewModel.galleryPhoto.mediaUrl;
                favBO.Product_Image_hight = 0;
                favBO.newProducts = GalleryscreenViewModel.ProductDetail?.newProduct ?? false;
                // A URL that contains "http" is stored as is. A relative URL such as "/img/a.jpg"
                // is prefixed with App.site_url.
                favBO.Image_url = Convert.ToString(favBO.media_url).Contains("http") ? favBO.media_url : App.site_url + favBO.media_url;

                TableCreation objTableCreation = new TableCreation();
                objTableCreation.DB_storeFavProducts(favBO);
                // After storing, the add control is hidden and the remove control is shown,
                // without re-reading the database.
                GalleryscreenViewModel.add_fav_Isvisible = false;
                GalleryscreenViewModel.remove_fav_IsVisible = true;
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        protected override void OnAppearing()
        {
            try
            {
                Constant.Product_Page = "false";
                base.OnAppearing();
                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS a top spacer takes the safe-area top inset from HomePage and the page
                    // is padded by the bottom inset, keeping content clear of the notch and home
                    // indicator.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                TableCreation objTableCreation = new TableCreation();
                // Braces and spaces are trimmed from the key before the lookup, so "{abc}" and
                // "abc" are checked as the same favourite.
                var favItem = objTableCreation.CheckFavBO(productkey.TrimStart('{', ' ').TrimEnd('}', ' '));
                if (favItem == true)
                {
                    // Exactly one of the two favourite controls is visible, chosen by whether the
                    // stored lookup found the key.
                    GalleryscreenViewModel.add_fav_Isvisible = false;
                    GalleryscreenViewModel.remove_fav_IsVisible = true;
                }
                else
                {
                    GalleryscreenViewModel.add_fav_Isvisible = true;
                    GalleryscreenViewModel.remove_fav_IsVisible = false;
                }
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            
        }

        private void cta_remove_to_favourites_Tapped(object sender, EventArgs e)
        {
            try
            {
                removeFav();
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
           
        }

        private void removeFav()
        {
            try
            {
                TableCreation objTableCreation = new TableCreation();
                // Deletes with the same trimmed key form that OnAppearing uses for its lookup,
                // then swaps the controls back to the add state.
                objTableCreation.DeleteFavItem(productkey.TrimStart('{', ' ').TrimEnd('}', ' '));
                GalleryscreenViewModel.add_fav_Isvisible = true;
                GalleryscreenViewModel.remove_fav_IsVisible = false;
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        private async void ic_share_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The share link is the site root joined with the product's relative URL. Nothing
                // is shared while ProductDetail or its URL is missing.
                if (GalleryscreenViewModel.ProductDetail != null && !string.IsNullOrWhiteSpace(GalleryscreenViewModel.ProductDetail.url))
                {
                    await OnShareButtonTaped(App.site_url + GalleryscreenViewModel.ProductDetail.url);
                }
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ic_fav_Tapped(object sender, EventArgs e)
        {
            try
            {
                // This icon and the add-to-favourites button both go through addFavProducts, so
                // both controls store the same record.
                addFavProducts();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ic_remove_fav_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Same removal path as the remove-from-favourites button.
                removeFav();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
