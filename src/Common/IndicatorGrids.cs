using System;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>
    /// Dot indicators of the carousels. The digits of a name are the dot sizes left to right
    /// (3 small, 5 medium, 7 large): a carousel of more than five items shows a sliding window
    /// of five dots whose outer dots shrink where more items follow.
    /// </summary>
    public static class IndicatorGrids
    {
        private static readonly Color SelectedColor = Color.FromHex("#005EB8");
        private static readonly Color DotColor = Color.FromHex("#D8D8D8");

        // Window on the last item.
        public static Grid GetGrid35777() { return Dots("35777", 4); }
        // Window on the item before the last.
        public static Grid GetGrid35775() { return Dots("35775", 3); }
        // Window on the second item.
        public static Grid GetGrid57753() { return Dots("57753", 1); }
        // Window on the first item.
        public static Grid GetGrid77753() { return Dots("77753", 0); }
        // Window on an item in the middle.
        public static Grid GetGrid35753() { return Dots("35753", 2); }
        // Five items or fewer: one large dot per item.
        public static Grid GetGrid77777(int count, int position) { return Dots(new string('7', Math.Max(count, 0)), position); }

        // Five items or fewer on the sub-gallery screen: one medium dot per item.
        public static Grid GetGrid55555(int count, int position) { return Dots(new string('5', Math.Max(count, 0)), position); }

        /// <summary>
        /// A row of round dots, one per digit, the dot at <paramref name="selected"/> highlighted.
        /// </summary>
        private static Grid Dots(string sizes, int selected)
        {
            var grid = new Grid
            {
                ColumnSpacing = 6,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            try
            {
                // One auto-width column per digit. A selected index outside 0 to length - 1
                // highlights no dot.
                for (int i = 0; i < sizes.Length; i++)
                {
                    // A digit d gives a dot d + 3 across, so 3 → 6, 5 → 8 and 7 → 10; a corner
                    // radius of half that makes the box a circle.
                    double size = (sizes[i] - '0') + 3;
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    // The dot goes in column i, row 0.
                    grid.Children.Add(new BoxView
                    {
                        WidthRequest = size,
                        HeightRequest = size,
                        CornerRadius = size / 2,
                        BackgroundColor = i == selected ? SelectedColor : DotColor,
                        VerticalOptions = LayoutOptions.Center
                    }, i, 0);
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, and whatever dots were added so far are still
                // returned.
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            return grid;
        }
    }
}
