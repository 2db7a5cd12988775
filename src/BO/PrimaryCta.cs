namespace DorraLio.BO
{
    /// <summary>
    /// Call to action of the home page's new releases and trending now sections.
    /// </summary>
    public class PrimaryCta
    {
        /// <summary>
        /// The only field; null until set.
        /// </summary>
        public string text { get; set; }
    }
}
