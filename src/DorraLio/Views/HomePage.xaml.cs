using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json.Linq;

using FFImageLoading.Forms;

using Microsoft.AppCenter.Crashes;

using DorraLio.Classes;
using DorraLio.Models;

namespace DorraLio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
	}
}
