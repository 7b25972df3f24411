/*
 * Declares a script with a settable Name and WAOScriptName.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IWAOScript
    {
        string Name { get; set; }

        string WAOScriptName { get; set; }
    }
}
