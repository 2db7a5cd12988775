namespace DorraLio.BO
{
    /// <summary>
    /// Banner carousel of the home page: the same slides and settings as the other pages' banners.
    /// </summary>
    public class HomePageBanner : HomePageBanners
    {
    }
}
