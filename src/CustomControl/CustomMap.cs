using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// The showroom map: its pins come from ItemsSource, and it recentres on MapPosition when that changes.
    /// </summary>
    public class CustomMap : CustomSearchMap
    {
        /// <summary>
        /// The callback runs only when the value changes, so setting the same position again does
        /// not recentre the map.
        /// </summary>
        public static readonly BindableProperty MapPositionProperty = BindableProperty.Create(nameof(MapPosition), typeof(Position), typeof(CustomMap), default(Position),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomMap)bindable).MoveToPosition((Position)newValue));

        public Position MapPosition
        {
            get { return (Position)GetValue(MapPositionProperty); }
            set { SetValue(MapPositionProperty, value); }
        }

        // Recentres the map, keeping the zoom it has (20 miles around the centre before any move).
        private void MoveToPosition(Position position)
        {
            // (0, 0) means no position, so the map stays where it is.
            if (position == default(Position))
            {
                return;
            }
            // LastMoveToRegion is null until the first move. Reusing its degree spans keeps the
            // current zoom.
            MapSpan region = LastMoveToRegion;
            MoveToRegion(region != null
                ? new MapSpan(position, region.LatitudeDegrees, region.LongitudeDegrees)
                : MapSpan.FromCenterAndRadius(position, Distance.FromMiles(20)));
        }
    }
}
