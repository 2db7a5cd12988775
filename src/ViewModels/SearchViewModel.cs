/*
 * Runs a search screen: on construction it loads recent search keywords from local storage, and it
 * can fetch a list of suggestion terms from a web API and filter them locally as the user types.
 * The product and gallery tab handlers filter a full result collection by flag, keep one entry per
 * display name, swap the tab colours and show a no-results message when nothing matches. The
 * suggestions cache, the last search key and the retry counter are shared across calls. A call to
 * getPredictiveSearchResult with isFirst true must load the cache before later calls can filter
 * anything.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Globalization;

namespace DorraLio.ViewModels
{
    public class SearchViewModel : SearchModel
    {
        #region "Variable"
        /// <summary>
        /// Set by getPredictiveSearchResult on each call; the tab handlers put it into the
        /// no-results message and show that message only when it is not blank.
        /// </summary>
        public string key;
        /// <summary>
        /// Source collection the tab handlers filter; SearchBOsList is rebuilt from it on every tab
        /// switch.
        /// </summary>
        private ObservableCollection<ProductFinderResultsBO> SearchAllResult = new ObservableCollection<ProductFinderResultsBO>();
        /// <summary>
        /// Suggestion terms from the API; starts empty, so filtering before a load yields no
        /// suggestions rather than failing on null.
        /// </summary>
        private List<string> SearchTextResult = new List<string>();
        /// <summary>
        /// Counts retries after a failed API response; reset to zero on success and when giving up.
        /// </summary>
        private int retrycount;
        #endregion
        #region "Contructor"
        /// <summary>
        /// Exceptions are logged so that creating the view model never throws.
        /// </summary>
        public SearchViewModel()
        {
            try
            {
                IsProductTabVisible = true;
                getRecentSearchKeyWord();
                ClearSearchHistoryCommand = new Command(ClearSearchHistory);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion
        #region "Private Function"
        private void GalleryTapClick(object obj)
        {

            try
            {
                IsProductTabVisible = false;
                GalleryTabBgColor = Color.White;
                GalleryTabtextColor = Color.Black;

                ProductsTabBgColor = Color.Black;
                ProductsTabTextColor = Color.White;

                if (SearchBOsList != null && SearchBOsList.Count > 0)
                {
                    // Grouping by displayName keeps only the first item for each name, so two
                    // gallery entries both named "Oak" show once.
                    SearchBOsList = new ObservableCollection<ProductFinderResultsBO>(SearchAllResult?.Where(x => x.isGallery).GroupBy(p => p.displayName).Select(g => g.FirstOrDefault()).ToList());
                    searchnoresultVisiblity = false;
                    noresulttext = "";
                }

                // Runs after the rebuild above, so an empty filtered list also gets the message.
                if (SearchBOsList == null || SearchBOsList.Count == 0)
                {
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        noresulttext = "Sorry, your search for '" + key + "' returned no results for Galleries. \n \nPlease go back and enter a different keyword or use our Product Finder to track down what you’re looking for.";
                        searchnoresultVisiblity = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }

        }

        private void ProductTapClick(object obj)
        {
            try
            {
                IsProductTabVisible = true;

                GalleryTabBgColor = Color.Black;
                GalleryTabtextColor = Color.White;

                ProductsTabBgColor = Color.White;
                ProductsTabTextColor = Color.Black;

                if (SearchAllResult != null && SearchAllResult.Count > 0)
                {
                    SearchBOsList = new ObservableCollection<ProductFinderResultsBO>(SearchAllResult?.Where(x => x.isProduct).GroupBy(p => p.displayName).Select(g => g.FirstOrDefault()).ToList());
                    searchnoresultVisiblity = false;
                    noresulttext = "";
                }

                if (SearchBOsList == null || SearchBOsList.Count == 0)
                {
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        searchnoresultVisiblity = true;
                        noresulttext = "Sorry, your search for '" + key + "' returned no results for Products. \n \nPlease go back and enter a different keyword or use our Product Finder to track down what you’re looking for.";
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// An empty store still gets a new empty collection, so bindings never see null; the
        /// no-results message is hidden in both branches. There is no try block here, so storage
        /// errors reach the caller.
        /// </summary>
        public void getRecentSearchKeyWord()
        {
            TableCreation tableCreation = new TableCreation();
            List<RecentSearchBO> recentSearchList = tableCreation.GetRecentSearchBOList();
            if (recentSearchList != null && recentSearchList.Count > 0)
            {
                recentSearchBOsList = new ObservableCollection<RecentSearchBO>(recentSearchList);
                searchkeywordVisiblity = false;
                IsRecentSearchListviewVisible = true;
                searchnoresultVisiblity = false;
            }
            else
            {
                recentSearchBOsList = new ObservableCollection<RecentSearchBO>();
                searchkeywordVisiblity = true;
                IsRecentSearchListviewVisible = false;
                searchnoresultVisiblity = false;
            }
        }
        /// <summary>
        /// Reloads after deleting so the screen switches to its empty state.
        /// </summary>
        private void ClearSearchHistory(object obj)
        {
            try
            {
                TableCreation tableCreation = new TableCreation();
                tableCreation.DeleteAllRecentSearches();
                getRecentSearchKeyWord();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion
        #region "Public Function"

        /// <summary>
        /// Splits on single spaces and skips blank pieces, so runs of spaces collapse: "oak  table"
        /// becomes "Oak Table". Only the first character is raised; the rest of each word stays as
        /// given.
        /// </summary>
        public string ToUpperEveryWord(string s)
        {
            try
            {
                if (string.IsNullOrEmpty(s))
                {
                    return string.Empty;
                }
                string[] words = s.Split(' ');
                string result = "";

                foreach (string word in words)
                {
                    if (!string.IsNullOrWhiteSpace(word))
                    {
                        if (word.Trim().Length > 1)
                        {
                            result += char.ToUpper(word[0]) + word.Substring(1) + " ";
                        }
                        else
                        {
                            result += Char.ToUpper(word[0]) + " ";
                        }
                    }
                }
                return result.Trim();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
       
        /// <summary>
        /// With isFirst true it only loads the suggestion cache; otherwise it only filters that
        /// cache by SearchKey into SearchTextList.
        /// </summary>
        public async Task getPredictiveSearchResult(string SearchKey, bool isFirst = false)
        {
            try
            {
                key = SearchKey;
                // A fixed culture makes title-casing the same on every device.
                CultureInfo cultureInfo = new CultureInfo("en-US", false);
                TextInfo textInfo = cultureInfo.TextInfo;
                if (isFirst)
                {
                    CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                    // With no connection nothing is fetched and the old cache is kept.
                    if (checkInternetConnectivity.CheckInternetConnection())
                    {
                        try
                        {
                            HttpClient client = new HttpClient();

                            HttpResponseMessage PredictiveSearchResult = await client.GetAsync(Constant.predictive_search_API_Url);
                            
                            if (PredictiveSearchResult.IsSuccessStatusCode)
                            {
                                string PredictiveSearchContent = await PredictiveSearchResult.Content.ReadAsStringAsync();
                                // The body is a JSON string that itself holds a JSON array, so it
                                // is parsed twice: first to that inner text, then to the list.
                                String response = JsonConvert.DeserializeObject<string>(PredictiveSearchContent);
                                SearchTextResult = JsonConvert.DeserializeObject<List<String>>(response);
                                retrycount = 0;
                            }
                            else
                            {
                                // A marker message lets the catch below tell a failed status apart
                                // from other errors, such as network exceptions, which are not
                                // retried.
                                throw new Exception("DorraLio_APIFailed");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Allows three retries, so at most four requests. Trace: failures move
                            // the count 0→1→2→3, and the fourth failure finds 3, resets it and
                            // rethrows to the outer catch.
                            if(retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                            {
                                retrycount++;
                                // Returning right after the recursive call stops this frame from
                                // doing anything more once the retry has finished.
                                await getPredictiveSearchResult(SearchKey, isFirst);
                                return;
                            }
                            else
                            {
                                retrycount = 0;
                                throw ex;
                            }
                        }
                    }
                }
                else
                {
                    // A new collection for each keystroke replaces the bound list, not appending
                    // to it.
                    SearchTextList = new ObservableCollection<string>();

                    // Matching lowercases both sides, and Distinct drops case-only duplicates such
                    // as "Oak" and "oak", keeping the first. Lowercasing before ToTitleCase
                    // matters because it leaves all-caps words unchanged: "OAK TABLE" becomes "Oak
                    // Table" only after lowering.
                    SearchTextResult.Where(x => x.ToLower().Contains(SearchKey.ToLower()))
                       .Distinct(StringComparer.CurrentCultureIgnoreCase).ToList()
                       .ForEach(x =>
                       {
                           SearchTextList.Add(textInfo.ToTitleCase(x.ToLower()));
                       });
                }

            }
            catch (Exception ex)
            {
                // Every error ends here and is logged, so callers awaiting this method never see
                // an exception.
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        
        #endregion
    }
}
