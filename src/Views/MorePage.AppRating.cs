/*
 * Lets MorePage fulfil IAppRating by handing the rating request to the IAppRating implementation
 * that DependencyService resolves for the running platform.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
//AppCenter
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using DorraLio.CustomControl;

namespace DorraLio.Views
{
    public partial class MorePage : ContentPage, IAppRating
    {
        public async void RateApp()
        {
            try
            {
                DependencyService.Get<IAppRating>().RateApp();
            }
            catch (Exception ex)
            {
                // Any exception is logged as text and swallowed, so a failed rating request never
                // reaches the caller.
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

    }
}
