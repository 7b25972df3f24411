/*
 * Lists font-size adjust modes with implicit values counting up from zero, Default first.
 */
namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    public enum AutoAdjustFontSizeTypes
    {
        Default,
        Micro,
        Small,
        Phone,
        Tablet,
        Enabled,
        Medium,
        Auto
    }
}
