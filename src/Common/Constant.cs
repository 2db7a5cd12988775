/*
 * Holds the addresses the app calls and links out to. The endpoint properties are
 * expression-bodied, so each read joins App.APIURL afresh, and App.APIURL itself re-reads
 * DORRALIO_API_URL; a changed variable shows up on the next read. The website and social links are
 * compile-time constants with fixed hosts. The two static page flags are state shared by every
 * page.
 */
namespace DorraLio.Common
{
    /// <summary>The dealer's endpoint URLs (built from App.APIURL, so they follow the settings), website links and page flags.</summary>
    public static class Constant
    {
        // JSON endpoints; the ones ending in "=" get a key or id appended by their callers.
        public static string Home_API_Url => App.APIURL + "/api/v1/mobi/gethomepage";
        public static string Gallery_API_Url => App.APIURL + "/api/v1/mobi/getgallerysections";
        /// <summary>
        /// These three are the same getgallerysubcategories endpoint with fixed keys;
        /// gallery_subcategoey_API_Url plus "commercial" yields exactly commercial_API_Url.
        /// </summary>
        public static string inspiration_by_room_API_Url => App.APIURL + "/api/v1/mobi/getgallerysubcategories?key=inspiration-by-room";
        public static string commercial_API_Url => App.APIURL + "/api/v1/mobi/getgallerysubcategories?key=commercial";
        public static string Browse_Material_API_Url => App.APIURL + "/api/v1/mobi/getgallerysubcategories?key=browse-by-material";
        public static string gallery_subcategoey_API_Url => App.APIURL + "/api/v1/mobi/getgallerysubcategories?key=";
        public static string sub_Category_url => App.APIURL + "/api/v1/mobi/getgalleryimages?id=";
        public static string Product_Detailsforsublist_API_Url => App.APIURL + "/api/v1/mobi/getgalleryimagedetails?id=";
        public static string Product_Details_API_Url => App.APIURL + "/api/v1/mobi/getproductdetails?id=";
        public static string getproducttypesandholders_API_Url => App.APIURL + "/api/v1/mobi/getproducttypesandholders";
        public static string Product_Category_API_Url => App.APIURL + "/api/v1/mobi/getproductcategories";
        public static string Outerlimit_API_Url => App.APIURL + "/api/v1/mobi/getouterlimits";
        /// <summary>
        /// The caller's category goes straight after "category="; an empty category leaves that
        /// query value empty.
        /// </summary>
        public static string Product_Category_Items_API_Url => App.APIURL + "/api/v1/mobi/getproducts?category=";
        public static string New_Products_API_Url => App.APIURL + "/api/v1/mobi/getnewproducts";
        public static string Search_API_Url => App.APIURL + "/api/v1/mobi/search?key=";
        public static string predictive_search_API_Url => App.APIURL + "/api/v1/mobi/getpredictivesearchterms";

        // Website links, opened in the browser.
        public const string payment_url = "https://tile-dealer.example/pay-online/";
        /// <summary>
        /// Unlike the endpoints above, these links are const literals: they follow neither
        /// DORRALIO_SITE_URL nor App.site_url, and their text is copied into the code that uses
        /// them at compile time.
        /// </summary>
        public const string slab_yard_url = "https://tile-dealer.example/slab-yard/";
        public const string just_design_url = "https://tile-dealer.example/just-design/";
        public const string just_imagine_url = "https://tile-dealer.example/just-imagine/";
        public const string contact_us_url = "https://tile-dealer.example/contact-us/";
        public const string PRIVACY_POLICY_URL = "https://tile-dealer.example/privacy-policy/";
        public const string TERMS_OF_USET_URL = "https://tile-dealer.example/terms-of-use/";
        public const string ACCESSIBILITY_URL = "https://tile-dealer.example/accessibility/";
        public const string DO_NOT_SELL_URL = "https://tile-dealer.example/do-not-sell-my-information/";
        public const string social_link_twitter_url = "https://twitter.com/tiledealer";
        public const string social_link_facebook_url = "https://www.facebook.com/tiledealer";
        public const string social_link_houzz_url = "https://www.houzz.com/pro/tiledealer";
        public const string social_link_pintrest_url = "https://www.pinterest.com/tiledealer";
        public const string social_link_instagram_url = "https://www.instagram.com/tiledealer";
        public const string social_link_youtube_url = "https://www.youtube.com/tiledealer";

        // "true"/"false" flags the pages set while a products (list) page is on top.
        public static string Product_Page = "false";
        /// <summary>
        /// These are strings, not bools, so readers must compare against "true" or "false" exactly.
        /// Being static, they are shared by all pages and keep their value for as long as the
        /// process runs.
        /// </summary>
        public static string Product_List_Page = "false";
    }
}
