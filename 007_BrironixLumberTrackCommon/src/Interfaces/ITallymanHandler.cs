using Brironix.LumberTrack.Common.Utils;

namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// Events raised by the tally stick; subscribers should unhook when their page goes away, since
    /// the handler holds references to them.
    /// </summary>
    public interface ITallymanHandler
    {
        /// <summary>
        /// Length and width arrive as strings exactly as the stick reports them; parse them in the
        /// subscriber.
        /// </summary>
        event StickDataHandler LengthChanged;                   // Event created to update the stick length
        event StickDataHandler WidthChanged;                    // Event created to update the stick width
        /// <summary>
        /// Function events pass the single mapped character of the pressed stick key.
        /// </summary>
        event StickFunctionHandler ClearData;                   // Event created to clear all data of the page
        event StickFunctionHandler TallyDialogOpened;           // Event created to handle any necessary changes for initializing the special functions diaogbox
        event StickFunctionHandler GenericCommand;              // Event created to process any special input device command
        /// <summary>
        /// State events pass whether the stick is enabled, or for arrow buttons their new state.
        /// </summary>
        event StickStateChangeHandler StickStateChanged;        // Event created to handle any necessary change when the stick state has changed
        event StickStateChangeHandler LengthUpChanged;          // Event created to handle any necessary change when the stick length up-arrow button changed
        event StickStateChangeHandler LengthDownChanged;        // Event created to handle any necessary change when the stick length down-arrow button changed
        event StickStateChangeHandler GradeUpChanged;           // Event created to handle any necessary change when the stick grade up-arrow button changed
        event StickStateChangeHandler GradeDownChanged;         // Event created to handle any necessary change when the stick grade down-arrow button changed
        event StickStateChangeHandler TallyDialogClosed;        // Event created to handle any necessary change when the special functions dialogbox is closed
    }
}
