/*
 * SQLite row for a country; Id is the local auto key, separate from CountryId.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
	public class Country
	{
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int CountryId { get; set; }
        public string CountryText { get; set; }
        public string CountryCode { get; set; }
    }
}
