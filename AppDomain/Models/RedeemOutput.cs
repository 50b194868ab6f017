/*
 * Extends PartnerResponse with a Title for redemption results.
 */
using System;

namespace AppDomain.Models
{
    public class RedeemOutput : PartnerResponse
    {
        public string Title { get; set; }

        public RedeemOutput()
        {
        }
        /// <summary>
        /// Success stays at its default of false with this constructor.
        /// </summary>
        public RedeemOutput(string message, string title)
        {
            this.Message = message;
            this.Title = title;
        }
        /// <summary>
        /// errorcode and errormessage default to empty strings, not null.
        /// </summary>
        public RedeemOutput(bool success, string message, string title, string errorcode = "", string errormessage = "")
        {
            this.Success = success;
            this.Message = message;
            this.Title = title;
            this.ErrorCode = errorcode;
            this.ErrorMessage = errormessage;
        }
    }
}
