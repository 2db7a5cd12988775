using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DorraLio.Views.Popup
{
    /// <summary>
    /// Busy indicator the view models show over the page while they load from the API.
    /// </summary>
    public class Popup_ProgressBar : PopupPage
    {
        private readonly ActivityIndicator activityIndicator;
        private bool _IsProgressBarVisible;

        public Popup_ProgressBar()
        {
            // Loading can't be dismissed by tapping around it.
            CloseWhenBackgroundIsClicked = false;
            activityIndicator = new ActivityIndicator
            {
                IsRunning = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Content = activityIndicator;
        }

        /// <summary>
        /// Gets or sets whether the popup is shown; the indicator runs while it is.
        /// </summary>
        public bool IsProgressBarVisible
        {
            get { return _IsProgressBarVisible; }
            set
            {
                _IsProgressBarVisible = value;
                activityIndicator.IsRunning = value;
            }
        }
    }
}
