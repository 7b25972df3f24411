/*
 * Declares an empty helper class with only a parameterless constructor.
 */
namespace Brironix.LumberTrack.Common.UI.Utils
{
    public class DataGridHelper
    {

        public DataGridHelper()
        {
        }

    }
}
