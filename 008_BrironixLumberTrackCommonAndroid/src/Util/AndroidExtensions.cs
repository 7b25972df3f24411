/*
 * Extension methods that bridge native Android views and Xamarin.Forms elements. Two finders climb
 * from a view through parent renderers to a Forms element: one matches by namespace prefix, the
 * other by type. FindElementsByType walks downward and collects the elements of nested renderers,
 * while FindChildren collects native views of a given type. The remaining helpers adjust focus:
 * one sets focusable flags, including the API 26 focusability mode, and one resets D-pad neighbour
 * ids.
 */
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace Brironix.LumberTrack.Common.Android.Util
{
    using System;
    using System.Collections.Generic;

    public static class AndroidExtensions
    {
        /// <summary>
        /// Climbs renderer parents to the nearest element whose type namespace starts with
        /// Brironix.LumberTrack.Common.UI, skipping ContentPage; returns null when none is found.
        /// </summary>
        public static VisualElement FindLTControl(this View view)
        {
            // Only a parent that is both a native View and a renderer is examined; any other
            // parent ends the climb with null.
            if (view.Parent != null &&
                view.Parent is View &&
                view.Parent is IVisualElementRenderer)
            {
                var currentRenderer = view.Parent as IVisualElementRenderer;

                if (currentRenderer.Element.GetType().Namespace.StartsWith("Brironix.LumberTrack.Common.UI") &&
                    !(currentRenderer.Element is ContentPage))
                {
                    return currentRenderer.Element;
                }
                else if (
                        currentRenderer.Element.Parent != null &&
                        currentRenderer.Element.Parent is VisualElement &&
                        currentRenderer.Element.Parent.GetType().Namespace.StartsWith("Brironix.LumberTrack.Common.UI") &&
                        !(currentRenderer.Element.Parent is ContentPage))
                {
                    return (VisualElement)currentRenderer.Element.Parent;
                }
                else if (currentRenderer is View && ((View)currentRenderer).Parent is View)
                {
                    return FindLTControl((View)((View)currentRenderer).Parent);
                }
            }

            return null;
        }

        /// <summary>
        /// Checks, in order, whether the renderer's element is assignable to type (this also covers
        /// the exact type) and then whether its Forms parent matches. If neither does, it repeats
        /// from the renderer view's parent. A match always returns before the recursion is reached.
        /// </summary>
        public static VisualElement FindVelroDexControl(this View view, Type type = null)
        {
            if (view.Parent != null &&
                view.Parent is View &&
                view.Parent is IVisualElementRenderer)
            {
                var currentRenderer = view.Parent as IVisualElementRenderer;

                if (type.IsAssignableFrom(currentRenderer.Element.GetType()))
                {
                    return currentRenderer.Element;
                }
                else if (currentRenderer.Element.GetType() == type)
                {
                    return currentRenderer.Element;
                }
                else if (currentRenderer.Element.Parent != null)
                {
                    if (currentRenderer.Element.Parent.GetType() == type ||
                    type.IsAssignableFrom(currentRenderer.Element.Parent.GetType()))
                    {
                        return (VisualElement)currentRenderer.Element.Parent;
                    }
                }

                if (currentRenderer is View && ((View)currentRenderer).Parent is View)
                {
                    return FindVelroDexControl((View)((View)currentRenderer).Parent, type);
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the boolean Focusable property. On Android 8.0 (API 26) and later it also sets the
        /// focusability mode, so the two agree.
        /// </summary>
        public static void SetExplicitFocusable(this View view, bool isFocusable)
        {
            view.Focusable = isFocusable;

            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                view.SetFocusable(isFocusable ? ViewFocusability.Focusable : ViewFocusability.NotFocusable);
            }
        }

        /// <summary>
        /// Same steps as the View overload, provided for ViewGroup receivers.
        /// </summary>
        public static void SetExplicitFocusable(this ViewGroup viewGroup, bool isFocusable)
        {
            viewGroup.Focusable = isFocusable;

            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
            {
                viewGroup.SetFocusable(isFocusable ? ViewFocusability.Focusable : ViewFocusability.NotFocusable);
            }
        }

        /// <summary>
        /// Depth-first collection that includes the starting view itself. A view that matches TType
        /// is added but not searched further, so matches nested under a match are not collected.
        /// </summary>
        public static List<TType> FindChildren<TType>(this View view)
            where TType : View
        {
            var result = new List<TType>();
            FindChildren<TType>(view, result);
            return result;
        }

        private static void FindChildren<TType>(this View view, List<TType> views)
            where TType : View
        {
            if (view is TType)
            {
                views.Add((TType)view);
            }
            else if (view is ViewGroup)
            {
                var viewGroup = (ViewGroup)view;

                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    FindChildren(viewGroup.GetChildAt(i), views);
                }
            }
        }

        /// <summary>
        /// Collects Forms elements whose renderers lie below view. The starting view itself is
        /// never tested, only its descendants.
        /// </summary>
        public static IEnumerable<VisualElement> FindElementsByType<TType>(this View view)  
        {
            var result = new List<VisualElement>();
            FindElementsByType(view, result, typeof(TType));
            return result;
        }

        private static void FindElementsByType(this View view, List<VisualElement> views, Type type = null)
        {
            if (view is ViewGroup)
            {
                for (int i = 0; i < ((ViewGroup)view).ChildCount; i++)
                {
                    var child = ((ViewGroup)view).GetChildAt(i);

                    // A renderer child goes to AddRendererContent, which also searches inside it.
                    // A plain ViewGroup is searched further, and any other view is skipped.
                    if (child is IVisualElementRenderer)
                    {
                        AddRendererContent((IVisualElementRenderer)child, views, type);
                                                 
                    }
                    else if (child is ViewGroup)
                    {
                        FindElementsByType((View)(ViewGroup)child, views, type);
                    }
                }
            }  
        }

        /// <summary>
        /// Adds the renderer's element when its type equals or derives from type, then searches the
        /// renderer's own children, so matching elements nested inside a matching one are collected
        /// too.
        /// </summary>
        private static void AddRendererContent(IVisualElementRenderer renderer, List<VisualElement> views, Type type = null)
        {
            if(renderer.Element.GetType() == type ||
               type.IsAssignableFrom(renderer.Element.GetType()) ||
               type == null)
            {
                views.Add(renderer.Element);
            }

            if (renderer is ViewGroup)
            {
                FindElementsByType((View)(ViewGroup)renderer, views, type);
            }
        }

        /// <summary>
        /// If any one of the five focus-neighbour ids is NoId, all five are overwritten with -2,
        /// including ids that were already set. A view with all five set is left alone.
        /// </summary>
        public static void SetDPadNoID(this View view)
        {
            if (view != null)
            {
                if (view.NextFocusForwardId == View.NoId ||
                   view.NextFocusDownId == View.NoId ||
                   view.NextFocusLeftId == View.NoId ||
                   view.NextFocusRightId == View.NoId ||
                   view.NextFocusUpId == View.NoId)
                {
                    view.NextFocusForwardId = -2;
                    view.NextFocusDownId = -2;
                    view.NextFocusLeftId = -2;
                    view.NextFocusRightId = -2;
                    view.NextFocusUpId = -2;
                }
            }
        }
    }
}
