using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DorraLio.Services;
//AppCenter
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using DorraLio.CustomControl;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePage : ContentPage, IAppRating
    {
        public MorePage()
        {
            InitializeComponent();
        }
        public async void RateApp()
        {
            try
            {
                DependencyService.Get<IAppRating>().RateApp();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
