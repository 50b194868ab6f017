/*
 * Converts server order summaries into app Transaction items. Each order's date string is parsed
 * once, and both the DateTime and its date and time texts are kept for display. Errors are logged,
 * and the list built so far is returned.
 */
using System.Collections.Generic;
using System;
using AppDomain.Helpers;

namespace AppDomain.Models
{
    public class Transaction
    {
        public long Id { get; set; }
        public DateTime TransDate { get; set; }
        /// <summary>
        /// Formatted from TransDate with Constants.DateFormatShort; TransTimeText uses
        /// Constants.TimeFormat on the same value.
        /// </summary>
        public string TransDateText { get; set; }
        public string TransTimeText { get; set; }
        public decimal Points { get; set; }
        public decimal TotalValue { get; set; }
        public string StoreName { get; set; }
        public int NoOfBasketItems { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Index numbers items in list order from 0; on error only those converted so far are
        /// returned.
        /// </summary>
        internal List<Transaction> GetTransactions(List<OrderSummaryApi> orders)
        {
            List<Transaction> output = new List<Transaction>();
            try
            {
                // Increments only when an order is added, so skipped orders leave no gaps: for
                // dated, undated, dated orders, the Index values are 0 and 1.
                int index = 0;
                // A null orders list throws here and is caught, so the caller gets an empty list,
                // not null.
                foreach (var order in orders)
                {
                    // An order without a date is skipped; a bad date throws and stops the loop,
                    // which drops the remaining orders.
                    if (string.IsNullOrEmpty(order.TransDate))
                        continue;
                    DateTime transDate = Util.SetTimeZoneDateTime(order.TransDate);
                    output.Add(new Transaction()
                    {
                        Id = order.OrderId,
                        TransDate = transDate,
                        TransDateText = transDate.ToString(Constants.DateFormatShort),
                        TransTimeText = transDate.ToString(Constants.TimeFormat),
                        TotalValue = order.TotalValue,
                        Points = order.OrderPoints,
                        StoreName = order.StoreName,
                        NoOfBasketItems = order.NumBasketItems,
                        Index = index++
                    });
                }
            }
            catch (Exception ex)
            {
                Log.HandleError(ex);
            }
            return output;
        }
    }
}
