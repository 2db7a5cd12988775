/*
 * Declares an interface with two void methods, each taking one message string.
 */
namespace DorraLio.Common
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
