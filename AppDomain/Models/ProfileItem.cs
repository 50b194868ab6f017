/*
 * SQLite row with an item id, a page number and required, valid and validate flags; the database
 * assigns Id on insert.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
    public class ProfileItem
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ItemID { get; set; }
        public int PageNo { get; set; }
        public bool IsRequired { get; set; }
        public bool IsValid { get; set; }
        public bool Validate { get; set; }
    }
}
