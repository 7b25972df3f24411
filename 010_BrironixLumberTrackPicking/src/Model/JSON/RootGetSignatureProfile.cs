/*
 * Reply that carries a signature image as a string, plus the errors list.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootGetSignatureProfile : ResultBase
    {
        public string image { get; set; }
    }
}
