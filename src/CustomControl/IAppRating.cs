namespace DorraLio.CustomControl
{
    /// <summary>
    /// App rating interface.
    /// </summary>
    public interface IAppRating
    {
        /// <summary>
        /// Rates the app.
        /// </summary>
        void RateApp();
    }
}
