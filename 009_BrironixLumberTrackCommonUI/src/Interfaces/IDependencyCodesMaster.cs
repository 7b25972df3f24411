/*
 * Loads a CodesMasterForm from text by reference, returns whether it succeeded, and reports login
 * state.
 */
using Brironix.LumberTrack.Common.UI.Pages;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyCodesMaster
    {
        bool Load(string text, ref CodesMasterForm codesMasterForm);
        bool IsLoggedIn { get; }
    }
}
