/*
 * Holds one order summary from the API; TransDate stays an unparsed string and OrderId is a long.
 */
using System;

namespace AppDomain.Models
{
    public class OrderSummaryApi
    {
        public long OrderId { get; set; }
        public string StoreName { get; set; }
        public string TransactionRef { get; set; }
        public string TransDate { get; set; }
        public decimal OrderPoints { get; set; }
        public decimal Prepaid { get; set; }
        public decimal TotalValue { get; set; }
        public int NumBasketItems { get; set; }
    }
}
