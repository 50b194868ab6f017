/*
 * SQLite row that pairs filter text with a points value and a SeqNo; the database assigns Id on
 * insert.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
    public class PointsFilterItem
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FilterText { get; set; }
        public int FilterPoints { get; set; }
        public int SeqNo { get; set; }
    }
}
