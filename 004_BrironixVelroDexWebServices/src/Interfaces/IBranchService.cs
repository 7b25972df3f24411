/*
 * Defines branch lookups: one branch by string id, every branch, branches a user is allowed or can
 * read, and a check for read-access lookup.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IBranchService : IConfirmationDataManager, IServiceBase
    {
        Task<Branch> GetBranch(string id);
        Task<IEnumerable<Branch>> GetBranches();
        Task<IEnumerable<Branch>> GetAllowedBranches(int userId);
        Task<IEnumerable<Branch>> GetReadAccessBranches(int userId);
        Task<bool> CanGetReadAccessBranches();
    }
}
