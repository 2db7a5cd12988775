/*
 * Carries one featured category: its text, its tiles and the look of its tab. Each setter stores
 * through BaseModel.SetProperty, which raises PropertyChanged only when the new value differs, so
 * setting IsSelected to its current value refreshes nothing.
 */
using System.Collections.Generic;
using DorraLio.Common;
using Xamarin.Forms;

namespace DorraLio.BO
{
    /// <summary>
    /// Featured category tab of the home page with its tiles.
    /// </summary>
    public class FeatureCategoriesList : BaseModel
    {
        private string _headline;
        private string _description;
        private List<ProductType> _featuredProductsList;
        private double _FeaturedProductTypeWidth;
        private bool _IsSelected;
        private double _BottomLineHeight;
        private Color _TextColor;

        public string headline { get => _headline; set => SetProperty(ref _headline, value); }
        public string description { get => _description; set => SetProperty(ref _description, value); }
        /// <summary>
        /// Only assigning a different list notifies the bindings; adding to or removing from the
        /// same List instance raises no change, since SetProperty compares lists by reference.
        /// </summary>
        public List<ProductType> featuredProductsList { get => _featuredProductsList; set => SetProperty(ref _featuredProductsList, value); }

        // Tab state, set by the app.
        public double FeaturedProductTypeWidth { get => _FeaturedProductTypeWidth; set => SetProperty(ref _FeaturedProductTypeWidth, value); }
        public bool IsSelected { get => _IsSelected; set => SetProperty(ref _IsSelected, value); }
        public double BottomLineHeight { get => _BottomLineHeight; set => SetProperty(ref _BottomLineHeight, value); }
        public Color TextColor { get => _TextColor; set => SetProperty(ref _TextColor, value); }
    }
}
