/*
 * Lists count behaviors numbered from one, so the default value zero matches no member.
 */
namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public enum CountBehaviorWhenIdentifierMissing
    {
        Prompt = 1,
        AssumeBarcode = 2,
        AssumeProductCode = 3,
        AssumeManufacturersCode = 4
    }
}
