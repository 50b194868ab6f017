/*
 * SQLite row shaped like ProfileItem: item id, page number and required, valid and validate flags,
 * with Id assigned on insert.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
    public class RegistrationItem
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
