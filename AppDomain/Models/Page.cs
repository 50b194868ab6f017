/*
 * SQLite row for a page; the database assigns Id on insert, separately from PageId.
 */
using SQLite;

namespace AppDomain.Models
{
    public class Page
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int PageId { get; set; }
        public string PageName { get; set; }
        public string PageTitle { get; set; }
    }
}
