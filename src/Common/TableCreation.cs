using System;
using System.Collections.Generic;
using System.Linq;
using DorraLio.BO;
using SQLite;
using Xamarin.Forms;

namespace DorraLio.Common
{
    /// <summary>
    /// Local SQLite store of the favourite products and galleries and of the recent search keywords,
    /// on the database the platform hands out through <see cref="ISQLiteDB"/>.
    /// </summary>
    public class TableCreation
    {
        /// <summary>
        /// Gets the platform's database connection, with its tables.
        /// </summary>
        private SQLiteConnection GetDatabase()
        {
            // CreateTable only creates a table that is missing, so running it on every call is
            // harmless and keeps both tables present before any query.
            var db = DependencyService.Get<ISQLiteDB>().GetConnection().GetConnection();
            db.CreateTable<FavoriteBO>();
            db.CreateTable<RecentSearchBO>();
            return db;
        }

        /// <summary>
        /// Product and gallery ids come from the API as "{GUID}"; they are stored without braces.
        /// </summary>
        private static string TrimId(string id)
        {
            // Null stays null. Braces and spaces are stripped from both ends in any mix, e.g. "{
            // AB12 }" → "AB12".
            return id?.TrimStart('{', ' ').TrimEnd('}', ' ');
        }

        /// <summary>
        /// Checks whether the product or gallery is a favourite.
        /// </summary>
        /// <param name="productId">The product or gallery id.</param>
        public bool CheckFavBO(string productId)
        {
            try
            {
                // The id is trimmed the same way as when stored, so "{X}" and "X" find the same
                // row.
                return GetDatabase().ExecuteScalar<int>("SELECT COUNT(*) FROM FavoriteBO WHERE productId = ?", TrimId(productId)) > 0;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
                // A database error counts as not a favourite.
                return false;
            }
        }

        /// <summary>
        /// Stores a favourite product or gallery (once per id).
        /// </summary>
        public void DB_storeFavProducts(FavoriteBO favoriteBO)
        {
            try
            {
                // This changes the caller's object, not a copy.
                favoriteBO.productId = TrimId(favoriteBO.productId);
                // Deleting first keeps one row per id. DeleteFavItem catches its own errors, so
                // the insert still runs if the delete fails.
                DeleteFavItem(favoriteBO.productId);
                GetDatabase().Insert(favoriteBO);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Removes the favourite with this product or gallery id.
        /// </summary>
        public void DeleteFavItem(string productId)
        {
            try
            {
                GetDatabase().Execute("DELETE FROM FavoriteBO WHERE productId = ?", TrimId(productId));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Removes the favourites selected on the favourites screen.
        /// </summary>
        public void DeleteFavBO(List<FavoriteBO> favoriteBOs)
        {
            try
            {
                var db = GetDatabase();
                // Rows are deleted by their ID key, not their productId, so the objects must be
                // rows read from this table.
                favoriteBOs.ForEach(x => db.Delete<FavoriteBO>(x.ID));
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Gets the favourites of a favourites screen, newest first.
        /// </summary>
        /// <param name="title">The screen title: the "cta_favourite_galleries" text lists the galleries, the "cta_favourite_products" text the products.</param>
        public List<FavoriteBO> GetFavoriteBO(string title)
        {
            try
            {
                // Any title other than the galleries text lists the products. A missing resource
                // throws and yields the empty list.
                bool isGallery = title == Application.Current.Resources["cta_favourite_galleries"].ToString();
                // A higher ID counts as newer.
                return GetDatabase().Table<FavoriteBO>().Where(x => x.isGallery == isGallery).OrderByDescending(x => x.ID).ToList();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
                return new List<FavoriteBO>();
            }
        }

        /// <summary>
        /// Stores a searched keyword as the most recent search (once per keyword).
        /// </summary>
        public void DB_storeSearchKeyWord(RecentSearchBO recentSearchBO)
        {
            try
            {
                var db = GetDatabase();
                // Matching ignores case, so storing "Sofa" replaces an earlier "sofa". Deleting
                // before inserting puts the keyword in a new row.
                db.Execute("DELETE FROM RecentSearchBO WHERE Search_Key = ? COLLATE NOCASE", recentSearchBO.Search_Keyword);
                db.Insert(recentSearchBO);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Gets the recent searches, newest first.
        /// </summary>
        public List<RecentSearchBO> GetRecentSearchBOList()
        {
            try
            {
                return GetDatabase().Table<RecentSearchBO>().OrderByDescending(x => x.ID).ToList();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
                return new List<RecentSearchBO>();
            }
        }

        /// <summary>
        /// Clears the search history.
        /// </summary>
        public void DeleteAllRecentSearches()
        {
            try
            {
                GetDatabase().DeleteAll<RecentSearchBO>();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
