/*
 * Lists dialog modes; Alert is zero and therefore the default value.
 */
namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public enum DialogMode
    {
        Alert,
        Header,
        Center,
        Content,
        Confirm,
        Cancelable,
        YesNo,
    }
}
