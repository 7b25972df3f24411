/*
 * Defines the two physical count modes: tagged and non-tagged.
 */
namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class BatchPhysicalCountOptions
    {
        public enum PhysicalCountOptions
        {
            Tagged,
            NonTag
        }
    }    
}
