/*
 * Carries the outcome of a member call as success, a message and error details. It can be built
 * empty, from explicit values, or from API responses.
 */
using System;

namespace AppDomain.Models
{
    public class PartnerMemberResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorCode { get; set; }

        public PartnerMemberResponse()
        {
        }
        /// <summary>
        /// Ignores the registration response's contents and only reports success.
        /// </summary>
        public PartnerMemberResponse(MemberRegisterResponse response)
        {
            Success = true;
        }
        /// <summary>
        /// response.Message fills both Message and ErrorMessage.
        /// </summary>
        public PartnerMemberResponse(APIResponse response)
        {
            Success = response.Success;
            this.Message = response.Message;
            this.ErrorMessage = response.Message;
            this.ErrorCode = response.ErrorCode;
        }
        /// <summary>
        /// Parameters come in the order success, message, errorCode, errorMessage.
        /// </summary>
        public PartnerMemberResponse(bool success, string message, string errorCode, string errorMessage)
        {
            Success = success;
            this.Message = message;
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
        }
    }
}
