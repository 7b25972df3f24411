using Brironix.LumberTrack.Common.Interfaces;
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Utils
{
    /// <summary>
    /// Delegate that holds data related with TallyMan event
    /// </summary>
    /// <param name="strData">string holding the data value</param>
    public delegate void StickDataHandler(string strData);

    /// <summary>
    /// Delegate that holds single character related with TallyMan event
    /// </summary>
    /// <param name="cMappedCharacter">char holding the character</param>
    public delegate void StickFunctionHandler(char cMappedCharacter);

    /// <summary>
    /// Delegate that holds TallyMan State related event
    /// </summary>
    /// <param name="bStickIsEnabled">boolean holding the flag</param>
    public delegate void StickStateChangeHandler(bool bStickIsEnabled);

}
