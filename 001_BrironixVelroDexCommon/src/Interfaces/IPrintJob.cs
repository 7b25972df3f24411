/*
 * Declares two calls on a print job, Cancel and Restart.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IPrintJob
    {
        void Cancel();

        void Restart();
    }
}
