using DorraLio.Common;
using SQLite;

namespace DorraLio.BO
{
    /// <summary>
    /// Recent search BO.
    /// </summary>
    [Table("RecentSearchBO")]
    public class RecentSearchBO : BaseModel
    {
        /// <summary>
        /// These public fields can be written directly, which skips SetProperty; the table columns
        /// come from the ID and Search_Keyword properties below.
        /// </summary>
        public long _id;
        public string _Search_Keyword;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [PrimaryKey, AutoIncrement, Column("Search_ID")]
        public long ID { get { return _id; } set { SetProperty(ref _id, value); } }

        /// <summary>
        /// Gets or sets the search keyword.
        /// </summary>
        /// <value>The search keyword.</value>
        [Column("Search_Key")]
        public string Search_Keyword { get { return _Search_Keyword; } set { SetProperty(ref _Search_Keyword, value); } }
    }
}
