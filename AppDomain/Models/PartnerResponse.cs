/*
 * Carries an action's outcome: success, a message, an error code for display and an error message
 * for logging. It can be built empty, from explicit values, or from API responses.
 */
using System;

namespace AppDomain.Models
{
    public class PartnerResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string ErrorCode { get; set; } // For display on screen
        public string ErrorMessage { get; set; } // For logging 
        public PartnerResponse()
        {
        }
        public PartnerResponse(bool success, string message, string errcode, string errormessage)
        {
            Success = success;
            this.Message = message;
            this.ErrorCode = errcode;
            this.ErrorMessage = errormessage;
        }
        /// <summary>
        /// api.Message fills both Message and ErrorMessage.
        /// </summary>
        public PartnerResponse(APIResponse api)
        {
            Success = api.Success;
            this.Message = api.Message;
            this.ErrorCode = api.ErrorCode;
            this.ErrorMessage = api.Message;
        }
        /// <summary>
        /// Only Success is copied, so the text fields stay null.
        /// </summary>
        public PartnerResponse(APIOKResponse api)
        {
            Success = api.Success;
        }
    }
}
