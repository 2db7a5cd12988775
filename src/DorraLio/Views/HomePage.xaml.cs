using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json.Linq;

using FFImageLoading.Forms;

using Microsoft.AppCenter.Crashes;

using DorraLio.Models;

namespace DorraLio.Views
{
	public partial class HomePage : ContentPage
	{
	}
}
