/*
 * Declares a type with no properties, so its instances carry no data.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootSaveOrderPostData
    {
    }
}
