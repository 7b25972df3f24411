/*
 * Reply shapes for user defaults: RootUserDefaults wraps UserDefaults, whose Defaults list holds
 * pairs of name and value strings.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.UserDefault
{
    public class Default
    {
        #region Properties

        /// <summary>
        /// The @ prefix lets the C# keyword default be used as the property name.
        /// </summary>
        public string @default { get; set; }
        public string value { get; set; }

        #endregion Properties
    }

    public class RootUserDefaults : ResultBase
    {
        #region Properties

        public UserDefaults UserDefaults { get; set; }

        #endregion
    }

    public class UserDefaults
    {
        #region Properties

        public List<Default> Defaults { get; set; }

        #endregion
    }
}
