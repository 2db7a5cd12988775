/*
 * Handles taps on the product detail page: toggling a related product's favorite state in local
 * storage, opening the product video externally and showing the more-info sheet. Each handler
 * catches any exception and passes it to ExceptionHandling.writeExceptionData instead of
 * rethrowing.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using FFImageLoading.Forms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    public partial class ProductDetailPage : ContentPage
    {
        private void Fav_related_products_iconTapped(object sender, EventArgs e)
		{
			try
			{
				Grid grid = (Grid)sender;

				if (grid != null)
				{
					var relatedProduct = (RelatedProduct)grid.BindingContext;
					// A product already marked favorite is deleted; otherwise a new FavoriteBO is
					// stored. The delete id has braces and spaces stripped from both ends, so "{
					// abc }" becomes "abc".
					if (relatedProduct.isFav)
					{
						TableCreation tbc = new TableCreation();
						tbc.DeleteFavItem(relatedProduct.relatedProductId.TrimStart('{', ' ').TrimEnd('}', ' '));
					}
					else
					{
						FavoriteBO fvBo = new FavoriteBO();
						fvBo.displayName = relatedProduct.key; fvBo.key = relatedProduct.key; fvBo.isGallery = false;
						fvBo.productId = relatedProduct.relatedProductId; fvBo.productCategory = relatedProduct.relatedProductType; fvBo.Product_Image_hight = 0;
						fvBo.newProducts = relatedProduct.newProduct;
						// The square image URL fills both url and Image_url.
						fvBo.url = fvBo.Image_url = relatedProduct.squareImage.imageUrl;
						fvBo.media_url = relatedProduct.squareImage.src;
						TableCreation addfavouriteItems = new TableCreation();
						addfavouriteItems.DB_storeFavProducts(fvBo);

					}

					// Every related product's flag is re-read from storage, not only the tapped
					// one, so all flags match what is now stored.
					productDetailViewModel.relatedProducts.ForEach(related =>
					{
						related.isFav = new TableCreation().CheckFavBO(related.relatedProductId);
					});
				}
			}
			catch (Exception ex)
			{
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
		}

		private async void Video_Tapped(object sender, EventArgs e)
        {
            try
            {
                // An empty or whitespace VideoID does nothing; otherwise the id is appended to a
                // YouTube watch URL.
                if (!string.IsNullOrWhiteSpace(productDetailViewModel.VideoID))
                {
                    Uri uri = new Uri("https://www.youtube.com/watch?v=" + productDetailViewModel.VideoID);
                    await OpenBrowser(uri);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }
        /// <summary>
        /// Launch failures are logged here, so a caller's own catch never sees them.
        /// </summary>
        public async Task OpenBrowser(Uri uri)
        {
            try
            {
                await Xamarin.Essentials.Launcher.OpenAsync(uri);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void cta_show_more_tapped(object sender, EventArgs e)
        {
            try
            {
                if (productDetailViewModel != null)
                {
                    // When a modal is already open, the sheet is pushed modally so it shows above
                    // it; otherwise it goes on the navigation stack. Neither push is awaited.
                    if (Navigation.ModalStack.Count > 0)
                    {
                        Navigation.PushModalAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.moreDetails, Application.Current.Resources["cta_more_info"].ToString(), null, App.site_url + productDetailViewModel.ProductDetails.url));
                    }
                    else
                    {

                        Navigation.PushAsync(new InformationSheetPage(productDetailViewModel.ProductDetails.moreDetails, Application.Current.Resources["cta_more_info"].ToString(), null, App.site_url + productDetailViewModel.ProductDetails.url));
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
