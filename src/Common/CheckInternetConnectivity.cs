using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>
    /// Tells the view models whether the device can reach the internet before they call the API.
    /// </summary>
    public class CheckInternetConnectivity
    {
        /// <summary>
        /// Checks the network access; tells the user when there is none.
        /// </summary>
        /// <returns><c>true</c> if the internet can be reached.</returns>
        public bool CheckInternetConnection()
        {
            try
            {
                var access = Connectivity.NetworkAccess;
                if (access == NetworkAccess.Internet || access == NetworkAccess.ConstrainedInternet)
                    return true;
                DependencyService.Get<IMessage>()?.ShortAlert("No internet connection");
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            return false;
        }
    }
}
