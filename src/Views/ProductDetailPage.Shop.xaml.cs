/*
 * Shows one product's detail screen. The constructor reads shared HelperMethods state (country
 * name, product id), fills the size and color pickers, and starts GetDetail. GetDetail fetches the
 * product from the scan-by-order endpoint, parses it into the static _Items list and binds the
 * page to _Items[0]. The cart, quote and wishlist handlers first check the stored login token,
 * then either open a login popup or page, or call AddToCart/AddQuote, which read _Items[0] and the
 * quantity entry and pass them to ApplicationHelper. Image taps open a PhotoBrowser over the
 * sorted URL arrays that GetDetail builds, so most handlers depend on GetDetail having filled
 * _Items.
 */
using System;
using System.Collections.Generic;
using DorraLio.Common;
using DorraLio.CustomControl;
using DorraLio.Services;
using DorraLio.ViewModels;
using DorraLio.Views.PopUp;
using FFImageLoading.Forms;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ContentPage
    {
        /// <summary>
        /// Builds the page from values already stored in HelperMethods, so _Cname, _Product_ID,
        /// Accountnumber and _LanguageID must be set before this page is created.
        /// </summary>
        public ProductDetailPage()
        {
            InitializeComponent();
            Countryname.Text = HelperMethods._Cname;
            _skuid = HelperMethods._Product_ID;

            // IsWishlistData compares against _skuid, so it has to run after _skuid is assigned.
            // The heart is filled only when App.myfavlist already holds an entry with this skuid.
            if (IsWishlistData() == true)
            {
                wishlistsIcon.Source = ImageSource.FromFile("heart_full");
            }

            // Both size pickers get the same fixed list, whatever sizes the product actually has.
            StockedSize.ItemsSource = new List<string> { "S", "M", "L", "XL", "XXL", "Xcm", "Ycm", "Zcm", "Wft" };
            PackedSize.ItemsSource = new List<string> { "S", "M", "L", "XL", "XXL", "Xcm", "Ycm", "Zcm", "Wft" };


            // Both color pickers also share one fixed list. AddToCart later joins the chosen size
            // and color into a single text key.
            StockedColorList.ItemsSource = new List<string> { "Red", "Green", "Blue", "white", "black", "brown", "aliceblue", "aqua", "aquamarine", "azure", "beige", "bisque", "blanchedalmond", "blueviolet", "burlywood", "cadetblue" };
            PackedColorList.ItemsSource = new List<string> { "Red", "Green", "Blue", "white", "black", "brown", "aliceblue", "aqua", "aquamarine", "azure", "beige", "bisque", "blanchedalmond", "blueviolet", "burlywood", "cadetblue" };

            // The page is its own binding context until GetDetail replaces it with _Items[0].
            BindingContext = this;
            // IAD picks between the quote/favorite flow and the cart/clearance flow, both here and
            // in GetDetail, AddQuote and WishlistImageClicked.
            IAD = (HelperMethods.CheckValue("IAD") == true) ? true : false;
            Loader.IsRunning = true;
            // GetDetail is async void and is not awaited. The constructor returns, and the
            // visibility lines below run, before the product data arrives and is bound.
            GetDetail(_skuid, true);

            UC05.IsVisible = false;
            // UC025 is shown only in the non-IAD flow, while UC05 is hidden in both flows.
            UC025.IsVisible = IAD == false;

        }
        /// <summary>
        /// weborder mean like that "NQ"N=normal O=skipper F=Priority Q=Quantity support \maximum quantityis 99"
        /// </summary>
        private async void GetDetail(string sku, bool firstTime)
        {
            // Fetches and binds the product, builds the sorted image arrays and the HTML
            // description, then runs either the IAD favorite/quote step or the clearance
            // visibility rules.
            DatabaseServices db = new DatabaseServices();
            // The weborder code follows the format in the summary above. Here it is built from
            // three fixed parts.
            string _weborder = "N" + "F" + "2";
            // Only a first-time call goes to the server. Otherwise the method reuses whatever
            // _Items already holds, and if that list is empty, the _Items[0] read below throws
            // ArgumentOutOfRangeException.
            if (firstTime)
            {
                // The query string is built by plain concatenation of skuid, account number and
                // language id with orderlimit=1. The request and the parse both run through
                // Device.InvokeOnMainThreadAsync.
                string scanbyorder = await Device.InvokeOnMainThreadAsync(() => db.SendGetRequests(ApiURL.scanbyorderURL() + "skuid=" + sku + "&custid=" + HelperMethods.Accountnumber + "&languageid=" + HelperMethods._LanguageID + "&orderlimit=1&weborder=" + _weborder));

                _Items = await Device.InvokeOnMainThreadAsync(() => JsonParsing.List_ProductDisplay_List(scanbyorder));
            }

            // From here on, XAML bindings resolve against the product object rather than against
            // the page.
            BindingContext = _Items[0];
            Descrptiontext = _Items[0].description;

            //for 360 images sorting
            _Items[0].images360View = _Items[0].images360.Split(',');
            // The comma-separated images360 string is split and then passed through SortList,
            // which drops empty entries and sorts the rest. For example, "b.jpg,,a.jpg" becomes
            // ["a.jpg","b.jpg"].
            _Items[0].images360View = SortList(_Items[0].images360View);


            // imagesView gets the same split-and-sort treatment. BannerImageTapped later reads its
            // first one or two entries.
            _Items[0].imagesView = _Items[0].images.Split(',');
            _Items[0].imagesView = SortList(_Items[0].imagesView);

            // The description is wrapped in a body with inline styles and passed through
            // HtmlCleanup before the WebView shows it.
            DesText.Source = new HtmlWebViewSource
            {
                Html = HelperMethods.HtmlCleanup("<style>body{max-width:80vw}@" + "font - face{font - family: 'MyriadPro'; src: url('Fonts/Myriad Pro.ttf')}body{font-family: 'MyriadPro';color: #000000; font-size: 30px;}iframe{width: 100 % !important; height: auto};</style> <body>" + _Items[0].description + "</body>")
            };

            // The handler only reads e.Url and does not set e.Cancel, so link taps inside the
            // description are not blocked.
            DesText.Navigating += WebView_Navigating;

            // In the IAD flow, account "99999" stores the product as App.favOrder and reloads the
            // favorites. Any other account puts the product into the cart info and opens the
            // add-to-quote popup without awaiting it.
            if (IAD)
            {
                if (HelperMethods.Accountnumber == "99999")
                {
                    App.favOrder = _Items[0];
                    wishlistsIcon.Source = ImageSource.FromFile("heart_full");
                    GetMyFavList();
                }
                else
                {
                    HelperMethods.AddInfoInCart(_Items[0]);
                    PopupNavigation.Instance.PushAsync(new AddToQuote_PopUp());
                }
            }
            else
            {
                // Prices and stock counts are strings, and string.Compare ranks them as text
                // rather than as numbers. For example, "12.50" ranks above "0", and a null price
                // ranks below any string, so it never counts as greater than "0".
                if (string.Compare(_Items[0].packedClearancePrice, "0", true) > 0 || (string.Compare(_Items[0].stockedClearancePrice, "0", true) > 0))
                {
                    // Inside the clearance-price case, the list is shown when either on-hand count
                    // ranks at or below "0", or when status equals "clearance" ignoring case.
                    if (string.Compare(_Items[0].stkonhand, "0", true) <= 0 || (string.Compare(_Items[0].pkonhand, "0", true) <= 0)
                        || (!string.IsNullOrWhiteSpace(_Items[0].status) && string.Compare(_Items[0].status, "clearance", true) == 0))
                    {
                        // The clearance text is visible unless both clearance prices are blank or
                        // rank at or below "0".
                        clearancetextview.IsVisible = !((string.IsNullOrWhiteSpace(_Items[0].packedClearancePrice) || string.Compare(_Items[0].packedClearancePrice, "0", true) <= 0) && (string.IsNullOrWhiteSpace(_Items[0].stockedClearancePrice) || string.Compare(_Items[0].stockedClearancePrice, "0", true) <= 0));
                        // Assigning null first clears the bindable layout's children, so it
                        // rebuilds them from sizecolorslist even when the same list instance is
                        // assigned again.
                        BindableLayout.SetItemsSource(clearancelist, null);
                        BindableLayout.SetItemsSource(clearancelist, _Items[0].sizecolorslist);
                    }
                    else
                    {
                        clearancetextview.IsVisible = false;
                    }

                }
                else
                {
                    // This uses the same rule as the clearance branch. Because this branch is
                    // reached only when neither price ranks above "0", the expression evaluates to
                    // false here.
                    clearancetextview.IsVisible = !((string.IsNullOrWhiteSpace(_Items[0].packedClearancePrice) || string.Compare(_Items[0].packedClearancePrice, "0", true) <= 0) && (string.IsNullOrWhiteSpace(_Items[0].stockedClearancePrice) || string.Compare(_Items[0].stockedClearancePrice, "0", true) <= 0));
                }
            }
        }

        void WebView_Navigating(System.Object sender, WebNavigatingEventArgs e)
        {
            var link = e.Url;
        }


        /// <summary>
        /// Backing list for the read-only imagesView property. The product's own image URLs are
        /// held on _Items[0].imagesView.
        /// </summary>
        private IList<string> _imagesView = new List<string>();
        public IList<string> imagesView
        {
            get
            {
                return _imagesView;
            }
        }

        /// <summary>
        /// Static, so every ProductDetailPage instance shares one list. GetDetail, AddToCart and
        /// AddQuote replace it, and most handlers index [0] directly.
        /// </summary>
        public static List<DisplayLists> _Items = new List<DisplayLists>();
        public IList<DisplayLists> Items => _Items;

        private bool _isimage;
        public bool IsImage { get => _isimage; set => _isimage = value; }


        private string _skuid;
        public string Skuid { get => _skuid; set => _skuid = value; }

        private string _skuDesc;
        public string SkuDesc { get => _skuDesc; set => _skuDesc = value; }


        /// <summary>
        /// Quanityvalue holds the remaining allowed quantity computed in AddToCart. CheckAddtocart
        /// gates the add. QList00 records the quantities already added on this page instance, keyed
        /// by size/color text.
        /// </summary>
        int Quanityvalue = -1;
        bool CheckAddtocart = false;
        List<Quantitylist> QList00 = new List<Quantitylist>();
        /// <summary>
        /// With a stored token, the add runs only if TokenVaildate passes. Without a token, the
        /// login popup is opened with the "AddtoCart" tag. Any exception, such as Int32.Parse
        /// failing on non-numeric quantity text, is caught and written to the console.
        /// </summary>
        private void Add_Cart(object sender, EventArgs e)
        {
            try
            {
                if (HelperMethods.IsTokenAvaliable())
                {
                    if (TokenVaildate())
                    {
                        AddToCart();
                    }
                }
                else
                {
                    LoginUser("AddtoCart");
                }
            }
            catch (Exception a)
            {
                Console.WriteLine("TEstingTesting" + a.Message);
            }
        }

        /// <summary>
        /// Requires a stored basket number, otherwise it shows an error. When app.CurrentIndex is
        /// set, it updates the existing basket after checking limits. Otherwise it re-fetches the
        /// product and saves a new cart.
        /// </summary>
        public void AddToCart()
        {
            ApplicationHelper app = new ApplicationHelper();
            int ocount = 0;
            DatabaseServices db = new DatabaseServices();
            string scanbyorder = null;


            var basket_Number = HelperMethods.CheckValue("basket_number");
            string SKUid = _Items[0].skuid;
            if (!string.IsNullOrEmpty(basket_Number))
            {
                if (app.CurrentIndex != null)
                {
                    // A blank quantity entry counts as 1. Text that is not a number throws here,
                    // and the exception reaches Add_Cart's catch.
                    ocount = string.IsNullOrWhiteSpace(EntryQuantity.Text) ? 1 : Int32.Parse(EntryQuantity.Text);
                    CheckAddtocart = true;

                    //for Empty quantity variable
                    if (string.IsNullOrWhiteSpace(EntryQuantity.Text))
                    {
                        EntryQuantity.Text = "1";
                        Quantity.Text = "1";
                    }
                    else
                    {
                        // Looks for an earlier add with the same size/color text. Setting i00 to
                        // QList00.Count ends the loop after the first match. The comparison uses
                        // SelectDetail as it was left by the previous add, because this call
                        // assigns it further down.
                        for (int i00 = 0; i00 <= QList00.Count - 1; i00++)
                        {
                            if (QList00[i00].SizeColorDetails == _Items[0].SelectDetail)
                            {
                                // Remaining quantity is the parsed orderlimit minus the quantity
                                // recorded for this size/color. For example, orderlimit "10" with
                                // 7 recorded gives 3, so an addquantity of 4 is refused.
                                Quanityvalue = int.Parse(_Items[0].orderlimit) - QList00[i00].orderLimit;
                                if (_Items[0].addquantity > Quanityvalue || Quanityvalue < 0)
                                {
                                    CheckAddtocart = false;
                                    i00 = QList00.Count;
                                }
                                else
                                {
                                    // On acceptance, the recorded quantity is overwritten with the
                                    // value in the Quantity label.
                                    QList00[i00].orderLimit = int.Parse(Quantity.Text);
                                    CheckAddtocart = true;
                                    i00 = QList00.Count;
                                }
                            }
                            else
                            {
                                // A non-matching entry allows the add but lets the loop keep
                                // searching for a match.
                                CheckAddtocart = true;
                            }
                        }
                    }

                    if (CheckAddtocart)
                    {
                        //if this quantity is more than maximum allowed quantity
                        if (ocount > int.Parse(_Items[0].orderlimit))
                        {
                            HelperMethods.ErrorMessageApi("You have select more than allowed maximum quantity per order.");
                        }
                        else
                        {
                            // The size/color key comes from the stocked pickers when a stocked
                            // size is chosen, otherwise from the packed pickers. It is joined with
                            // one space, for example "M Red".
                            if (!String.IsNullOrWhiteSpace(StockedSize.SelectedItem as string))
                            {
                                _Items[0].SelectDetail = StockedSize.SelectedItem + " " + StockedColorList.SelectedItem;
                            }
                            else
                            {
                                _Items[0].SelectDetail = PackedSize.SelectedItem + " " + PackedColorList.SelectedItem;
                            }
                            // The busy indicators start and the button text is cleared. Only the
                            // positive-quantity branch below restores them.
                            Loader.IsRunning = true;
                            Activity_indicator.IsRunning = true;
                            Activity_indicator.IsVisible = true;
                            Add_Cart_Button.Text = "";

                            // A positive count updates the basket line. A count of zero or less
                            // removes the sku through DeleteItem with the fixed basket id "X".
                            if (ocount > 0)
                            {
                                app.UpdateItemInBasket(basket_Number, SKUid, ocount, _Items[0].SelectDetail);

                                HelperMethods.metrodisplay(basket_Number);
                                Activity_indicator.IsRunning = false;
                                Activity_indicator.IsVisible = false;
                                // After the UI is restored, the added quantity is recorded under
                                // this size/color key, so the next add for the same key is checked
                                // against the order limit.
                                Add_Cart_Button.Text = "ADD TO CART";

                                //temporary storage for a show when quantity is more then limit avaliable for this
                                QList00.Add(new Quantitylist
                                {
                                    orderLimit = ocount,
                                    SizeColorDetails = _Items[0].SelectDetail
                                });
                            }
                            else
                            {
                                var bn = "X";

                                DeleteItem(bn, _Items[0].skuid);

                            }
                        }

                    }
                    else
                    {
                        HelperMethods.ErrorMessageApi("You have reached the maximum allowed quantity.");
                    }


                }
                else
                {
                    // Without a current index, the product is re-fetched with weborder "NNF2" and
                    // _Items is replaced before the quantity is read.
                    scanbyorder = db.SendGetRequests(ApiURL.scanbyorderURL() + "skuid=" + SKUid + "&custid=" + HelperMethods.Accountnumber + "&languageid=" + HelperMethods._LanguageID + "&orderlimit=1&weborder=NNF2");

                    _Items = JsonParsing.List_ProductDisplay_List(scanbyorder);
                    ocount = string.IsNullOrWhiteSpace(EntryQuantity.Text) ? 1 : Int32.Parse(EntryQuantity.Text);

                    ApplicationHelper ah = new ApplicationHelper(_Items[0].skuid, ocount, HelperMethods.CheckValue("WoNumber"));
                    Loader.IsRunning = true;
                    Activity_indicator.IsRunning = true;
                    Activity_indicator.IsVisible = true;
                    Add_Cart_Button.Text = "";
                    // destincode must parse as an integer, or Convert.ToInt32 throws. The
                    // indicators started just above are not reset in this branch.
                    app.SaveCart(ah, HelperMethods._Weborder, Convert.ToInt32(_Items[0].destincode));
                }
            }
            else
            {
                // Shown whenever no basket number is stored.
                HelperMethods.ErrorMessageApi("Something is wrong, please contact admin at 555-0100.");
            }
        }


        /// <summary>
        /// Uses the same token gate as Add_Cart. Without a token, LoginUser1 replaces the whole
        /// main page instead of opening a popup.
        /// </summary>
        private void Add_Quote(object sender, EventArgs e)
        {
            if (HelperMethods.IsTokenAvaliable())
            {
                if (TokenVaildate())
                {
                   AddQuote();
                }
            }
            else
            {
                LoginUser1("AddtoQuote");
            }



        }
        /// <summary>
        /// In the IAD flow, it re-fetches using _Items[0].skuid with orderlimit=1 and saves a
        /// quote. Otherwise it fetches by HelperMethods.SKUid with orderlimit=0. Both paths replace
        /// _Items before building the quote from it.
        /// </summary>
        private void AddQuote()
        {
            if (IAD)
            {
                ApplicationHelper app = new ApplicationHelper();
                int ocount = 0;
                DatabaseServices db = new DatabaseServices();
                string scanbyorder = db.SendGetRequests(ApiURL.scanbyorderURL() + "skuid=" + _Items[0].skuid + "&custid=" + HelperMethods.Accountnumber + "&languageid=" + HelperMethods._LanguageID + "&orderlimit=1&weborder=NNF2");

                _Items = JsonParsing.List_ProductDisplay_List(scanbyorder);
                ocount = string.IsNullOrWhiteSpace(EntryQuantity.Text) ? 1 : Int32.Parse(EntryQuantity.Text);
                ApplicationHelper ah = new ApplicationHelper(_Items[0].skuid, ocount, HelperMethods.CheckValue("WoNumber"));
                Loader.IsRunning = true;

                app.SaveQuote(ah, HelperMethods._Weborder, Convert.ToInt32(_Items[0].destincode));
                return;
            }

            //for Quote
            ApplicationHelper app0 = new ApplicationHelper();
            // The quantity is parsed before the request, so non-numeric text throws before any
            // network call.
            int ocount0 = string.IsNullOrWhiteSpace(EntryQuantity.Text) ? 1 : Int32.Parse(EntryQuantity.Text);
            DatabaseServices db0 = new DatabaseServices();
            string scanbyorder0 = db0.SendGetRequests(ApiURL.scanbyorderURL() + "skuid=" + HelperMethods.SKUid + "&custid=" + HelperMethods.Accountnumber + "&languageid=" + HelperMethods._LanguageID + "&orderlimit=0&weborder=NNF2");

            _Items = JsonParsing.List_ProductDisplay_List(scanbyorder0);
            //for ebpn
            if (HelperMethods.CheckValue("ERN") == true)
            {

                ApplicationHelper ah0 = new ApplicationHelper(_Items[0].skuid, ocount0, HelperMethods.CheckValue("WoNumber"));
                app0.SaveQuote(ah0, HelperMethods._Weborder, Convert.ToInt32(_Items[0].destincode));
            }
            else
            {

                ApplicationHelper ah0 = new ApplicationHelper(_Items[0].skuid, ocount0, HelperMethods.CheckValue("WoNumber"));
                app0.SaveQuote(ah0, HelperMethods._Weborder, Convert.ToInt32(_Items[0].destincode));
            }

        }


        /// <summary>
        /// The popup receives the action tag and a reference to this page, so it can call back into
        /// this page's cart flow after login.
        /// </summary>
        public void LoginUser(string ca)
        {
            LoginPopUp ob = new LoginPopUp
            {
                Activecall = ca,
                _ActiveProductDetail = this
            };
            // The popup is given the country name shown on this page.
            ob.SetInfo(Countryname.Text);
            PopupNavigation.Instance.PushAsync(ob);
        }

        /// <summary>
        /// Replaces the app's main page with a fresh NavigationPage rooted at LoginPage and passes
        /// along the action tag and current skuid.
        /// </summary>
        public void LoginUser1(string ca)
        {
            App.Current.MainPage = new NavigationPage(new LoginPage(ca, _Items[0].skuid));
            App.Current.MainPage.Navigation.PopAsync();
        }


        /// <summary>
        /// Casts the current BindingContext to Product, which throws InvalidCastException if the
        /// context is another type. It then shows the color swatch URL in a PhotoBrowser titled
        /// with the product name.
        /// </summary>
        private void Go_to_Related_Item1(object sender, EventArgs e)
        {
            Image annoyingimage = new Image();
            Product fd = new Product();
            fd = (Product)BindingContext;
            PhotoBrowser photoBrowser;
            annoyingimage.Source = fd.color_swatch;
            photoBrowser = new PhotoBrowser
            {
                Photos = new List<Photo>
                {
                    new Photo {
                        URL = "" + fd.color_swatch,
                        Title = fd.name
                    }
                }
            };
            photoBrowser.Photos.Add(new Photo { });
            photoBrowser.Show();
        }

        /// <summary>
        /// In the IAD flow, it fills the heart, runs the button color animation and refreshes the
        /// basket display, then returns. Otherwise the wishlist toggle in Wishlist0001 runs.
        /// </summary>
        public void WishlistImageClicked(object sender, EventArgs e)
        {
            if (IAD)
            {
                wishlistsIcon.Source = ImageSource.FromFile("heart_full");
                // Animates the share button's font color from and to the same company color over
                // 200 ms. The returned task is discarded.
                _ = shareSheetButton.ColorTo(Color.FromHex(HelperMethods.Copanyjobtype), Color.FromHex(HelperMethods.Copanyjobtype), c => shareSheetButton.FontColor = c, 200);
                var cartlist = HelperMethods.GetActiveCartJsonArray();

                HelperMethods.metrodisplay(HelperMethods.CheckValue("basket_number"));


                return;
            }
            Wishlist0001();
        }

        /// <summary>
        /// Does nothing for account "99999". If the sku is not yet in favorites, it saves a
        /// one-unit order with weborder "NNF2". If it is, and the token validates, it removes the
        /// item from the basket and resets the order settings.
        /// </summary>
        void Wishlist0001(bool v = false)
        {
            if (!(HelperMethods.Accountnumber == "99999"))
            {
                if (IsWishlistData() == false)
                {
                    ApplicationHelper ahwishlist = new ApplicationHelper(HelperMethods.SKUid, 1, HelperMethods.CheckValue("WoNumber"));
                    string Weborder = "NNF2";
                    ahwishlist.SaveOrder(Weborder, Convert.ToInt32(HelperMethods._Destinocode));
                }
                else
                {
                    if (TokenVaildate())
                    {
                        string Itemid = _Items[0].itemid;
                        DatabaseServices db = new DatabaseServices();
                        // The removal request sends the stored basket number as orderid and this
                        // product's itemid.
                        string remove = db.SendGetRequests(ApiURL.cartremoveorder() + "orderid=" + HelperMethods.CheckValue("basket_number") + "&itemid=" + Itemid);

                        _ = shareSheetButton.ColorTo(Color.FromHex(HelperMethods.Copanyjobtype), Color.FromHex(HelperMethods.Copanyjobtype), c => shareSheetButton.FontColor = c, 200);
                        var cartlist = HelperMethods.GetActiveCartJsonArray();
                        JToken finaltoken = null;
                        // Decrements "count" on each cart entry by one. finaltoken ends up holding
                        // the last entry, or stays null for an empty array.
                        foreach (var item in cartlist)
                        {
                            finaltoken = item;
                            finaltoken["count"] = finaltoken["count"].Value<int>() - 1;
                        }
                        string fianlString = "";
                        if (finaltoken != null)
                        {
                            fianlString = finaltoken.ToString();
                        }
                        // After the order defaults are reset, the company flag is read and written
                        // back, and the in-cart string is cleared.
                        HelperMethods.EmptyOrderDefaultSetting();
                        var cf = HelperMethods.CheckValue(HelperMethods.KeyCompanyFlag);
                        HelperMethods.SetMyAppData(HelperMethods.KeyCompanyFlag, cf, true);
                        HelperMethods.SetInCartString("");
                    }
                }
            }

        }

        /// <summary>
        /// Clears checkbu1 and closes this modal page without awaiting the pop.
        /// </summary>
        private void GotoMyPage2(object sender, EventArgs e)
        {
            HelperMethods.checkbu1 = false;
            this.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Clears any existing favorites and reloads them for the numeric account number.
        /// Conversion, request or parse failures are swallowed, which leaves the list cleared, or
        /// null if it was null. For example, a non-numeric account number throws FormatException,
        /// which is caught, and wcount ends at the cleared count of 0.
        /// </summary>
        public void GetMyFavList()
        {
            if (App.myfavlist != null)
            {
                App.myfavlist.Clear();
            }
            ApplicationHelper app = new ApplicationHelper();
            int CustomerNumber;
            DatabaseServices db = new DatabaseServices();
            try
            {
                CustomerNumber = Convert.ToInt32(HelperMethods.Accountnumber);
                string Allfavlist = db.SendGetPostRequests(ApiURL.saveaddfavURL2() + "custid=" + CustomerNumber);
                App.myfavlist = JsonParsing.List_MyFavlist_List(Allfavlist);
            }
            catch (Exception)
            {
            }
            if (App.myfavlist == null)
            {
                App.wcount = 0;
            }
            else
            {
                App.wcount = App.myfavlist.Count;
            }
        }
        /// <summary>
        /// Linear search of App.myfavlist for an entry whose skuid equals _skuid. It returns false
        /// when the list is null or has no match.
        /// </summary>
        public bool IsWishlistData()
        {
            if (App.myfavlist != null)
            {
                foreach (Mffavoritelist wishlist in App.myfavlist)
                {
                    if (wishlist.skuid == _skuid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        /// <summary>
        /// Removes the sku from the given basket through NOBasketManager.
        /// </summary>
        void DeleteItem(string bn, string skuid)
        {
            NOBasketManager WishListManager = new NOBasketManager();
            WishListManager.Delete(bn, skuid);
        }

        /// <summary>
        /// Re-enables touch input on the scroll view once the animation ends.
        /// </summary>
        void FinishedAnimation(object sender, EventArgs e)
        {
            scrollView.InputTransparent = false;
        }


        /// <summary>
        /// Builds a size cell in code: a grid containing a bordered frame, which contains a label
        /// bound to "name". Both the grid and the frame are shown only when "namesofStockedsize" is
        /// true.
        /// </summary>
        private object LoadStockedSizeTemplate()
        {
            Label sizeName = new Label
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                TextColor = (Color)Application.Current.Resources["az_black_text_color"],
                VerticalTextAlignment = TextAlignment.Center
            };
            sizeName.SetBinding(Label.TextProperty, "name");

            Frame framesize = new Frame
            {
                StyleId = "framesize",
                Margin = new Thickness(5, 0, 0, 0),
                Padding = new Thickness(5),
                BackgroundColor = Color.Transparent,
                CornerRadius = 0,
                HasShadow = false,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 100,
                Content = sizeName
            };
            framesize.SetBinding(VisualElement.IsVisibleProperty, "namesofStockedsize");
            // isSelected switches the border between light grey and black. isnotpresent switches
            // the background between a grey and white.
            framesize.Triggers.Add(FrameTrigger("isSelected", "False", Frame.BorderColorProperty, Color.FromHex("#AAAA")));
            framesize.Triggers.Add(FrameTrigger("isSelected", "True", Frame.BorderColorProperty, Color.Black));
            framesize.Triggers.Add(FrameTrigger("isnotpresent", "True", VisualElement.BackgroundColorProperty, Color.FromHex("#dddddd")));
            framesize.Triggers.Add(FrameTrigger("isnotpresent", "False", VisualElement.BackgroundColorProperty, Color.White));

            Grid sizeGrid = new Grid
            {
                Margin = new Thickness(0, 10, 0, 10),
                Padding = new Thickness(6, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 150,
                RowSpacing = 8,
                VerticalOptions = LayoutOptions.Start
            };
            sizeGrid.SetBinding(VisualElement.IsVisibleProperty, "namesofStockedsize");

            TapGestureRecognizer sizeTap = new TapGestureRecognizer();
            // The command is resolved from StockedSize's BindingContext rather than from the item,
            // and the item itself is passed as the parameter through ".".
            sizeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.Avaliablesizetapped", source: StockedSize));
            sizeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            sizeGrid.GestureRecognizers.Add(sizeTap);

            sizeGrid.Children.Add(framesize);
            return sizeGrid;
        }

        /// <summary>
        /// Returns a Frame DataTrigger that sets the given property to the given color while the
        /// bound path equals the given value.
        /// </summary>
        private static DataTrigger FrameTrigger(string path, string value, BindableProperty property, Color color)
        {
            DataTrigger trigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding(path),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = color });
            return trigger;
        }

        /// <summary>
        /// Builds a banner cell: a cached image bound to "imageUrl" and "Image_Aspect", kept in
        /// cache for 50 days and retried 3 times, 600 ms apart, with a "loading" placeholder.
        /// Tapping the cell opens BannerImageTapped.
        /// </summary>
        private object LoadBannerImageTemplate()
        {
            Grid bannerGrid = new Grid
            {
                Margin = new Thickness(-2)
            };

            TapGestureRecognizer bannerTap = new TapGestureRecognizer();
            bannerTap.Tapped += BannerImageTapped;
            bannerGrid.GestureRecognizers.Add(bannerTap);

            CachedImage bannerImage = new CachedImage
            {
                Margin = new Thickness(-5),
                CacheDuration = TimeSpan.FromDays(50),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LoadingPlaceholder = "loading",
                RetryCount = 3,
                RetryDelay = 600,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            bannerImage.SetBinding(CachedImage.AspectProperty, "Image_Aspect");
            bannerImage.SetBinding(CachedImage.SourceProperty, "imageUrl");

            bannerGrid.Children.Add(bannerImage);
            return bannerGrid;
        }


        /// <summary>
        /// Uses _Items[0].imagesView rather than the tapped cell. Two or more URLs show the first
        /// two, one URL shows only that one, and an empty array does nothing. For example,
        /// ["a.jpg","b.jpg","c.jpg"] shows a.jpg and b.jpg.
        /// </summary>
        private void BannerImageTapped(object sender, EventArgs e)
        {
            if (_Items[0].imagesView.Length >= 2)
            {

                var image = _Items[0].imagesView[0];
                var image_1 = _Items[0].imagesView[1];
                PhotoBrowser browser = new PhotoBrowser();

                browser.Photos = new List<Photo>
                {
                  new Photo
                  {
                   URL = image,
                   Title = "Clear Plastic Container With Lid"
                  },
                   new Photo
                  {
                   URL = image_1,
                   Title = "Clear Plastic Container With Lid"
                  },
                };


                browser.Show();
            }
            else if (_Items[0].imagesView.Length > 0)
            {

                var image = _Items[0].imagesView[0];

                PhotoBrowser browser = new PhotoBrowser();
                if (HelperMethods.CheckValue("isStockAllowoverride") == true)
                {

                    browser.Photos = new List<Photo>
                    {
                      new Photo
                      {
                       URL = image,
                       Title = "Clear Plastic Container With Lid"
                      }

                    };
                }
                else
                {
                    browser.Photos = new List<Photo>
                    {
                      new Photo
                      {
                       URL = image,
                       Title = "Clear Plastic Container With Lid"
                      }

                    };
                }

                browser.Show();


            }

        }


        /// <summary>
        /// Returns the non-empty entries sorted with culture-aware string.Compare, and an empty
        /// input array comes back unchanged. For example, ["c","","a"] returns ["a","c"]. A null
        /// array throws on Length.
        /// </summary>
        public string[] SortList(string[] list)
        {
            // Elapsed time is measured from the time of day in milliseconds and written to the
            // console at the end.
            double start = DateTime.Now.TimeOfDay.TotalMilliseconds;

            List<string> Animals = new List<string>();


            if (list.Length > 0)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i] != "")
                    {
                        Animals.Add(list[i]);
                        // Sorting after each add gives the same final order as a single sort after
                        // the loop.
                        Animals.Sort((a, b) => string.Compare(a, b));
                    }

                }

                list = Animals.ToArray();
            }

            double end = DateTime.Now.TimeOfDay.TotalMilliseconds;

            Console.WriteLine("Executed in: " + (end - start));
            return list;
        }


    }
}
