/*
 * Code-behind for a page that shows product details HTML in a web view and handles its links,
 * images, sharing and closing. The second constructor rewrites relative image sources, wraps the
 * details in a page script that makes images clickable, and registers an action that shows a
 * received image URL in a full-screen photo browser. Web links are sent to the system browser
 * instead of loading inline. The product URL and info-sheet link are stored by the constructor and
 * used later by the share and info-sheet handlers.
 */
namespace DorraLio.Views
{
    using DorraLio.CustomControl;
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System.Collections.Generic;
    using Stormlion.PhotoBrowser;
    using System.Threading.Tasks;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationSheetPage : ContentPage
    {
        /// <summary>
        /// Builds only the XAML layout; no HTML, title or links are set, so share and info-sheet
        /// handlers have null values to work with.
        /// </summary>
        public InformationSheetPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Sizes the top spacer and bottom padding from insets held by HomePage, so
                    // they are only correct if HomePage has filled safeAreaInset first.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    this.Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private string RemoveStyle(string html)
        {
            XDocument doc = XDocument.Parse(html);
            doc.Descendants().Attributes("style").Remove();

            return doc.ToString();
        }

        string productDetails,product_info_sheet,product_url;
        /// <summary>
        /// Any exception is logged and swallowed, so the page can still open with only part of its
        /// content or button state set.
        /// </summary>
        public InformationSheetPage(string productDetails, string title, string product_info_sheet = null, string product_url=null)
        {
            try
            {
                InitializeComponent();
                this.product_url = product_url;
                this.product_info_sheet = product_info_sheet;
                // This stores the parameter before the rewrite below, so the field keeps the
                // original HTML with unchanged image paths.
                this.productDetails = productDetails;

                lbl_Title.Text = title;
                // Once any source starts with /~/, every src="/ is rewritten, not only those. With
                // site_url S, src="/~/a.png" becomes src="S~/a.png", the leading slash being
                // replaced.
                if (productDetails.Contains("src=\"/~/"))
                 productDetails= productDetails.Replace("src=\"/", "src=\"" + App.site_url);

                HtmlWebViewSource html = new HtmlWebViewSource();
                // Braces are doubled because this is an interpolated string. On load the script
                // strips inline styles from every img and makes a click pass the image's src to
                // invokeCSharpAction; the try/catch keeps the page working if that function is not
                // defined.
                html.Html =$@"<head>
                                <link rel = ""stylesheet"" href = ""default.css"">
                <meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/>
                                  </head>
<body><script type=""text/javascript"">
window.onload = function() {{

   var images=document.getElementsByTagName('img');
 var imageList = Array.prototype.slice.call(images);
imageList.forEach(myFunction);

function myFunction(item, index) {{
   item.removeAttribute('style'); 
  item.addEventListener('click', function (e) {{
        
         invokeCSCode(item.src);
  }});
}}

}};


      function invokeCSCode(data) {{
            try {{
                invokeCSharpAction(data);
            }}
            catch (err) {{
            }}
        }}
               </script> {productDetails}</body>"; 

                HtmlDetailsWebView.Source = html;
                HtmlDetailsWebView.Navigating += HtmlDetailsWebView_Navigating;

                 // Runs on the main thread because it creates UI. Each non-blank string received
                 // opens a one-photo browser titled with the page title; the action button closes
                 // it.
                 HtmlDetailsWebView.RegisterAction(data =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (!string.IsNullOrWhiteSpace(data))
                        {
                           
                            PhotoBrowser photoBrowser = new PhotoBrowser();
                            List<Photo> photos = new List<Photo>(); 
                            photos.Add(new Photo { Title = lbl_Title.Text, URL = data ,Subtitle=string.Empty});
                            photoBrowser.Photos = photos;
                            photoBrowser.StartIndex = 0;    
                            photoBrowser.iOS_ZoomPhotosToFill = false;

                            photoBrowser.PageTitle = lbl_Title.Text;
                            photoBrowser.PageTitleFont = (string)Application.Current.Resources["Montserrat-Medium"];
                            photoBrowser.PageTitleFontSize = 17;

                            photoBrowser.ImageTitleFont = (string)Application.Current.Resources["Arial-Bold"];
                            photoBrowser.ImageTitleFontSize = 17;


                            photoBrowser.ImageSubtitleFont = (string)Application.Current.Resources["Arial-Regular"];
                            photoBrowser.ImageSubtitleFontSize = 17;

                            photoBrowser.CountSummaryFont = (string)Application.Current.Resources["Arial-Regular"];
                            photoBrowser.CountSummaryFontSize = 12;
                            photoBrowser.EnableGrid = false;

                            photoBrowser.ActionButtonPressed = (new Action<int>((index) =>
                            {
                                PhotoBrowser.Close();
                            }));

                            photoBrowser.Show();
                        }
                    });
                });


                
                // The info-sheet button shows only when the title matches the
                // cta_product_information resource case-insensitively and a sheet link is given;
                // the web view then gets a 60-unit bottom margin to leave room for the button.
                if (title.ToLower().Equals(Application.Current.Resources["cta_product_information"].ToString().ToLower()))
                {
                    if (!string.IsNullOrWhiteSpace(product_info_sheet))
                    {
                        ProductInfoSheetBtn.IsVisible = true;
                        HtmlDetailsWebView.Margin = new Thickness(12, 0, 12, 60);
                    }
                    else
                        ProductInfoSheetBtn.IsVisible = false;
                }
                else
                    ProductInfoSheetBtn.IsVisible = false;
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        bool isOpeningLink = false;
        /// <summary>
        /// Cancels any navigation whose URL starts with "http" (this includes https) and opens it
        /// with the system launcher; other URLs load in the web view as usual. isOpeningLink drops
        /// further link taps while one launch is still being awaited, and it is reset on failure so
        /// later links still work.
        /// </summary>
        async void HtmlDetailsWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(e.Url) && e.Url.ToLower().StartsWith("http"))
                {
                    e.Cancel = true;
                    if (isOpeningLink == false)
                    {
                        isOpeningLink = true;
                        await Launcher.OpenAsync(new Uri(e.Url));
                        isOpeningLink = false;
                    }
                }
            }
            catch (Exception ex)
            {
                isOpeningLink = false;
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Pops a modal if any modal is on the stack, otherwise the navigation stack; the
                // returned task is not awaited, so errors it raises later are not caught here.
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
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        async void shareTapped(object sender, EventArgs e)
        {
           await ShareProductDetails(product_url);
        }

        public async Task ShareProductDetails(string uri)
        {
            try
            {
                var req = new ShareTextRequest { Uri = uri };

                // On iOS tablets the share sheet is a popover anchored to these bounds, a
                // zero-size point at the bottom centre. A 768 by 1024 screen gives (384, 1024, 0,
                // 0); other devices pass Empty.
                req.PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS &&
                    DeviceInfo.Idiom == DeviceIdiom.Tablet
                    ? new System.Drawing.Rectangle(Convert.ToInt32(App.screen_width / 2),
                     Convert.ToInt32(App.screen_height), 0, 0)
                    : System.Drawing.Rectangle.Empty;

                await Share.RequestAsync(req);
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        async void cta_product_information_sheet_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The button is only visible when product_info_sheet is non-blank, so this
                // normally gets a non-empty link; open failures are logged.
                await Launcher.OpenAsync(product_info_sheet);
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

    }
}
