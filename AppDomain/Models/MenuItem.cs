/*
 * Row type stored through SQLite-net, holding two text lines, an image, a page or URL target and
 * badge settings for one menu entry.
 */
using AppDomain.Helpers;
using Newtonsoft.Json;
using SQLite;
using System;

namespace AppDomain.Models
{
    public class MenuItem
    {
        /// <summary>
        /// SQLite-net generates this key on insert and writes it back to the property.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int MenuItemId { get; set; }
        public string MenuItemText1 { get; set; }
        public string MenuItemText2 { get; set; }
        public string MenuItemImage { get; set; }
        public string TargetPage { get; set; }
        public int SeqNo { get; set; }
        public bool IsBrowserItem { get; set; }
        public string TargetUrl { get; set; }
        public string BadgeText { get; set; }
        public bool IsBadgeVisible { get; set; }
        public int LastTargetPageId { get; set; }
    }
}
