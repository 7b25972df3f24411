/*
 * Empty class with no members, so instances carry no data.
 */
namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class BTEventArgs
    {
    }
}
