/*
 * Declares an async lookup returning permission names for a type; when caller is omitted,
 * CallerMemberName fills it with the calling member's name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IPermissionRequestor
    {
        Task<List<string>> GetPendingPermissions(Type type, [CallerMemberName]string caller = null);
    }
}
