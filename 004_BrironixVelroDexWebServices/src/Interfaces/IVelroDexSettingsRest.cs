/*
 * Adds an ExistController boolean check to the settings contract.
 */
using System.Threading.Tasks;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IVelroDexSettingsRest : IVelroDexSettings
    {
        Task<bool> ExistController();
    }
}
