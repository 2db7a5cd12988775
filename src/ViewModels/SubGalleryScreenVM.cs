/*
 * Builds a gallery detail screen in code: it downloads one gallery by id, keeps its images that
 * have a key, and for the image shown in the carousel it turns that image's products into cards
 * placed inside a host StackLayout. GetsubGallerydetails fetches and prepares the data, stores the
 * current products in details and calls CreateLayout, which rebuilds every card through the
 * header, favourites and option-grid builders. The carousel command set up after loading repeats
 * the same preparation for the newly shown image and moves the page indicator through
 * findIndicatorPosition. Favourite state for products and for the gallery itself is read from and
 * written to a local store, and the layout is rebuilt after every change so the add and remove
 * buttons swap.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Views.Popup;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;
using Label = Xamarin.Forms.Label;

namespace DorraLio.ViewModels
{
    public class SubGalleryScreenVM : Models.SubGalleryScreenModel
    {
        #region Events
        /// <summary>
        /// Raised by ProductDetailsCta with the tapped Frame as sender; that Frame's BindingContext
        /// is the product, so a subscriber can read which product was chosen.
        /// </summary>
        public EventHandler ProductDetailPage;
        #endregion

        #region prop
        /// <summary>
        /// The gallery this screen shows; its id, name, key and image are also what gets saved when
        /// the gallery itself is marked as a favourite.
        /// </summary>
        ProductType productType;
        /// <summary>
        /// Host container that CreateLayout clears and refills with one Frame per product.
        /// </summary>
        StackLayout Layout;
        Element Parent;
        INavigation Navigation;
        /// <summary>
        /// A single popup instance reused for every load, so its IsProgressBarVisible flag can stop
        /// the same popup from being pushed twice during retries.
        /// </summary>
        Popup_ProgressBar progressBar = new Popup_ProgressBar();

        #endregion

        /// <summary>
        /// Starts the download without awaiting it, so the constructor returns while the request is
        /// still running; errors inside the download are logged by its own catch, not here.
        /// </summary>
        public SubGalleryScreenVM(string id, StackLayout _Layout, Element _Parent = null, INavigation _navigation = null, string displayName = null)
        {
            try
            {
                productType = new ProductType { id = id, displayName = displayName };
                GetsubGallerydetails(id);
                FavouriteIconClicked = new Command(Fav_gallery_iconTapped);
                Layout = _Layout;
                Parent = _Parent;
                Navigation = _navigation;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Same setup as the id-based constructor, but takes a gallery object that is already
        /// filled in, so its key, url and image are available for saving it as a favourite.
        /// </summary>
        public SubGalleryScreenVM(ProductType productType, StackLayout _Layout, Element _Parent = null, INavigation _navigation = null)
        {
            try
            {
                this.productType = productType;
                GetsubGallerydetails(productType.id);
                FavouriteIconClicked = new Command(Fav_gallery_iconTapped);
                Layout = _Layout;
                Parent = _Parent;
                Navigation = _navigation;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        #region Tapped Events
        /// <summary>
        /// The sender is a favourites Frame built by createsave, whose BindingContext is the
        /// product; after the delete, the flag is read back from the store and the whole layout is
        /// rebuilt so the add button shows again.
        /// </summary>
        private void RemovefavtappedEvent(object sender, EventArgs e)
        {
            try
            {
                var product = (sender as Frame).BindingContext as ProductDetails;
                new TableCreation().DeleteFavItem(product.ID.ToString());
                product.add_fav_Isvisible = new TableCreation().CheckFavBO(product.ID.ToString());
                CreateLayout();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Save favorite product to BO store fav
        /// </summary>
        private void AddtofavtappedEvent(object sender, EventArgs e)
        {
            try
            {

                // The tapped Frame carries the product as its BindingContext, set in createsave.
                var product = (sender as Frame).BindingContext as ProductDetails;
                if (!string.IsNullOrWhiteSpace(product.ID.ToString()))
                {
                    var fav = new FavoriteBO();

                    fav.displayName = product.name;
                    fav.productId = product.ID.ToString();
                    // False marks this entry as a single product, unlike the gallery entry saved
                    // by Fav_gallery_iconTapped, which sets it to true.
                    fav.isGallery = false;

                    // The product's first option image stands in as the saved picture; with no
                    // options it stays null.
                    fav.media_url = product.options.FirstOrDefault()?.image;
                    fav.Product_Image_hight = 0;
                    fav.Image_url = fav.media_url;

                    new TableCreation().DB_storeFavProducts(fav);
                    // The flag is read back from the store rather than set to true, so the rebuilt
                    // layout shows whatever the store now holds for this ID.
                    product.add_fav_Isvisible = new TableCreation().CheckFavBO(product.ID.ToString());
                    CreateLayout();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// The tap handler calls this without awaiting it; the body only raises the event
        /// synchronously.
        /// </summary>
        private async Task ProductDetailsCta(object sender, EventArgs e)
        {
            try
            {
                ProductDetailPage?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Toggles the whole gallery as a favourite: when isFav is false it saves a gallery entry,
        /// otherwise it deletes it, and in both cases isFav is then reloaded from the store.
        /// </summary>
        private void Fav_gallery_iconTapped(object obj)
        {
            try
            {
                var galleryDetails = productType;
                if (isFav == false)
                {
                    FavoriteBO fav = new FavoriteBO();
                    fav.displayName = galleryDetails.displayName;
                    fav.key = galleryDetails.key;
                    fav.productId = galleryDetails.id;
                    fav.Product_Image_hight = 0;
                    fav.url = productType?.url;
                    fav.Image_url = galleryDetails.squareImage?.imageUrl;
                    fav.media_url = galleryDetails.squareImage?.src;
                    if (!isFav)
                    {
                        isFav = true;
                    }
                    else
                    {
                        isFav = false;
                    }
                    fav.isGallery = true;
                    new TableCreation().DB_storeFavProducts(fav);
                    // The id is looked up with surrounding braces and spaces trimmed, so an id of
                    // "{abc}" is checked as "abc".
                    isFav = new TableCreation().CheckFavBO(galleryDetails.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                }

                else
                {
                    // Deletes and re-checks with the same trimmed id, for example "{abc}" becomes
                    // "abc".
                    new TableCreation().DeleteFavItem(galleryDetails.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                    isFav = new TableCreation().CheckFavBO(galleryDetails.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion

        #region Network
        /// <summary>
        /// Does nothing without a connection; otherwise shows the progress popup, downloads the
        /// gallery JSON for the id, and prepares the products of the image at CarouselImagePosition
        /// before building the layout.
        /// </summary>
        public async Task GetsubGallerydetails(string id)
        {

            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        // On a retry the recursive call finds the popup already visible and does
                        // not push it again.
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }
                        HttpClient client = new HttpClient();
                        // The id is appended directly to the sub-category base URL.
                        var response = await client.GetAsync(Constant.sub_Category_url + id);
                        if (response.IsSuccessStatusCode)
                        {

                            var subGallery = JsonConvert.DeserializeObject<GalleryDetails>(await response.Content.ReadAsStringAsync());
                            // Images with a blank or missing key are dropped and never reach the
                            // carousel or the indicator.
                            var keyedImages = subGallery.galleryImages.Where(p => !string.IsNullOrWhiteSpace(p.key)).ToList();

                            GalleryImages = new List<GalleryImage>(keyedImages);
                            if (subGallery != null)
                            {
                                GallerysublistDetails = subGallery;
                            }

                            GalleryImages.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    // A src that already contains "http" is kept as it is; any
                                    // other value is treated as site-relative, so "/img/a.jpg"
                                    // becomes App.site_url followed by "/img/a.jpg".
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                            });



                            // The indicator and the carousel command are only set up when at least
                            // one keyed image survived the filter.
                            if (GalleryImages != null && GalleryImages.Count > 0)
                            {
                                findIndicatorPosition(GalleryImages[0]);
                                #region Indicator
                                // Runs when the carousel settles on a new image: it records the
                                // old and new positions for the indicator animation, prepares that
                                // image's products the same way as the first load, then rebuilds
                                // the cards and the indicator.
                                CarouselPositionChangedCommand = new Command(() =>
                                {

                                    PreviousPosition = CurrentPosition;
                                    CurrentPosition = CarouselImagePosition;
                                    var products = GalleryImages[CarouselImagePosition].products;
                                    products.ForEach(x =>
                                    {
                                        x.options.ForEach(y =>
                                        {
                                            y.Product_Image_hight = (App.screen_height > App.screen_width) ? (App.screen_height * 0.155) : (App.screen_width * 0.155);
                                        });
                                    });
                                    products.ForEach(z =>
                                    {
                                        z.options.ForEach(x =>
                                        {
                                            // Option image URLs can arrive HTML-encoded, so
                                            // entities such as "&amp;" are decoded before
                                            // CachedImage loads them.
                                            x.image = HttpUtility.HtmlDecode(x.image);
                                        });
                                    });
                                    products.ForEach(x =>
                                    {
                                        // Favourite flags are re-read from the local store each
                                        // time, so a change made on an earlier image is reflected
                                        // when the carousel returns to it.
                                        x.add_fav_Isvisible = new TableCreation().CheckFavBO(x.ID.ToString());
                                    });
                                    foreach (var product in products)
                                    {
                                        // Portrait phones stack the header above the options
                                        // (column 0, rows 0 and 1); every other case puts them
                                        // side by side in row 0, columns 0 and 1.
                                        // createProductHeader reads these strings as grid
                                        // coordinates.
                                        if (!landscape && Device.Idiom == TargetIdiom.Phone)
                                        {

                                            product.rowbinding = "0";
                                            product.row_binding = "1";
                                            product.columnbinding = "0";
                                            product.column_binding = "0";
                                            product.SpanTile = "3";
                                        }
                                        else
                                        {
                                            product.rowbinding = "0";
                                            product.row_binding = "0";
                                            product.columnbinding = "0";
                                            product.column_binding = "1";
                                            product.SpanTile = "3";
                                        }

                                    }


                                    products.ForEach(x =>
                                    {
                                        x.options.ForEach(y =>
                                        {
                                            // Sets the option tile size from the screen. On a
                                            // 405-wide portrait phone: (405 - 105) / 2 = 150, two
                                            // tiles per row. In landscape, or on a 1280-wide
                                            // portrait tablet: (1280 / 2 - 115) / 3 = 175, three
                                            // tiles in half the width.
                                            y.Product_Image_hight = (App.screen_height > App.screen_width) ? (Device.Idiom == TargetIdiom.Phone ? (((App.screen_width) - 105) / 2) : (((App.screen_width / 2) - 115) / 3)) : (App.screen_width / 2 - 115) / 3;
                                        });
                                    });

                                    // details is the list every layout builder indexes into, so it
                                    // must be replaced before CreateLayout runs.
                                    details = products;
                                    CreateLayout();
                                    findIndicatorPosition(GalleryImages[CarouselImagePosition]);
                                });
                                #endregion
                            }
                            // Heading text exposed to the view through the base model.
                            FeaturedGalleryDetails = "FEATURED PRODUCTS";
                            // The first load prepares the products of the image at the current
                            // carousel position with the same steps the carousel command uses.
                            var products_details = GalleryImages[CarouselImagePosition].products;
                            products_details.ForEach(x =>
                            {
                                x.options.ForEach(y =>
                                {
                                    y.Product_Image_hight = (App.screen_height > App.screen_width) ? (App.screen_height * 0.155) : (App.screen_width * 0.155);
                                });
                            });

                            products_details.ForEach(x =>
                            {
                                x.add_fav_Isvisible = new TableCreation().CheckFavBO(x.ID.ToString());
                            });
                            foreach (var product in products_details)
                            {
                                // Same placement rule as in the carousel command: stacked on
                                // portrait phones, side by side otherwise.
                                if (!landscape && Device.Idiom == TargetIdiom.Phone)
                                {

                                    product.rowbinding = "0";
                                    product.row_binding = "1";
                                    product.columnbinding = "0";
                                    product.column_binding = "0";
                                    product.SpanTile = "3";
                                }
                                else
                                {
                                    product.rowbinding = "0";
                                    product.row_binding = "0";
                                    product.columnbinding = "0";
                                    product.column_binding = "1";
                                    product.SpanTile = "3";
                                }

                            }
                            products_details.ForEach(x =>
                            {
                                x.options.ForEach(y =>
                                {
                                    // Same tile sizing as in the carousel command, for example 150
                                    // on a 405-wide portrait phone and 175 on a 1280-wide tablet.
                                    y.Product_Image_hight = (App.screen_height > App.screen_width) ? (Device.Idiom == TargetIdiom.Phone ? (((App.screen_width) - 105) / 2) : (((App.screen_width / 2) - 115) / 3)) : (App.screen_width / 2 - 115) / 3;
                                });
                            });

                            products_details.ForEach(z =>
                            {
                                z.options.ForEach(x =>
                                {
                                    x.image = HttpUtility.HtmlDecode(x.image);
                                });
                            });

                            details = products_details;
                            CreateLayout();
                        }
                        else
                        {
                            // A failed HTTP status becomes an exception with a fixed marker
                            // message, which the catch below recognises as retryable.
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the marker failure is retried, up to three more requests as
                        // retrycount goes 1, 2, 3; any other error, or a fourth failure, resets
                        // the counter and passes the exception on to the outer catch, which logs
                        // it.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetsubGallerydetails(id);
                        }
                        else
                        {
                            retrycount = 0;
                            throw ex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            finally
            {
                // Runs after success, logged failure or retry. The popup is removed only while it
                // is still marked visible and the popup stack is not empty, so a nested retry that
                // already closed it is not closed again.
                if (progressBar.IsProgressBarVisible == true)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared across the recursive retry calls of GetsubGallerydetails.
        /// </summary>
        int retrycount = 0;
        int count = 0;
        object settle;
        /// <summary>
        /// Throws away all existing cards and rebuilds one bordered Frame per entry in details; it
        /// must run on the UI thread and after details has been set.
        /// </summary>
        public void CreateLayout()
        {
            Constructor_Triggered = true;
            Layout.Children.Clear();

            Frame mainLayout;

            for (int i = 0; i < details.Count; i++)
            {
                // Number of option rows: two tiles per row on phones and three elsewhere, so 5
                // options give ceil(5 / 2) = 3 rows on a phone and ceil(5 / 3) = 2 on a tablet.
                int rowCount = (int)Math.Ceiling(details[i].options.Count / (Device.Idiom == TargetIdiom.Phone ? 2.0 : 3.0));

                mainLayout = new Frame
                {
                    Margin = 20,
                    BorderColor = Color.FromHex("#e6e6e6"),
                    CornerRadius = 0,
                    Padding = 0,
                    HasShadow = false,
                };
                // Phones leave the height unset so the frame fits its stacked content; other
                // devices get an explicit height because header and options sit side by side.
                if (Device.Idiom != TargetIdiom.Phone)
                {
                    if (!string.IsNullOrWhiteSpace(details[i].description))
                    {
                        if (Device.RuntimePlatform == "Android")
                        {
                            // Example on Android with a description, tile 175 and 2 rows: 175 * 2
                            // + 2 * 50 + 200 = 650.
                            mainLayout.HeightRequest = (details[i].options.FirstOrDefault()?.Product_Image_hight ?? 0) * rowCount + rowCount * 50 + 200;
                        }
                        else
                        {
                            // Other platforms use 85 per row and 210 extra, so tile 175 and 2 rows
                            // give 350 + 170 + 210 = 730.
                            mainLayout.HeightRequest = (details[i].options.FirstOrDefault()?.Product_Image_hight ?? 0) * rowCount + rowCount * 85 + 210;
                        }
                    }
                    else
                        mainLayout.HeightRequest = (details[i].options.FirstOrDefault()?.Product_Image_hight ?? 0) * rowCount + rowCount * 50 + (Device.RuntimePlatform == "Android" ?
                            ((App.screen_height > App.screen_width) ? 80 : 60)
                            : ((App.screen_height > App.screen_width) ? 130 : 60));
                }


                StackLayout stckLayout = new StackLayout();


                var gridHeader = createProductHeader(i);
                stckLayout.Children.Add(gridHeader);
                mainLayout.Content = stckLayout;
                Layout.Children.Add(mainLayout);
            }
        }

        #region Header & Color Stacklayouts
        /// <summary>
        /// Header Overall Layout
        /// </summary>
        public Grid createProductHeader(int index)
        {
            Grid gridLayout = new Grid
            {
                RowDefinitions =
                    {
                       new RowDefinition { Height = GridLength.Auto },new RowDefinition { Height = GridLength.Auto },
                    }
            };

            StackLayout stackHeader = Createheaderstack(index);
            gridLayout.Children.Add(stackHeader, Convert.ToInt32(details[index].columnbinding), Convert.ToInt32(details[index].rowbinding));

            StackLayout stackcoloritem = Createcolorliststack(index);
            gridLayout.Children.Add(stackcoloritem, Convert.ToInt32(details[index].column_binding), Convert.ToInt32(details[index].row_binding));

            return gridLayout;
        }

        /// <summary>
        /// Wraps the title, buttons and favourites grid in a spacing-free stack.
        /// </summary>
        public StackLayout Createheaderstack(int index)
        {
            StackLayout stackHeader = new StackLayout
            {
                Margin = 0,
                Padding = 0,
                Spacing = 0
            };

            var gridHeader = Gridheader(index);

            stackHeader.Children.Add(gridHeader);

            return stackHeader;
        }

        /// <summary>
        /// Title block in row 0 and the favourites buttons in row 1.
        /// </summary>
        public Grid Gridheader(int index)
        {
            Grid gridHeaderlabel = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                RowDefinitions =
                    {
                       new RowDefinition { Height = GridLength.Auto },new RowDefinition { Height = GridLength.Auto },new RowDefinition{ Height = GridLength.Auto }
                    }
            };

            StackLayout stackLayout = createHeader(index);
            gridHeaderlabel.Children.Add(stackLayout, 0, 0);

            Grid saveGrid = createsave(index);
            gridHeaderlabel.Children.Add(saveGrid, 0, 1);
            return gridHeaderlabel;
        }

        /// <summary>
        /// Builds the title, subtitle, optional description and the view-details button for
        /// details[index]; the description is added only when not blank, which is the same test
        /// CreateLayout uses to choose the taller frame height.
        /// </summary>
        public StackLayout createHeader(int index)
        {
            StackLayout stackLabel = new StackLayout
            {
                Margin = new Thickness(20, 25, 20, 0),
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start,
            };

            Label labelTitle = new Label()
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontFamily = Device.RuntimePlatform == "Android" ? "fonts/Montserrat-SemiBold.ttf#Montserrat-SemiBold" : "Montserrat-SemiBold",
                VerticalOptions = LayoutOptions.FillAndExpand,
                Text = details[index].name.ToUpper(),
                MaxLines = 2,
                FontSize = 20,
                TextColor = Color.FromHex("#333333"),
            };
            stackLabel.Children.Add(labelTitle);

            Label labelSubTitle = new Label
            {
                Margin = new Thickness(1, 0, 0, 10),
                FontFamily = Device.RuntimePlatform == "Android" ? "fonts/Montserrat-Regular.ttf#Montserrat-Regular" : "Montserrat-Regular",
                Text = HTMLToText(details[index].subtitle.ToUpper()),
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = 13,
                TextColor = Color.FromHex("#333333")
            };
            stackLabel.Children.Add(labelSubTitle);

            if (!string.IsNullOrWhiteSpace(details[index].description))
            {
                Label labelDescription = new Label
                {
                    Margin = new Thickness(0, 0, 0, 10),
                    FontFamily = Device.RuntimePlatform == "Android" ? "fonts/Arial-Regular.ttf#Arial-Regular" : "ArialMT",
                    Text = details[index].description,
                    LineHeight = 1.2,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontSize = 16,
                    TextColor = Color.FromHex("#333333"),
                };

                stackLabel.Children.Add(labelDescription);
            }
            Frame contentFrame;

            contentFrame = new Frame
            {
                Margin = Device.Idiom == TargetIdiom.Phone ? new Thickness(0, 5, 0, 0) : new Thickness(-10, 5, 0, 0),
                Padding = 0,
                BackgroundColor = Color.FromHex("#FFFFFF"),
                BorderColor = Color.FromHex("#333333"),
                CornerRadius = 0,
                BindingContext = details[index],
                HasShadow = false,
                HeightRequest = 60
            };

            Binding myBinding = new Binding { Source = details[index] };
            contentFrame.SetBinding(TapGestureRecognizer.CommandParameterProperty, myBinding);
            contentFrame.HorizontalOptions = LayoutOptions.Center;
            // Full width minus 80 on phones, half the screen minus 80 elsewhere, matching the
            // side-by-side layout.
            contentFrame.WidthRequest = Device.Idiom == TargetIdiom.Phone ? App.screen_width - 80 : (App.screen_width / 2 - 80);

            TapGestureRecognizer productDetailsTap = new TapGestureRecognizer();
            // The Frame itself is passed as sender, so ProductDetailPage subscribers receive an
            // element whose BindingContext is the product.
            productDetailsTap.Tapped += async (s, e) =>
            {
                ProductDetailsCta(s, e);
            };
            StackLayout stackViewProductTxt = new StackLayout
            {
                Margin = new Thickness(20, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                VerticalOptions = LayoutOptions.Center,
            };

            Label labelViewProductTxt = new Label
            {
                Margin = new Thickness(0, 1, 0, 0),
                FontFamily = Device.RuntimePlatform == "Android" ? "fonts/Montserrat-SemiBold.ttf#Montserrat-SemiBold" : "Montserrat-SemiBold",
                FontSize = 15,
                LineHeight = 1.17,
                Text = "VIEW PRODUCT DETAILS",
                TextColor = Color.FromHex("#333333"),
            };

            contentFrame.GestureRecognizers.Add(productDetailsTap);
            stackViewProductTxt.Children.Add(labelViewProductTxt);

            contentFrame.Content = stackViewProductTxt;
            stackLabel.Children.Add(contentFrame);


            return stackLabel;
        }

        /// <summary>
        /// Puts an add and a remove button in the same grid cell; add_fav_Isvisible makes exactly
        /// one of them visible, and tapping either one rebuilds the layout, which swaps them.
        /// </summary>
        public Grid createsave(int index)
        {
            Grid saveGrid = new Grid
            {
                Margin = new Thickness(20, 0, 20, 10),
                RowDefinitions =
                {
                    new RowDefinition {Height = GridLength.Auto},

                }
            };

            // Shown when the product is not yet a favourite.
            Frame addToFavouritesFrame = new Frame
            {
                Margin = Device.Idiom == TargetIdiom.Phone ? new Thickness(0, 5, 0, 0) : new Thickness(-10, 5, 0, 0),
                Padding = 0,
                BackgroundColor = Color.FromHex("#FFFFFF"),
                BorderColor = Color.FromHex("#333333"),
                CornerRadius = 0,
                BindingContext = details[index],
                HasShadow = false,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = details[index].add_fav_Isvisible == true ? false : true,
                WidthRequest = Device.Idiom == TargetIdiom.Phone ? App.screen_width - 80 : (App.screen_width / 2 - 80)
            };

            TapGestureRecognizer addToFavouritesTap = new TapGestureRecognizer();
            addToFavouritesTap.Tapped += async (s, e) =>
            {
                AddtofavtappedEvent(s, e); //s-reference of the responsible element

            };

            StackLayout addToFavouritesStack = new StackLayout
            {
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                VerticalOptions = LayoutOptions.Center,
            };

            Image addHeartImage = new Image
            {
                Margin = new Thickness(0, 2, 0, 0),
                HeightRequest = 10,
                WidthRequest = 10,
                Source = new FontImageSource
                {
                    Glyph = "\uF004",
                    FontFamily = "FontAwesome",
                    Color = Color.FromHex("#000000"),
                },
            };

            Label addToFavouritesLabel = new Label
            {
                Margin = new Thickness(0, 1, 0, 0),
                FontFamily = Device.RuntimePlatform == "Android" ? "fonts/Montserrat-SemiBold.ttf#Montserrat-SemiBold" : "Montserrat-SemiBold",
                FontSize = 15,
                LineHeight = 1.17,
                Text = "SAVE TO MY FAVORITES",
                TextColor = Color.FromHex("#333333"),
            };


            // Shown only when the product is a favourite; a filled background and white text set
            // it apart from the add button.
            Frame removeFromFavouritesFrame = new Frame
            {
                Margin = Device.Idiom == TargetIdiom.Phone ? new Thickness(0, 5, 0, 0) : new Thickness(-10, 5, 0, 0),
                Padding = 0,
                BackgroundColor = Color.FromHex("#2844A3"),
                BorderColor = Color.FromHex("#2844A3"),
                CornerRadius = 0,
                BindingContext = details[index],
                HasShadow = false,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = details[index].add_fav_Isvisible == true ? true : false,
                WidthRequest = Device.Idiom == TargetIdiom.Phone ? App.screen_width - 80 : (App.screen_width / 2 - 80)
            };

            TapGestureRecognizer removeFromFavouritesTap = new TapGestureRecognizer();
            removeFromFavouritesTap.Tapped += async (s, e) =>
            {
                RemovefavtappedEvent(s, e);

            };

            StackLayout removeFromFavouritesStack = new StackLayout
            {
                Margin = new Thickness(20, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                VerticalOptions = LayoutOptions.Center,
            };


            Image removeHeartImage = new Image
            {
                Margin = new Thickness(0, 2, 0, 0),
                HeightRequest = 10,
                WidthRequest = 10,
                Source = new FontImageSource
                {
                    Glyph = "\uF004",
                    FontFamily = "FontAwesome",
                    Color = Color.FromHex("#ffffff"),
                },
            };

            Label removeFromFavouritesLabel = new Label
            {
                Margin = new Thickness(0, 1, 0, 0),
                FontFamily = Device.RuntimePlatform == "Android" ? "fonts/Montserrat-SemiBold.ttf#Montserrat-SemiBold" : "Montserrat-SemiBold",
                FontSize = 15,
                LineHeight = 1.17,
                Text = "REMOVE FROM MY FAVORITES",
                TextColor = Color.FromHex("#ffffff"),
            };

            addToFavouritesFrame.GestureRecognizers.Add(addToFavouritesTap);
            addToFavouritesStack.Children.Add(addHeartImage);
            addToFavouritesStack.Children.Add(addToFavouritesLabel);
            addToFavouritesFrame.Content = addToFavouritesStack;

            removeFromFavouritesFrame.GestureRecognizers.Add(removeFromFavouritesTap);
            removeFromFavouritesStack.Children.Add(removeHeartImage);
            removeFromFavouritesStack.Children.Add(removeFromFavouritesLabel);
            removeFromFavouritesFrame.Content = removeFromFavouritesStack;
            // Both frames are added without a row or column, so they overlap in cell (0, 0) and
            // only the visible one can be seen or tapped.
            saveGrid.Children.Add(addToFavouritesFrame);
            saveGrid.Children.Add(removeFromFavouritesFrame);
            return saveGrid;


        }

        /// <summary>
        /// Option section: an "AVAILABLE OPTIONS" heading above the rows of option tiles.
        /// </summary>
        public StackLayout Createcolorliststack(int index)
        {
            StackLayout stackcolorItem = new StackLayout
            {
                Margin = 0,
                Padding = 0,
                Spacing = 0,
            };

            StackLayout labelstack = CreateLabel(index);
            stackcolorItem.Children.Add(labelstack);

            StackLayout Itemstack = CreateStack(index);
            stackcolorItem.Children.Add(Itemstack);

            return stackcolorItem;
        }

        /// <summary>
        /// Color List layout
        /// </summary>
        public StackLayout CreateLabel(int index)
        {
            // The heading is hidden when the product has no options, in which case CreateStack
            // builds no rows.
            StackLayout stackLabel = new StackLayout
            {
                Margin = Device.Idiom == TargetIdiom.Phone ? new Thickness(0, 0, 0, 20) : new Thickness(0, 10, 0, 20),
                IsVisible = details[index].options.Count > 0 ? true : false,
                Spacing = 0,

            };

            Label label = new Label
            {
                Margin = new Thickness(20, 10, 0, 0),
                FontFamily = Device.RuntimePlatform == "Android" ? "fonts/Montserrat-SemiBold.ttf#Montserrat-SemiBold" : "Montserrat-SemiBold",
                FontSize = 14,
                LineHeight = 1.5,
                TextColor = Color.FromHex("#333333"),
                Text = "AVAILABLE OPTIONS"
            };
            stackLabel.Children.Add(label);

            return stackLabel;
        }

        /// <summary>
        /// Splits the product's options into FlexLayout rows of two on phones or three elsewhere.
        /// Example with 5 options on a phone: row 0 holds 0 and 1, row 1 holds 2 and 3, row 2 holds
        /// 4 and stops at the last index.
        /// </summary>
        public StackLayout CreateStack(int index)
        {

            StackLayout stackItem = new StackLayout
            {
                Margin = new Thickness(10, -5, 0, 10),
            };

            int item_count = 0;

            for (int j = 0; j < Math.Ceiling(details[index].options.Count / (Device.Idiom == TargetIdiom.Phone ? 2.0 : 3.0)); j++)
            {
                FlexLayout flexlayout = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    FlowDirection = FlowDirection.LeftToRight,
                    AlignItems = FlexAlignItems.Start,
                    JustifyContent = FlexJustify.Start,
                };


                int k = item_count;
                // k starts where the previous row stopped; the break on the last option keeps k
                // from going past the list, and because it exits before k++ the last row simply
                // ends there.
                for (; k < item_count + (Device.Idiom == TargetIdiom.Phone ? 2 : 3); k++)
                {
                    var productcolorLayout = createProductColorGrid(index, k);
                    flexlayout.Children.Add(productcolorLayout);
                    if (k == details[index].options.Count() - 1)
                        break;

                }
                // When a row fills without a break, the loop has already moved k one past the
                // row's last item, which is the next row's first index.
                item_count = k;
                stackItem.Children.Add(flexlayout);
            }
            return stackItem;
        }


        /// <summary>
        /// Tile for option j of product index: a square image card in row 0 and its name below it
        /// in row 1.
        /// </summary>
        public Grid createProductColorGrid(int index, int j)
        {
            Grid gridProducts = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            gridProducts.MinimumHeightRequest = 150;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                gridProducts.Margin = new Thickness(10, 5);
            }
            else
            {
                gridProducts.Margin = new Thickness(10, 5);
            }

            gridProducts.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto},

                };

            gridProducts.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto},new RowDefinition { Height = GridLength.Auto}

                };

            Frame frame = createCard(index, j);
            Label label = createProductLabel(index, j);
            gridProducts.Children.Add(frame, 0, 0);
            gridProducts.Children.Add(label, 0, 1);
            return gridProducts;
        }


        /// <summary>
        /// Square card whose side is the option's Product_Image_hight, computed during loading.
        /// </summary>
        public Frame createCard(int index, int j)
        {
            Frame frameCard = new Frame()
            {
                BorderColor = Color.FromHex("#AAAA"),
                CornerRadius = 0,
                HeightRequest = details[index].options[j].Product_Image_hight,
                WidthRequest = details[index].options[j].Product_Image_hight,
                HasShadow = false,
                Padding = 1,
                Margin = 0,
            };


            var image = CreateFrameImage(index, j);
            frameCard.Content = image;
            return frameCard;
        }

        /// <summary>
        /// Cached image for option j; the app icon is shown while loading and on load errors, and
        /// AspectFill crops it to fill the square.
        /// </summary>
        public CachedImage CreateFrameImage(int index, int j)
        {
            CachedImage Img = new CachedImage
            {
                Margin = 2,
                HeightRequest = details[index].options[j].Product_Image_hight,
                WidthRequest = details[index].options[j].Product_Image_hight,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LoadingPlaceholder = "dorralio_app_icon",
                ErrorPlaceholder = "dorralio_app_icon",
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromSeconds(14),
                Source = details[index].options[j].image,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            return Img;
        }

        /// <summary>
        /// The name is rendered as HTML and limited to two lines at the tile's width, so long names
        /// are cut with an ellipsis instead of widening the row.
        /// </summary>
        public Label createProductLabel(int index, int j)
        {
            Label productLabel = new Label()
            {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                TextType = TextType.Html,
                TextColor = Color.FromHex("#333333"),
                VerticalTextAlignment = TextAlignment.Start,
                Text = details[index].options[j].name,
                WidthRequest = details[index].options[j].Product_Image_hight,
            };
            return productLabel;

        }
        #endregion
        /// <summary>
        /// Chooses which of five indicator slots is highlighted and which indicator grid to show.
        /// With up to five images the slot is the image's index; with more, the first two and last
        /// two images map to slots 0, 1, 3 and 4, and all others use the middle slot 2.
        /// </summary>
        public void findIndicatorPosition(GalleryImage galleryImage)
        {
            try
            {
                // Example with 8 images: indices 2 to 5 give slot 2, index 6 gives 3 and index 7
                // gives 4.
                int position = GalleryImages.Count <= 5 ? GalleryImages.IndexOf(galleryImage) : 2;

                if ((GalleryImages.IndexOf(galleryImage) == (GalleryImages.Count - 1)) && GalleryImages.Count > 5)
                {
                    position = 4;

                    IndicatorGRID = IndicatorGrids.GetGrid35777();
                }
                else if ((GalleryImages.IndexOf(galleryImage) == (GalleryImages.Count - 2)) && GalleryImages.Count > 5)
                {
                    position = 3;

                    IndicatorGRID = IndicatorGrids.GetGrid35775();
                }
                else if ((GalleryImages.IndexOf(galleryImage) == (1)) && GalleryImages.Count > 5)
                {
                    position = 1;

                    IndicatorGRID = IndicatorGrids.GetGrid57753();
                }
                else if ((GalleryImages.IndexOf(galleryImage) == 0) && GalleryImages.Count > 5)
                {
                    position = 0;

                    IndicatorGRID = IndicatorGrids.GetGrid77753();
                }
                else if (GalleryImages.Count > 5)
                {
                    position = 2;

                    IndicatorGRID = IndicatorGrids.GetGrid35753();
                }
                else
                {
                    IndicatorGRID = IndicatorGrids.GetGrid55555(GalleryImages?.Count ?? 0, position);
                }
                // When the slot does not change, for example moving from index 4 to 3 of 8 images
                // (both slot 2), the highlight is briefly moved one step in the direction of
                // travel and then restored after 250 ms, so the move is still visible.
                if (IndicatorPosition == position && PreviousPosition > CurrentPosition)
                {
                    IndicatorPosition -= 1;
                    IndicatorGRID = IndicatorGrids.GetGrid57753();
                    // The delay runs on a worker thread, and the restore is posted back to the
                    // main thread because it changes bound properties.
                    Task task = new Task(new Action(() =>
                    {
                        Thread.Sleep(250);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IndicatorPosition += 1;
                            IndicatorGRID = IndicatorGrids.GetGrid35753();
                        });
                    }));
                    task.Start();
                }
                else if (IndicatorPosition == position && PreviousPosition < CurrentPosition)
                {
                    IndicatorPosition += 1;
                    IndicatorGRID = IndicatorGrids.GetGrid35775();
                    Task task = new Task(new Action(() =>
                    {
                        Thread.Sleep(250);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IndicatorPosition -= 1;
                            IndicatorGRID = IndicatorGrids.GetGrid35753();
                        });
                    }));
                    task.Start();
                }
                else
                {
                    // For any other move the highlight jumps straight to the computed slot.
                    IndicatorPosition = position;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// To remove html tags
        /// </summary>
        public string HTMLToText(string HTMLCode)
        {
            HTMLCode = HTMLCode.Replace("\n", " ");
            HTMLCode = HTMLCode.Replace("&AMP;", "&");
            HTMLCode = HTMLCode.Replace("\t", " ");
            // After the tab and newline replacements, any run of whitespace becomes one space; the
            // newlines added later for breaks are therefore the only ones left in the output.
            HTMLCode = Regex.Replace(HTMLCode, @"\s+", " ");
            // Singleline lets "." match across line breaks, and the lazy ".*?" stops at the first
            // closing tag, so each head or script block is removed separately.
            HTMLCode = Regex.Replace(HTMLCode, @"<head.*?</head>", "",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
            HTMLCode = Regex.Replace(HTMLCode, @"<script.*?</script>", "",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

            StringBuilder sb = new StringBuilder(HTMLCode);
            // Each entity in this array is replaced by the entry at the same index in NewWord, so
            // the two arrays must stay the same length and in matching order.
            string[] OldWord = { "&nbsp;", "&amp;", "&quot;", "&lt;", "&gt;", "&reg;", "&copy;", "&bull;", "&trade;","&#39;","&#038;","&#8211;" };
            string[] NewWord = { " ", "&", "\"", "<", ">", "Â®", "Â©", "â€¢", "â„¢", "'", "&", "–" };


            for (int i = 0; i < OldWord.Length; i++)
            {
                sb.Replace(OldWord[i], NewWord[i]);
            }
            // A newline is placed before each br and opening p tag so that, once the tags are
            // stripped below, the text keeps its line breaks.
            sb.Replace("<br>", "\n<br>");
            sb.Replace("<br ", "\n<br ");
            sb.Replace("<p ", "\n<p ");

            // Removes anything from "<" to the next ">", leaving only the text between tags.
            return Regex.Replace(sb.ToString(), @"<[^>]*>", "");
        }
    }
}
