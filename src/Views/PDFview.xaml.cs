/*
 * Displays a PDF info sheet from a URL. The URL constructor sets it as the viewer source, and on
 * Android it also starts a download. While downloading, a progress popup is shown, the file is
 * saved locally by FileManager, and the viewer's Uri is pointed at the local path. OnAppearing
 * adds iOS safe-area padding, and tapping close pops the page off the modal stack.
 */
using System;
using DorraLio.Common;
using DorraLio.Views.Popup;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFview : ContentPage
    {
       string productInfoSheetURL;
        PdfDocEntity _pdfDocEntity;
        /// <summary>
        /// One popup instance is reused for every download; its IsProgressBarVisible flag keeps it
        /// from being pushed twice and tells the cleanup code whether it must be removed.
        /// </summary>
        readonly Popup_ProgressBar progressBar = new Popup_ProgressBar();
        public PDFview()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Reads HomePage.safeAreaInset, so those insets must be filled in before this
                    // page appears.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    this.Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }

                
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        public PDFview(string productInfoSheetURL)
        {
            InitializeComponent();
            this.productInfoSheetURL = productInfoSheetURL;
            if (Device.RuntimePlatform == Device.iOS)
            {
                pdfView.Source = this.productInfoSheetURL;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                pdfView.Source = this.productInfoSheetURL;
                // Async void, started without awaiting, so the constructor returns before the
                // download ends; all errors are caught inside the method.
                DownloadInfoSheet();
            }
        }

        public async void DownloadInfoSheet()
        {
            try
            {
               CheckInternetConnectivity connectivity = new CheckInternetConnectivity();

                // With no connection nothing is downloaded and the viewer keeps the remote Source
                // set in the constructor.
                if (connectivity.CheckInternetConnection())
                {
                    if (!progressBar.IsProgressBarVisible)
                    {
                        progressBar.IsProgressBarVisible = true;
                        await PopupNavigation.Instance.PushAsync(progressBar, true);
                    }
                    // Every download uses the fixed name "pdfview", which is also the name used to
                    // build the local path handed to the viewer.
                    _pdfDocEntity = new PdfDocEntity
                    {
                        FileName = "pdfview",
                        Url = productInfoSheetURL
                    };

                    await FileManager.DownloadDocumentsAsync(_pdfDocEntity);
                    pdfView.Uri = FileManager.GetFilePathFromRoot(_pdfDocEntity.FileName);
                }

                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    // Removal only runs when the popup stack is non-empty.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Same teardown as the success path, so a failed download does not leave the
                // progress popup on screen.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                 // Closes by popping the modal stack, so this page must have been pushed modally.
                 this.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

    }
}
