/*
 * Menu destinations, separating production and received tags for both adding and modifying.
 */
namespace Brironix.LumberTrack.Common.UI.Objects
{
    public enum MenuItemType
    {
        Settings,
        TagsRcv,
        TagsPrd,
        Send,
        Reports,
        AddProductionTag,
        AddReceivedTag,
        ModifyProductionTag,
        ModifyReceivedTag
    }
}
