/*
 * Error entry for category saves: message and number, both strings.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsCategoriesTemplate
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }
}
