/*
 * Handles key events on a NumberPicker for hardware keyboard entry. Enter on release runs the
 * supplied callback, and D-pad up and down move the value with wrap-around. Other keys are
 * appended on release to a buffer shown in the current page's snackbar, and the picker jumps to
 * the first displayed value that starts with the typed text. In rapid mode with id 3003 or 3001,
 * the buffer is first mapped to a code through the local Code table, and a miss plays an error
 * sound. The page is captured once, at construction.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Data;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Pages;
using Java.Interop;
using Java.Lang;
using Mono.Data.Sqlite;
using Xamarin.Forms;
using static Android.Views.View;

namespace Brironix.LumberTrack.Common.Android.Util
{
    using Brironix.LumberTrack.Common.UI.Controls;
    using global::Android.App;
    using ISession = LumberTrack.Common.Interfaces.ISession;
    using System;
    using System.Linq;

    public class NumberPickerKeyListener : Java.Lang.Object, IOnKeyListener
    {
        private Label label;

        private Action action;

        /// <summary>
        /// When true, the next key event is returned unhandled and the flag is cleared.
        /// </summary>
        private bool isFocusedByKeyboard;

        private bool isRapid;

        private TallyBy tallyBy;

        private int id;

        private AlertDialog dialog;

        private IDependencyPlatformSoundPlayer soundPlayer;

        /// <summary>
        /// Code or text to match against the displayed values. It is reset at the start of every
        /// key event so an earlier match never carries over.
        /// </summary>
        private string valueToFind = string.Empty;

        /// <summary>
        /// Typed characters. On each release the buffer is rebuilt from the visible snackbar text,
        /// so the snackbar holds the running buffer between events.
        /// </summary>
        private string buffer = string.Empty;

        /// <summary>
        /// Taken from the app's current page at construction if that page is an HHContentPage. It
        /// supplies the snackbar used as the typing buffer.
        /// </summary>
        private UI.Pages.HHContentPage contentPage;

        /// <summary>
        /// id selects the rapid lookup table (3003 or 3001); any other id takes the plain path.
        /// </summary>
        public NumberPickerKeyListener(Action action = null, bool isFocusedByKeyboard = false, bool isRapid = false, TallyBy tallyBy = TallyBy.ByPieces, int id = 0, AlertDialog dialog = null)
        {
            this.id = id;
            this.dialog = dialog;
            this.tallyBy = tallyBy;
            this.isRapid = isRapid;
            this.action = action;
            this.isFocusedByKeyboard = isFocusedByKeyboard;
            soundPlayer = DependencyService.Get<IDependencyPlatformSoundPlayer>();
            if (((ILumberTrackApp)Xamarin.Forms.Application.Current).CurrentPage is HHContentPage currentPage)
            {
                contentPage = currentPage;
            }
        }

        public bool OnKey(global::Android.Views.View v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            try
            {
                this.valueToFind = string.Empty;
                if (this.isFocusedByKeyboard)
                {
                    this.isFocusedByKeyboard = false;
                    return false;
                }

                // The jumps below set Value to the matched entry's index in this array.
                var numberPicker = v as NumberPicker;
                var values = numberPicker.GetDisplayedValues();
                // Enter runs the callback only on release but is reported as handled on both press
                // and release.
                if (keyCode == Keycode.Enter)
                {
                    if (e.Action == KeyEventActions.Up)
                    {
                        this.action?.Invoke();
                    }

                    return true;
                }

                switch (keyCode)
                {
                    // Example with MinValue 0 and MaxValue 5: Value 5 steps to 4, and Value 0
                    // wraps to 5. The key is reported as handled on press and release.
                    case Keycode.DpadUp:
                        if (e.Action == KeyEventActions.Down)
                        {
                            if (numberPicker.Value == numberPicker.MaxValue && numberPicker.MaxValue > 2)
                            {
                                numberPicker.Value--;
                            }

                            if (numberPicker.Value == numberPicker.MinValue)
                            {
                                numberPicker.Value = numberPicker.MaxValue;
                            }
                        }
                        return true;
                    // Example with MinValue 0 and MaxValue 5: Value 5 wraps to 0, and the second
                    // check then no longer matches. The press is reported as handled, while the
                    // release breaks out and returns false.
                    case Keycode.DpadDown:
                        if (e.Action == KeyEventActions.Down)
                        {
                            if (numberPicker.Value == numberPicker.MaxValue)
                            {
                                numberPicker.Value = numberPicker.MinValue;
                            }

                            if (numberPicker.Value == numberPicker.MaxValue)
                            {
                                numberPicker.Value++;
                            }

                            return true;
                        }
                        break;
                    default:
                        // Left and right fall through to return false; every other key takes the
                        // typing path.
                        if (keyCode != Keycode.DpadRight && keyCode != Keycode.DpadLeft)
                        {
                            try
                            {
                                // Typing acts on key release. On Android 11 (API 30) and later,
                                // the press is also used, matching the key's name instead.
                                if (e.Action == KeyEventActions.Up)
                                {
                                    var label = contentPage.GetSnackbarXaml();
                                    if (label != null)
                                    {
                                        // A visible snackbar's text is the running buffer and the
                                        // new character is appended to it; a hidden snackbar
                                        // starts a fresh buffer. Example: visible text '1'
                                        // followed by key '2' gives '12'.
                                        this.buffer = label?.Text??"";

                                        if(!label.IsVisible)
                                        {
                                            this.buffer = string.Empty;                                            
                                        }

                                        // GetUnicodeChar applies the current meta state, so
                                        // shifted keys give their shifted character. Keys with no
                                        // character give '\0'.
                                        this.buffer += ((char)e.GetUnicodeChar(e.MetaState)).ToString();
                                    }
                                    else
                                    {
                                        this.buffer = ((char)e.GetUnicodeChar(e.MetaState)).ToString();
                                        label = contentPage.GetSnackbarXaml();
                                        System.Console.WriteLine("BUFFER: " + this.buffer);
                                    }

                                    // Outside rapid mode the buffer is shown in the snackbar
                                    // unless it is only '\0'. The display is queued on the main
                                    // thread and not awaited here.
                                    if (!this.isRapid && !"\0".Equals(this.buffer))
                                    {
                                        System.Console.WriteLine("BUFFER: " + this.buffer);
                                        this.contentPage.Dispatcher.BeginInvokeOnMainThread(async () =>
                                        {
                                            await this.contentPage.DisplaySnackbarXaml(this.buffer.ToString());
                                            return;
                                        });
                                    }

                                    // Maps the buffer to a code through the HW-WIDTH rows of the
                                    // Code table. It keeps the first code that is among the
                                    // displayed values; when none is, the last row read wins, and
                                    // with no rows valueToFind stays empty.
                                    if (this.isRapid && this.id == 3003)
                                    {
                                        using (var cmd = LocalData.Connection.CreateCommand())
                                        {
                                            cmd.CommandText = "SELECT Code FROM Code Where Prefix='HW-WIDTH' and Val=@val";
                                            cmd.Parameters.AddWithValue("@val", this.buffer);
                                            using (SqliteDataReader reader = cmd.ExecuteReader())
                                            {
                                                while (reader.Read())
                                                {
                                                    this.valueToFind = reader["Code"]?.ToString().ToUpper().Trim();
                                                    if (values != null && values.Contains(this.valueToFind))
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // The prefix test upper-cases the displayed value; the
                                        // code was already upper-cased and trimmed.
                                        var valueFound = values?.Where(w => string.IsNullOrEmpty(this.valueToFind) ? false : w?.ToUpper().StartsWith(this.valueToFind) ?? false).FirstOrDefault();

                                        if (this.isRapid && string.IsNullOrEmpty(valueFound))
                                        {
                                            this.soundPlayer.PlayAudioFile("ErrorSound.wav");
                                        }

                                        if (!string.IsNullOrEmpty(valueFound) && values != null && values.Any())
                                        {
                                            numberPicker.Value = values.ToList().IndexOf(valueFound);
                                        }

                                        // On a match, the dialog is dismissed if it is showing and
                                        // the picker's CallRapidWidth runs with it, so this path
                                        // needs a dialog.
                                        if (!string.IsNullOrEmpty(valueFound))
                                        {
                                            BaseNumberPicker baseNumberPicker = v as BaseNumberPicker;
                                            if (this.dialog.IsShowing)
                                            {
                                                this.dialog.Dismiss();
                                            }
                                            baseNumberPicker.CallRapidWidth(this.dialog);
                                        }
                                    }
                                    else if (this.isRapid && this.id == 3001)
                                    {
                                        // Same lookup against the HW-LENGTH rows. The jump itself
                                        // is left to the shared step below.
                                        using (var cmd = LocalData.Connection.CreateCommand())
                                        {
                                            cmd.CommandText = "SELECT Code FROM Code Where Prefix='HW-LENGTH' and Val=@val";
                                            cmd.Parameters.AddWithValue("@val", this.buffer);
                                            using (SqliteDataReader reader = cmd.ExecuteReader())
                                            {
                                                while (reader.Read())
                                                {
                                                    this.valueToFind = reader["Code"]?.ToString().ToUpper().Trim();
                                                    if (values != null && values.Contains(this.valueToFind))
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Outside rapid mode the whole buffer, upper-cased, is the
                                        // prefix. Example: buffer '12' with values '10', '120' and
                                        // '125' matches '120', so Value becomes 1. In rapid mode
                                        // with any other id, valueToFind stays empty, nothing
                                        // matches, and the error sound plays.
                                        if (!this.isRapid)
                                        {
                                            this.valueToFind = this.buffer.ToUpper();
                                        }
                                    }


                                    // Shared final step for every branch: jump to the first
                                    // displayed value starting with valueToFind. In rapid mode, a
                                    // miss plays the error sound.
                                    var valueFound2 = values?.Where(w => string.IsNullOrEmpty(this.valueToFind) ? false : w?.ToUpper().StartsWith(this.valueToFind) ?? false).FirstOrDefault();

                                    if (!string.IsNullOrEmpty(valueFound2) && values != null && values.Any())
                                    {
                                        numberPicker.Value = values.ToList().IndexOf(valueFound2);
                                    }

                                    if (this.isRapid && string.IsNullOrEmpty(valueFound2))
                                    {
                                        this.soundPlayer.PlayAudioFile("ErrorSound.wav");
                                    }

                                }
                                else
                                {
                                    // On a key press under API 30 or later, the key's enum name
                                    // (for example Num1 or A) is the prefix. It is tested
                                    // case-sensitively against the sorted values, and the index of
                                    // the first match in the unsorted array becomes Value.
                                    if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                                    {
                                        if (e.Action == KeyEventActions.Down)
                                        {
                                            string charCode = Enum.GetName(keyCode.GetType(), keyCode);

                                            var filteredValues = values.OrderBy(w => w).Where(w => w.StartsWith(charCode));
                                            if (filteredValues != null && filteredValues.Any())
                                            {
                                                numberPicker.Value = values.ToList().IndexOf(filteredValues.FirstOrDefault());
                                            }
                                        }
                                    }
                                }
                            }
                            catch (SqliteException exception)
                            {
                                // A database error closes the dialog. Other exceptions reach the
                                // outer catch, which discards them, and the method returns false.
                                this.dialog.Dismiss();
                            }
                        }
                        break;
                }

                // Reached only by paths that break out of the switch; Enter and handled D-pad keys
                // return earlier.
                this.isFocusedByKeyboard = false;
            }
            catch (Exception exception)
            {
            }

            // Returning false leaves the key to the view's default handling.
            return false;
        }
    }
}
