/*
 * Manages the favorites list for the title given to the constructor. GetFav loads the stored
 * favorites into favoriteBOs, sizes each item's image from the screen dimensions, and sets the
 * empty-text and bin-icon flags. EditTapped shows or hides selection markers on every item.
 * SelectFavorite and UnselectFavorite toggle one item and recount the selection to switch the
 * remove label, its color and which bin icon is visible. deleteSelectedItems deletes the marked
 * items from storage and reloads the list the same way GetFav does. Each method catches its own
 * exceptions and logs them instead of rethrowing.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.ViewModels
{
    public class FavoriteViewModel : Models.FavoriteModel
    {
        /// <summary>
        /// Key passed to GetFavoriteBO on both load and reload; the parameterless constructor
        /// leaves it null.
        /// </summary>
        string title;
        bool isFav;

        public FavoriteViewModel(string title)
        {
            this.title = title;
        }
        public FavoriteViewModel()
        {

        }
        public void GetFav()
        {
            try
            {


                // The label and color are reset before the query, so they hold these values even
                // when loading fails.
                remove_text = "Add more";
                removeTextColor = (Color)Application.Current.Resources["dorralio_blue"];
                var favorites = new Common.TableCreation().GetFavoriteBO(title);
                if (favorites != null)
                {
                    favoriteBOs = new System.Collections.ObjectModel.ObservableCollection<BO.FavoriteBO>(favorites);

                    // Image height is 21.5% of the larger screen side and the icon height 35% of
                    // that; for an 800 by 400 screen, 800 * 0.215 = 172 and 172 * 0.35 = 60.2.
                    favoriteBOs.ForEach(x => { x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215; x.NewicHeight = x.Product_Image_hight * 0.35; });
                    // A non-empty list leaves the bin flags as they were; only the empty case
                    // forces the grey bin.
                    if (favoriteBOs.Count != 0)
                        NoFavoritesTextVisibleState = false;
                    else
                    {
                        NoFavoritesTextVisibleState = true;
                        ic_grey_bin_visiblity = true;
                        ic_blue_bin_visiblity = false;
                    }

                }
                else { NoFavoritesTextVisibleState = true; }

            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }

        internal void SelectFavorite(BO.FavoriteBO favorite)
        {
            try
            {
                // Every item with a matching ID is marked, and the count covers the whole list, so
                // with two items already selected, selecting a third shows "3 selected".
                favoriteBOs.Where(x => x.ID == favorite.ID).ForEach(x => { x.ic_unselected_visiblity = false; x.ic_selected_visiblity = true; });
                int count = favoriteBOs.Where(x => x.ic_selected_visiblity).Count();
                if (count > 0)
                {
                    remove_text = count.ToString() + " selected";
                    ic_grey_bin_visiblity = false;
                    ic_blue_bin_visiblity = true;
                    removeTextColor = (Color)Application.Current.Resources["dorralio_blue"];
                }
                else
                {
                    // With nothing selected, the label text and color come from app resources
                    // instead of the fixed "Add more" set by GetFav.
                    removeTextColor = (Color)Application.Current.Resources["az_avaliable_color"];
                    remove_text = Application.Current.Resources["remove_text"].ToString();
                    ic_grey_bin_visiblity = true;
                    ic_blue_bin_visiblity = false;
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        internal void UnselectFavorite(BO.FavoriteBO favorite)
        {
            try
            {
                // This mirrors SelectFavorite, but it clears the mark, so the count can drop to
                // zero and restore the resource label.
                favoriteBOs.Where(x => x.ID == favorite.ID).ForEach(x => { x.ic_unselected_visiblity = true; x.ic_selected_visiblity = false; });
                int count = favoriteBOs.Where(x => x.ic_selected_visiblity).Count();
                if (count > 0)
                {
                    remove_text = count.ToString() + " selected";
                    ic_grey_bin_visiblity = false;
                    ic_blue_bin_visiblity = true;
                    removeTextColor = (Color)Application.Current.Resources["dorralio_blue"];
                }
                else
                {
                    remove_text = Application.Current.Resources["remove_text"].ToString();
                    ic_grey_bin_visiblity = true;
                    ic_blue_bin_visiblity = false;
                    removeTextColor = (Color)Application.Current.Resources["az_avaliable_color"];
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// True puts every item in the unselected state, which clears any earlier selection; false
        /// hides both markers. The label and bin flags are not recalculated here.
        /// </summary>
        internal void EditTapped(bool isEdit)
        {
            try
            {
                if (isEdit)
                    favoriteBOs.ForEach(x => { x.ic_unselected_visiblity = true; x.ic_selected_visiblity = false; });
                else
                    favoriteBOs.ForEach(x => { x.ic_unselected_visiblity = false; x.ic_selected_visiblity = false; });
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        internal void deleteSelectedItems()
        {
            try
            {
                // The selection is copied to a list first because favoriteBOs is replaced by the
                // reload below.
                var selectedFavorites = favoriteBOs.Where(x => x.ic_selected_visiblity).ToList();
                new Common.TableCreation().DeleteFavBO(selectedFavorites);
                // A new collection instance replaces the old one rather than items being removed
                // one by one.
                favoriteBOs = new System.Collections.ObjectModel.ObservableCollection<BO.FavoriteBO>(new Common.TableCreation().GetFavoriteBO(title));
                // The same sizing as GetFav is applied, so reloaded items match the first load.
                favoriteBOs.ForEach(x => { x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215; x.NewicHeight = x.Product_Image_hight * 0.35; });

                // Only the empty result changes the flags; a remaining non-empty list keeps the
                // current label and bin state.
                if (favoriteBOs.Count == 0)
                {
                    NoFavoritesTextVisibleState = true;
                    ic_grey_bin_visiblity = true;
                    ic_blue_bin_visiblity = false;
                }

            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
