/*
 * Declares one call that opens the picker dialog from a renderer.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IVelroDexPickerRenderer
    {
        void OpenPickerDialog();
    }
}
