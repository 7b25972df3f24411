/*
 * Lists the three operating modes: Picking, Substitution and Unpicking.
 */
namespace Brironix.LumberTrack.Picking.ViewModel
{
    public enum FunctionOptions
    {
        Picking,
        Substitution,
        Unpicking
    }
}
