/*
 * Backs a product detail screen. It downloads one product, or first a gallery sub-list that leads
 * to one, and fills the carousel, the detail views built from HTML, the related products and the
 * colour, size, finish and stocked-trim choices built from the product's variations. Every
 * constructor starts GetProductDetails without awaiting it. That load fills the option lists and,
 * through DefaultAttributeSelection and CreateColourListLayout, draws them as tappable cards in
 * four StackLayouts handed in by the view. Each tap runs a handler that updates the selected
 * attribute strings and the isSelected and isnotpresent flags, rebuilds the cards and calls
 * AvaliablesTappedEvent to swap the carousel photos and title. Most failures are logged through
 * ExceptionHandling instead of reaching the view.
 */
using DorraLio.BO;
using DorraLio.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using DorraLio.Views;
using FFImageLoading;
using DorraLio.Models;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using System.Web;
using System.Net.Http.Headers;
using System.Threading;
using Stormlion.PhotoBrowser;
using DorraLio.Views.Popup;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using PCLStorage;
using System.Text.RegularExpressions;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;

namespace DorraLio.ViewModels
{
    /// <summary>
    /// Extends ProductsModel, which declares the bindable state this class reads and writes:
    /// availablecolours, availablesizes, availablefinishs, availableStockedtrims, the
    /// selectedattribute strings, galleryPhotos, the carousel positions and the visibility flags.
    /// None of that state is declared in this class.
    /// </summary>
    public class ProductDetailViewModel : ProductsModel
    {
        #region Properties
        
        /// <summary>
        /// Invoked with null event args each time the carousel photos are replaced, in
        /// AvaliablesTappedEvent and in ResetFilters, so a subscriber can react to the new gallery.
        /// </summary>
        public EventHandler ScrollEventHandler;
        /// <summary>
        /// The last deserialized product-details response. GetProductDetails publishes this same
        /// object as ProductDetails.
        /// </summary>
        public Products ProductDetail_api { get; private set; }
        /// <summary>
        /// The product passed to the first constructor. Its square image seeds galleryPhoto.
        /// </summary>
        public ProductBO product = new ProductBO();
        /// <summary>
        /// One popup instance shared by all loads. Its IsProgressBarVisible flag decides whether
        /// GetProductDetails pushes it, and whether the success or failure path takes it down
        /// again.
        /// </summary>
        Popup_ProgressBar progressBar = new Popup_ProgressBar();
        /// <summary>
        /// The related product this instance was opened for. Only its relatedProductId is used, as
        /// the id to load.
        /// </summary>
        private RelatedProduct itemSelectedBO;
        /// <summary>
        /// Set by the gallery constructor. When true, GetProductDetails leaves galleryPhotosAPI as
        /// GetGallerySubist built it instead of rebuilding it from the product's own photos.
        /// </summary>
        private bool isSubGallery = false;
        /// <summary>
        /// Title passed to the gallery constructor. GetGallerySubist strips HTML from it and shows
        /// it as ProductDetail.displayName.
        /// </summary>
        private string displayName;
        /// <summary>
        /// A single photo built from the product's square image in the first constructor.
        /// AvaliablesTappedEvent replaces it with an empty instance when it switches to trim
        /// photos.
        /// </summary>
        public GalleryPhoto galleryPhoto = new GalleryPhoto();
        /// <summary>
        /// The product's unfiltered gallery. GetProductDetails or GetGallerySubist fills it, and
        /// ResetFilters puts it back into galleryPhotos after a selection has swapped the carousel.
        /// </summary>
        public List<GalleryPhoto> galleryPhotosAPI;
        public string url;
        /// <summary>
        /// Retry counter shared by GetProductDetails and GetGallerySubist. It allows up to three
        /// repeat requests after a failed status and is set back to 0 when they give up.
        /// </summary>
        int retrycount;
        /// <summary>
        /// Holds the first size image value that is neither "false" nor "image", or "false" when
        /// there is none. It decides whether sizes are drawn as pictures or as text cards.
        /// </summary>
        string imageinstockedsize;
        /// <summary>
        /// Current title text. It is set from the product name and later from photo captions, and
        /// ResetFilters writes it back to ProductDetails.displayName.
        /// </summary>
        private string name;
        /// <summary>
        /// The four containers passed in by the view. CreateColourListLayout clears them and
        /// refills them with rows of option cards, in this order: colours, sizes, stocked trims,
        /// finishes.
        /// </summary>
        private StackLayout Color_List;
        private StackLayout SizesList;
        private StackLayout TrimList;
        private StackLayout FinshList;
        /// <summary>
        /// Raw HTML of the four detail columns from the last response. GetProductDetails parses the
        /// non-null columns into views.
        /// </summary>
        public string prodDetailCol1;
        public string prodDetailCol2;
        public string prodDetailCol3;
        public string prodDetailCol4;
        /// <summary>
        /// Raised once per successful load, with the StackLayout holding the views built from the
        /// detail columns.
        /// </summary>
        public event EventHandler<DetailMyEventArgs> detailStackEvent;
        #endregion

        #region Constructors

