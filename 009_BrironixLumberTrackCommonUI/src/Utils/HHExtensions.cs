/*
 * Extension helpers for Xamarin.Forms controls. They cover picker selection by text, list view
 * index lookups over an ObservableCollection<object> source, and walking the element tree up to a
 * parent type or down to matching children. They also build star-sized grid rows and columns with
 * optional fixed edges, remove matches from an observable collection, and run two animations whose
 * returned Task completes when the animation ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public static class HHExtensions
    {


        #region Picker Extensions
        public static void SetText(this Picker picker, string text)
        {
            // Items.IndexOf returns -1 when text is not in the list, which leaves the picker with
            // no selection.
            picker.SelectedIndex = picker.Items.IndexOf(text);
        }

        public static string GetText(this Picker picker)
        {
            // With nothing selected (index -1), the first item's text is returned; an empty Items
            // list makes the indexer throw.
            var index = picker.SelectedIndex < 0 ? 0 : picker.SelectedIndex;
            return picker.Items[index].ToString();
        }

        /// <summary>
        /// Appends to any items already present; it does not clear them first.
        /// </summary>
        public static void SetTallyDataSource(this Picker picker, List<string> arrayList)
        {
            foreach (var item in arrayList)
            {
                picker.Items.Add(item);
            }
        }

        public static void SelectFirst(this Picker picker)
        {
            if (picker.Items.Count >= 0)
            {
                picker.SelectedIndex = 0;
            }
        }
        #endregion

        #region ListView Extensions
        public static int IndexOf(this ListView listView, Object objectIndex)
        {
            // ItemsSource must be an ObservableCollection<object>, or the cast throws; an item
            // that is not in the collection gives -1.
            return ((System.Collections.ObjectModel.ObservableCollection<Object>)listView.ItemsSource).IndexOf(objectIndex);
        }
        public static void SetIndex(this ListView listView, int index)
        {
            var dataSource = (System.Collections.ObjectModel.ObservableCollection<Object>)listView.ItemsSource;
            // index must be within the collection's range, or the indexer throws.
            listView.SelectedItem = dataSource[index];
        }
        #endregion

        #region Element Extensions

        /// <summary>
        /// Get the parent of the desired type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static T FindParent<T>(this Element element) where T : Element
        {

            T result = default(T);

            if (element == null)
            {
                return default(T);
            }

            // Compares the exact runtime type, so a parent whose type is a subclass of T is not a
            // match. The search keeps climbing, and at the root a null Parent ends the recursion
            // with default(T).
            if (element?.Parent?.GetType() == typeof(T))
            {
                result = (T)element?.Parent;
            }
            else
            {
                result = element?.Parent?.FindParent<T>();
            }

            return result;
        }

        /// <summary>
        /// Finds any child element that are of the indicated type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Element> FindChildrenOfType<T>(this Element element)
        {
            // Results come in document order, with each element added before its descendants.
            var results = new List<Element>();
            var type = typeof(T);
            FindChildren(element, type, results);
            return results;
        }



        /// <summary>
        /// Internal helper method for locating element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="type"></param>
        /// <param name="currentFindings"></param>
        private static void FindChildren(Element element, Type type, List<Element> currentFindings)
        {
            if (element == null)
                return;
            // IsAssignableFrom also matches subclasses of T and implementers of an interface T.
            if (element.GetType() == type || type.IsAssignableFrom(element.GetType()))
                currentFindings.Add(element);
            // Only Layout<View> containers are descended into; children held by any other element
            // type are not searched.
            var layout = element as Layout<View>;
            if (layout != null)
            {
                foreach (var child in layout.Children)
                {
                    FindChildren(child, type, currentFindings);
                }
            }
        }




        #endregion

        #region Layout Extensions

        public static void CreateRows(this Grid grid, int numberOfRows, bool PaddingRow, int heightOfPadding)
        {
            var rowDefinitionCollection = new RowDefinitionCollection();
            for (int i = 0; i < numberOfRows; i++)
            {
                // With PaddingRow true, the first and last rows get heightOfPadding as an absolute
                // height, and the rest share the remaining space equally. For example, 5 rows with
                // padding 10 gives 10, *, *, *, 10. A single row counts as padding.
                rowDefinitionCollection.Add(new RowDefinition { Height = PaddingRow ? (i == 0 || i == (numberOfRows-1) ? heightOfPadding : new GridLength(1, GridUnitType.Star)) : new GridLength(1, GridUnitType.Star) });
            }
            // Replaces any existing row definitions rather than appending to them.
            grid.RowDefinitions = rowDefinitionCollection;
        }

        public static void CreateColumns(this Grid grid, int numberOfColumns, bool PaddingColumn, int widthOfPadding)
        {
            var columnDefinitionCollection = new ColumnDefinitionCollection();
            for (int i = 0; i < numberOfColumns; i++)
            {
                // Same scheme as CreateRows, applied to columns: 4 columns with padding 8 gives 8,
                // *, *, 8.
                columnDefinitionCollection.Add(new ColumnDefinition { Width = PaddingColumn ? (i == 0 || i == numberOfColumns-1 ? widthOfPadding : new GridLength(1, GridUnitType.Star)) : new GridLength(1, GridUnitType.Star) });
            }
            grid.ColumnDefinitions = columnDefinitionCollection;
        }

        #endregion

        #region ICollection Extensions

        public static int RemoveAll<T>(this System.Collections.ObjectModel.ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // Matches are copied to a list first, because removing from the collection while
            // enumerating it would throw.
            var itemsToRemove = coll.Where(condition).ToList();
            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }
            return itemsToRemove.Count;
        }

        #endregion

        #region Touch Effect - Animation

        /// <summary>
        /// Does the effect that is applied when a view is clicked
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static Task<bool> DoClickEffect(this Controls.HHIconLabel view)
        {
            // Runs on a thread-pool task, so the caller is not blocked while the two animations
            // play.
            return Task.Run(async () =>
            {
                // The current size is captured once and pinned as width and height requests on
                // every animation step, so the shrinking font does not resize the view.
                double heightRequest = view.Height;
                double widthRequest = view.Width;
                var tcs = new TaskCompletionSource<bool>();

                // The animations are started on the UI thread; this await covers only starting
                // them, not their end.
                await Util.InvokeOnMainThreadAndWait<bool>(() =>
                {

                    Action<double> pushIn = input =>
                    {
                        view.WidthRequest = widthRequest;
                        view.HeightRequest = heightRequest;
                        view.FontSize = input;
                    };

                    var fontSize = view.FontSize;
                    // Attach a couple of animations to this view
                    // The grow animation starts once the shrink animation has finished, and the task
                    // ends when the grow animation finishes.
                    view.Animate("clickStart", pushIn, fontSize, fontSize * 0.9, rate: 16, length: 250, easing: Easing.Linear,
                        finished: (f, a) => view.Animate("clickEnd", pushIn, fontSize * 0.9, fontSize, rate: 16, length: 250, easing: Easing.Linear,
                            finished: (f2, a2) => tcs.TrySetResult(true)));

                    return true;
                });

                return await tcs.Task;
            });
        }

        /// <summary>
        /// Animates the height of a view from zero up to its current height
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static Task<bool> DoFallDownEffect(this View view, uint rate = 16, uint length = 250, Easing easing = null)
        {
        

            // Experiment finding the current height
            var heightRequest = view.Height;

            // Completed from the animation's finished callback, so awaiting the returned task
            // waits for the whole animation.
            var tcs = new TaskCompletionSource<bool>();

            // Create a weak reference
            var weakView = new WeakReference<VisualElement>(view);
            // Holding only a weak reference lets the view be collected while the animation runs;
            // once it is gone, later steps do nothing.
            Action<double> rotation = f =>
            {
                VisualElement v;
                // Retrieve target from weak reference
                if (weakView.TryGetTarget(out v))
                    v.HeightRequest = f;
            };

            // Animates HeightRequest from 0 up to the height read before the animation started.
            var closingAnimation = new Animation(rotation, 0, heightRequest, easing);

            // Registers the animation on the view under the name "Open". The finished callback's
            // bool, which reports whether the animation was cancelled, becomes the task's result.
            closingAnimation.Commit(
                                view,
                                "Open",
                                rate,
                                length,
                                null,
                                (f, a) => { tcs.SetResult(a); });


            return tcs.Task;
        }


        #endregion
    }
}
