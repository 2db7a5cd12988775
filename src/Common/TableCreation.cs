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
        private static readonly object tablesLock = new object();
        private static SQLiteConnectionWithLock connectionWithTables;

        /// <summary>
        /// Gets the platform's database connection, creating the tables the first time.
        /// </summary>
        private SQLiteConnectionWithLock GetDatabase()
        {
            var sqliteDB = DependencyService.Get<ISQLiteDB>();
            if (sqliteDB == null)
                throw new InvalidOperationException("No ISQLiteDB is registered: the local database is unavailable.");
            var connection = sqliteDB.GetConnection().GetConnection();
            lock (tablesLock)
            {
                if (!ReferenceEquals(connectionWithTables, connection))
                {
                    using (connection.Lock())
                    {
                        connection.CreateTable<FavoriteBO>();
                        connection.CreateTable<RecentSearchBO>();
                    }
                    connectionWithTables = connection;
                }
            }
            return connection;
        }

        /// <summary>
        /// Product and gallery ids come from the API as "{GUID}"; they are stored without braces.
        /// </summary>
        private static string TrimId(string id)
        {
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
                if (string.IsNullOrWhiteSpace(productId))
                    return false;
                var db = GetDatabase();
                using (db.Lock())
                {
                    return db.ExecuteScalar<int>("SELECT COUNT(*) FROM FavoriteBO WHERE productId = ? COLLATE NOCASE", TrimId(productId)) > 0;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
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
                if (favoriteBO == null || string.IsNullOrWhiteSpace(favoriteBO.productId))
                    return;
                favoriteBO.productId = TrimId(favoriteBO.productId);
                var db = GetDatabase();
                using (db.Lock())
                {
                    db.RunInTransaction(() =>
                    {
                        db.Execute("DELETE FROM FavoriteBO WHERE productId = ? COLLATE NOCASE", favoriteBO.productId);
                        db.Insert(favoriteBO);
                    });
                }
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
                if (string.IsNullOrWhiteSpace(productId))
                    return;
                var db = GetDatabase();
                using (db.Lock())
                {
                    db.Execute("DELETE FROM FavoriteBO WHERE productId = ? COLLATE NOCASE", TrimId(productId));
                }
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
                if (favoriteBOs == null || favoriteBOs.Count == 0)
                    return;
                var db = GetDatabase();
                using (db.Lock())
                {
                    db.RunInTransaction(() => favoriteBOs.ForEach(x => db.Delete<FavoriteBO>(x.ID)));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Gets the favourites of a favourites screen, newest first.
        /// </summary>
        /// <param name="title">The screen title: the "cta_favourite_products" text lists the products,
        /// the "cta_favourite_galleries" text the galleries, any other title both.</param>
        public List<FavoriteBO> GetFavoriteBO(string title)
        {
            try
            {
                bool? galleries = null;
                if (!string.IsNullOrWhiteSpace(title))
                {
                    if (title == ResourceText("cta_favourite_galleries"))
                        galleries = true;
                    else if (title == ResourceText("cta_favourite_products"))
                        galleries = false;
                }
                var db = GetDatabase();
                using (db.Lock())
                {
                    var favorites = db.Table<FavoriteBO>();
                    if (galleries.HasValue)
                    {
                        bool isGallery = galleries.Value;
                        favorites = favorites.Where(x => x.isGallery == isGallery);
                    }
                    return favorites.OrderByDescending(x => x.ID).ToList();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
                return new List<FavoriteBO>();
            }
        }

        private static string ResourceText(string key)
        {
            try
            {
                return Convert.ToString(Application.Current?.Resources?[key]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Stores a searched keyword as the most recent search (once per keyword).
        /// </summary>
        public void DB_storeSearchKeyWord(RecentSearchBO recentSearchBO)
        {
            try
            {
                if (recentSearchBO == null || string.IsNullOrWhiteSpace(recentSearchBO.Search_Keyword))
                    return;
                recentSearchBO.Search_Keyword = recentSearchBO.Search_Keyword.Trim();
                var db = GetDatabase();
                using (db.Lock())
                {
                    db.RunInTransaction(() =>
                    {
                        db.Execute("DELETE FROM RecentSearchBO WHERE Search_Key = ? COLLATE NOCASE", recentSearchBO.Search_Keyword);
                        db.Insert(recentSearchBO);
                    });
                }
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
                var db = GetDatabase();
                using (db.Lock())
                {
                    return db.Table<RecentSearchBO>().OrderByDescending(x => x.ID).ToList();
                }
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
                var db = GetDatabase();
                using (db.Lock())
                {
                    db.DeleteAll<RecentSearchBO>();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
