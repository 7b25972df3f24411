namespace Brironix.LumberTrack.Common.UI.CrossServices
{
    public enum LogLevels { Error }

    /// <summary>
    /// Writes a line to the debug log, prefixed with its level.
    /// </summary>
    public static class DebugLogger
    {
        public static void Log(LogLevels level, string message) => System.Diagnostics.Debug.WriteLine($"{level}: {message}");
    }
}
