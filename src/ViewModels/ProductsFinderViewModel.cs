/*
 * Drives the product finder's two-level list. The constructor builds seven filter groups, each
 * holding its values as FilterCategoryModel rows with their own tap commands, and shows the groups
 * under the finder title. Tapping a group points FilterList and FilterTitle at that group's values
 * and remembers the group in selectedCategory. Tapping a value toggles it and recomputes whether
 * its group has any value chosen. GoBack uses selectedCategory to choose between returning to the
 * groups and leaving the page, ResetFilters clears every mark, and ShowResults turns each group's
 * chosen keys into a comma-separated string and pushes the results page with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DorraLio.Common;
using DorraLio.Models;
using DorraLio.Views;
using Xamarin.Forms;

namespace DorraLio.ViewModels
{
    /// <summary>
    /// The product finder's filters: the groups and their values (the catalogue's facet keys), the values chosen,
    /// back, reset, and the results of the chosen values.
    /// </summary>
    public class ProductsFinderViewModel : BaseModel
    {
        #region "Class members"
        private const string ProductFinderTitle = "PRODUCT FINDER";
        /// <summary>
        /// Set once in the constructor and used by GoBack and ShowResults; a null value would only
        /// surface as an exception, caught and logged, when one of those commands runs.
        /// </summary>
        private INavigation currentNavObj;
        /// <summary>
        /// The group whose values are on screen, or null while the list of groups is shown; GoBack
        /// branches on it.
        /// </summary>
        private FilterCategoryModel selectedCategory;

        private List<FilterCategoryModel> _FilterCategories;
        private List<FilterCategoryModel> _FilterList;
        private string _FilterTitle;
        private ICommand _BackCommand;
        private ICommand _ResetCommand;
        private ICommand _ShowResultsCommand;
        #endregion

        #region "Properties"
        /// <summary>
        /// The seven filter groups, in the order of the results page's parameters.
        /// </summary>
        public List<FilterCategoryModel> FilterCategories { get { return _FilterCategories; } set { SetProperty(ref _FilterCategories, value); } }

        /// <summary>
        /// The rows shown: the groups, or the values of the open group.
        /// </summary>
        public List<FilterCategoryModel> FilterList { get { return _FilterList; } set { SetProperty(ref _FilterList, value); } }

        public string FilterTitle { get { return _FilterTitle; } set { SetProperty(ref _FilterTitle, value); } }
        public ICommand BackCommand { get { return _BackCommand; } set { SetProperty(ref _BackCommand, value); } }
        public ICommand ResetCommand { get { return _ResetCommand; } set { SetProperty(ref _ResetCommand, value); } }
        public ICommand ShowResultsCommand { get { return _ShowResultsCommand; } set { SetProperty(ref _ShowResultsCommand, value); } }
        #endregion

        #region "Constructor"
        public ProductsFinderViewModel(INavigation navigation)
        {
            try
            {
                currentNavObj = navigation;
                BackCommand = new Command(GoBack);
                ResetCommand = new Command(ResetFilters);
                ShowResultsCommand = new Command(ShowResults);

                // Each group's key is the parameter name that ShowResults asks SelectedKeys for,
                // so renaming a key here without matching that string gives that results argument
                // an empty string. The arrays alternate facet key and shown name, e.g. the
                // thickness array's six strings give three values: 3-8-in, 2cm and 3cm.
                FilterCategories = new List<FilterCategoryModel>
                {
                    CreateCategory("color", "Colors", new[] { "white", "White", "gray", "Gray", "beige", "Beige", "black", "Black", "brown", "Brown", "blue", "Blue", "taupe", "Taupe" }),
                    CreateCategory("finish", "Finishes", new[] { "polished", "Polished", "honed", "Honed", "matte", "Matte", "textured", "Textured" }),
                    CreateCategory("type", "Product Types", new[] { "tile", "Tile", "slab", "Slab", "porcelain", "Porcelain", "wood-look", "Wood Look", "stone-look", "Stone Look",
                        "natural-stone", "Natural Stone", "marble", "Marble", "travertine", "Travertine", "mosaics", "Mosaics", "quartz", "Quartz", "stone-slab", "Natural Stone Slab",
                        "marble-slab", "Marble Slab", "quartzite", "Quartzite", "outer-limits", "Outer Limits", "pavers", "Pavers", "coping", "Pool Coping" }),
                    CreateCategory("use", "Recommended Uses", new[] { "floor", "Floor", "wall", "Wall", "shower", "Shower", "countertop", "Countertop", "outdoor", "Outdoor" }),
                    CreateCategory("thickness", "Slab Thickness", new[] { "3-8-in", "3/8\"", "2cm", "2 cm", "3cm", "3 cm" }),
                    CreateCategory("size", "Tile Sizes", new[] { "3x12", "3\" x 12\"", "8x48", "8\" x 48\"", "12x24", "12\" x 24\"", "16x24", "16\" x 24\"", "24x48", "24\" x 48\"",
                        "hex-3", "3\" Hexagon", "jumbo-slab", "Jumbo Slab 130\" x 65\"" }),
                    CreateCategory("shape", "Tile Shapes", new[] { "rectangle", "Rectangle", "square", "Square", "hexagon", "Hexagon", "plank", "Plank" }),
                };

                FilterTitle = ProductFinderTitle;
                // The page starts on the group list; FilterList and FilterCategories are then the
                // same list object, which is what GoBack restores.
                FilterList = FilterCategories;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion

        #region "Public Function"
        /// <summary>
        /// Back: from a group to the groups, from the groups out of the product finder.
        /// </summary>
        public void GoBack(object obj)
        {
            try
            {
                // A non-null selectedCategory means a group's values are shown, so back goes up
                // one level instead of leaving the page.
                if (selectedCategory != null)
                {
                    selectedCategory = null;
                    FilterTitle = ProductFinderTitle;
                    FilterList = FilterCategories;
                }
                else
                {
                    // A page opened modally is closed with PopModalAsync, otherwise it is popped
                    // from the navigation stack; the returned task isn't awaited, so the method
                    // returns before navigation finishes.
                    if (currentNavObj.ModalStack.Count > 0) { currentNavObj.PopModalAsync(); } else { currentNavObj.PopAsync(); }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion

        #region "Private Function"
        // keysAndNames: facet key, shown name, facet key, shown name, ...
        private FilterCategoryModel CreateCategory(string parameter, string name, string[] keysAndNames)
        {
            // The group row: key is the results parameter and value the shown title; its value
            // list starts empty and the loop below fills it.
            FilterCategoryModel category = new FilterCategoryModel { key = parameter, value = name, FilterValues = new List<FilterCategoryModel>() };
            // The lambda captures this group, so each group's tap opens only its own values.
            category.SelectFilterCategory = new Command(() => OpenCategory(category));
            // Steps two strings at a time; the i + 1 bound drops a trailing unpaired key, so an
            // array of 5 strings gives 2 values.
            for (int i = 0; i + 1 < keysAndNames.Length; i += 2)
            {
                FilterCategoryModel filterValue = new FilterCategoryModel { key = keysAndNames[i], value = keysAndNames[i + 1] };
                // filterValue is declared inside the loop, so each command captures its own value,
                // together with the group, letting a toggle also update the group's mark.
                filterValue.SelectFilterCategory = new Command(() => SelectValue(category, filterValue));
                category.FilterValues.Add(filterValue);
            }
            return category;
        }

        private void OpenCategory(FilterCategoryModel category)
        {
            try
            {
                selectedCategory = category;
                // The title is the group name upper-cased, e.g. Tile Sizes becomes TILE SIZES.
                FilterTitle = category.value.ToUpper();
                // FilterList now points at the group's own list, so marks toggled on these rows
                // are the same objects SelectedKeys later reads.
                FilterList = category.FilterValues;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void SelectValue(FilterCategoryModel category, FilterCategoryModel filterValue)
        {
            try
            {
                // A second tap on the same value clears it, so values behave as independent
                // checkboxes.
                filterValue.IsSelected = !filterValue.IsSelected;
                // The group is marked while at least one of its values is; this is recomputed from
                // all values each time rather than kept as a count.
                category.IsSelected = category.FilterValues.Any(x => x.IsSelected);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ResetFilters(object obj)
        {
            try
            {
                // Clears the marks in place without rebuilding the lists or returning to the
                // groups, so FilterList and FilterTitle stay as they are.
                FilterCategories.ForEach(category =>
                {
                    category.FilterValues.ForEach(x => x.IsSelected = false);
                    category.IsSelected = false;
                });
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        // the chosen keys of a group, comma-separated ("" when none: no constraint)
        private string SelectedKeys(string parameter)
        {
            // Finds the group by key; an unknown parameter finds no group and gives an empty
            // string.
            FilterCategoryModel category = FilterCategories.FirstOrDefault(x => x.key == parameter);
            // Keys join in list order, not in tap order: choosing Gray and then White in Colors
            // gives "white,gray".
            return category == null ? string.Empty : string.Join(",", category.FilterValues.Where(x => x.IsSelected).Select(x => x.key));
        }

        private void ShowResults(object obj)
        {
            try
            {
                // The seven strings go to the results page by position in this order; a group with
                // nothing chosen passes an empty string. The push isn't awaited.
                currentNavObj.PushAsync(new ProductFinderResults(SelectedKeys("color"), SelectedKeys("finish"), SelectedKeys("type"), SelectedKeys("use"), SelectedKeys("thickness"), SelectedKeys("size"), SelectedKeys("shape")));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion
    }
}
