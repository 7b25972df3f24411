/*
 * Static UI helpers: main-thread dispatch, resource text lookup, a builder for two-column list
 * rows, and loader state in which a non-null Text means a loader is showing; DisplayLoader sets
 * that text while a task runs, and CloseLoader clears it early.
 */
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

        // A list row of caption/value pairs, two to a line, each value bound to its path.
        public static object LabelPairsCell(params (string caption, string path)[] cells)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < cells.Length; i++)
            {
                var stack = new StackLayout { Orientation = StackOrientation.Horizontal };
                stack.Children.Add(new Label { Text = cells[i].caption });
                var value = new Label { FontAttributes = FontAttributes.Bold };
                value.SetBinding(Label.TextProperty, new Binding(cells[i].path, BindingMode.OneWay));
                stack.Children.Add(value);
                // Cells fill the grid row by row: index 3 goes to row 3/2 = 1, column 3%2 = 1, and
                // index 4 to row 2, column 0.
                Grid.SetRow(stack, i / 2);
                Grid.SetColumn(stack, i % 2);
                grid.Children.Add(stack);
            }
            return new Brironix.LumberTrack.Common.UI.Controls.PickingListCell { View = grid };
        }
    }

    public static class Loader
    {
        public static string Text { get; internal set; }
        public static bool IsShown => Text != null;

        public static async Task DisplayLoader(string text, Task work, string progressText = null, Color backgroundColor = default(Color), double backgroundOpacity = 0)
        {
            // When progressText is given, it is the shown text instead of text.
            Text = progressText ?? text;
            // finally clears Text even when work faults, so IsShown turns false and the exception
            // still reaches the caller.
            try { await work; }
            finally { Text = null; }
        }
    }

    public static class UiHelpers
    {
        /// <summary>
        /// Clears Text at once, so IsShown is false even while a DisplayLoader call is still
        /// awaiting its task.
        /// </summary>
        public static void CloseLoader() => Loader.Text = null;
    }
}
