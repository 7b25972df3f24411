/*
 * Renderer for PopupContentView that keeps hardware-key navigation inside the popup. When a child
 * view is added, it builds visualMapping, a list pairing each focusable native view in that child
 * with its Forms element and renderer. On element change it also makes the page behind the popup
 * unfocusable. OnKeyUp uses CurrentFocusMap, the mapping that holds the activity's focus, to route
 * Enter to priority controls, switches, buttons, entries, link labels or the primary button; for
 * other keys it pulls focus back into the list. CurrentFocusMap and OnKeyUp expect OnViewAdded to
 * have filled visualMapping first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using AView = Android.Views.View;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.PopupContentView), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.PopupContentViewCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	internal sealed class PopupContentViewCustomRenderer : SoftInputModeAdjustBaseRenderer<PopupContentView>, IKeyboardableRenderer<Keycode, KeyEvent>
	{
		IList<ElementMapping> visualMapping;

		public PopupContentViewCustomRenderer(Context context) : base(context)
		{
			// BeforeDescendants lets the popup container take focus before any of its children are
			// offered it.
			DescendantFocusability = DescendantFocusability.BeforeDescendants;
		}

		/// <summary>
		/// True only when visualMapping is set and one of its entries has a NativeView equal to
		/// view; a null view or a list that was never built gives false.
		/// </summary>
		internal bool Exists(AView view) => visualMapping?.Where(w => view?.Equals(w.NativeView) == true).Any() == true;

		internal ElementMapping CurrentFocusMap
		{
			get
			{
				var currentFocus = ((KeyboardActivity)Forms.Context).CurrentFocus;
				// Reads the activity's focus on every access, so each use inside OnKeyUp sees the
				// latest focus. An entry matches on its NativeView or on the inner native control
				// of its NativeVelroDexControl; the result is null when nothing matches.
				return visualMapping.Where(w => (currentFocus is not null && currentFocus.Equals(w.NativeView)) || currentFocus?.Equals(GetNative(w.NativeVelroDexControl)) == true)?.FirstOrDefault();
			}
		}

		/// <summary>
		/// Reads a property named "NativeControl" by reflection; returns null for null input, a
		/// type without that property, or a value that is not an Android view.
		/// </summary>
		AView GetNative(AView nativeControl) => nativeControl is null ? nativeControl : nativeControl.GetType()?.GetProperty("NativeControl")?.GetValue(nativeControl) as AView;

		void KeepFocusOnVisualMappingElements(Keycode keyCode)
		{
            // Acts only when focus has left the mapped views. DpadDown focuses the second-to-last
            // entry (with 4 entries, index 2), and DpadUp focuses the first. With one entry the
            // index is -1, so ElementAtOrDefault gives null and nothing happens.
            if (CurrentFocusMap is null)
            {
				if (keyCode == Keycode.DpadDown)
				{
					visualMapping.ElementAtOrDefault(visualMapping.Count - 2)?.NativeView.RequestFocus();
				}
				if (keyCode == Keycode.DpadUp)
				{
					visualMapping.ElementAtOrDefault(0)?.NativeView.RequestFocus();
				}
			}
		}

		protected override void OnElementChanged(ElementChangedEventArgs<PopupContentView> e)
		{
			base.OnElementChanged(e);

			Id = 777777778;

			// Clears Focusable on every element of the current page so D-pad navigation cannot
			// reach views under the popup.
			VelroDexApplication.CurrentPage.GetRenderer().View.FindAllElements().ForEach
			(f =>
			{
					var v = f.GetRenderer();
					if (v.View.Focusable) { v.View.Focusable = false; }
				}
			);
		}

		public override void OnViewAdded(AView child)
		{
			base.OnViewAdded(child);

			// Rebuilt from scratch for each added child, so the list reflects only the most
			// recently added child's tree.
			visualMapping = new List<ElementMapping>();

			foreach (VisualElement ve in child.FindAllElements())
			{
				var renderer = Platform.GetRenderer(ve);
				// The native control comes from the renderer's "Control" property by reflection;
				// renderers without one give null and are skipped unless they are a ScrollView.
				var nativeView = renderer.GetType()?.GetProperty("Control")?.GetValue(renderer) as AView;

				// A ScrollView is always mapped, and its renderer's own view serves as both native
				// fields.
				var contentViewException = (ve is ScrollView);

				if ((nativeView is not null && nativeView.HasFocusable) || contentViewException)
				{
					var m = new ElementMapping();

					m.NativeView = contentViewException ? renderer.View : AndroidExtensions.FindNativeView(nativeView);
					m.View = ve;
					m.Renderer = renderer;
					m.Page = null;
					m.VelroDexControl = contentViewException ? ve : AndroidExtensions.FindVelroDexControl(nativeView);
					m.NativeVelroDexControl = contentViewException ? renderer.View : AndroidExtensions.FindNativeVelroDexControl(nativeView);
					visualMapping.Add(m);
				}
			}
		}

		public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
			// Enter and key code 160 take the confirm path; every other key goes straight to the
			// focus checks further down.
			if (keyCode == Keycode.Enter || (int)keyCode == 160)
			{

				// With nothing mapped focused, the first IKeyboardablePopupPriority control's
				// renderer receives the key and the key is consumed. Otherwise the primary button
				// gets focus, if one exists.
				if (CurrentFocusMap is null)
                {
                    var element = visualMapping.Where(w => w.VelroDexControl is IKeyboardablePopupPriority)?.FirstOrDefault()?.VelroDexControl;
                    if (element is not null)
                    {
                        if (Platform.GetRenderer(element) is IKeyboardableRenderer<Keycode, KeyEvent> renderer)
                        {
                            renderer.OnKeyUp(e.KeyCode, e);
                            return true;
                        }
                    }
                    if (CallPrimaryButton())
						return true;
				}

				// An IconButton whose binding context is a Picker swallows Enter with no action.
				if (CurrentFocusMap?.VelroDexControl is IconButton && CurrentFocusMap?.VelroDexControl.BindingContext is Picker) { return true; }

				// On Android a Switch is a Button, so it is tested inside this branch: an enabled
				// switch toggles, and anything else is clicked.
				if (CurrentFocusMap?.NativeView is global::Android.Widget.Button)
				{
					if (CurrentFocusMap.NativeView is global::Android.Widget.Switch && CurrentFocusMap.VelroDexControl.IsEnabled)
						((global::Android.Widget.Switch)CurrentFocusMap.NativeView).Toggle();
					else
						CurrentFocusMap.NativeView.CallOnClick();

					return false;
				}

				if (CurrentFocusMap?.View is BaseEntry)
				{
					if (((BaseEntry)CurrentFocusMap?.View).HasCompleteSuscription)
					{
						((IEntryController)CurrentFocusMap.View).SendCompleted();

						return true;
					}
				}

				// Picks the first mapped entry that is not focused; null when the list holds
				// only the focused entry or is empty.
				var focusedElement = visualMapping.Where(x => x != CurrentFocusMap).FirstOrDefault();

				// Moves focus to the first other mapped view only when it is an EditText.
				if (focusedElement?.NativeView is global::Android.Widget.EditText)
				{
					focusedElement.NativeView.RequestFocus();
					return false;
				}

				if (CurrentFocusMap?.VelroDexControl is VelroDexLinkLabel)
				{
					((VelroDexLinkLabel)CurrentFocusMap?.VelroDexControl).SendTapped();
					return false;
				}

				// Last resort for Enter is to focus the primary button.
				if (CallPrimaryButton())
					return true;
			}


			// If focus sits under a renderer whose element is mapped, the base class handles the
			// key; otherwise focus is pulled back into the list. The method returns true either
			// way.
			if (((KeyboardActivity)Forms.Context).CurrentFocus is not null)
			{
				if (((KeyboardActivity)Forms.Context).CurrentFocus.Parent is IVisualElementRenderer renderer)
				{
					if (visualMapping.Where(w => w.View.Equals(renderer.Element)).Any()) //Is valid element in list?.
						base.OnKeyUp(keyCode, e);
					else
						KeepFocusOnVisualMappingElements(keyCode);
				}
				else
				{
					KeepFocusOnVisualMappingElements(keyCode);
				}
			}
			else
			{
				KeepFocusOnVisualMappingElements(keyCode);
			}

			return true;
		}

		/// <summary>
		/// Focuses the first mapped VelroDexButton whose Kind is Primary but does not click it;
		/// returns whether one was found.
		/// </summary>
		private bool CallPrimaryButton()
		{
			// Try call the primary Button if present
			var primaryButtonToCall = visualMapping.Where(w => w.VelroDexControl is VelroDexButton &&  w.VelroDexControl != null && ((VelroDexButton)w.VelroDexControl).Kind == VelroDexButton.ButtonKind.Primary)?.FirstOrDefault()?.NativeView;
			if (primaryButtonToCall is not null)
			{
				primaryButtonToCall.RequestFocus();
				return true;
			}

            return false;
        }
	}
}
