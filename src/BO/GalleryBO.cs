namespace DorraLio.BO
{
    /// <summary>
    /// Gallery section of the gallery tab (inspiration by room, commercial...).
    /// </summary>
    public class GalleryBO
    {
        public string id { get; set; }
        public string category { get; set; }
        public string url { get; set; }
        public string heading { get; set; }
        /// <summary>
        /// HTML text of the section.
        /// </summary>
        public string body { get; set; }
        public SquareImage backgroundImage { get; set; }
        /// <summary>
        /// A plain auto-property, unlike the layout heights on the BaseModel types, so setting it
        /// makes no SetProperty call.
        /// </summary>
        public double Product_Image_height { get; set; }
    }
}
