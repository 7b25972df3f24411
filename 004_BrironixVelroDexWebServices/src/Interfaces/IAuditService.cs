/*
 * Defines audit calls: resolving a reference ID for a table and field, and a boolean AuditLogIn
 * call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IAuditService : IConfirmationDataManager, IServiceBase
    {
        Task<KeyValuePair<string, int>> GetAuditReferenceID(string tableName, string fieldName);
        Task<bool> AuditLogIn();
    }
}
