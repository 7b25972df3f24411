/*
 * A plain list of custom conditions with no members of its own.
 */
using System.Collections.Generic;

namespace Brironix.VelroDex.Common.Objects
{
    public class VelroDexMobileCustomConditions : List<VelroDexMobileCustomCondition> { }
}
