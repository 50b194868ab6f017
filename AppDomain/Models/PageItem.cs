/*
 * SQLite row for a page item; the database assigns PageItemId on insert, and IsBrowserBtn is
 * stored as an int rather than a bool.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
    public class PageItem
    {
        [PrimaryKey, AutoIncrement]
        public int PageItemId { get; set; }
        public int PageId { get; set; }
        public string ItemName { get; set; }
        public string ItemText { get; set; }
        public int IsBrowserBtn { get; set; }
        public string BrowserUrl { get; set; }
    }
}
