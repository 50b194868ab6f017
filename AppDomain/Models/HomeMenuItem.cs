/*
 * SQLite row for one home menu tile: colour, image, text and sequence number, plus a target page,
 * a target URL and a browser flag.
 */
using SQLite;

namespace AppDomain.Models
{
	public class HomeMenuItem
	{
        [PrimaryKey, AutoIncrement]
        public int HomeMenuItemId { get; set; }
        public string MenuItemBgColor { get; set; }
        public string MenuItemImage { get; set; }
        public string MenuItemText1 { get; set; }
        public string TargetPage { get; set; }
        public int SeqNo { get; set; }
        public bool IsBrowserItem{ get; set; }
        public string TargetUrl { get; set; }
        public string MenuId { get; set; }
    }
}
