using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.UI
{
    /// <summary>A picker shown inline as a wheel: ItemsSource holds code/text pairs, SelectedItem the position of the chosen one.</summary>
    public class EmbeddedPicker : StackLayout
    {
        int selectedItem;
        public event EventHandler SelectedIndexChanged;
        public Dictionary<int, string> ItemsSource { get; set; } = new Dictionary<int, string>();
        public int SelectedItem
        {
            get => selectedItem;
            set { if (selectedItem == value) return; selectedItem = value; SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }
        }
    }

    /// <summary>Binding context of a list row holding a range of text values.</summary>
    public class RangeTextCellTemplateContext { }

    public static class ElementExtensions
    {
        /// <summary>The element and all its descendants of type T.</summary>
        public static IEnumerable<Element> FindAll<T>(this Element element) where T : Element
            => new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(c => c.FindAll<T>())).Where(e => e is T).Distinct();
        /// <summary>The nearest parent of type T, or null.</summary>
        public static T FirstParentOfType<T>(this Element element) where T : Element => GenericFunctions.FindAncestor(element, typeof(T)) as T;
    }
}

namespace Brironix.VelroDex.Common.UI.Util
{
    /// <summary>Moving through and searching a list's items by its selection.</summary>
    public static class ListViewExtensions
    {
        static List<object> Items(this ListView listView) => listView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
        public static int GetIndexOf(this ListView listView, object item) => listView.Items().IndexOf(item);
        public static int GetSelectedItemIndex(this ListView listView) => listView.GetIndexOf(listView.SelectedItem);
        public static bool HasItems(this ListView listView) => listView.Items().Count > 0;
        public static bool IsSelectItemTheFirstOne(this ListView listView) => listView.GetSelectedItemIndex() == 0;
        public static bool IsSelectItemTheLastOne(this ListView listView) => listView.GetSelectedItemIndex() == listView.Items().Count - 1;
        /// <summary>The item after the selected one (the first when none is selected), or null at the end.</summary>
        public static object NextItem(this ListView listView) { var i = listView.GetSelectedItemIndex() + 1; var items = listView.Items(); return i < items.Count ? items[i] : null; }
        /// <summary>The item before the selected one, or null at the start.</summary>
        public static object PreviousItem(this ListView listView) { var i = listView.GetSelectedItemIndex() - 1; return i >= 0 ? listView.Items()[i] : null; }
        /// <summary>The first item whose text or one of whose text properties starts with the keyword, ignoring case.</summary>
        public static object SearchItemByKeyword(this ListView listView, string keyword) => listView.Items().FirstOrDefault(item =>
            new[] { item?.ToString() }.Concat(item?.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanRead && p.GetIndexParameters().Length == 0).Select(p => p.GetValue(item) as string) ?? Enumerable.Empty<string>())
                .Any(s => s != null && s.StartsWith(keyword, StringComparison.OrdinalIgnoreCase)));
    }
}
