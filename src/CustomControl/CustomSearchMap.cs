using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// A map that marks the place searched for (an address, city or zip, or the current location) with a search pin.
    /// </summary>
    public class CustomSearchMap : Map
    {
        /// <summary>
        /// The callback runs only on a change, so setting an equal position again adds no pin.
        /// </summary>
        public static readonly BindableProperty SearchLocationProperty = BindableProperty.Create(nameof(SearchLocation), typeof(Position), typeof(CustomSearchMap), default(Position),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomSearchMap)bindable).ShowSearchPin((Position)newValue));

        private Pin searchPin;

        /// <summary>
        /// The place searched for; the default position (0, 0) means no search.
        /// </summary>
        public Position SearchLocation
        {
            get { return (Position)GetValue(SearchLocationProperty); }
            set { SetValue(SearchLocationProperty, value); }
        }

        private void ShowSearchPin(Position position)
        {
            // At most one search pin exists. Only that pin is removed, and the other pins stay.
            if (searchPin != null)
            {
                Pins.Remove(searchPin);
                searchPin = null;
            }
            // The default position clears the search pin and adds none.
            if (position != default(Position))
            {
                searchPin = new Pin { Label = "Search location", Position = position, Type = PinType.SearchResult };
                Pins.Add(searchPin);
            }
        }
    }
}
