namespace Brironix.VelroDex.Common.Android.DependencyServiceImpl
{
	using System;
	using System.Linq;

	using Brironix.VelroDex.Common.Util;

	using global::Android.Views;

	public class DependencyScannableInputHelperImpl : ScannableInputHelper
	{
		public DependencyScannableInputHelperImpl() : base()
		{
		}

		public override void AppendCacheText<TKeyEvent>(TKeyEvent e)
		{
			var keyEvent = e as KeyEvent;

			// Deleting or moving the cursor throws away any cached scan text that is currently on
			// show, before the key itself is considered.
			if (new[] { Keycode.Del, Keycode.ForwardDel, Keycode.Back, Keycode.DpadRight, Keycode.DpadLeft }.Contains(keyEvent.KeyCode)
			    && !string.IsNullOrEmpty(this.showedText))
			{
				this.DismissCache();
			}

			// With the Latin-only option on, only printable ASCII from '!' (33) to '~' (126) is
			// kept for single keys, so space and control keys are dropped here.
			if (this.AllowLatinScriptOnly && keyEvent.Action != KeyEventActions.Multiple
			    && (keyEvent.UnicodeChar < 33 || keyEvent.UnicodeChar > 126))
			{
				return;
			}

			// A Multiple action carries a whole string in Characters (often a hardware scanner
			// burst), so it is appended as is.
			if (keyEvent.Action == KeyEventActions.Multiple)
			{
				this.CacheText.Append(keyEvent.Characters);
			}
			else
			{
				// ConvertFromUtf32 yields a surrogate pair for code points above U+FFFF, so those
				// keys append two chars.
				var chars = char.ConvertFromUtf32((int)keyEvent.UnicodeChar);
				if (keyEvent.UnicodeChar != 0)
				{
					this.CacheText.Append(chars);
				}
			}
		}
	}
}
