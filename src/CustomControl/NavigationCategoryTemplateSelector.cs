using Xamarin.Forms;

namespace DorraLio.CustomControl
{
    /// <summary>
    /// Template of the home page's featured category tabs (FeatureCategoriesList items):
    /// every category tab is drawn by LoadData, set in the page's XAML resources.
    /// </summary>
    public class NavigationCategoryTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LoadData { get; set; }

        /// <summary>
        /// Every item gets the same template, whatever its type; until the XAML sets LoadData this
        /// returns null.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return LoadData;
        }
    }
}
