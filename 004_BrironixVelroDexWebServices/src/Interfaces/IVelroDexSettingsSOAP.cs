/*
 * Obsolete settings contract adding a GetScanTrackDocumentTypes overload with explicit user,
 * client and token strings beside the inherited one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    [System.Obsolete("Use IVelroDexSettingsRest Instead")]
    public interface IVelroDexSettingsSOAP : IVelroDexSettings
    {
        Task<List<ScanTrackDocumentType>> GetScanTrackDocumentTypes(string userID, string clientID, string token);
    }
}
