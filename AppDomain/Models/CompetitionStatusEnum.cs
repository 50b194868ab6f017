/*
 * Competition states are numbered from 1, so the default value 0 matches none of them.
 */
using System.Runtime.Serialization;

namespace AppDomain.Models
{
    public enum CompetitionStatusEnum
    {
        [EnumMember]
        Closed = 1,
        [EnumMember]
        Future = 2,
        [EnumMember]
        Active = 3
    }
}
