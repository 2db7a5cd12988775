using Xamarin.Forms;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;

namespace DorraLio.Views
{
    public partial class HomePage : ContentPage
    {
    }
}
