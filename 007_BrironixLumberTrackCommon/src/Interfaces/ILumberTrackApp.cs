/*
 * Declares app-wide state: primary and alternative server URLs with separate timeouts, the user
 * and session, device licensing, the current Xamarin.Forms page, split mode and message display.
 */
using System;
using Brironix.LumberTrack.Common.Enums;
using System.Resources;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Interfaces
{
    public interface ILumberTrackApp
    {
        event EventHandler KeyboardHidden;

        Uri Uri { get; }
        string Url { get; set; }
        string UrlAlternative { get; set; }
        ApplicationType SettingsType { get; }
        bool IsUrlValid { get; set; }
        int Timeout { get; set; }
        int TimeoutAlternative { get; set; }
        string Username { get; set; }
        ISession Session { get; }
        string AppVersion { get; }
        void Reset();
        bool IsDeviceLicensed { get; set; }
        string MacAddress { get; set; }
        Page CurrentPage { get; set; }
        void ShowMessage(string message, string title);
        bool IsInSplitMode { get; set; }
    }
}
