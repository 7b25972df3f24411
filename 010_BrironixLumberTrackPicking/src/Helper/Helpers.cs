using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking
{
    public static class Helpers
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> action) => Device.InvokeOnMainThreadAsync(action);

        // Texts come from the application resources; a key with no resource shows as itself.
        public static string GetResource(string key) =>
            Application.Current.Resources.TryGetValue(key, out var value) && value != null ? value.ToString() : key;
    }

    public static class Loader
    {
        public static string Text { get; internal set; }
        public static bool IsShown => Text != null;

        public static async Task DisplayLoader(string text, Task work, string progressText = null, Color backgroundColor = default(Color), double backgroundOpacity = 0)
        {
            Text = progressText ?? text;
            try { await work; }
            finally { Text = null; }
        }
    }

    public static class UiHelpers
    {
        public static void CloseLoader() => Loader.Text = null;
    }
}
