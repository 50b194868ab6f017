/*
 * SQLite row for a member's local record, with balances, a card number and a login flag.
 */
using System;
using SQLite;

namespace AppDomain.Models
{
    public class User
    {
        #region No API Dependencies
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string MemberId { get; set; }  //MemberUID
        public string Forename { get; set; }
        public int PointsBalance { get; set; }
        public decimal SpendBalance { get; set; }
        public string CardNumber { get; set; }
        public bool IsLoggedIn { get; set; }

        #endregion
        /// <summary>
        /// Returns MemberId, so it gives null when MemberId is unset.
        /// </summary>
        public override string ToString()
        {
            return MemberId;
        }
    }
}
