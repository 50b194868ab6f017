/*
 * SQLite row for a title; the database assigns Id on insert, separately from TitleId.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
    public class Title
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int TitleId { get; set; }
        public string TitleText { get; set; }
    }
}
