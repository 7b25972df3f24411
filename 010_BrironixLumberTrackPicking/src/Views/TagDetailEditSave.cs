/*
 * Declares a stateless class whose only content is a nested three-member option enum.
 */
namespace Brironix.LumberTrack.Picking.Views
{
    public class TagDetailEditSave
    {
        public TagDetailEditSave()
        {
        }

        /// <summary>
        /// No explicit values, so Edit is 0, Save 1 and Unique 2.
        /// </summary>
        public enum TagDetailOption
        {
            Edit,
            Save,
            Unique
        }
    }
}
