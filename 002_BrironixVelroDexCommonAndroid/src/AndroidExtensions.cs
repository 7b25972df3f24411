using System;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ICharSequence = Java.Lang.ICharSequence;
using View = Android.Views.View;
using Color = Android.Graphics.Color;

namespace Brironix.VelroDex.Common.Android
{
    /// <summary>
    /// Extension helpers that map between native Android views and the Xamarin.Forms elements they
    /// render, plus text, focus and platform helpers.
    /// </summary>
    public static class AndroidExtensions
    {
        /// <summary>
        /// Finds the velrodex control.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>VisualElement.</returns>
        public static VisualElement FindVelroDexControl(this View view)
        {
            // Only a parent that is itself a renderer can lead to a Forms element; any other
            // parent ends the walk with null.
            if (view.Parent is View && view.Parent != null && view.Parent is IVisualElementRenderer)
            {
                var renderer = view.Parent as IVisualElementRenderer;
                // The renderer's own element wins when it is a control from the common UI
                // namespace, but a ContentPage is skipped so the caller gets the control rather
                // than the page.
                if (renderer.Element.GetType().Namespace.StartsWith("Brironix.VelroDex.Common.UI") &&
                    !(renderer.Element is ContentPage)) // we don't want the ContentPage we just want the visual element
                {
                    return renderer.Element;
                }

                // Falls back to the element's logical parent, which covers renderers whose element
                // wraps the actual control.
                if (renderer.Element.Parent != null && renderer.Element.Parent is VisualElement)
                {
                    if (renderer.Element.Parent.GetType().Namespace.StartsWith("Brironix.VelroDex.Common.UI") &&
                        !(renderer.Element.Parent is ContentPage)) // we don't want the ContentPage we just want the visual element
                    {
                        return (VisualElement)renderer.Element.Parent;
                    }
                }

                // Climbs one native level and repeats, so the search ends at the first matching
                // ancestor or at a parent that is not a renderer.
                if (renderer is View && ((View)renderer).Parent is View)
                {
                    return FindVelroDexControl((View)(((View)renderer).Parent));
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the velrodex control.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="type">The type.</param>
        /// <returns>VisualElement.</returns>
        public static VisualElement FindVelroDexControl(this View view, Type type = null)
        {
            if (view.Parent is View && view.Parent != null && view.Parent is IVisualElementRenderer)
            {
                var renderer = view.Parent as IVisualElementRenderer;
                // The type argument defaults to null but is dereferenced here, so callers must
                // pass a type.
                if (type.IsAssignableFrom(renderer.Element.GetType()))
                {
                    return renderer.Element;
                }

                // Exact match is already covered by the assignability test above; this check only
                // repeats it.
                if (renderer.Element.GetType() == type)
                {
                    return renderer.Element;
                }

                if (renderer.Element.Parent != null)
                {
                    // The element's logical parent is tried next, by exact type or by any type it
                    // derives from.
                    if (renderer.Element.Parent.GetType() == type ||
                        type.IsAssignableFrom(renderer.Element.Parent.GetType()))
                    {
                        return (VisualElement)renderer.Element.Parent;
                    }
                }

                if (renderer is View && ((View)renderer).Parent is View)
                {
                    return FindVelroDexControl((View)(((View)renderer).Parent), type);
                }
            }

            return null;
        }

        public static System.Collections.Generic.List<TType> FindChildren<TType>(this View view) where TType : View
        {
            var results = new System.Collections.Generic.List<TType>();

            FindChildren(view, results);

            return results;
        }

        /// <summary>
        /// Depth-first collection; once a view matches, its children are not searched, so nested
        /// matches inside a match are not returned.
        /// </summary>
        private static void FindChildren<TType>(this View view, System.Collections.Generic.List<TType> views) where TType : View
        {
            if (view is TType)
            {
                views.Add((TType)view);
            }
            else if (view is ViewGroup)
            {
                var group = (ViewGroup)view;

                for (var index = 0; index < group.ChildCount; index++)
                {
                    FindChildren(group.GetChildAt(index), views);
                }
            }
        }

        /// <summary>
        /// Finds the native view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>View.</returns>
        public static View FindNativeView(this View view)
        {
            // Walks up until it reaches a view whose type lives outside the VelroDex Android
            // namespaces; returns null if the root is reached first.
            if (!IsVelroDexNamespace(view))
                return view;

            if (view.Parent is View)
                return FindNativeView((View)view.Parent);

            return null;
        }

        /// <summary>
        /// Finds the native descendants of the given type.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<View> FindNativeDescendantsByType(this View view, Type type = null)
        {
            var viewList = new System.Collections.Generic.List<View>();
            FindNativeDescendantsByType(view, viewList, type);
            return viewList;
        }

        private static void FindNativeDescendantsByType(View view, System.Collections.Generic.List<View> views, Type type = null)
        {
            ViewGroup group = null;

            // A null type matches every view, so with no type only the starting view itself is
            // returned, because matching stops the descent.
            if (view.GetType() == type || type == null)
            {
                views.Add(view);
            }
            else if ((group = (view as ViewGroup)) != null)
            {
                for (var index = 0; index < group.ChildCount; index++)
                {
                    FindNativeDescendantsByType(group.GetChildAt(index), views, type);
                }
            }
        }

        /// <summary>
        /// Finds the native velrodex control.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>View.</returns>
        public static View FindNativeVelroDexControl(this View view)
        {
            if (view is IVelroDexNativeControl)
                return view;

            return null;
        }

        /// <summary>
        ///  Determines whether [is velrodex namespace] [the specified view].
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns><c>true</c> if [is velrodex namespace] [the specified view]; otherwise, <c>false</c>.</returns>
        private static bool IsVelroDexNamespace(View view)
        {
            // Both words must appear in the namespace; a VelroDex type outside an Android
            // namespace is treated as native.
            return view.GetType().Namespace.Contains("VelroDex") && view.GetType().Namespace.Contains("Android");
        }

        /// <summary>
        /// Finds the velrodex elements.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>IEnumerable&lt;VisualElement&gt;.</returns>
        public static System.Collections.Generic.IEnumerable<VisualElement> FindVelroDexElements(this View view)
        {
            var viewList = new System.Collections.Generic.List<VisualElement>();
            FindElementsByType(view, viewList);
            // Filters on the element's namespace, not the renderer's, so only Forms elements
            // defined in VelroDex code remain.
            return viewList.Where(x => x.GetType().Namespace.Contains("VelroDex"));
        }

        /// <summary>
        /// Finds all elements.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>IEnumerable&lt;VisualElement&gt;.</returns>
        public static System.Collections.Generic.IEnumerable<VisualElement> FindAllElements(this View view)
        {
            var viewList = new System.Collections.Generic.List<VisualElement>();
            FindElementsByType(view, viewList);
            return viewList;
        }

        /// <summary>
        /// Finds the elements by type.
        /// </summary>
        /// <typeparam name="TType">The type of the t type.</typeparam>
        /// <param name="view">The view.</param>
        /// <returns>IEnumerable&lt;VisualElement&gt;.</returns>
        public static System.Collections.Generic.IEnumerable<VisualElement> FindElementsByType<TType>(this View view)
        {
            var viewList = new System.Collections.Generic.List<VisualElement>();
            FindElementsByType(view, viewList, typeof(TType));
            return viewList;
        }

        /// <summary>
        /// Recursively collects the elements of the given type.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="views">The views.</param>
        /// <param name="type">The type.</param>
        private static void FindElementsByType(this View view, System.Collections.Generic.List<VisualElement> views, Type type = null)
        {
            // Native views that are not renderers are passed through without being added, so only
            // Forms elements are collected.
            if (view is ViewGroup)
            {
                for (var index = 0; index < ((ViewGroup)view).ChildCount; index++)
                {
                    var child = ((ViewGroup)view).GetChildAt(index);

                    if (child is IVisualElementRenderer)
                    {
                        AddRendererContent((IVisualElementRenderer)child, views, type);
                    }
                    else if (child is ViewGroup)
                    {
                        FindElementsByType((ViewGroup)child, views, type);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the renderer content.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        /// <param name="views">The views.</param>
        /// <param name="type">The type.</param>
        private static void AddRendererContent(IVisualElementRenderer renderer, System.Collections.Generic.List<VisualElement> views, Type type = null)
        {
            // Unlike the native search, a match does not stop the descent; the renderer's children
            // are searched as well.
            if (renderer.Element.GetType() == type || type == null)
            {
                views.Add(renderer.Element);
            }

            if (renderer is ViewGroup)
            {
                FindElementsByType((ViewGroup)renderer, views, type);
            }
        }

        /// <summary>
        /// Rebuilds the text one character per span so icon-font glyphs get the activity's typeface
        /// while other characters keep the view's font.
        /// </summary>
        public static void SupportFontAwesomeDynamically(this TextView textView)
        {
            var textData = textView.Text;
            System.Func<char, SpannableStringBuilder> func = x => new SpannableStringBuilder(x.ToString());
            // The signed ARGB colour is written as eight hex digits (#AARRGGBB), so alpha is kept.
            var colorInTextView = ((int)textView.CurrentTextColor).ToString("X8");
            var htmlColor = $"#{ colorInTextView }";
            var textColor = Color.ParseColor(htmlColor);
            // SetCustomSpan always returns true, so Where keeps every character and is used only
            // for its side effect.
            var result = textData.Select(func).Where(x => SetCustomSpan(((BaseActivity)Forms.Context).TypefaceStyle, x, textColor));
            ICharSequence ic = new SpannableString(string.Empty);

            foreach (var aStringBuilder in result)
            {
                // Concatenation keeps each span, so the styled glyphs survive into the final text.
                ic = TextUtils.ConcatFormatted(ic, aStringBuilder);
            }

            textView.SetText(ic, TextView.BufferType.Spannable);
        }

        private static bool SetCustomSpan(Typeface faTypeface, SpannableStringBuilder spannableStringBuilder, Color color)
        {
            // Characters from U+F000 upward are taken as icon-font glyphs; an empty builder yields
            // '\0' and gets no span.
            if (spannableStringBuilder.FirstOrDefault() >= 0xF000)
            {
                spannableStringBuilder.SetSpan(new CustomTypefaceSpan("", faTypeface, color), 0, 1, SpanTypes.ExclusiveInclusive);
            }

            return true;
        }

        /// <summary>
        /// Sets both the legacy boolean and, from API 26 (O), the tri-state focusability, so the
        /// value is honoured on every supported version.
        /// </summary>
        public static void SetExplicitFocusable(this View view, bool isFocusable)
        {
            view.Focusable = isFocusable;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                view.SetFocusable(isFocusable ? ViewFocusability.Focusable : ViewFocusability.NotFocusable);
            }
        }

        public static void SetExplicitFocusable(this ViewGroup viewGroup, bool isFocusable)
        {
            viewGroup.Focusable = isFocusable;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                viewGroup.SetFocusable(isFocusable ? ViewFocusability.Focusable : ViewFocusability.NotFocusable);
            }
        }

        /// <summary>
        /// MUST BE CALLED FROM MAIN UI THREAD
        /// Unsets from the passed view the IDs of views that this view uses for DPAD focus</summary>
        /// <param name="view"></param>
        public static void SetDPadNoID(this View view)
        {
            // Resets all five directions to -2 when any one is still unset (-1), so the view no
            // longer uses default D-pad neighbours.
            if (view != null && (view.NextFocusForwardId == -1 ||
                                 view.NextFocusDownId == -1 ||
                                 view.NextFocusLeftId == -1 ||
                                 view.NextFocusRightId == -1 ||
                                 view.NextFocusUpId == -1))
            {

                view.NextFocusForwardId = -2;
                view.NextFocusDownId = -2;
                view.NextFocusLeftId = -2;
                view.NextFocusRightId = -2;
                view.NextFocusUpId = -2;
            }
        }

        /// <summary>
        /// Determines whether the current activity uses AppCompat.
        /// </summary>
        /// <param name="android"></param>
        /// <returns></returns>
        public static bool IsAppCompat(this Xamarin.Forms.PlatformConfiguration.Android android)
        {
            // Assumes the current Forms context is a BaseActivity; any other activity throws an
            // invalid cast.
            return ((BaseActivity)Forms.Context).IsAppCompat;
        }
    }
}
