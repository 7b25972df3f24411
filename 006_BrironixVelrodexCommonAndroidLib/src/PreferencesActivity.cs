/*
 * Binds the Java PreferencesActivity, an Activity subclass, and exposes its preference key strings
 * as C# constants. C# can either wrap an existing Java instance or create a new one with the
 * parameterless constructor. Each key value is a case-sensitive string that starts with
 * 'preferences_', and several keep mixed case, such as 'preferences_decode_1D_industrial',
 * 'preferences_decode_Aztec' and 'preferences_decode_Data_Matrix'. Matching depends on the value
 * and not the constant's name: KeyDisableAutoOrientation, for example, holds
 * 'preferences_orientation'.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Brironix.Velrodex.Common.Android.Lib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']"
	[global::Android.Runtime.Register ("brironix/velrodex/common/android/lib/PreferencesActivity", DoNotGenerateAcw=true)]
	public sealed class PreferencesActivity : global::Android.App.Activity {
		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_AUTO_FOCUS']"
		[Register ("KEY_AUTO_FOCUS")]
		public const string KeyAutoFocus = (string) "preferences_auto_focus";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_AUTO_OPEN_WEB']"
		[Register ("KEY_AUTO_OPEN_WEB")]
		public const string KeyAutoOpenWeb = (string) "preferences_auto_open_web";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_BULK_MODE']"
		[Register ("KEY_BULK_MODE")]
		public const string KeyBulkMode = (string) "preferences_bulk_mode";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_COPY_TO_CLIPBOARD']"
		[Register ("KEY_COPY_TO_CLIPBOARD")]
		public const string KeyCopyToClipboard = (string) "preferences_copy_to_clipboard";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DECODE_1D_INDUSTRIAL']"
		[Register ("KEY_DECODE_1D_INDUSTRIAL")]
		public const string KeyDecode1dIndustrial = (string) "preferences_decode_1D_industrial";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DECODE_1D_PRODUCT']"
		[Register ("KEY_DECODE_1D_PRODUCT")]
		public const string KeyDecode1dProduct = (string) "preferences_decode_1D_product";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DECODE_AZTEC']"
		[Register ("KEY_DECODE_AZTEC")]
		public const string KeyDecodeAztec = (string) "preferences_decode_Aztec";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DECODE_DATA_MATRIX']"
		[Register ("KEY_DECODE_DATA_MATRIX")]
		public const string KeyDecodeDataMatrix = (string) "preferences_decode_Data_Matrix";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DECODE_PDF417']"
		[Register ("KEY_DECODE_PDF417")]
		public const string KeyDecodePdf417 = (string) "preferences_decode_PDF417";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DECODE_QR']"
		[Register ("KEY_DECODE_QR")]
		public const string KeyDecodeQr = (string) "preferences_decode_QR";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DISABLE_AUTO_ORIENTATION']"
		[Register ("KEY_DISABLE_AUTO_ORIENTATION")]
		public const string KeyDisableAutoOrientation = (string) "preferences_orientation";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DISABLE_BARCODE_SCENE_MODE']"
		[Register ("KEY_DISABLE_BARCODE_SCENE_MODE")]
		public const string KeyDisableBarcodeSceneMode = (string) "preferences_disable_barcode_scene_mode";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DISABLE_CONTINUOUS_FOCUS']"
		[Register ("KEY_DISABLE_CONTINUOUS_FOCUS")]
		public const string KeyDisableContinuousFocus = (string) "preferences_disable_continuous_focus";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DISABLE_EXPOSURE']"
		[Register ("KEY_DISABLE_EXPOSURE")]
		public const string KeyDisableExposure = (string) "preferences_disable_exposure";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_DISABLE_METERING']"
		[Register ("KEY_DISABLE_METERING")]
		public const string KeyDisableMetering = (string) "preferences_disable_metering";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_FRONT_LIGHT_MODE']"
		[Register ("KEY_FRONT_LIGHT_MODE")]
		public const string KeyFrontLightMode = (string) "preferences_front_light_mode";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_INVERT_SCAN']"
		[Register ("KEY_INVERT_SCAN")]
		public const string KeyInvertScan = (string) "preferences_invert_scan";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_PLAY_BEEP']"
		[Register ("KEY_PLAY_BEEP")]
		public const string KeyPlayBeep = (string) "preferences_play_beep";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_SEARCH_COUNTRY']"
		[Register ("KEY_SEARCH_COUNTRY")]
		public const string KeySearchCountry = (string) "preferences_search_country";

		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/field[@name='KEY_VIBRATE']"
		[Register ("KEY_VIBRATE")]
		public const string KeyVibrate = (string) "preferences_vibrate";

		/// <summary>
		/// Static JNI class handle for PreferencesActivity. It is read through _members, the same
		/// way as the instance-level ThresholdClass below.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the Activity base this class's peer members, so inherited calls resolve against
		/// PreferencesActivity instead of against the base Activity class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Along with ThresholdType, reports to the base class which JNI class and managed type
		/// this binding stands for; both come from _members.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java activity that already exists. transfer says whether the wrapper takes
		/// ownership of javaReference or leaves it with the caller.
		/// </summary>
		internal PreferencesActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesActivity']/constructor[@name='PreferencesActivity' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe PreferencesActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor was given IntPtr.Zero, so a non-zero handle here means a Java
			// instance is already attached to this object. Going on would create a second Java
			// object and replace that handle.
			if (Handle != IntPtr.Zero)
				return;

			// First step of a two-step creation: StartCreateInstance allocates the Java object for
			// the "()V" constructor signature and returns a reference to it. GetType() is passed
			// so that the Java class matches the runtime type; because the class is sealed, that
			// type is always PreferencesActivity.
			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// Takes over the local reference (TransferLocalRef) and attaches it to this wrapper
			// before the Java constructor runs, so the object is already bound to its handle when
			// FinishCreateInstance calls into Java.
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java no-argument constructor on the object allocated above. Calling this
			// before SetHandle would leave this wrapper without a handle to run it on.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Built by the type initializer before its first read. Its JNI name must match the Java
		/// class, and typeof(PreferencesActivity) is what ThresholdType reports.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("brironix/velrodex/common/android/lib/PreferencesActivity", typeof (PreferencesActivity));
	}
}
