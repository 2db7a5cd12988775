namespace DorraLio.BO
{
    /// <summary>
    /// Language of a media item in the API answers; the app reads none of its fields.
    /// </summary>
    public class Language
    {
    }
}
