/*
 * Declares two async lookups beyond IApiService: a custom field's text answer and current offers
 * with details.
 */
using AppDomain.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppDomain.Interfaces
{
    public interface IBaseService : IApiService
    {
        Task<CustomFieldTextAnswer> GetCustomFieldTextAnswerAsync(int customFieldId, int customFieldType, bool isMemberId);

        Task<List<Offer>> GetCurrentOffersByMemberWithDetailsAsync();
    }
}
