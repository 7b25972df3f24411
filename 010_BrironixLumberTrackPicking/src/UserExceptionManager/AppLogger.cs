using System.Diagnostics;

namespace Brironix.LumberTrack.UserExceptionManager
{
    // Writes caught errors to the device log.
    public static class AppLogger
    {
        public static void LogError(string message, string stackTrace) => Debug.WriteLine($"LumberTrack error: {message}\n{stackTrace}");
    }
}
