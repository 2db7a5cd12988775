/*
 * Declares an interface whose single method returns a sqlite-net asynchronous connection.
 */
using SQLite;

namespace DorraLio.Common
{
    public interface ISQLiteDB
    {
        SQLiteAsyncConnection GetConnection();
    }
}
