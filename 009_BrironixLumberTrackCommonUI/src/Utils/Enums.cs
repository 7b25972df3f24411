/*
 * Small UI enums for dialog kind, action and colour scheme.
 */
using System;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public enum Dialog
    {
        Header,
        Details
    }
    /// <summary>
    /// Inside this namespace, Action names this enum rather than System.Action.
    /// </summary>
    public enum Action
    {
        Add,
        Mod
    }
    public enum ColorScheme
    {
        Contrast,
        Blue,
        csHHLight
    }
}
