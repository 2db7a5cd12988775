/*
 * Event handlers for the home page: opening the Instagram link, routing the favourite-galleries
 * call to action, adding or removing favourites and acting on banner taps. The favourite handlers
 * read the tapped Grid's BindingContext, add or delete a row through a new TableCreation, then
 * call viewModel.getFavoriteProducts so the lists reflect the stored favourites. The banner and
 * gallery handlers switch tabs on the enclosing TabbedPage before pushing detail pages. Every
 * handler catches any exception and passes its text to ExceptionHandling.writeExceptionData
 * instead of letting it escape an async void method.
 */
using System;
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DorraLio.Common;
using DorraLio.ViewModels;
using DorraLio.BO;

namespace DorraLio.Views
{
	public partial class HomePage : ContentPage
	{
        async void ic_insta_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri(Constant.social_link_instagram_url));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        async void ViewAllFavGalleryClicked(object sender, System.EventArgs e)
        {
            try
            {
                // The comparison is exact, including the two trailing spaces, so any other CTA
                // text (or null) opens the favourites list page. Only the exact "Add now  " text
                // switches to the gallery tab.
                if (viewModel.FavGalleryCTA != "Add now  ")
                {
                    var navTitle = Xamarin.Forms.Application.Current.Resources["cta_favourite_galleries"].ToString();
                    await Navigation.PushAsync(new FavoritePage(navTitle));
                }
                else
                {
                    // Assumes the page's grandparent is the TabbedPage; if it is not, parent is
                    // null and the resulting exception is caught and logged below.
                    var parent = (Parent.Parent as TabbedPage);
                    NavPageInitalize(true);
                    // Resets the third tab (index 2) to its root page before selecting it, so the
                    // user lands on that tab's first page rather than a deeper page left open
                    // earlier.
                    parent.Children[2].Navigation.PopToRootAsync();
                    parent.CurrentPage = parent.Children[2];
                    parent.CurrentPage.Focus();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Always deletes, since every entry in this list is already a favourite; the matching
        /// view-model refresh removes the tapped item from the list.
        /// </summary>
        void Fav_Product_iconTapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;

                if (grid != null)
                {
                    FavoriteBO favorite = (FavoriteBO)grid.BindingContext;
                    TableCreation tableCreation = new TableCreation();
                    // Strips any leading '{' or spaces and any trailing '}' or spaces before
                    // deleting, e.g. "{ A1 }" becomes "A1", so the id matches the stored key in
                    // either form.
                    tableCreation.DeleteFavItem(favorite.productId.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
                    viewModel.getFavoriteProducts();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Same delete-and-refresh path as the product handler, applied to the favourite gallery
        /// list.
        /// </summary>
        void Fav_Gal_iconTapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    FavoriteBO favorite = (FavoriteBO)grid.BindingContext;
                    TableCreation tableCreation = new TableCreation();
                    tableCreation.DeleteFavItem(favorite.productId.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
                    viewModel.getFavoriteProducts();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void Fav_Trending_iconTapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    ProductsList product = (ProductsList)grid.BindingContext;
                    // isFav decides the toggle direction: a favourite is deleted, otherwise a new
                    // FavoriteBO is built from the product and stored.
                    if (product.isFav)
                    {
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DeleteFavItem(product.id.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
                        viewModel.getFavoriteProducts();
                    }
                    else
                    {
                        FavoriteBO favorite = new FavoriteBO();
                        favorite.displayName = product.displayName;
                        var urlParts = product.url.Split('/');
                        // The key is the last path segment, e.g. "/products/oak-chair" gives
                        // "oak-chair"; a URL ending in '/' gives an empty key.
                        favorite.key = urlParts[urlParts.Length - 1];
                        favorite.productId = product.id;
                        // Classifies by URL: only URLs containing "/products/" are stored as
                        // products, anything else as a gallery.
                        if (product.url.Contains("/products/"))
                        {
                            favorite.isGallery = false;
                        }
                        else
                        {
                            favorite.isGallery = true;
                        }
                        favorite.url = product.url;
                        favorite.Product_Image_hight = 0;
                        favorite.productCategory = product.categoryName;
                        favorite.newProducts = product.newProduct;
                        // Reads squareImage without a null check; a product with no square image
                        // throws here, and nothing is stored because the store call comes after.
                        favorite.Image_url = product.squareImage.imageUrl;
                        favorite.media_url = product.squareImage.src;
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DB_storeFavProducts(favorite);
                        viewModel.getFavoriteProducts();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Same toggle as the trending handler, except that isGallery is always set to false
        /// instead of being derived from the URL.
        /// </summary>
        void Fav_new_products_iconTapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    ProductsList product = (ProductsList)grid.BindingContext;
                    if (product.isFav)
                    {
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DeleteFavItem(product.id.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
                        viewModel.getFavoriteProducts();
                    }
                    else
                    {
                        FavoriteBO favorite = new FavoriteBO();
                        favorite.displayName = product.displayName;
                        var urlParts = product.url.Split('/');
                        favorite.key = urlParts[urlParts.Length - 1];
                        favorite.isGallery = false;
                        favorite.productId = product.id;
                        favorite.productCategory = product.categoryName;
                        favorite.Product_Image_hight = 0;
                        favorite.newProducts = product.newProduct;
                        favorite.Image_url = product.squareImage.imageUrl;
                        favorite.media_url = product.squareImage.src;
                        favorite.url = product.url;
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DB_storeFavProducts(favorite);
                        viewModel.getFavoriteProducts();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void Product_finder_clicked(object sender, System.EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new ProductFinderFilterPage());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        async void HomeBannerClicked(object sender, System.EventArgs e)
        {
            try
            {
                var button = sender as Button;

                if (button != null)
                {
                    var banner = (Banners)button.BindingContext;
                    // Branch order matters: a "_blank" target opens the URL externally even if it
                    // mentions gallery or product, and "gallery" is tested before "product".
                    if(!string.IsNullOrWhiteSpace(banner.primaryCta.target) && banner.primaryCta.target.Equals("_blank"))
                    {
                        Launcher.OpenAsync(banner.primaryCta.url);
                    }
                    else if (banner.primaryCta.url.ToLower().Contains("gallery"))
                    {
                        var parent = (Parent.Parent as TabbedPage);
                        NavPageInitalize(true);
                        parent.Children[2].Navigation.PopToRootAsync();
                        parent.CurrentPage = parent.Children[2];
                        parent.CurrentPage.Focus();
                        // This test is case-sensitive, unlike the one above. For
                        // browse-by-material URLs the detail page also receives true and the CTA
                        // text.
                        if (banner.primaryCta.url.Contains("gallery/browse-by-material"))
                        {
                            await parent.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(banner.id, true, banner.primaryCta.text)); 
                        }
                        else
                        {
                            await parent.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(banner.id)); 
                        }
                    }
                    else if (banner.primaryCta.url.ToLower().Contains("product"))
                    {
                        var parent = (Parent.Parent as TabbedPage);
                        // Called with false for the product tab (index 1), while the gallery
                        // branch passes true before switching to tab index 2.
                        NavPageInitalize(false);
                        parent.Children[1].Navigation.PopToRootAsync();
                        parent.CurrentPage = parent.Children[1];
                        parent.CurrentPage.Focus();
                        // The detail page is pushed onto the selected tab's own navigation stack,
                        // so it appears within that tab after the reset to its root.
                        await parent.CurrentPage.Navigation.PushAsync(new ProductDetailPage(banner.id)); 
                    }
                    else
                    {
                        // Fallback for other URLs: the CTA URL is appended to App.site_url and
                        // opened outside the app, e.g. a relative "/about" becomes the site URL
                        // followed by "/about".
                        Launcher.OpenAsync(App.site_url + banner.primaryCta.url);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
      }
}
