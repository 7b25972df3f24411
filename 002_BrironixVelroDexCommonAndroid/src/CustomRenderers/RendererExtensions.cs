/*
 * Generic extension methods shared by Android text-input renderers that implement ITextRenderer
 * over a TextView control. OnElementChanged wires the element's focus events to OnElementFocused
 * and the control's editor actions to OnEditorAction. Those handlers then use the soft-keyboard
 * helpers, which go through the renderer's InputMethodManager. State lives on the renderer itself:
 * SoftKeyboardHasBeenForced, IsOnFocusEffectRunning and TextColorElement.
 */
using System;
using System.Linq;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.UI.Behaviors;
using Brironix.VelroDex.Common.Util;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	public static class RendererExtensions
	{
		public static bool HideSoftKeyboard<TRenderer, TView, TNativeView>(this TRenderer renderer)

			where TView : InputView
			where TNativeView : TextView
			where TRenderer : ViewRenderer<TView, TNativeView>, ITextRenderer, IVisualElementRenderer
			=> renderer.InputMethodManager.HideSoftInputFromWindow(renderer.Control.WindowToken, HideSoftInputFlags.None);

		public static bool ShowSoftKeyboard<TRenderer, TView, TNativeView>(this TRenderer renderer, ShowFlags flags = ShowFlags.Implicit)
			where TView : InputView
			where TNativeView : TextView
			where TRenderer : ViewRenderer<TView, TNativeView>, ITextRenderer, IVisualElementRenderer
			=> renderer.InputMethodManager.ShowSoftInput(renderer.Control, flags);

		/// <summary>
		/// Handles only Back. On key down it returns true without hiding anything; on key up it
		/// hides the keyboard and returns that call's result. Any other key returns false.
		/// </summary>
		public static bool DispatchKeyEventPreIme<TRenderer>(this TRenderer renderer, KeyEvent e)
			where TRenderer : ViewGroup, IVisualElementRenderer, ITextRenderer
			=> e.KeyCode == Keycode.Back && (e.Action == KeyEventActions.Down || renderer.InputMethodManager.HideSoftInputFromWindow(renderer.WindowToken, HideSoftInputFlags.None));

		public static void OnElementChanged<TRenderer, TView, TNativeView>(this TRenderer renderer, ElementChangedEventArgs<TView> e)
			where TView : InputView
			where TNativeView : TextView
			where TRenderer : ViewRenderer<TView, TNativeView>, ITextRenderer, IVisualElementRenderer
		{
			// Focus changes and editor actions go to the renderer's ITextRenderer handlers.
			if (e.OldElement != null) { e.OldElement.Focused -= renderer.OnElementFocused; e.OldElement.Unfocused -= renderer.OnElementFocused; }
			// Focused and Unfocused share one handler, which tells them apart through e.IsFocused.
			if (e.NewElement != null) { e.NewElement.Focused += renderer.OnElementFocused; e.NewElement.Unfocused += renderer.OnElementFocused; }
			// Removing the handler before adding it keeps repeated element changes from attaching
			// it twice.
			if (renderer.Control != null) { renderer.Control.EditorAction -= renderer.OnEditorAction; renderer.Control.EditorAction += renderer.OnEditorAction; }
		}

		public static void OnEditorAction<TRenderer, TView, TNativeView>(this TRenderer renderer, object sender, TextView.EditorActionEventArgs e)
				where TView : InputView
				where TNativeView : TextView
				where TRenderer : ViewRenderer<TView, TNativeView>, ITextRenderer, IVisualElementRenderer
		{
			var nativeEntry = (TNativeView)sender;

			// Only the Done action hides the keyboard and raises Completed; other IME actions are
			// ignored here.
			if (e.ActionId == ImeAction.Done)
			{
				HideSoftKeyboard<TRenderer, TView, TNativeView>(renderer);
				renderer.SendCompleted();
			}
		}

		public static async void OnElementFocused<TRenderer, TView, TNativeView>(this TRenderer renderer, object sender, FocusEventArgs e)

			where TView : InputView
			where TNativeView : TextView
			where TRenderer : ViewRenderer<TView, TNativeView>, ITextRenderer, IVisualElementRenderer
		{
			var touchMode = ((KeyboardActivity)Forms.Context).IsInTouchMode;
			var physicalKeyboard = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>().PhysicalKeyboard;

			try
			{
				// Elements carrying EntryTallyColorValidation keep their own text color, so the
				// highlight below skips them.
				var ignoreChangeColors = renderer.Element.Behaviors.Any(b => typeof(EntryTallyColorValidation) == b.GetType());

				// Shows the keyboard when in touch mode (using the activity's mode if Control is
				// null), with no physical keyboard, when the renderer wants an instant keyboard
				// and has not already forced it. The flag is set here and never cleared, so this
				// path fires at most once per renderer.
				if ((renderer.Control?.IsInTouchMode ?? touchMode) &&
					!physicalKeyboard && !renderer.SoftKeyboardHasBeenForced && renderer.IsInstantSoftKeyboard)
				{
					renderer.SoftKeyboardHasBeenForced = true;
					ShowSoftKeyboard<TRenderer, TView, TNativeView>(renderer, ShowFlags.Implicit);
				}
				else
				{
					// If there is a hardware keyboard attached then we do not want to show the on-screen keyboard- so hide it.
					if (!(renderer.Control?.IsInTouchMode ?? !physicalKeyboard))
					{
						// Reached when Control is not in touch mode, or, with no Control, when a
						// physical keyboard is present.
						HideSoftKeyboard<TRenderer, TView, TNativeView>(renderer);
					}
				}

				if (e.IsFocused)
				{
					//If there is an animation in progress when the device is rotated the original control is released from memory but the animation gets trapped.
					//This causes a 'null' error when the user interacts with the new control as this instance of the control is parented to the disposed old control.
					if (renderer.IsOnFocusEffectRunning) { return; }

					// Set before the awaits and cleared in finally, so a second focus during the
					// pulse returns early.
					renderer.IsOnFocusEffectRunning = true;

					var entry = (InputView)sender;

					try
					{
						// The original color is kept so it can be restored after the pulse.
						var original = renderer.TextColorElement;

						if(!ignoreChangeColors)
						{
							renderer.TextColorElement = Color.FromHex(Application.Current.Resources["brironixOrange"].ToString());
						}

						// The pulse shrinks to 0.98 and back, 50 ms each way, about 100 ms in all.
						await entry.ScaleTo(0.98, 50, Easing.Linear);
						await entry.ScaleTo(1, 50, Easing.Linear);
						
						if (!ignoreChangeColors)
						{
							renderer.TextColorElement = original;
						}
					}
					catch (InvalidOperationException)
					{
						// Resets the scale so the element is not left shrunk when the animation
						// fails.
						entry.Scale = 1;
					}
					finally
					{
						renderer.IsOnFocusEffectRunning = false;
					}
				}
			}
			catch (ObjectDisposedException) { } //ignore
			catch (NullReferenceException)
			{
				// Null references are only logged to the console.
				System.Console.WriteLine("*** VELRODEX MOBILE - NULL REFERENCE: OnElementFocused Extension.");
			}
		}      
	}
}