        /// <summary>
        /// Starts loading the product and wires the four tap commands. It also seeds galleryPhoto
        /// from the square image and disables trim choices until a colour is picked.
        /// </summary>
        public ProductDetailViewModel(ProductBO product, StackLayout _Color_List = null, StackLayout _SizesList = null, StackLayout _TrimList = null, StackLayout _FinshList = null)
        {
            try
            {
                // Start is not awaited. The rest of this constructor runs as soon as the load
                // reaches an await that has not completed yet.
                Start(product.productId);

                // createTabGesture binds the four commands by property-name strings, so renaming a
                // command property means changing its string there too.
                Avaliablefinishtapped = new Command(AvaiablefinishTappedEvent);
                Avaliablesizetapped = new Command(AvaiableSizeTappedEvent);
                AvaliableColortapped = new Command(AvaliableColorTappedEvent);
                isPresents = true;
               
                StockedTrimTapped = new Command(AvaliabelStockedTrimTappedEvent);
                // Replaces the empty ProductBO that the field was initialised with.
                this.product = product;
                this.galleryPhoto = new GalleryPhoto();

               
                // The null-conditional access leaves both URLs null when the product has no square
                // image.
                galleryPhoto.imageUrl = product.squareImage?.src;
                galleryPhoto.mediaTitle = product.displayName;
                galleryPhoto.mediaUrl = product.squareImage?.src;
                galleryPhoto.Image_Aspect = Aspect.AspectFill;
                
                // Trim choices start disabled. AvaliableColorTappedEvent enables them once a
                // colour is tapped.
                enabletrims = false;
                // Each container defaults to null when the caller does not supply one.
                Color_List = _Color_List;
                SizesList = _SizesList;
                TrimList = _TrimList;
                FinshList = _FinshList;
            }
            catch(Exception ex)
            {
                // A failure during wiring is only logged, and the instance is still returned to
                // the caller.
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Lets a constructor start the async load: as an async void method it can be called
        /// without waiting for GetProductDetails. Its catch only rethrows what escapes the await.
        /// </summary>
        private async void Start(string productId)
        {
            try
            {
                await GetProductDetails(productId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same wiring as the ProductBO constructor, but for a bare product key. It does not seed
        /// galleryPhoto and does not disable trims.
        /// </summary>
        public ProductDetailViewModel(string productkey, StackLayout _Color_List = null, StackLayout _SizesList = null, StackLayout _TrimList = null, StackLayout _FinshList = null)
        {
            try
            {
                Start(productkey);
                Avaliablefinishtapped = new Command(AvaiablefinishTappedEvent);
                Avaliablesizetapped = new Command(AvaiableSizeTappedEvent);
                AvaliableColortapped = new Command(AvaliableColorTappedEvent);
                StockedTrimTapped = new Command(AvaliabelStockedTrimTappedEvent);
                isPresents = true;
                Color_List = _Color_List;
                SizesList = _SizesList;
                TrimList = _TrimList;
                FinshList = _FinshList;
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Loads the related product's id. Nothing here is wrapped in try/catch, so a null
        /// itemSelectedBO throws straight to the caller.
        /// </summary>
        public ProductDetailViewModel(RelatedProduct itemSelectedBO, StackLayout _Color_List = null, StackLayout _SizesList = null, StackLayout _TrimList = null, StackLayout _FinshList = null)
        {
            Start(itemSelectedBO.relatedProductId);
           
            this.itemSelectedBO = itemSelectedBO;
            Avaliablefinishtapped = new Command(AvaiablefinishTappedEvent);
            Avaliablesizetapped = new Command(AvaiableSizeTappedEvent);
            AvaliableColortapped = new Command(AvaliableColorTappedEvent);
            StockedTrimTapped = new Command(AvaliabelStockedTrimTappedEvent);
            isPresents = true;
            Color_List = _Color_List;
            SizesList = _SizesList;
            TrimList = _TrimList;
            FinshList = _FinshList;
        }
        #endregion

        /// <summary>
        /// Gallery variant. It records isSubGallery and the title before starting the load so that
        /// GetProductDetails sees them. It sets no tap commands and no layout containers.
        /// </summary>
        public ProductDetailViewModel(string productkey, bool isGallery, string displayName)
        {
            isSubGallery = isGallery;
            this.displayName = displayName;
           Start(productkey);
        }
        /// <summary>
        /// Handles a tap on a stocked-trim card and needs a colour to be chosen first. With
        /// finishes, trims that no variation of the selected finish lists are flagged isnotpresent.
        /// The tap is accepted only if the tapped trim is still unflagged; sizes are then
        /// re-flagged against the chosen colour and finish. Without finishes, an unflagged trim is
        /// accepted and size highlights are cleared. An accepted tap rebuilds the cards and calls
        /// AvaliablesTappedEvent, which takes its trim branch because SelectedItem is now set.
        /// </summary>
        public void AvaliabelStockedTrimTappedEvent(object obj)
        {
            try
            {
                // SelectedItem is assigned before any check, so it stays set even if the tap is
                // rejected below.
                SelectedItem = obj as Attributes;

                Attributes SelectedItems = obj as Attributes;
                // If the parameter is not an Attributes, SelectedItems is null and reading key
                // throws into the catch.
                selectedattributetrim = SelectedItems.key;

                var tempeavailabletrims = availabletrims;
                if (!string.IsNullOrWhiteSpace(selectedattributecolour))
                {


                    // There are two paths: one when the product has finishes, where trims are
                    // filtered by finish, and the else-if below when it has none. The else-if's
                    // colour test is already true at that point.
                    if (availablefinishs.Count > 0)
                    {
                        List<string> trims = new List<string>();
                        // Takes every variation with the selected finish; their stocked_trim keys
                        // form the set of trims that may be picked. Example: two matte variations
                        // listing trims {A, B} and {B} give the keys A, B, B.
                        var variationsdata = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList();
                        var trimforfinish = variationsdata.Select(y => y.stocked_trim.Select(r => r.key)).ToList();
                        for (int i = 0; i < trimforfinish.Count; i++)
                        {
                            // Variations with an empty stocked_trim add nothing. Duplicate keys
                            // are harmless because the set is only tested with Any.
                            if (trimforfinish[i].FirstOrDefault() != null)
                            {
                                trims.AddRange(trimforfinish[i].AsEnumerable());
                            }

                        }

                        // This loop only sets flags and never clears them. A trim flagged earlier
                        // stays flagged until ResetTrimFilter or another handler clears it.
                        foreach (var itm in tempeavailabletrims)
                        {
                            if (!trims.Where(x => x == itm.key).Any())
                            {
                                itm.isnotpresent = true;
                            }

                        }

                        // FirstOrDefault returns null when the tapped key is not in
                        // availabletrims, and that throws into the catch. The colour test here
                        // repeats the outer one.
                        if (tempeavailabletrims.Where(x => x.key == selectedattributetrim).FirstOrDefault().isnotpresent == false && !string.IsNullOrWhiteSpace(selectedattributecolour))
                        {
                            var tempeavailablestockedtrims = availableStockedtrims;



                            // Accepts the tap only if the same key is among the
                            // availableStockedtrims entries that are not flagged.
                            if (tempeavailablestockedtrims.ToList().Where(x => x.isnotpresent == false).ToList().Where(x => x.key == SelectedItems.key).Any())
                            {
                                selectedattributetrim = SelectedItems.key;
                                tempeavailablestockedtrims.ForEach(x => x.isSelected = false);
                                // Compares by reference. It finds the card's object only when the
                                // command parameter is the very instance in the list, which is how
                                // createTabGesture binds it.
                                tempeavailablestockedtrims.Where(x => x == SelectedItem).FirstOrDefault().isSelected = true;
                                availableStockedtrims = tempeavailablestockedtrims;
                                var tempeavailablesizes = availablesizes;
                                tempeavailablesizes.ForEach(x => x.isSelected = false);
                                // Every size starts flagged and unselected, and the loop below
                                // clears the flag for each size a colour-and-finish variation
                                // uses. Afterwards no size card is highlighted, while
                                // selectedattributesize keeps its value.
                                tempeavailablesizes.ForEach(x => { x.isSelected = false; x.isnotpresent = true; });

                                // Example: colour red, finish matte and variations (red,S,matte),
                                // (red,M,matte) and (blue,L,matte) leave S and M available and
                                // flag L.
                                var variationsdatas = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_color.Equals(selectedattributecolour) && X.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList();

                                foreach (var itm in tempeavailablesizes)
                                {
                                    if (variationsdatas.Where(x => x.attributes.attribute_pa_size.Equals(itm.key)).Any())
                                    {
                                        itm.isnotpresent = false;
                                    }

                                }


                                availablesizes = tempeavailablesizes;
                                // Cards copy isSelected and isnotpresent when they are built, so
                                // they are rebuilt to show the new flags before the gallery
                                // changes.
                                CreateColourListLayout();
                                AvaliablesTappedEvent();
                            }
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(selectedattributecolour))
                    {
                        var tempeavailablestockedtrims = availableStockedtrims;



                        if (tempeavailablestockedtrims.ToList().Where(x => x.isnotpresent == false).ToList().Where(x => x.key == SelectedItems.key).Any())
                        {
                            selectedattributetrim = SelectedItems.key;
                            tempeavailablestockedtrims.ForEach(x => x.isSelected = false);
                            tempeavailablestockedtrims.Where(x => x == SelectedItem).FirstOrDefault().isSelected = true;
                            availableStockedtrims = tempeavailablestockedtrims;
                            var tempeavailablesizes = availablesizes;
                            // Without finishes, sizes are not re-filtered; only their highlight is
                            // cleared.
                            tempeavailablesizes.ForEach(x => x.isSelected = false);
                            availablesizes = tempeavailablesizes;
                            CreateColourListLayout();
                            AvaliablesTappedEvent();
                        }
                    }
                }
                else
                {
                    // Shown through the platform's IMessage service. By this point only
                    // SelectedItem and selectedattributetrim have been changed.
                    DependencyService.Get<IMessage>().ShortAlert("Please Select A Color First");
                }

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
                // Also closes the progress popup if a load left it showing. PopAllAsync is not
                // awaited here.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        PopupNavigation.Instance.PopAllAsync(true);
                }
            }
        }
        /// <summary>
        /// Makes sure a finish is selected when the product has finishes. A blank choice takes the
        /// product's default finish. If there is no default, the first finish term is chosen and
        /// its card is marked selected. Example: with no default and terms [matte, gloss], matte is
        /// selected.
        /// </summary>
        public void AvaiableStockedfinish()
        {
            try
            {
                if (availablefinishs != null && availablefinishs.Count > 0)
                {
                    if (string.IsNullOrWhiteSpace(selectedattributefinish))
                    {
                        // A missing default leaves selectedattributefinish null, which the next
                        // block handles.
                        selectedattributefinish = ProductDetails.variation_data?.default_attributes?.pa_finishes;
                    }

                    if (selectedattributefinish == null)
                    {
                        var tempAvailablesfinishes = ProductDetails.variation_data.attributes?.pa_finishes?.terms?.ToList();
                        // Indexing the first term needs a non-empty term list. A null or empty
                        // list throws into the catch.
                        selectedattributefinish = tempAvailablesfinishes[0].key;
                        var tempeavailablefinishs = availablefinishs;
                        tempeavailablefinishs.ForEach(x => x.isSelected = false);
                        // If the chosen key has no card in availablefinishs, FirstOrDefault
                        // returns null and the method ends in its catch.
                        tempeavailablefinishs.Where(x => x.key.Equals(selectedattributefinish)).FirstOrDefault().isSelected = true;
                        availablefinishs = tempeavailablefinishs;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Applies the same fallback to colour. A blank selection takes the default colour, and a
        /// missing default takes the first colour term and highlights its card. A colour that is
        /// already chosen is left as it is, and its card is not touched.
        /// </summary>
        public void AvailablestockedColour()
        {
            try
            {
                if (availablecolours != null && availablecolours.Count > 0)
                {
                    if (string.IsNullOrWhiteSpace(selectedattributecolour))
                    {
                        selectedattributecolour = ProductDetails.variation_data?.default_attributes?.pa_color;
                    }
                    if (selectedattributecolour == null)
                    {
                        var tempAvailablescolours = ProductDetails.variation_data.attributes?.pa_color?.terms?.ToList();
                        selectedattributecolour = tempAvailablescolours[0].key;
                        var tempeavailablecolours = availablecolours;
                        tempeavailablecolours.ForEach(x => x.isSelected = false);
                        tempeavailablecolours.Where(x => x.key.Equals(selectedattributecolour)).FirstOrDefault().isSelected = true;
                        availablecolours = tempeavailablecolours;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Applies the same fallback to size, with one difference. When a size is already chosen,
        /// or came from the default, its card is also marked selected, and other cards keep their
        /// flags. A chosen size with no card makes FirstOrDefault return null and ends in the
        /// catch.
        /// </summary>
        public void Availablestockedsize()
        {
            try
            {
                if (availablesizes != null && availablesizes.Count > 0)
                {
                    if (string.IsNullOrWhiteSpace(selectedattributesize))
                    {
                        selectedattributesize = ProductDetails.variation_data?.default_attributes?.pa_size;
                    }
                    var tempeavailablestocksizes = availablesizes;
                    if (selectedattributesize == null)
                    {
                        var tempAvailablesSize = ProductDetails.variation_data.attributes?.pa_size?.terms.ToList();

                        selectedattributesize = tempAvailablesSize[0].key;
                        var tempeavailablesizes = availablesizes;
                        tempeavailablesizes.ForEach(x => x.isSelected = false);
                        tempeavailablesizes.Where(x => x.key.Equals(selectedattributesize)).FirstOrDefault().isSelected = true;
                        availablesizes = tempeavailablesizes;
                    }
                    else
                    {
                        tempeavailablestocksizes.Where(x => x.key.Equals(selectedattributesize)).FirstOrDefault().isSelected = true;
                        availablesizes = tempeavailablestocksizes;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Handles a tap on a finish card. Colour and size are kept if some variation with the new
        /// finish uses them; otherwise they move to the first such variation's values. Options with
        /// no matching variation are then greyed out. Example: variations (red,S,matte),
        /// (red,M,gloss), (blue,S,matte), with red and M selected, then tap matte. Red stays, since
        /// a red matte variation exists. M becomes S, since no matte variation has M. Size M is
        /// then flagged, and gloss is flagged, because no red S gloss exists.
        /// </summary>
        public void AvaiablefinishTappedEvent(object obj)
        {
            try
            {
                // Clears the trim selection first, because trims are filtered by finish and the
                // old trim may not exist under the new one.
                ResetTrimFilter();

                SelectedItemFinish = obj as Term;

                var tempeavailablefinishs = availablefinishs;
                tempeavailablefinishs.ForEach(x => x.isSelected = false);
                // Unflags and unselects every finish card. They are flagged again at the end
                // against the size and colour this handler settles on.
                tempeavailablefinishs.ForEach(x => { x.isSelected = false; x.isnotpresent = false; });
                availablefinishs = tempeavailablefinishs;
                // Makes sure a size and a colour are chosen, from defaults or first terms, before
                // the tapped finish is applied, so the filters below have values to match.
                Availablestockedsize();
                AvailablestockedColour();
                selectedattributefinish = SelectedItemFinish.key;
                var tempeavailablesizes = availablesizes;
                var temppavailablefinishs = availablefinishs;
                var tempeavailablecolours = availablecolours;
                // A local list of the variations with the tapped finish. It hides the inherited
                // variationsdatas, which AvaliablesTappedEvent uses.
                var variationsdatas = ProductDetails.variation_data.variations?.Where(x => x.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList();
                // When no variation carries the tapped finish, colours keep their previous flags
                // and selection.
                if (tempeavailablecolours.Count > 0 && variationsdatas.Count > 0)
                {


                    tempeavailablecolours.ForEach(x => { x.isSelected = false; x.isnotpresent = false; });

                    // The colour is kept if some variation with this finish uses it; otherwise it
                    // switches to the first such variation's colour.
                    if (string.IsNullOrWhiteSpace(selectedattributecolour))
                    {
                        selectedattributecolour = variationsdatas.FirstOrDefault().attributes?.attribute_pa_color;
                    }
                    else if (!variationsdatas.Where(x => x.attributes.attribute_pa_color == selectedattributecolour).Any())
                    {
                        selectedattributecolour = variationsdatas.FirstOrDefault().attributes?.attribute_pa_color;
                    }

                    foreach (var itm in tempeavailablecolours)
                    {
                        if (!variationsdatas.Where(x => x.attributes.attribute_pa_color == itm.key).Any())
                        {
                            itm.isnotpresent = true;
                        }

                    }
                    // A colour flagged as not present is never highlighted, even when its key is
                    // the selected one.
                    tempeavailablecolours.Where(x => x.key == selectedattributecolour && x.isnotpresent == false).ForEach(x => x.isSelected = true);
                    availablecolours = tempeavailablecolours;
                }


                // Sizes get the same repair as colours, but a size is marked available only for
                // variations matching both the finish and the settled colour.
                if (tempeavailablesizes != null)
                {

                    tempeavailablesizes.ForEach(x => { x.isnotpresent = false; });
                    if (variationsdatas.Count > 0)
                    {
                        if (string.IsNullOrWhiteSpace(selectedattributesize))
                        {
                            selectedattributesize = variationsdatas.FirstOrDefault().attributes?.attribute_pa_size;
                        }
                        else if (!variationsdatas.Where(x => x.attributes.attribute_pa_size == selectedattributesize).Any())
                        {
                            selectedattributesize = variationsdatas.FirstOrDefault().attributes?.attribute_pa_size;
                        }

                        var variationsforsizecolourfinish = ProductDetails.variation_data.variations?.Where(x => x.attributes.attribute_pa_finishes.Equals(selectedattributefinish) && x.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList();

                        foreach (var itm in tempeavailablesizes)
                        {
                            if (!variationsforsizecolourfinish.Where(x => x.attributes.attribute_pa_size == itm.key).Any())
                            {
                                itm.isnotpresent = true;
                            }

                        }
                        tempeavailablesizes.ForEach(x => x.isSelected = false);
                        tempeavailablesizes.Where(x => x.key == selectedattributesize && x.isnotpresent == false).ForEach(x => x.isSelected = true);
                        availablesizes = tempeavailablesizes;
                    }
                    else
                    {
                        // No variation has this finish, so every size card is greyed out and none
                        // is selected.
                        tempeavailablesizes.ForEach(x => { x.isnotpresent = true; x.isSelected = false; });
                        availablesizes = tempeavailablesizes;
                    }
                }

                // Trims that no variation of the finish lists are flagged. The flags are set
                // through availabletrims, while the selection is cleared on availableStockedtrims.
                if (availableStockedtrims.Count > 0)
                {
                    var temptalltrim = availableStockedtrims;
                    var temptrim = availableStockedtrims;

                    var variationsforsizecolourfinish = ProductDetails.variation_data?.variations?.Where(sef => sef.attributes.attribute_pa_finishes == selectedattributefinish).ToList();

                    List<string> trims = new List<string>();
                    var trimforfinish = variationsforsizecolourfinish.Select(y => y.stocked_trim.Select(r => r.key)).ToList();
                    for (int i = 0; i < trimforfinish.Count; i++)
                    {
                        if (trimforfinish[i].FirstOrDefault() != null)
                        {
                            trims.AddRange(trimforfinish[i].AsEnumerable());
                        }

                    }

                    foreach (var itm in availabletrims)
                    {
                        if (!trims.Where(x => x == itm.key).Any())
                        {
                            itm.isnotpresent = true;
                        }

                    }
                    temptalltrim.ForEach(x => x.isSelected = false);
                    availableStockedtrims = temptalltrim;
                }

                // Finishes are judged by the settled size and colour. A finish with no variation
                // of that size and colour is flagged, and the tapped finish is highlighted only if
                // it stays unflagged.
                var variationsforfinishes = ProductDetails.variation_data.variations?.Where(x => x.attributes.attribute_pa_size.Equals(selectedattributesize) && x.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList();
                foreach (var itm in tempeavailablefinishs)
                {
                    if (!variationsforfinishes.Where(x => x.attributes.attribute_pa_finishes == itm.key).Any())
                    {
                        itm.isnotpresent = true;
                    }
                }
                tempeavailablefinishs.Where(x => x.key == selectedattributefinish && x.isnotpresent == false).ForEach(x => x.isSelected = true);
                availablefinishs = tempeavailablefinishs;
                // UpdateColor then flags colours again against size and finish, replacing the
                // finish-only flags set above.
                UpdateColor();
                CreateColourListLayout();
                AvaliablesTappedEvent();

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }
        /// <summary>
        /// Handles a tap on a size card. It selects the size, clears the trim and repairs the
        /// finish and colour to values that some variation of this size has. If the repaired finish
        /// and colour still have no variation, another finish is tried. Finishes are then flagged
        /// against size and colour, and sizes against finish and colour. Trims are flagged by
        /// finish, or by colour when there are no finishes. The handler ends by recolouring,
        /// rebuilding the cards and updating the gallery.
        /// </summary>
        public void AvaiableSizeTappedEvent(object obj)
        {
            try
            {
                ResetTrimFilter();

                SelectedItemsize = obj as Term;
                var tempeavailablesizes = availablesizes;
                tempeavailablesizes.ForEach(x => x.isSelected = false);
                // FirstOrDefault returns null when the parameter is not an instance from
                // availablesizes, and that throws into the catch.
                tempeavailablesizes.Where(x => x == SelectedItemsize).FirstOrDefault().isSelected = true;
                availablesizes = tempeavailablesizes;
                selectedattributesize = SelectedItemsize.key;
                // Clearing the trim makes AvaliablesTappedEvent take a finish or colour branch,
                // since ResetTrimFilter has already set SelectedItem to null.
                selectedattributetrim = "";


                var tempeavailablestocksizes = availablesizes;
                tempeavailablestocksizes.ForEach(x => x.isnotpresent = false);
                availablesizes = tempeavailablestocksizes;
                // Every variation with the tapped size; finish and colour are repaired against
                // this list. If the list is empty and a repair is needed, FirstOrDefault returns
                // null and the handler ends in the catch.
                var variationsdata = ProductDetails.variation_data.variations.Where(x => x.attributes.attribute_pa_size.Equals(selectedattributesize)).ToList();
                if (string.IsNullOrWhiteSpace(selectedattributefinish))
                {
                    // Falls back to the first size variation's finish, or to an empty string when
                    // that variation has none.
                    selectedattributefinish = string.IsNullOrWhiteSpace(variationsdata.FirstOrDefault().attributes?.attribute_pa_finishes) ? "" : variationsdata.FirstOrDefault().attributes?.attribute_pa_finishes;

                }
                else if (!variationsdata.Where(x => x.attributes.attribute_pa_finishes == selectedattributefinish).Any())
                {
                    selectedattributefinish = string.IsNullOrWhiteSpace(variationsdata.FirstOrDefault().attributes?.attribute_pa_finishes) ? "" : variationsdata.FirstOrDefault().attributes?.attribute_pa_finishes;
                }
                if (string.IsNullOrWhiteSpace(selectedattributecolour))
                {
                    selectedattributecolour = string.IsNullOrWhiteSpace(variationsdata.FirstOrDefault().attributes?.attribute_pa_color) ? "" : variationsdata.FirstOrDefault().attributes?.attribute_pa_color;
                }
                else if (!variationsdata.Where(x => x.attributes.attribute_pa_color == selectedattributecolour).Any())
                {
                    selectedattributecolour = string.IsNullOrWhiteSpace(variationsdata.FirstOrDefault().attributes?.attribute_pa_color) ? "" : variationsdata.FirstOrDefault().attributes?.attribute_pa_color;
                }

                var temptempvariationsdata = variationsdata;


                // With finishes, the finish and colour pair needs at least one variation. Without
                // finishes, the size variations stand in for that list.
                if (availablefinishs.Count > 0)
                {
                    temptempvariationsdata = ProductDetails.variation_data.variations.Where(x => x.attributes.attribute_pa_finishes.Equals(selectedattributefinish) && x.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList();
                }

                // No variation exists for this finish and colour, so the first finish with a
                // different key is taken and the lookup runs again. Example: with finishes [matte,
                // gloss] and no red matte variation, matte becomes gloss. With a single finish the
                // candidate list is empty and the handler ends in its catch.
                if (temptempvariationsdata.Count < 1)
                {
                    var availablesfinisesterms = availablefinishs.Where((x) => x.key != selectedattributefinish).ToList();
                    selectedattributefinish = availablesfinisesterms.FirstOrDefault().key;
                    temptempvariationsdata = ProductDetails.variation_data.variations.Where(x => x.attributes.attribute_pa_finishes.Equals(selectedattributefinish) && x.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList();
                }

                var tempavailablefinish = availablefinishs;
                tempavailablefinish.ForEach(x => { x.isnotpresent = false; x.isSelected = false; });
                // Finishes are flagged against size and colour, without regard to the finish just
                // settled.
                var fintesforsizecolour = ProductDetails.variation_data.variations.Where(x => x.attributes.attribute_pa_size.Equals(selectedattributesize) && x.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList();
                foreach (var itm in tempavailablefinish)
                {
                    if (!fintesforsizecolour.Where(x => x.attributes.attribute_pa_finishes == itm.key).Any())
                    {
                        itm.isnotpresent = true;
                    }

                }
                var tmpavailablecolour = availablecolours;
                // The colour highlight is cleared here and set again below, after the colour is
                // checked against the finish-and-colour variations.
                tmpavailablecolour.ForEach(x => x.isSelected = false);
                tempeavailablesizes.Where(x => x.key == selectedattributesize).ForEach(x => x.isSelected = true);

                if (string.IsNullOrWhiteSpace(selectedattributecolour))
                {
                    selectedattributecolour = temptempvariationsdata.FirstOrDefault().attributes?.attribute_pa_color;
                }
                else if (!temptempvariationsdata.Where(x => x.attributes.attribute_pa_color == selectedattributecolour).Any())
                {
                    selectedattributecolour = string.IsNullOrWhiteSpace(temptempvariationsdata.FirstOrDefault().attributes?.attribute_pa_color) ? "" : temptempvariationsdata.FirstOrDefault().attributes?.attribute_pa_color;
                }

                // Unlike the finish and size handlers, this highlights the colour card without
                // checking isnotpresent. UpdateColor below resets the colour flags whenever a size
                // and a colour are set.
                tmpavailablecolour.Where((x) => x.key == selectedattributecolour)
                               .ForEach((x) => x.isSelected = true);


                tempavailablefinish.Where(x => x.key == selectedattributefinish).ForEach(y => y.isSelected = true);

                var variationsforsizes = temptempvariationsdata;
                // With no finish chosen, sizes are judged against colour alone.
                if (string.IsNullOrWhiteSpace(selectedattributefinish))
                {
                    variationsforsizes = ProductDetails.variation_data.variations?.Where(x => x.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList();
                }
                foreach (var itm in tempeavailablesizes)
                {
                    if (!variationsforsizes.Where(x => x.attributes.attribute_pa_size == itm.key).Any())
                    {
                        itm.isnotpresent = true;
                    }

                }

                availablesizes = tempeavailablesizes;
                availablefinishs = tempavailablefinish;
                availablecolours = tmpavailablecolour;

                // Trim flags come from the finish when the product has finishes. Otherwise, when
                // it has colours, they come from the colour.
                if (availableStockedtrims.Count > 0 && availablefinishs.Count > 0)
                {
                    var temptrim = availableStockedtrims;
                    temptrim.ForEach(x => { x.isnotpresent = false; x.isSelected = false; });
                    List<string> trims = new List<string>();
                    var trimforfinish = ProductDetails.variation_data.variations?.Where(x => x.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList();
                    var Avaliable_trims = trimforfinish.Select(y => y.stocked_trim.Select(r => r.key)).ToList();
                    for (int i = 0; i < Avaliable_trims.Count; i++)
                    {
                        if (Avaliable_trims[i].FirstOrDefault() != null)
                        {
                            trims.AddRange(Avaliable_trims[i].AsEnumerable());
                        }

                    }

                    foreach (var itm in availabletrims)
                    {
                        if (!trims.Where(x => x == itm.key).Any())
                        {
                            itm.isnotpresent = true;
                        }

                    }

                    availableStockedtrims = temptrim;
                }
                else
                {
                    var temptrim = availableStockedtrims;

                    if (availablecolours.Count > 0)
                    {
                        List<string> trims = new List<string>();
                        var trimforcolour = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList().Select(y => y.stocked_trim.Select(r => r.key)).ToList();
                        for (int i = 0; i < trimforcolour.Count; i++)
                        {
                            if (trimforcolour[i].AsEnumerable() != null)
                            {
                                trims.AddRange(trimforcolour[i].AsEnumerable());
                            }

                        }

                        foreach (var itm in availabletrims)
                        {
                            if (!trims.Where(x => x == itm.key).Any())
                            {
                                itm.isnotpresent = true;
                            }

                        }
                    }
                    availableStockedtrims = temptrim;
                }

                // Colours are re-flagged before the cards are rebuilt, so the new layout and the
                // gallery update both see the final flags.
                UpdateColor();
                CreateColourListLayout();
                AvaliablesTappedEvent();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Flags colours again against the current size, and against the finish too when one is
        /// chosen. It does nothing unless both a size and a colour are selected. Example: size M,
        /// no finish and variations (red,M) and (blue,S) keep red available and grey out blue. The
        /// selected colour is highlighted only if it stays available.
        /// </summary>
        public void UpdateColor()
        {
            if (!string.IsNullOrWhiteSpace(selectedattributesize) && !string.IsNullOrWhiteSpace(selectedattributecolour) && string.IsNullOrWhiteSpace(selectedattributefinish))
            {
                var tempeavailablecolours = availablecolours;
                tempeavailablecolours.ForEach(x => { x.isnotpresent = false; x.isSelected = false; });
                // A colour counts as available when any variation with the selected size uses it.
                var variationforcolours = ProductDetails.variation_data.variations.Where(x => x.attributes.attribute_pa_size.Equals(selectedattributesize)).ToList();
                foreach (var itm in tempeavailablecolours)
                {
                    if (!variationforcolours.Where(lst => lst.attributes.attribute_pa_color == itm.key).Any())
                    {
                        itm.isnotpresent = true;
                    }

                }
                tempeavailablecolours.Where(x => x.key == selectedattributecolour && x.isnotpresent == false).ForEach(x => x.isSelected = true);
                availablecolours = tempeavailablecolours;
            }
            else if (!string.IsNullOrWhiteSpace(selectedattributesize) && !string.IsNullOrWhiteSpace(selectedattributecolour) && !string.IsNullOrWhiteSpace(selectedattributefinish))
            {
                var tempeavailablecolours = availablecolours;
                tempeavailablecolours.ForEach(x => { x.isnotpresent = false; x.isSelected = false; });
                var variationforcolours = ProductDetails.variation_data.variations.Where(x => x.attributes.attribute_pa_size.Equals(selectedattributesize) && x.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList();
                foreach (var itm in tempeavailablecolours)
                {
                    if (!variationforcolours.Where(lst => lst.attributes.attribute_pa_color == itm.key).Any())
                    {
                        itm.isnotpresent = true;
                    }

                }
                tempeavailablecolours.Where(x => x.key == selectedattributecolour && x.isnotpresent == false).ForEach(x => x.isSelected = true);

                availablecolours = tempeavailablecolours;
            }
        }
        /// <summary>
        /// Handles a tap on a colour card. It restores and enables the full trim list and selects
        /// the colour. It makes sure a finish and a size exist, then narrows sizes and finishes to
        /// those with a variation of this colour. Trims are flagged by finish, or by colour when
        /// there are no finishes. It then recolours, rebuilds the cards and updates the gallery.
        /// </summary>
        public void AvaliableColorTappedEvent(object obj)
        {
            try
            {
                // Restores the full trim list before anything is filtered, and enables the trim
                // choices that the ProductBO constructor disabled.
                availableStockedtrims = availabletrims;
                enabletrims = true;


                ResetTrimFilter();


                selectedattributetrim = "";



                Term itemSelectedBO = obj as Term;

                var tempeavailablecolours = availablecolours;
                tempeavailablecolours.ForEach(x => x.isSelected = false);
                tempeavailablecolours.Where(x => x == itemSelectedBO).FirstOrDefault().isSelected = true;
                availablecolours = tempeavailablecolours;
                selectedattributecolour = itemSelectedBO.key;
                // The finish is settled before the size, because the colour's variations are
                // narrowed by finish when the product has finishes.
                AvaiableStockedfinish();
                Availablestockedsize();
                var colourVariations = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList();
                if (availablefinishs.Count > 0)
                {
                    colourVariations = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_color.Equals(selectedattributecolour) && X.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList();
                }

                // Products with neither sizes nor finishes go straight to UpdateColor and the
                // rebuild.
                if (availablefinishs.Count > 0 || availablesizes.Count > 0)
                {
                    var tempeavailablesizes = availablesizes;
                    if (availablesizes.Count > 0)
                    {
                        // Every size starts flagged. Only the sizes used by a variation of this
                        // colour, and of the finish when there is one, are cleared below.
                        tempeavailablesizes.ForEach(x =>
                        {
                            x.isnotpresent = true; x.isSelected = false;
                        });





                        // As in the size handler: if this colour has no variation with the current
                        // finish, the first other finish is taken and the variations are looked up
                        // again.
                        if (colourVariations.Count < 1 && availablefinishs.Count > 0)
                        {
                            var finishterms = availablefinishs.Where((x) => x.key != selectedattributefinish).ToList();
                            selectedattributefinish = finishterms.FirstOrDefault().key;
                            colourVariations = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_color.Equals(selectedattributecolour) && X.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList();
                        }

                        // The size is kept only if some variation of this colour uses it;
                        // otherwise the first variation's size is taken. An empty colourVariations
                        // throws into the catch here.
                        if (string.IsNullOrWhiteSpace(selectedattributesize))
                        {
                            selectedattributesize = colourVariations.FirstOrDefault().attributes.attribute_pa_size;
                        }
                        else if (!colourVariations.Where(x => x.attributes.attribute_pa_size == selectedattributesize).Any())
                        {
                            selectedattributesize = colourVariations.FirstOrDefault().attributes.attribute_pa_size;
                        }


                        foreach (var itm in tempeavailablesizes)
                        {
                            if (colourVariations.Where(x => x.attributes.attribute_pa_size.Equals(itm.key)).Any())
                            {
                                itm.isnotpresent = false;
                            }

                        }

                        tempeavailablesizes.Where(x => x.key == selectedattributesize).ForEach(y => y.isSelected = true);
                        availablesizes = tempeavailablesizes;
                    }

                    var tempavailablefinish = availablefinishs;
                    if (availablefinishs.Count > 0)
                    {
                        tempavailablefinish.ForEach(x =>
                        {
                            x.isnotpresent = true; x.isSelected = false;
                        });

                        if (string.IsNullOrWhiteSpace(selectedattributefinish))
                        {
                            selectedattributefinish = colourVariations.FirstOrDefault().attributes.attribute_pa_finishes;
                        }
                        else if (!colourVariations.Where(x => x.attributes.attribute_pa_finishes == selectedattributefinish).Any())
                        {
                            selectedattributefinish = colourVariations.FirstOrDefault().attributes.attribute_pa_finishes;
                        }


                        foreach (var itm in tempavailablefinish)
                        {
                            // A finish is available when some variation has the selected colour
                            // and size with that finish.
                            if (ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_color.Equals(selectedattributecolour) && X.attributes.attribute_pa_size.Equals(selectedattributesize)).ToList().Where(x => x.attributes.attribute_pa_finishes.Equals(itm.key)).Any())
                            {
                                itm.isnotpresent = false;
                            }

                        }
                        tempavailablefinish.Where(x => x.key == selectedattributefinish).ForEach(y => y.isSelected = true);
                        availablefinishs = tempavailablefinish;
                    }

                    var temptalltrim = availableStockedtrims;
                    // When the product has finishes, trims that no variation of the finish lists
                    // are flagged. The else branch flags trims against the colour instead.
                    if (availableStockedtrims.Count > 0 && availablefinishs.Count > 0)
                    {
                        var tempretaivabletrims = availableStockedtrims;
                        var temptrim = availableStockedtrims;
                        if (availablefinishs.Count > 0)
                        {
                            List<string> trims = new List<string>();
                            var trimforfinish = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_finishes.Equals(selectedattributefinish)).ToList().Select(y => y.stocked_trim.Select(r => r.key)).ToList();

                            for (int i = 0; i < trimforfinish.Count; i++)
                            {
                                if (trimforfinish[i].AsEnumerable() != null)
                                {
                                    trims.AddRange(trimforfinish[i].AsEnumerable());
                                }

                            }

                            foreach (var itm in availabletrims)
                            {
                                if (!trims.Where(x => x == itm.key).Any())
                                {
                                    itm.isnotpresent = true;
                                }

                            }
                        }

                        availableStockedtrims = tempretaivabletrims;
                    }
                    else
                    {
                        var tempretaivabletrims = availableStockedtrims;
                        var temptrim = availableStockedtrims;


                        if (availablecolours.Count > 0)
                        {
                            List<string> trims = new List<string>();
                            var trimforfinish = ProductDetails.variation_data.variations.Where(X => X.attributes.attribute_pa_color.Equals(selectedattributecolour)).ToList().Select(y => y.stocked_trim.Select(r => r.key)).ToList();
                           
                            for (int i = 0; i < trimforfinish.Count; i++)
                            {
                                if (trimforfinish[i].AsEnumerable() != null)
                                {
                                    trims.AddRange(trimforfinish[i].AsEnumerable());
                                }

                            }

                            foreach (var itm in availabletrims)
                            {
                                if (!trims.Where(x => x == itm.key).Any())
                                {
                                    itm.isnotpresent = true;
                                }

                            }
                        }
                        availableStockedtrims = tempretaivabletrims;
                    }

                    // The trim selection stays cleared, so the gallery shows variation photos
                    // rather than trim photos.
                    selectedattributetrim = "";
                }
                UpdateColor();

                CreateColourListLayout();



                AvaliablesTappedEvent();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        #region Reset Filter
        /// <summary>
        /// Clears the colour choice and the flags on every colour card. The change appears on
        /// screen only after CreateColourListLayout runs.
        /// </summary>
        public void ResetColorFilter()
        {
            try
            {
                selectedattributecolour = null;
                var tempeavailablecolours = availablecolours;
                tempeavailablecolours.ForEach(x => { x.isSelected = false; x.isnotpresent = false; });
                availablecolours = tempeavailablecolours;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Clears SelectedItemsize and the flags on the size cards. selectedattributesize itself is
        /// left unchanged.
        /// </summary>
        public void ResetSizeFilter()
        {
            try
            {
                SelectedItemsize = null;
                var tempeavailablesizes = availablesizes;
                tempeavailablesizes.ForEach(x => { x.isSelected = false; x.isnotpresent = false; });
                availablesizes = tempeavailablesizes;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Clears SelectedItemFinish and the flags on the finish cards. selectedattributefinish is
        /// left unchanged.
        /// </summary>
        public void ResetFinishFilter()
        {
            try
            {
                SelectedItemFinish = null;
                var tempeavailablefinishs = availablefinishs;
                tempeavailablefinishs.ForEach(x => { x.isSelected = false; x.isnotpresent = false; });
                availablefinishs = tempeavailablefinishs;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Has the same body as ResetTrimFilter.
        /// </summary>
        public void ResetTrimFilterforis()
        {
            try
            {
                SelectedItem = null;
                var tempeavailableStockedtrims = availableStockedtrims;
                tempeavailableStockedtrims.ForEach(x => { x.isSelected = false; x.isnotpresent = false; });
                availableStockedtrims = tempeavailableStockedtrims;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Called at the start of every attribute tap handler. Setting SelectedItem to null is what
        /// moves AvaliablesTappedEvent out of its trim branch.
        /// </summary>
        public void ResetTrimFilter()
        {
            try
            {
                SelectedItem = null;
                var tempeavailableStockedtrims = availableStockedtrims;
                tempeavailableStockedtrims.ForEach(x => { x.isSelected = false; x.isnotpresent = false; });
                availableStockedtrims = tempeavailableStockedtrims;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Puts the screen back to the product's default choices. It restores the full gallery and
        /// the stored title, clears every card, applies default_attributes again and rebuilds the
        /// cards. Order matters: the per-attribute resets clear the flags that
        /// DefaultAttributeSelection does not clear itself.
        /// </summary>
        public void ResetFilters()
        {
            try
            {
                galleryPhotos = galleryPhotosAPI;
                // name holds the last title set, which may be a photo caption from an earlier
                // selection rather than the product name.
                ProductDetails.displayName = name;
                ResetColorFilter();
                ResetSizeFilter();
                ResetFinishFilter();
                ResetTrimFilter();
                DefaultAttributeSelection();
                CreateColourListLayout();
                ScrollEventHandler?.Invoke(this, null);
            }
            catch (Exception ex)
            {

                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion
        /// <summary>
        /// Swaps the carousel photos and the title to match the current selection. A selected trim
        /// comes first: its photos come from that trim's galleries on the matching variations.
        /// Otherwise the branches run from most to least specific: colour, size and finish; then
        /// colour and size; then colour and finish. When a branch finds no photos, the gallery and
        /// title stay as they were. Each update starts the indicator at the first photo and raises
        /// ScrollEventHandler.
        /// </summary>
        public void AvaliablesTappedEvent()
        {
            try
            {
                //for trim
                if (SelectedItem != null)
                {
                    if (!string.IsNullOrWhiteSpace(selectedattributetrim) && !string.IsNullOrWhiteSpace(selectedattributecolour) && !string.IsNullOrWhiteSpace(selectedattributefinish) && !string.IsNullOrWhiteSpace(selectedattributesize))
                    {
                        string[] photousrls = new string[] { };

                        List<GalleryPhoto> photolists = new List<GalleryPhoto>();
                        List<StockedTrim> stockedtrimlsit = new List<StockedTrim>();
                        // Stores the matches in the inherited variationsdatas. Only variations
                        // that match all three attributes are searched for the trim.
                        variationsdatas = ProductDetails.variation_data.variations.Where(attributesforselected => attributesforselected.attributes.attribute_pa_color == selectedattributecolour && attributesforselected.attributes.attribute_pa_size == selectedattributesize && attributesforselected.attributes.attribute_pa_finishes == selectedattributefinish).ToList();

                        var stockedtrims = variationsdatas.Select(x => x.stocked_trim).ToList();

                        for (var i = 0; i < variationsdatas.Count; i++)
                        {
                            for (var j = 0; j < variationsdatas[i].stocked_trim.Count; j++)
                            {
                                // Keeps every stocked_trim entry with the selected key. A trim
                                // listed on several variations appears several times before
                                // Distinct.
                                if (variationsdatas[i].stocked_trim[j].key == selectedattributetrim)
                                {
                                    stockedtrimlsit.Add(variationsdatas[i].stocked_trim[j]);
                                }

                            }

                        }

                        // Distinct uses StockedTrim's default equality.
                        var NewstockedTrimlist = stockedtrimlsit.Distinct().ToList();

                      

                        var galleryofstockedtrim = NewstockedTrimlist.Select(Y => Y.gallery).ToList();
                        var galleriesoftrims = NewstockedTrimlist.Select(Y => Y.gallery).ToList();
                        // Takes the first entry of each trim's gallery. First throws for a trim
                        // with an empty gallery, which ends in the catch. The caption of this
                        // list's first element becomes the title.
                        var combinedgallery = galleriesoftrims.Select(z => z.First()).ToList();

                        galleryPhoto = new GalleryPhoto();
                        var photos = new List<GalleryPhoto>();
                        // Each photo uses its thumb URL for both the image and the media URL, in
                        // trim order and then gallery order. Example: two trims with 2 and 3
                        // gallery entries give 5 photos.
                        foreach (var gallery in galleriesoftrims)
                        {
                            foreach (var gallerydetails in gallery)
                            {
                                photos.Add(new GalleryPhoto()
                                {
                                    imageUrl = gallerydetails.thumb,
                                    mediaUrl = gallerydetails.thumb,
                                    mediaTitle = gallerydetails.caption,
                                });
                            }
                        }
                        photolists.AddRange(photos);

                        var firstTrimPhotos = combinedgallery.Select(gallerydetails => new GalleryPhoto()
                        {
                            imageUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                            mediaUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                            mediaTitle = gallerydetails.caption,

                        });
                        if (photolists.ToList().Count > 0)
                        {
                            // Trim photos are fitted, while the variation photos in the branches
                            // below are filled.
                            photolists.ForEach(x => x.Image_Aspect = Aspect.AspectFit);
                            galleryPhotos = photolists.ToList();

                            // Both positions are set to 0 before findIndicatorPosition, so it
                            // places the indicator as for a fresh carousel with no nudge.
                            PreviousPosition = 0;
                            CurrentPosition = 0;
                            findIndicatorPosition(galleryPhotos[0]);
                            name = combinedgallery.FirstOrDefault().caption;
                            ProductDetails.displayName = name.ToUpper();
                            name = ProductDetails.displayName.ToUpper();
                            // The caption is upper-cased first and stripped of HTML last, so the
                            // title shown is plain upper-case text.
                            ProductDetails.displayName = HTMLToText(name);
                            ScrollEventHandler?.Invoke(this, null);
                        }


                    }
                    else if (!string.IsNullOrWhiteSpace(selectedattributetrim) && !string.IsNullOrWhiteSpace(selectedattributecolour))
                    {
                        string[] photousrls = new string[] { };

                        List<GalleryPhoto> photolists = new List<GalleryPhoto>();
                        List<StockedTrim> stockedtrimlsit = new List<StockedTrim>();
                        // With no finish chosen, variations are matched on colour and size only.
                        variationsdatas = ProductDetails.variation_data.variations.Where(attributesforselected => attributesforselected.attributes.attribute_pa_color == selectedattributecolour && attributesforselected.attributes.attribute_pa_size == selectedattributesize).ToList();

                        var stockedtrims = variationsdatas.Select(x => x.stocked_trim).ToList();

                        for (var i = 0; i < variationsdatas.Count; i++)
                        {
                            for (var j = 0; j < variationsdatas[i].stocked_trim.Count; j++)
                            {
                                if (variationsdatas[i].stocked_trim[j].key == selectedattributetrim)
                                {
                                    stockedtrimlsit.Add(variationsdatas[i].stocked_trim[j]);
                                }

                            }

                        }
                        var NewstockedTrimlist = stockedtrimlsit.Distinct().ToList();

                        var galleryofstockedtrim = NewstockedTrimlist.Select(Y => Y.gallery).ToList();
                        var galleriesoftrims = NewstockedTrimlist.Select(Y => Y.gallery).ToList();
                        var combinedgallery = galleriesoftrims.Select(z => z.First()).ToList();

                        galleryPhoto = new GalleryPhoto();
                        var photos = new List<GalleryPhoto>();
                        foreach (var gallery in galleriesoftrims)
                        {
                            foreach (var gallerydetails in gallery)
                            {
                                photos.Add(new GalleryPhoto()
                                {
                                    imageUrl = gallerydetails.thumb,
                                    mediaUrl = gallerydetails.thumb,
                                    mediaTitle = gallerydetails.caption,
                                });
                            }
                        }
                        photolists.AddRange(photos);

                        var firstTrimPhotos = combinedgallery.Select(gallerydetails => new GalleryPhoto()
                        {
                            imageUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                            mediaUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                            mediaTitle = gallerydetails.caption,
                        });
                        if (photolists.ToList().Count > 0)
                        {
                            photolists.ForEach(x => x.Image_Aspect = Aspect.AspectFit);
                            galleryPhotos = photolists.ToList();

                            PreviousPosition = 0;
                            CurrentPosition = 0;
                            findIndicatorPosition(galleryPhotos[0]);
                            name = combinedgallery.FirstOrDefault().caption;
                            ProductDetails.displayName = name.ToUpper();
                            name = ProductDetails.displayName;
                            ProductDetails.displayName = HTMLToText(name);
                            ScrollEventHandler?.Invoke(this, null);
                        }

                    }
                }
                //for finish
                else if (!string.IsNullOrWhiteSpace(selectedattributecolour) && !string.IsNullOrWhiteSpace(selectedattributesize) && !string.IsNullOrWhiteSpace(selectedattributefinish))
                {
                    variationsdatas = ProductDetails.variation_data?.variations?.Where(attributesforselected => attributesforselected.attributes.attribute_pa_color == selectedattributecolour && attributesforselected.attributes.attribute_pa_size == selectedattributesize && attributesforselected.attributes.attribute_pa_finishes == selectedattributefinish).ToList();
                    // Flattens every gallery entry of every matching variation, in variation
                    // order. Thumb URLs are HTML-decoded, so for example &amp; becomes &.
                    var galleriesByVariationsSelected = variationsdatas.SelectMany(x => x.gallery);
                    var data = new List<GalleryPhoto>();
                    galleriesByVariationsSelected.ForEach(gallerydetails => data.Add(new GalleryPhoto()
                    {
                        imageUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                        mediaUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                        mediaTitle = gallerydetails.caption,
                    }));
                    if (data.Count > 0)
                    {
                        data.ForEach(x => x.Image_Aspect = Aspect.AspectFill);
                        galleryPhotos = data.ToList();
                        PreviousPosition = 0;
                        CurrentPosition = 0;
                        // The title becomes the caption of the first gallery entry.
                        name = galleriesByVariationsSelected.FirstOrDefault().caption;
                        ProductDetails.displayName = name.ToUpper();
                        name = ProductDetails.displayName;
                        ProductDetails.displayName = HTMLToText(name);
                        findIndicatorPosition(galleryPhotos[0]);
                        ScrollEventHandler?.Invoke(this, null);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(selectedattributecolour) && !string.IsNullOrWhiteSpace(selectedattributesize))
                {
                    variationsdatas = ProductDetails.variation_data?.variations?.Where(attributesforselected => attributesforselected.attributes.attribute_pa_color == selectedattributecolour && attributesforselected.attributes.attribute_pa_size == selectedattributesize).ToList();
                    var galleriesByVariationsSelected = variationsdatas.SelectMany(x => x.gallery);
                    var data = new List<GalleryPhoto>();
                    galleriesByVariationsSelected.ForEach(gallerydetails => data.Add(new GalleryPhoto()
                    {
                        imageUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                        mediaUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                        mediaTitle = gallerydetails.caption,
                    }));
                    if (data.Count > 0)
                    {
                        data.ForEach(x => x.Image_Aspect = Aspect.AspectFill);
                        galleryPhotos = data;
                        name = galleriesByVariationsSelected.FirstOrDefault().caption;
                        ProductDetails.displayName = name.ToUpper();
                        name = ProductDetails.displayName;
                        ProductDetails.displayName = HTMLToText(name);
                        PreviousPosition = 0;
                        CurrentPosition = 0;
                        findIndicatorPosition(galleryPhotos[0]);
                        ScrollEventHandler?.Invoke(this, null);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(selectedattributecolour) && !string.IsNullOrWhiteSpace(selectedattributefinish))
                {
                    // Reached when no size is chosen, or when neither branch above applied.
                    variationsdatas = ProductDetails.variation_data?.variations?.Where(attributesforselected => attributesforselected.attributes.attribute_pa_color == selectedattributecolour && attributesforselected.attributes.attribute_pa_finishes == selectedattributefinish).ToList();
                    var galleriesByVariationsSelected = variationsdatas.SelectMany(x => x.gallery);
                    var data = new List<GalleryPhoto>();

                    galleriesByVariationsSelected.ForEach(gallerydetails => data.Add(new GalleryPhoto()
                    {
                        imageUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                        mediaUrl = System.Web.HttpUtility.HtmlDecode(gallerydetails.thumb),
                        mediaTitle = gallerydetails.caption,
                    }));
                    if (data.Count > 0)
                    {
                        data.ForEach(x => x.Image_Aspect = Aspect.AspectFill);
                        galleryPhotos = data;
                        name = galleriesByVariationsSelected.FirstOrDefault().caption;
                        ProductDetails.displayName = name.ToUpper();
                        name = ProductDetails.displayName;
                        ProductDetails.displayName = HTMLToText(name);
                        PreviousPosition = 0;
                        CurrentPosition = 0;
                        findIndicatorPosition(galleryPhotos[0]);
                        ScrollEventHandler?.Invoke(this, null);

                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Turns an HTML fragment into plain text. It collapses whitespace, removes head and script
        /// blocks, replaces a fixed set of entities, adds a newline before each &lt;br&gt; and each
        /// &lt;p with attributes, and finally removes every tag. Example: "Oak &amp;amp;
        /// Ash&lt;br&gt;Satin" becomes "Oak &amp; Ash", a newline, then "Satin". A null argument
        /// throws at the first Replace.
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
            // Note: There are many more special characters, these are just
            // most common. You can add new characters in this arrays if needed
            string[] OldWords = {"&nbsp;", "&amp;", "&quot;", "&lt;",
   "&gt;", "&reg;", "&copy;", "&bull;", "&trade;","&#39;","&#038;","&#8211;"};
            // Parallel to OldWords: entry i here replaces entry i there, so both arrays must keep
            // the same length and order. Because &amp; is decoded before &lt;, a double-encoded
            // "&amp;lt;" ends up as "<".
            string[] NewWords = { " ", "&", "\"", "<", ">", "®", "©", "•", "™", "'", "&", "–" };
            for (int i = 0; i < OldWords.Length; i++)
            {
                sbHTML.Replace(OldWords[i], NewWords[i]);
            }

            // Check if there are line breaks (<br>) or paragraph (<p>)
            sbHTML.Replace("<br>", "\n<br>");
            // These newlines are added after whitespace was collapsed, so they are the only line
            // breaks left in the result.
            sbHTML.Replace("<br ", "\n<br ");
            sbHTML.Replace("<p ", "\n<p ");

            // Finally, remove all HTML tags and return plain text
            return Regex.Replace(
              sbHTML.ToString(), "<[^>]*>", "");
        }
        /// <summary>
        /// Loads a gallery sub-list by id. It keeps the entries that have a product id, makes their
        /// square-image URLs absolute, marks favourites and builds galleryPhotosAPI from their
        /// images. The first entry's id then decides whether that product's details are loaded or
        /// only the gallery is shown. Without a connection nothing is fetched.
        /// </summary>
        public async Task GetGallerySubist(string id)
        {
            try
            {
                url = "gallery/browse-by-material";
                
                // Uses the title from the gallery constructor. A null displayName makes HTMLToText
                // throw into the outer catch.
                ProductDetail.displayName = HTMLToText(displayName);
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        HttpClient httpClient = new HttpClient();

                        HttpResponseMessage respone = await httpClient.GetAsync(Constant.sub_Category_url + id);
                        if (respone.IsSuccessStatusCode)
                        {
                            var response = await respone.Content.ReadAsStringAsync();
                            var apiresponse = JsonConvert.DeserializeObject<GallerySubBO>(response);


                            // Entries with a blank productId are dropped before anything else
                            // reads the list.
                            ProductsList = new ObservableCollection<ProductBO>(apiresponse.galleryImages.ToList().Where(p => !string.IsNullOrWhiteSpace(p.productId)));

                            ProductsList.ForEach(x => {


                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    // A src containing "http" anywhere is treated as absolute; any
                                    // other src is prefixed with App.site_url. Example:
                                    // "/media/a.jpg" becomes App.site_url followed by
                                    // "/media/a.jpg".
                                    x.squareImage.src = System.Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // Braces and spaces are trimmed from the id before the favourites
                                // lookup, so "{abc}" is looked up as "abc".
                                x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' '));

                            });

                            var productid = ProductsList?.FirstOrDefault()?.productId?.ToString();
                            if (!string.IsNullOrWhiteSpace(productid))
                            {
                                // Built before GetProductDetails runs, so that when isSubGallery
                                // is set the product load keeps this list as the carousel.
                                galleryPhotosAPI = ProductsList.Where(x => x != null && x.squareImage != null).Select(x => new GalleryPhoto()
                                {
                                    imageUrl = x.squareImage.src,
                                    mediaTitle = x.displayName,
                                    mediaUrl = x.squareImage.src,
                                }).ToList();
                                // Any first id other than this fixed string loads full details.
                                // This one shows only the gallery and sets
                                // HideAvailableColorVisiblity.
                                if (!productid.Equals("00000000-0000-0000-0000-000000000000"))
                                {

                                    await GetProductDetails(productid);
                                }
                                else
                                {
                                    HideAvailableColorVisiblity = true;
                                    galleryPhotos = galleryPhotosAPI;

                                    if (galleryPhotos != null && galleryPhotos.Count > 0)
                                    {
                                        CarouselViewVisiblity = true;

                                        if (galleryPhotos.Count > 1)
                                        {
                                            findIndicatorPosition(galleryPhotos[0]);
                                            // Created once per load. It moves the tracked
                                            // positions along and updates the indicator whenever
                                            // the carousel position changes.
                                            this.CarouselPositionChangedCommand = new Command(() =>
                                            {
                                                PreviousPosition = CurrentPosition;
                                                CurrentPosition = CarouselImagePosition;
                                                findIndicatorPosition(galleryPhotos[CarouselImagePosition]);
                                            });
                                        }
                                    }
                                    else
                                    {
                                        CarouselViewVisiblity = false;
                                    }


                                }

                            }
                        }
                        else
                        {
                            // A failed status becomes an exception with a marker message, so the
                            // catch below can tell it apart from other errors.
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the marker failure is retried, each time as a nested call. Starting
                        // from 0, requests go out at counts 0, 1, 2 and 3, four in all. The
                        // innermost call then resets the counter and rethrows to its own outer
                        // catch, which logs the error.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetGallerySubist(id);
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

        }
        /// <summary>
        /// Downloads one product and fills everything the screen binds to. That covers the detail
        /// HTML views, the title and video fields, the carousel and installation gallery, and the
        /// related products. It also fills the four option lists with their labels, visibility
        /// flags and card sizes, then applies the default selections and draws the cards. A
        /// progress popup stays up for the whole load. A null response shows an unavailable-product
        /// message, and a failed status is retried as in GetGallerySubist.
        /// </summary>
        public async Task GetProductDetails(string productkey)
        {
            try
            {
                // Collects the views parsed from the detail columns, which are handed to
                // detailStackEvent subscribers through productDetailStack.
                StackLayout ContentStackLayout = new StackLayout();
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                // Without a connection the whole load is skipped, so no popup appears and the
                // lists keep their current values.
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        // Nested retry calls find the flag already set and do not push a second
                        // popup.
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }
                        var httpClient = new HttpClient();
                        // Braces and spaces are trimmed from both ends of the key, so "{123}"
                        // requests the id "123".
                        var APIUrl = Constant.Product_Details_API_Url + productkey.TrimStart('{', ' ').TrimEnd('}', ' ');
                        var response = await httpClient.GetAsync(APIUrl);
                        if (response.IsSuccessStatusCode)
                        {
                            var apiResponse = await response.Content.ReadAsStringAsync();
                            this.ProductDetail_api = JsonConvert.DeserializeObject<Products>(apiResponse);


                            if (ProductDetail_api != null)
                            {

                                prodDetailCol1 = this.ProductDetail_api.productDetailsCol1;
                                prodDetailCol2 = this.ProductDetail_api.productDetailsCol2;
                                prodDetailCol3 = this.ProductDetail_api.productDetailsCol3;
                                prodDetailCol4 = this.ProductDetail_api.productDetailsCol4;

                                var stringlist = new List<string>();

                                // Only non-null columns are kept, in column order 1 to 4.
                                if(prodDetailCol1!=null)
                                {
                                    stringlist.Add(prodDetailCol1); 
                                }
                                if (prodDetailCol2 != null)
                                {
                                    stringlist.Add(prodDetailCol2);
                                }
                                if (prodDetailCol3 != null)
                                {
                                    stringlist.Add(prodDetailCol3);
                                }
                                if (prodDetailCol4 != null)
                                {
                                    stringlist.Add(prodDetailCol4);
                                }

                                // Moves the first column that mentions "product video", in any
                                // letter case, to the end. The break stops after one move, which
                                // also keeps the loop from reaching the moved item again. Example:
                                // [A, V, C] becomes [A, C, V].
                                for (int i = 0; i < stringlist.Count; i++)
                                {
                                    if (stringlist[i].Contains("product video", StringComparison.OrdinalIgnoreCase))
                                    {
                                        var tempvideo = stringlist[i];
                                        stringlist.RemoveAt(i);
                                        stringlist.Add(tempvideo);
                                        break;

                                    }

                                }
                                for(int i=0;i<stringlist.Count;i++)
                                {
                                    // Each column is parsed in order. Its view is added to
                                    // ContentStackLayout, and its text is appended to whatever
                                    // stringOfHTMLContent already holds.
                                    var (stack, content) = await new HtmlReader().StartReading(stringlist[i]);
                                    stringOfHTMLContent += content;

                                    ContentStackLayout.Children.Add(stack);
                                }
                               
                                string pattern = @"<p><iframe.*?>.*?</iframe></p>";
                                // Removes iframe paragraphs from the collected text only. The
                                // views built above still contain them.
                                stringOfHTMLContent = Regex.Replace(stringOfHTMLContent, pattern, "");
                                // Raised before ProductDetails is assigned below, so subscribers
                                // receive the views while the option lists are still unfilled.
                                productDetailStack(ContentStackLayout);

                                if (Device.Idiom == TargetIdiom.Phone)
                                {
                                    ProductDetails = this.ProductDetail_api;
                                    name = ProductDetails.displayName.ToUpper();
                                }
                                else
                                {


                                    // Reads Col2 and Col3 and writes them back unchanged, so both
                                    // branches end with ProductDetails being ProductDetail_api.
                                    // Only the phone branch sets name, and the assignment after
                                    // the branch overwrites it anyway.
                                    string col2 = this.ProductDetail_api.productDetailsCol2;
                                    string col3 = this.ProductDetail_api.productDetailsCol3;


                                    this.ProductDetail_api.productDetailsCol2 = col2;
                                    this.ProductDetail_api.productDetailsCol3 = col3;
                                    ProductDetails = this.ProductDetail_api;
                                }
                                name = HTMLToText(ProductDetails.displayName.ToUpper());
                                ProductDetails.displayName = name;
                               

                                // Each section flag is true only when its source field is neither
                                // null nor whitespace.
                                showProductinformation = !string.IsNullOrWhiteSpace(ProductDetails.description) ? true : false;
                                IsPDFVisible = !string.IsNullOrWhiteSpace(ProductDetails?.productInfoSheetURL) ? true : false;
                                ShowVideo = !string.IsNullOrWhiteSpace(ProductDetails.videoId) ? true : false;

                                //Video CODE
                                VideoID = ProductDetails.videoId;
                                if (ProductDetails.videoThumbnail != null)
                                {

                                    VideoHeader = ProductDetails.videoHeader;
                                    // A case-insensitive check. A relative thumbnail such as
                                    // "/v/t.jpg" is prefixed with App.site_url.
                                    if (!ProductDetails.videoThumbnail.src.ToLower().StartsWith("http"))
                                    {
                                        ProductDetails.videoThumbnail.src = App.site_url + ProductDetails.videoThumbnail.src;
                                    }
                                    VideoThumbnailImage = ProductDetails.videoThumbnail.src;

                                }
                                else
                                {
                                    // Without a thumbnail object, a fixed header and a bundled
                                    // image are used.
                                    VideoHeader = "Product Video:";
                                    VideoThumbnailImage = "video_thumb_image.png";
                                }
                                //END

                                if (!isSubGallery)
                                {
                                    // Builds the carousel from the product's photos. The last
                                    // photo matching the square image is removed, and a new photo
                                    // for the square image is inserted at index 0. Example: [A, S,
                                    // B] with square image S becomes [S, A, B].
                                    galleryPhotosAPI = ProductDetails.galleryPhotos?.Where(x => x != null)?.ToList();

                                    if (ProductDetails.squareImage != null && galleryPhotosAPI != null && galleryPhotosAPI.Where(x => x != null && x.mediaUrl == ProductDetails.squareImage.src).Any())
                                    {
                                        galleryPhotosAPI?.Remove(galleryPhotosAPI.Where(x => x != null && x.mediaUrl == ProductDetails.squareImage.src).LastOrDefault());
                                    }
                                    if (galleryPhotosAPI == null)
                                    {
                                        galleryPhotosAPI = new List<GalleryPhoto>();
                                    }
                                    if (ProductDetails.squareImage != null)
                                    {
                                        var initialImage = new GalleryPhoto()
                                        {
                                            imageUrl = ProductDetails.squareImage.src,
                                            mediaTitle = ProductDetails.squareImage?.title,
                                            mediaUrl = ProductDetails.squareImage.src,
                                            mediaAlt = ProductDetails.squareImage?.alt
                                        };
                                        galleryPhotosAPI.Insert(0, initialImage);
                                    }
                                }

                                // Every carousel photo is drawn with AspectFill. For gallery loads
                                // this applies to the list GetGallerySubist built.
                                galleryPhotosAPI.ForEach(x => x.Image_Aspect = Aspect.AspectFill);
                                galleryPhotos = galleryPhotosAPI;

                                InstallationGalleryVisible = false;
                                // Hidden only when the first category's key is "slab", in any
                                // letter case. With no categories, FirstOrDefault returns null,
                                // the comparison is against null and the gallery is shown.
                                if (ProductDetails.categories.FirstOrDefault()?.key.ToLower() != "slab")
                                {
                                    InstallationGalleryVisible = true;
                                    // Assigned the same list as galleryPhotosAPI, so the heights
                                    // set below land on the carousel's photo objects too. The
                                    // height is 21.5% of the longer screen side, so 1280 gives
                                    // 275.2.
                                    InstallationGallery = galleryPhotosAPI;
                                    InstallationGallery.ForEach(x => {


                                        x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215;
                                      

                                    });
                                }

                                if (galleryPhotos != null && galleryPhotos.Count > 0)
                                {
                                    CarouselViewVisiblity = true;

                                    // A single photo gets no indicator placement and no position
                                    // command.
                                    if (galleryPhotos.Count > 1 && galleryPhotos.Count != 0)
                                    {
                                        findIndicatorPosition(galleryPhotos[0]);
                                    
                                        this.CarouselPositionChangedCommand = new Command(() =>
                                        {
                                            if (galleryPhotos.Count > 0)
                                            {
                                                // A position of -1 is treated as 0, and both tracked
                                                // positions are reset with it.
                                                if (CarouselImagePosition == -1)
                                                {
                                                    CarouselImagePosition = 0;
                                                    PreviousPosition = 0;
                                                    CurrentPosition = 0;
                                                }
                                                PreviousPosition = CurrentPosition;
                                                CurrentPosition = CarouselImagePosition;
                                                findIndicatorPosition(galleryPhotos[CarouselImagePosition]);
                                            }

                                        });
                                    }
                                }
                                else
                                {
                                    CarouselViewVisiblity = false;
                                }

                                // Entries whose relatedProductId equals the fixed id string are
                                // left out.
                                relatedProducts = ProductDetails.relatedProducts?.Where(x => x.relatedProductId != "00000000-0000-0000-0000-000000000000").ToList();
                                relatedProducts?.ForEach(x =>
                                {
                                   
                                    if (string.IsNullOrWhiteSpace(x.relatedProductDisplayName))
                                    {
                                        x.relatedProductDisplayName = x.key;
                                    }
                               
                                    if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                    {
                                        // Only imageUrl is made absolute; src keeps the value it
                                        // came with.
                                        x.squareImage.imageUrl = System.Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                    }

                                    x.Product_Image_hight = App.screen_height>App.screen_width? App.screen_height*0.215 : App.screen_width*0.215;
                                    
                                  
                                    x.isFav = new TableCreation().CheckFavBO(x.relatedProductId.TrimStart('{', ' ').TrimEnd('}', ' '));
                                  
                                    // Example: a tile height of 275.2 gives a NewicHeight of
                                    // 96.32.
                                    x.NewicHeight = x.Product_Image_hight * 0.35;
                                  
                                });
                                if (relatedProducts?.Count > 0)
                                {
                                    isRelatedProductsVisiblity = true;

                                }
                                else
                                {
                                    isRelatedProductsVisiblity = false;
                                }
                                availablecolours = ProductDetails.variation_data?.attributes?.pa_color?.terms;

                                if (availablecolours != null)
                                {
                                    for (int i = 0; i < availablecolours.Count; i++)
                                    {
                                        // Decoding entities such as &amp; in these image URLs
                                        // leaves plain & separators for ModifyImageSizeAndQuality
                                        // to split on.
                                        availablecolours[i].image = HttpUtility.HtmlDecode(availablecolours[i].image);
                                    }

                                }
                                if (availablecolours == null || availablecolours.Count < 1)
                                {
                                   
                                    // An empty list instead of null lets the ForEach calls and
                                    // Count checks below, and in the tap handlers, run normally.
                                    availablecolours = new List<Term>();
                                    IsavailablecolorVisible = false;
                                    HideAvailableColorVisiblity = true;

                                }
                                else
                                {
                                    IsavailablecolorVisible = true;
                                    HideAvailableColorVisiblity = false;
                                }


                                if (availablecolours != null && availablecolours.Count > 0)
                                {
                                    // Colours use the plural label for one or more terms. Sizes,
                                    // finishes and trims below use it only for more than one.
                                    availablecolourslabel = ProductDetails.variation_data?.attributes?.pa_color?.label?.plural;
                                }
                                else
                                {
                                    availablecolourslabel = ProductDetails.variation_data?.attributes?.pa_color?.label?.singular;
                                }
                                availablesizes = ProductDetails.variation_data?.attributes?.pa_size?.terms?.ToList();

                                if (availablesizes != null && availablesizes.Count > 0)
                                {
                                    defaultavailablesize = ProductDetails?.variation_data?.default_attributes?.pa_size;
                                    // Points SelectedItemsize at the size term whose key matches
                                    // the default size.
                                    for (int i = 0; i < availablesizes.Count; i++)
                                    {
                                        if (availablesizes[i].key == defaultavailablesize)
                                        {
                                            SelectedItemsize = availablesizes[i];
                                        }
                                    }

                                }

                                if (availablesizes == null || availablesizes.Count < 1)
                                {
                                    availablesizes = new List<Term>();
                                    IsavailablesizeVisible = false;
                                    HideAvailablesizeVisiblity = true;
                                }
                                else
                                {
                                    IsavailablesizeVisible = true;
                                    HideAvailablesizeVisiblity = false;






                                    // Sizes are drawn as pictures when any size has an image value
                                    // other than the literal strings "false" and "image";
                                    // otherwise they are drawn as text cards.
                                    imageinstockedsize = availablesizes.Where(x => x.image != "false" && x.image != "image").ToList().Count > 0 ? availablesizes.Where(x => x.image != "false" && x.image != "image").ToList()[0].image : "false";

                                    if (imageinstockedsize != "false")
                                    {
                                        IsavailablesizeImageVisible = true;
                                        namesofStockedsize = false;
                                    }
                                    else
                                    {
                                        IsavailablesizeImageVisible = false;
                                        namesofStockedsize = true;
                                    }


                                }

                                if (availablesizes != null && availablesizes.Count > 1)
                                {
                                    availablesizelabel = ProductDetails.variation_data?.attributes?.pa_size?.label?.plural;
                                }
                                else
                                {
                                    availablesizelabel = ProductDetails.variation_data?.attributes?.pa_size?.label?.singular;
                                }
                                //------------------------------------------------------For finish--------------

                                availablefinishs = ProductDetails.variation_data?.attributes?.pa_finishes?.terms;

                                if (availablefinishs == null || availablefinishs.Count < 1)
                                {
                                    availablefinishs = new List<Term>();
                                    IsavailablefinishVisible = false;
                                    HideAvailablefinishVisiblity = true;
                                }
                                else
                                {
                                    IsavailablefinishVisible = true;
                                    HideAvailablefinishVisiblity = false;
                                }
                                if (availablefinishs != null && availablefinishs.Count > 1)
                                {
                                    availablefinishlabel = ProductDetails.variation_data?.attributes?.pa_finishes?.label?.plural;
                                }
                                else
                                {
                                    availablefinishlabel = ProductDetails.variation_data?.attributes?.pa_finishes?.label?.singular;
                                }
                                //-----------------------------for stocked trim----------------------
                                var tempavaliabletrims = ProductDetails.variation_data?.stocked_trim?.attributes;
                                if (tempavaliabletrims != null)
                                {
                                    // Every trim card gets the same white background and the same
                                    // border value.
                                    foreach (var itm in tempavaliabletrims)
                                    {
                                        itm.bgcolor = "white";
                                        itm.bordercolor = "#AAAA";
                                    }

                                    availableStockedtrims = tempavaliabletrims;
                                    // Both names are filled from the same terms. The tap handlers
                                    // flag entries through availabletrims and select them through
                                    // availableStockedtrims.
                                    availabletrims = availableStockedtrims;
                                }
                                if (availableStockedtrims == null || availableStockedtrims.Count < 1)
                                {
                                    availableStockedtrims = new List<Attributes>();
                                    IsavailableTrimVisible = false;
                                    HideAvailableTrimVisiblity = true;
                                }
                                else
                                {
                                    IsavailableTrimVisible = true;
                                    HideAvailableTrimVisiblity = false;
                                }
                                if (availableStockedtrims != null && availableStockedtrims.Count > 1)
                                {
                                    availableStockedtrimsLabel = ProductDetails.variation_data?.stocked_trim?.label?.plural;
                                }
                                else
                                {
                                    availableStockedtrimsLabel = ProductDetails.variation_data?.stocked_trim?.label?.singular;
                                }



                                //--------------------category variation-----------

                                #region For setting up color size for isnegative
                                availablecolours.ForEach(x =>
                                {
                                    // Colour tiles are square. Their width fits 3 per row on a
                                    // portrait phone, 5 on a portrait tablet and 7 in landscape,
                                    // matching the row sizes in CreateColourListLayout. Example: a
                                    // portrait phone 400 wide gives (400 - 80) / 3 = 106.67.
                                    x.Product_Image_hight = App.screen_height > App.screen_width ? Device.Idiom == TargetIdiom.Phone ? (App.screen_width - 80) / 3:  (App.screen_width - 120) / 5 : (App.screen_width - 160)/7;

                                });

                                availablesizes.ForEach(x =>
                                {
                                  // Size tiles are 5.5% of the screen height in portrait, on phone
                                  // and tablet alike, and 5% of the width in landscape. Their
                                  // width matches the colour tiles. Example: a portrait height of
                                  // 800 gives 44.
                                  x.Product_Image_hight = App.screen_height > App.screen_width ? Device.Idiom == TargetIdiom.Phone ? App.screen_height * 0.055 : App.screen_height * 0.055 : App.screen_width * 0.05;
                                    x.Product_Image_Width = App.screen_height > App.screen_width ? Device.Idiom == TargetIdiom.Phone ? (App.screen_width - 80) / 3 : (App.screen_width - 120) / 5 : (App.screen_width - 160) / 7;
                                });
                                availablefinishs.ForEach(x =>
                                {
                                    // Finish and trim tiles fit two per row, with width (screen
                                    // width - 60) / 2 in every case, so 400 gives 170. Their
                                    // height is 6.5% of the screen height on a portrait phone and
                                    // 6% otherwise.
                                    x.Product_Image_hight = App.screen_height > App.screen_width ? Device.Idiom == TargetIdiom.Phone ? App.screen_height * 0.065 : App.screen_height * 0.06 : App.screen_width * 0.06;
                                    x.Product_Image_Width = App.screen_height > App.screen_width ? Device.Idiom == TargetIdiom.Phone ? (App.screen_width - 60) / 2 : (App.screen_width - 60) / 2 : (App.screen_width - 60) / 2;
                                });
                                availableStockedtrims.ForEach(x =>
                                {
                                    x.Product_Image_hight = App.screen_height > App.screen_width ? Device.Idiom == TargetIdiom.Phone ? App.screen_height * 0.065 : App.screen_height * 0.06 : App.screen_width * 0.06;
                                    x.Product_Image_Width = App.screen_height > App.screen_width ? Device.Idiom == TargetIdiom.Phone ? (App.screen_width - 60) / 2 : (App.screen_width - 60) / 2: (App.screen_width - 60) / 2;
                                });
                                #endregion

                                // Defaults are applied before the cards are drawn, so the first
                                // layout already shows them.
                                DefaultAttributeSelection();
                                CreateColourListLayout();

                            }
                            else
                            {
                                HideAvailableColorVisiblity = true;
                                // iOS gets a modal alert; other platforms get a short message
                                // through IMessage.
                                if(Device.RuntimePlatform == Device.iOS)
                                {
                                    await Application.Current.MainPage.DisplayAlert("Oops!",$"This product is unavailable on our mobile app. Please visit our website at {App.site_url} for more information about this product.", "OK");
                                }
                                else
                                {
                                    DependencyService.Get<IMessage>().ShortAlert($"Oops! This product is unavailable on our mobile app. Please visit our website at {App.site_url} for more information about this product.");
                                }
                            }


                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");


                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the marker failure is retried, with a nested call that handles its
                        // own failures. On giving up, HideAvailableColorVisiblity is set and the
                        // error goes to this call's outer catch.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetProductDetails(productkey);
                        }
                        else
                        {
                            retrycount = 0;
                            HideAvailableColorVisiblity = true;
                            throw ex;
                        }
                    }
                }
                // On success the popup flag is cleared and every popup on the stack is popped.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAllAsync(true);
                }
            }
            catch (Exception ex)
            {
                // On failure only the progress popup page is removed.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                }
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the product's default size, finish and colour. It marks the matching term of each
        /// as selected in variation_data's term lists and sets SelectedItemFinish, SelectedItemsize
        /// and SelectedItemColour. It does not clear other terms' flags; ResetFilters clears them
        /// first. A default with no matching term leaves that attribute's cards unhighlighted,
        /// though the selected string still holds the value. All trim cards end up unselected.
        /// </summary>
        public void DefaultAttributeSelection()
        {
            try
            {
                selectedattributesize = ProductDetails.variation_data?.default_attributes?.pa_size;
                selectedattributefinish = ProductDetails.variation_data?.default_attributes?.pa_finishes;
                selectedattributecolour = ProductDetails.variation_data?.default_attributes?.pa_color;

                var defaultavailablefinish = ProductDetails.variation_data?.attributes?.pa_finishes?.terms?.Where(x => x.key.Equals(selectedattributefinish)).FirstOrDefault();
                if (defaultavailablefinish != null)
                {
                    defaultavailablefinish.isSelected = true;
                    SelectedItemFinish = defaultavailablefinish;
                }

                var defaultavailablesize = ProductDetails.variation_data?.attributes?.pa_size?.terms?.Where(x => x.key.Equals(selectedattributesize)).FirstOrDefault();
                if (defaultavailablesize != null)
                {
                    defaultavailablesize.isSelected = true;
                    SelectedItemsize = defaultavailablesize;
                }


                var defaultcolor= ProductDetails.variation_data?.attributes?.pa_color?.terms?.Where(x => x.key.Equals(selectedattributecolour)).FirstOrDefault();
                if (defaultcolor != null)
                {
                    defaultcolor.isSelected = true;
                    SelectedItemColour = defaultcolor;
                }

                availableStockedtrims.ForEach(x =>x.isSelected = false);
            }
            catch (Exception ex)
            {

                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Picks the indicator dot position and grid layout for a photo. With up to 5 photos the
        /// dot sits at the photo's index. With more, it is 0 or 1 for the first two photos, 3 or 4
        /// for the last two, and 2 for every photo in between, each with its own IndicatorGrids
        /// layout. Example: with 8 photos, index 6 gives 3 and index 4 gives 2.
        /// </summary>
        void findIndicatorPosition(GalleryPhoto galleryPhoto)
        {
            var pos = galleryPhotos.Count <= 5 ? galleryPhotos.IndexOf(galleryPhoto) : 2;
            if (galleryPhotos.IndexOf(galleryPhoto) == galleryPhotos.Count - 1 && galleryPhotos.Count > 5)
            {
                //indicator position 4 is last
                pos = 4;
                IndicatorGRID = IndicatorGrids.GetGrid35777();
            }
            else if (galleryPhotos.IndexOf(galleryPhoto) == galleryPhotos.Count - 2 && galleryPhotos.Count > 5)
            {
                pos = 3;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
            }
            else if (galleryPhotos.IndexOf(galleryPhoto) == 1 && galleryPhotos.Count > 5)
            {
                pos = 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
            }
            else if (galleryPhotos.IndexOf(galleryPhoto) == 0 && galleryPhotos.Count > 5)
            {
                pos = 0;
                IndicatorGRID = IndicatorGrids.GetGrid77753();
            }
            else if(galleryPhotos.Count > 5)
            {
                pos = 2;
                IndicatorGRID = IndicatorGrids.GetGrid35753();
            }
            else
            {
                IndicatorGRID = IndicatorGrids.GetGrid77777(galleryPhotos?.Count ?? 0,pos);
            }
            // When the dot would stay where it is but the carousel moved backward, the dot shifts
            // one place left and returns after 250 ms on a separate task. Example: with 8 photos
            // and a move from index 4 to 3, pos is 2, equal to IndicatorPosition, and 4 > 3, so
            // the dot goes to 1 and then back to 2.
            if (IndicatorPosition == pos && PreviousPosition > CurrentPosition)
            {
                IndicatorPosition -= 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
                var myTask = new Task(() =>
                {
                    System.Threading.Thread.Sleep(250);
                    IndicatorPosition += 1;
                    IndicatorGRID = IndicatorGrids.GetGrid35753();
                });
                myTask.Start();
            }
            else if (IndicatorPosition == pos && PreviousPosition < CurrentPosition)
            {
                IndicatorPosition += 1;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
                var myTask = new Task(() =>
                {
                    System.Threading.Thread.Sleep(250);
                    IndicatorPosition -= 1;
                    IndicatorGRID = IndicatorGrids.GetGrid35753();
                });
                myTask.Start();
            }
            else
            {
                IndicatorPosition = pos;
            }
        }

        /// <summary>
        /// Rebuilds the four option containers from the current lists: j = 0 is colours, 1 sizes, 2
        /// stocked trims and 3 finishes. Items go into FlexLayout rows of 3 on a phone, 5 on a
        /// portrait tablet or 7 on a landscape tablet, but always 2 for trims and finishes. Card
        /// colours are fixed from the flags at build time, which is why every handler calls this
        /// after changing them.
        /// </summary>
        public void CreateColourListLayout()
        {
            try
            {
                Color_List.Children.Clear();
                SizesList.Children.Clear();
                TrimList.Children.Clear();
                FinshList.Children.Clear();
                int count = Device.Idiom == TargetIdiom.Phone ? 3: (App.screen_height > App.screen_width ? 5 : 7);
                for (int j = 0; j < 4; j++)
                {

                    // Item count for this section, using the same index-to-list mapping as the
                    // rest of the loop.
                    int itemCount = j == 2 || j == 3 ? j == 2 ? this.availableStockedtrims.Count : this.availablefinishs.Count : j == 0 ? this.availablecolours.Count : this.availablesizes.Count;

                    if (itemCount > 0)
                    {
                        //Implementation for showing four images grid
                        var k = 0;
                        // The row count is the item count divided by the row size, rounded up.
                        // Example: 7 colours on a phone give ceil(7 / 3) = 3 rows.
                        for (int i = 0; i < Math.Ceiling((double)(j == 2 || j == 3 ? j == 2 ? this.availableStockedtrims.Count : this.availablefinishs.Count : j == 0 ? this.availablecolours.Count: this.availablesizes.Count) / (double)(j == 2 || j == 3 ? 2 : count)); i++)
                        {
                            var productRow = new FlexLayout
                            {
                                Direction = Xamarin.Forms.FlexDirection.Row,
                                FlowDirection = FlowDirection.LeftToRight,
                                AlignItems = Xamarin.Forms.FlexAlignItems.Start,
                                JustifyContent = Xamarin.Forms.FlexJustify.Start,
                            };
                            int m;
                            // Fills one row starting at index k. The break at the last item ends a
                            // short final row. Example: with 7 colours and rows of 3, the rows
                            // hold 0-2, 3-5 and 6.
                            for (m = k; m < k + (j == 2 || j == 3 ? 2 : count); m++)
                            {
                                //Creating grid which have CardView and label with in it
                                var itemGrid = createProductColorGrid(m, j);
                                productRow.Children.Add(itemGrid);
                                if (m == (j == 2 ? this.availableStockedtrims.Count : j == 3 ? this.availablefinishs.Count : j == 0 ?this.availablecolours.Count : this.availablesizes.Count) - 1)
                                    break;
                            }
                            // After a full row, m has run one past the row's end, so k starts the
                            // next row there.
                            k = m;
                            if (j == 0)
                            {
                                Color_List.Children.Add(productRow);
                            }
                            else if (j == 1)
                            {
                                SizesList.Children.Add(productRow);
                            }
                            else if (j == 2)
                            {
                                TrimList.Children.Add(productRow);
                            }
                            else
                            {
                                FinshList.Children.Add(productRow);
                            }

                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Rethrows, so the caller's own catch logs the failure.
                throw ex;
            }
        }

        /// <summary>
        /// Creates the m grid view
        /// </summary>
        /// <returns>The m grid view.</returns>
        /// <param name="index">Index.</param>
        public Grid createProductColorGrid(int index, int type)
        {
            //Grid to keep card and label.
            var grid =  new Grid()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                
            };
            // Colour tiles get a minimum height of 150. Every tile gets the same 10 by 5 margin.
            if(type==0)
            {
                grid.MinimumHeightRequest = 150;
                grid.Margin = new Thickness(10, 5);
            }
            else
            {
                grid.Margin = new Thickness(10, 5);
            }
                 
            grid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                            new ColumnDefinition { Width = GridLength.Auto }
            };
            grid.RowDefinitions = new RowDefinitionCollection
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        };

            // The card goes in row 0 and the caption label in row 1. One tap recognizer covers the
            // whole grid, so tapping either one fires the command.
            var card = createCard(index, type);
            grid.Children.Add(card, 0, 0);


            var itemLabel = createProductLabel(index,type);
            grid.Children.Add(itemLabel, 0, 1);


            var tapGestureRecognizer = createTabGesture(index, type);
            grid.GestureRecognizers.Add(tapGestureRecognizer);

            return grid;
        }


        /// <summary>
        /// Binds the tap to one of the four commands by property name, resolved against the
        /// BindingContext the grid inherits. It binds the parameter to the option object itself.
        /// The handlers compare that object by reference with the list entries, so it has to be the
        /// instance from the current list.
        /// </summary>
        public TapGestureRecognizer createTabGesture(int index, int type)
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            // Type 2 maps to trims, 1 to sizes and 0 to colours; any other value maps to finishes.
            string command = type == 2 ? "StockedTrimTapped" : type == 1 ? "Avaliablesizetapped" : type == 0 ? "AvaliableColortapped" : "Avaliablefinishtapped";
            
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, command);
            if (type == 0)
            {
                Binding productbinding = new Binding { Source = availablecolours[index] };
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, productbinding);
            }
            else if (type == 1)
            {
                Binding productbinding = new Binding { Source = availablesizes[index] };
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, productbinding);
            }
            else if (type == 2)
            {
                Binding productbinding = new Binding { Source = availableStockedtrims[index] };
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, productbinding);
            }
            else
            {
                Binding productbinding = new Binding { Source = availablefinishs[index] };
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, productbinding);
            }



            tapGestureRecognizer.NumberOfTapsRequired = 1;
            return tapGestureRecognizer;
        }


        /// <summary>
        /// Builds the bordered frame for one option. The border is black when the option is
        /// selected and #AAAA otherwise; the background is #dddddd when it is flagged isnotpresent
        /// and white otherwise. The size depends on the type. The frame is a fixed picture of the
        /// flags at this moment.
        /// </summary>
        public Frame createCard(int index, int type)
        {
            try
            {
                var appCard = new Frame
                {
                    BorderColor = type == 3 ? availablefinishs[index].isSelected ? Color.FromHex("#000000") : Color.FromHex("#AAAA") : type == 2 ? availableStockedtrims[index].isSelected ? Color.FromHex("#000000") : Color.FromHex("#AAAA") : type == 1 ? availablesizes[index].isSelected ? Color.FromHex("#000000") : Color.FromHex("#AAAA") : availablecolours[index].isSelected ? Color.FromHex("#000000") : Color.FromHex("#AAAA"),
                    BackgroundColor = type == 3 ? availablefinishs[index].isnotpresent ? Color.FromHex("#dddddd") : Color.FromHex("#FFFFFF") : type == 2 ? availableStockedtrims[index].isnotpresent ? Color.FromHex("#dddddd") : Color.FromHex("#FFFFFF") : type == 1 ? availablesizes[index].isnotpresent ? Color.FromHex("#dddddd") : Color.FromHex("#FFFFFF") : availablecolours[index].isnotpresent ? Color.FromHex("#dddddd") : Color.FromHex("#FFFFFF"),
                    CornerRadius = 0,
                    WidthRequest = type == 2 ? availableStockedtrims[index].Product_Image_Width : type == 1 ? availablesizes[index].Product_Image_Width : type == 0 ? availablecolours[index].Product_Image_hight : availablefinishs[index].Product_Image_Width,
                    HeightRequest = type == 2 ? availableStockedtrims[index].Product_Image_Width : type == 1 ? availablesizes[index].Product_Image_Width : type == 0 ? availablecolours[index].Product_Image_hight : availablefinishs[index].Product_Image_Width

                };


                // Text size cards take the size tile height, which makes a rectangle instead of
                // the default square. Image size cards stay square at Product_Image_Width. Inside
                // these branches only the sizes arm of each conditional is reached.
                if (type == 1 && !IsavailablesizeImageVisible)
                {
                    appCard.HeightRequest = type == 2 ? availableStockedtrims[index].Product_Image_hight : type == 1 ? availablesizes[index].Product_Image_hight : availablecolours[index].Product_Image_hight;
                }
                else if (type == 1 && IsavailablesizeImageVisible)
                {
                    appCard.HeightRequest = type == 2 ? availableStockedtrims[index].Product_Image_hight : type == 1 ? availablesizes[index].Product_Image_Width : availablefinishs[index].Product_Image_hight;

                    appCard.WidthRequest = type == 2 ? availableStockedtrims[index].Product_Image_Width : type == 1 ? availablesizes[index].Product_Image_Width : availablecolours[index].Product_Image_hight;
                }
                // Trims and finishes are rectangles, with width Product_Image_Width and height
                // Product_Image_hight.
                if(type==2 || type==3)
                {
                    appCard.HeightRequest = type == 2 ? availableStockedtrims[index].Product_Image_hight : type == 1 ? availablesizes[index].Product_Image_hight : availablefinishs[index].Product_Image_hight;
                }
                appCard.HasShadow = false;
                appCard.Padding = 1;
                appCard.Margin = 0;
                // Colours, and sizes that have images, show a picture; every other option shows
                // its name inside the card.
                if (type == 0 || (type == 1 && IsavailablesizeImageVisible))
                {
                    appCard.Content = CreateFrameImage(index, type);
                }
                else
                {
                    appCard.Content = CreateInnerLabel(index, type);
                }
                return appCard;
            }
            catch (Exception)
            {
               throw;
            }
        }
        /// <summary>
        /// The name shown inside a text card, centred and limited to two lines. The assignment
        /// after the initializer sets WidthRequest again, so for sizes the final width is
        /// Product_Image_hight, not 10 less.
        /// </summary>
        public Label CreateInnerLabel(int index, int type)
        {
            var label = new Label()
            {
                Margin = 2,
                FontSize = 12,
                WidthRequest = type == 2 ? availableStockedtrims[index].Product_Image_hight : type == 1 ? availablesizes[index].Product_Image_hight-10 : type == 0 ? availablecolours[index].Product_Image_hight : availablefinishs[index].Product_Image_hight
                ,
                HeightRequest = type == 2 ? availableStockedtrims[index].Product_Image_hight : type == 1 ? availablesizes[index].Product_Image_hight : type == 0 ? availablecolours[index].Product_Image_hight : availablefinishs[index].Product_Image_hight
               ,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                TextColor = Color.FromHex("#333333"),
                VerticalTextAlignment = TextAlignment.Center,
                Text = type == 2 ? availableStockedtrims[index].name : type == 1 ? availablesizes[index].name : type == 0 ? availablecolours[index].name : availablefinishs[index].name
            };
            label.WidthRequest = type == 2 ? availableStockedtrims[index].Product_Image_hight : type == 1 ? availablesizes[index].Product_Image_hight : type == 0 ? availablecolours[index].Product_Image_hight : availablefinishs[index].Product_Image_hight;
            return label;
        }

       /// <summary>
       /// Raises detailStackEvent with the views built from the detail columns.
       /// </summary>
       protected virtual void productDetailStack(StackLayout stack)
        {
            detailStackEvent?.Invoke(this, new DetailMyEventArgs(stack));
        }

        /// <summary>
        /// Builds the cached picture for a colour card, or for a size card when sizes have images,
        /// requesting a resized version of the option's image URL.
        /// </summary>
        public  FFImageLoading.Forms.CachedImage CreateFrameImage(int index, int type)
        {
            try
            {
                var productImage = new FFImageLoading.Forms.CachedImage();
              
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
               double width = mainDisplayInfo.Width;
                // Colour images take their size from the first colour. That value equals every
                // colour's, since all colours get the same tile height. Size images use their own
                // Product_Image_Width.
                productImage.WidthRequest = type == 0 ? availablecolours[0].Product_Image_hight : availablesizes[index].Product_Image_Width;
                productImage.HeightRequest = type == 0 ? availablecolours[0].Product_Image_hight : availablesizes[index].Product_Image_Width;
                // MainDisplayInfo.Width is in device pixels. Above 800 the margin is 10, otherwise
                // 8.
                productImage.Margin = width > 800 ?10:8;
                productImage.HorizontalOptions = LayoutOptions.Center;
                productImage.VerticalOptions = LayoutOptions.Center;
                // Images are cached for 14 seconds, and the app icon is shown while loading and on
                // error.
                productImage.CacheDuration = TimeSpan.FromSeconds(14);
                productImage.ErrorPlaceholder = "dorralio_app_icon";
                productImage.LoadingPlaceholder = "dorralio_app_icon";
                // Requests a 150 x 150 version of the image URL. A null image becomes an empty
                // string, which ModifyImageSizeAndQuality returns unchanged.
                var imageResized = ModifyImageSizeAndQuality(type == 0 ? availablecolours[index]?.image == null ? "" : availablecolours[index]?.image : availablesizes[index]?.image == null ? "" : availablesizes[index]?.image, 150, 150);

                if (type != 0)
                {
                    if (availablesizes[index]?.image!=null)
                    {
                        // Size images whose URL contains "Picket" are requested at 30 x 30
                        // instead.
                        if (availablesizes[index]?.image.Contains("Picket") ?? false)
                        {
                            imageResized = ModifyImageSizeAndQuality(type == 0 ? availablecolours[index]?.image == null ? "" : availablecolours[index]?.image : availablesizes[index]?.image == null ? "" : availablesizes[index]?.image, 30, 30);
                        }
                    }
                }
                productImage.Source = imageResized;
                return productImage;
            }
            catch (Exception ex)
            {
                  throw ex;
            }
         }

        /// <summary>
        /// Caption shown under a card. Colours always show it. Sizes show it only when they are
        /// drawn as pictures, because text cards already carry the name. Trims and finishes never
        /// show it.
        /// </summary>
        public Label createProductLabel(int index, int type)
        {
            var itemLabel = new Label()
            {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                WidthRequest = type == 2 ? availableStockedtrims[index].Product_Image_Width : type == 1 ? availablesizes[index].Product_Image_Width-2 : type == 0 ? availablecolours[index].Product_Image_hight-2 : availablefinishs[index].Product_Image_Width
                ,
                TextColor = Color.FromHex("#333333"),
                VerticalTextAlignment = TextAlignment.Start,
                Text = type == 2 ? availableStockedtrims[index].name : type == 1 ? availablesizes[index].name : type == 0 ? availablecolours[index].name : availablefinishs[index].name,
            };

            if(type==1 && IsavailablesizeImageVisible)
            {
                itemLabel.IsVisible = true;
            }
            else if(type==1 && !IsavailablesizeImageVisible)
            {
                itemLabel.IsVisible = false;
            }

            if (type == 2 || type==3)
            {

                itemLabel.IsVisible = false;
            }

           
            return itemLabel;
        }
        
        /// <summary>
        /// Rewrites an image URL's query so that w, h and quality take the requested width, the
        /// requested height and 100. Anything that is not an absolute http or https URL comes back
        /// unchanged. Example: the query w=400&amp;h=300&amp;quality=50 with 150 and 150 becomes
        /// w=150&amp;h=150&amp;quality=100. Other parameters keep their values, and a parameter
        /// without = gains one.
        /// </summary>
        private static string ModifyImageSizeAndQuality(string imageUrl, int newWidth, int newHeight)
        {
            try
            {
                var quality = 100;
                if (!Uri.TryCreate(imageUrl, UriKind.Absolute, out Uri uriResult)|| (uriResult.Scheme != Uri.UriSchemeHttp && uriResult.Scheme != Uri.UriSchemeHttps))
                {
                    return imageUrl;
                }
                var uri = new Uri(imageUrl);
                var queryParameters = uri.Query.TrimStart('?')
                    .Split('&');
                for (int i = 0; i < queryParameters.Length; i++)
                {
                    // Splitting on & turns an undecoded "&amp;h=300" into "amp;h=300", which is
                    // why that name is also tested below. The value is written back under the same
                    // name.
                    var parameterNameAndValue = queryParameters[i].Split('=');
                    var parameterName = parameterNameAndValue[0];
                    var parameterValue = parameterNameAndValue.Length > 1 ? parameterNameAndValue[1]:"";
                    if (parameterName.Equals("w"))
                    {
                        if (newWidth > 0)
                        {
                            parameterValue = newWidth.ToString();
                        }

                    }
                    else if (parameterName.Equals("h") || parameterName.Equals("amp;h"))
                    {
                        if (newHeight > 0)
                        {
                            parameterValue = newHeight.ToString();
                        }

                    }
                    else if (parameterName.Equals("quality"))
                    {
                        if (quality > 0)
                        {
                            parameterValue = quality.ToString();
                        }
                    }
                    queryParameters[i] = $"{parameterName}={parameterValue}";
                }
                // GetLeftPart with UriPartial.Path drops any fragment. A URL with no query becomes
                // the path followed by "?=", because the empty query splits into one empty
                // parameter.
                return uri.GetLeftPart(UriPartial.Path) + "?" + string.Join("&", queryParameters);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// True for a photo whose mediaUrl equals the product's square-image src.
        /// ProductDetails.squareImage must not be null.
        /// </summary>
        bool IsPhoto(GalleryPhoto x)
        {
            return x != null && x.mediaUrl == ProductDetails.squareImage.src;
        }

        /// <summary>
        /// Same test as IsPhoto.
        /// </summary>
        bool Product(GalleryPhoto x)
        {
            return x != null && x.mediaUrl == ProductDetails.squareImage.src;
        }
        /// <summary>
        /// Does the same as the carousel position command set in GetProductDetails. A position of
        /// -1 is treated as 0, the tracked positions shift along and the indicator is placed again.
        /// </summary>
        void carousePositionScrolled()
        {
            if (galleryPhotos.Count > 0)
            {
                if (CarouselImagePosition == -1)
                {
                    CarouselImagePosition = 0;
                    PreviousPosition = 0;
                    CurrentPosition = 0;
                }
                PreviousPosition = CurrentPosition;
                CurrentPosition = CarouselImagePosition;
                findIndicatorPosition(galleryPhotos[CarouselImagePosition]);
            }

        }
    }
}
