/*
 * Registers a renderer for BaseEntry that opens the soft keyboard when the element asks for it.
 * For permissive numeric entries it keeps the default keyboard and restricts raw input to digits.
 * When the entry already has focus, a SoftKeyboardRequested event forces the keyboard open at
 * once. Otherwise the handler turns off the activity's focusables, clears the forced flag and
 * requests focus.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.BaseEntry), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.BaseEntryCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	using global::Android.Content;
	using global::Android.Views.InputMethods;
	using global::Android.Widget;

	using Brironix.VelroDex.Common.UI;

	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;

	using Entry = Xamarin.Forms.Entry;

	public class BaseEntryCustomRenderer : EntryCustomRenderer
	{
		public BaseEntryCustomRenderer(Context context) : base(context)
		{
		}

		/// <summary>
		/// Passes the element's InstantSoftKeyboard setting to the base renderer, and false while
		/// no element is attached.
		/// </summary>
		public override bool IsInstantSoftKeyboard
		{
			get { return ((BaseEntry)this.Element)?.InstantSoftKeyboard ?? false; }
		}

		// This method is called when this view is being initialized.
		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				var baseEntry = (BaseEntry)e.NewElement;
				baseEntry.SoftKeyboardRequested += this.OnSoftKeyboardRequested;

				if (baseEntry.PermissiveNumericKeyboard)
				{
					this.Element.Keyboard = Keyboard.Default;
					this.Control.SetRawInputType(global::Android.Text.InputTypes.ClassNumber);
				}
			}

			if (e.OldElement != null)
			{
				((BaseEntry) e.OldElement).SoftKeyboardRequested -= this.OnSoftKeyboardRequested;
			}
		}

		private void OnSoftKeyboardRequested(object sender, System.EventArgs e)
		{
			if (this.Element.IsFocused && this.Control != null)
			{
				this.ShowSoftKeyboard<BaseEntryCustomRenderer, Entry, FormsEditText>(ShowFlags.Forced);
			}
			else
			{
				((KeyboardActivity)Forms.Context).SetApplicationFocusables(false);
				this.SoftKeyboardHasBeenForced = false;
				this.Element?.Focus();
			}
		}
	}
}
