/*
 * Holds home page carousel data as plain classes that Newtonsoft.Json fills by member name.
 * HomePageBanners carries the slide list and layout settings. Each Banners slide combines an
 * image, two headlines, colour pairs and up to two HomePageBannerCTA links.
 */
using DorraLio.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraLio.BO
{
    public class HomePageBannerCTA
    {
        public string anchor { get; set; }

        /// <summary>
        /// class is a C# keyword, so the JSON key class is bound onto this property through the
        /// attribute.
        /// </summary>
        [JsonProperty(PropertyName = "class")]
        public string classes { get; set; }
        public string text { get; set; }
        public string query { get; set; }
        public string title { get; set; }
        public string url { get; set; }
        public string target { get; set; }
        public string targetId { get; set; }
        public int type { get; set; }
        public string style { get; set; }
    }

    public class Banners
    {
        public SquareImage image { get; set; }
        public string headline { get; set; }
        public string secondaryHeadline { get; set; }
        /// <summary>
        /// Newtonsoft.Json matches this member by its exact spelling, so renaming it stops the JSON
        /// key from binding unless a JsonProperty attribute keeps the old name.
        /// </summary>
        public bool secondaryHeadlineVisiblity { get; set; }
        public CustomKeyPairValue headlineColor { get; set; }
        public HomePageBannerCTA primaryCta { get; set; }
        public CustomKeyPairValue primaryCtaColor { get; set; }
        public HomePageBannerCTA secondaryCta { get; set; }
        public CustomKeyPairValue secondaryCtaColor { get; set; }
        public bool isNew { get; set; }
        public string id { get; set; }
    }

    public class HomePageBanners
    {
        public IList<Banners> slides { get; set; }
        public string configuration { get; set; }
        public string mobileConfiguration { get; set; }
        public bool padding { get; set; }
    }



}
