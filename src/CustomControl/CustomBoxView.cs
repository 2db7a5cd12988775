using Xamarin.Forms;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// The thin grey border line under tabs (home featured categories, products tabs):
    /// a BoxView one line high unless the layout asks for another height.
    /// </summary>
    public class CustomBoxView : BoxView
    {
        public CustomBoxView()
        {
            // The line is half a unit high on iOS and one unit elsewhere; End keeps it at the
            // bottom of its cell.
            HeightRequest = Device.RuntimePlatform == Device.iOS ? 0.5 : 1;
            VerticalOptions = LayoutOptions.End;
        }
    }
}
