using System.Collections.Generic;

namespace DorraLio.BO
{
    /// <summary>
    /// Sub-category of a gallery: the products shown in its images.
    /// </summary>
    public class GallerySubBO
    {
        /// <summary>
        /// Null until assigned, so a missing list and an empty one are different states.
        /// </summary>
        public List<ProductBO> galleryImages { get; set; }
    }
}
