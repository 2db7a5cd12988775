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

        async void ViewAllFavGallryClicked(object sender, System.EventArgs e)
        {
            try
            {
                if (viewModel.FavGalleryCTA != "Add now  ")
                {
                    var navTitle = Xamarin.Forms.Application.Current.Resources["cta_favourite_galleries"].ToString();
                    await Navigation.PushAsync(new FavoritePage(navTitle));
                }
                else
                {
                    var parent = (Parent.Parent as TabbedPage);
                    NavPageInitalize(true);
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
        void Fav_Product_iconTapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;

                if (grid != null)
                {
                    FavoriteBO product_List = (FavoriteBO)grid.BindingContext;
                    TableCreation tableCreation = new TableCreation();
                    tableCreation.DeleteFavItem(product_List.productId.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
                    viewModel.getFavoriteProducts();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void Fav_Gal_iconTapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    FavoriteBO product_List = (FavoriteBO)grid.BindingContext;
                    TableCreation tableCreation = new TableCreation();
                    tableCreation.DeleteFavItem(product_List.productId.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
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
                    ProductsList product_List = (ProductsList)grid.BindingContext;
                    if (product_List.isFav)
                    {
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DeleteFavItem(product_List.id.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
                        viewModel.getFavoriteProducts();
                    }
                    else
                    {
                        FavoriteBO bO = new FavoriteBO();
                        bO.displayName = product_List.displayName;
                        var rray = product_List.url.Split('/');
                        bO.key = rray[rray.Length - 1];
                        bO.productId = product_List.id;
                        if (product_List.url.Contains("/products/"))
                        {
                            bO.isGallery = false;
                        }
                        else
                        {
                            bO.isGallery = true;
                        }
                        bO.url = product_List.url;
                        bO.Product_Image_hight = 0;
                        bO.productCategory = product_List.categoryName;
                        bO.newProducts = product_List.newProduct;
                        bO.Image_url = product_List.squareImage.imageUrl;
                        bO.media_url = product_List.squareImage.src;
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DB_storeFavProducts(bO);
                        viewModel.getFavoriteProducts();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void Fav_new_products_iconTapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    ProductsList product_List = (ProductsList)grid.BindingContext;
                    if (product_List.isFav)
                    {
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DeleteFavItem(product_List.id.TrimStart(new char[] { '{', ' ' }).TrimEnd(new char[] { '}', ' ' }));
                        viewModel.getFavoriteProducts();
                    }
                    else
                    {
                        FavoriteBO bO = new FavoriteBO();
                        bO.displayName = product_List.displayName;
                        var rray = product_List.url.Split('/');
                        bO.key = rray[rray.Length - 1];
                        bO.isGallery = false;
                        bO.productId = product_List.id;
                        bO.productCategory = product_List.categoryName;
                        bO.Product_Image_hight = 0;
                        bO.newProducts = product_List.newProduct;
                        bO.Image_url = product_List.squareImage.imageUrl;
                        bO.media_url = product_List.squareImage.src;
                        bO.url = product_List.url;
                        TableCreation tableCreation = new TableCreation();
                        tableCreation.DB_storeFavProducts(bO);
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
                    var obj = (Banners)button.BindingContext;
                    if(!string.IsNullOrWhiteSpace(obj.primaryCta.target) && obj.primaryCta.target.Equals("_blank"))
                    {
                        Launcher.OpenAsync(obj.primaryCta.url);
                    }
                    else if (obj.primaryCta.url.ToLower().Contains("gallery"))
                    {
                        var parent = (Parent.Parent as TabbedPage);
                        NavPageInitalize(true);
                        parent.Children[2].Navigation.PopToRootAsync();
                        parent.CurrentPage = parent.Children[2];
                        parent.CurrentPage.Focus();
                        if (obj.primaryCta.url.Contains("gallery/browse-by-material"))
                        {
                            await parent.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(obj.id, true, obj.primaryCta.text)); 
                        }
                        else
                        {
                            await parent.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(obj.id)); 
                        }
                    }
                    else if (obj.primaryCta.url.ToLower().Contains("product"))
                    {
                        var parent = (Parent.Parent as TabbedPage);
                        NavPageInitalize(false);
                        parent.Children[1].Navigation.PopToRootAsync();
                        parent.CurrentPage = parent.Children[1];
                        parent.CurrentPage.Focus();
                        await parent.CurrentPage.Navigation.PushAsync(new ProductDetailPage(obj.id)); 
                    }
                    else
                    {
                        Launcher.OpenAsync(App.site_url + obj.primaryCta.url);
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
