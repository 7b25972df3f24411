/*
 * Holds the scan action string and the extra keys as C# constants, and binds the matching nested
 * Java class so that Java instances of it can be wrapped. Each Register attribute names the Java
 * field a constant mirrors, but values and names differ in places: CAMERA_ID, FORMATS, HEIGHT,
 * MODE, WIDTH and every RESULT field except RESULT_DISPLAY_DURATION_MS carry a SCAN_ prefix in
 * their values, while the rest equal their field names. Code that reads or writes extras must use
 * the value, never the field name. ResultByteSegmentsPrefix alone ends in an underscore, so any
 * text appended to it follows that underscore directly.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Brironix.Velrodex.Common.Android.Lib
{
	public partial class Intents
	{
		// Metadata.xml XPath class reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']"
		[global::Android.Runtime.Register ("brironix/velrodex/common/android/lib/Intents$Scan", DoNotGenerateAcw=true)]
		public sealed class Scan : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='ACTION']"
			[Register ("ACTION")]
			public const string Action = (string) "brironix.velrodex.common.android.lib.SCAN";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='AZTEC_MODE']"
			[Register ("AZTEC_MODE")]
			public const string AztecMode = (string) "AZTEC_MODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='CAMERA_ID']"
			[Register ("CAMERA_ID")]
			public const string CameraId = (string) "SCAN_CAMERA_ID";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='CHARACTER_SET']"
			[Register ("CHARACTER_SET")]
			public const string CharacterSet = (string) "CHARACTER_SET";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='DATA_MATRIX_MODE']"
			[Register ("DATA_MATRIX_MODE")]
			public const string DataMatrixMode = (string) "DATA_MATRIX_MODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='FORMATS']"
			[Register ("FORMATS")]
			public const string Formats = (string) "SCAN_FORMATS";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='HEIGHT']"
			[Register ("HEIGHT")]
			public const string Height = (string) "SCAN_HEIGHT";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='MODE']"
			[Register ("MODE")]
			public const string Mode = (string) "SCAN_MODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='ONE_D_MODE']"
			[Register ("ONE_D_MODE")]
			public const string OneDMode = (string) "ONE_D_MODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='PDF417_MODE']"
			[Register ("PDF417_MODE")]
			public const string Pdf417Mode = (string) "PDF417_MODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='PRODUCT_MODE']"
			[Register ("PRODUCT_MODE")]
			public const string ProductMode = (string) "PRODUCT_MODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='PROMPT_MESSAGE']"
			[Register ("PROMPT_MESSAGE")]
			public const string PromptMessage = (string) "PROMPT_MESSAGE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='QR_CODE_MODE']"
			[Register ("QR_CODE_MODE")]
			public const string QrCodeMode = (string) "QR_CODE_MODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT']"
			[Register ("RESULT")]
			public const string Result = (string) "SCAN_RESULT";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT_BYTES']"
			[Register ("RESULT_BYTES")]
			public const string ResultBytes = (string) "SCAN_RESULT_BYTES";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT_BYTE_SEGMENTS_PREFIX']"
			[Register ("RESULT_BYTE_SEGMENTS_PREFIX")]
			public const string ResultByteSegmentsPrefix = (string) "SCAN_RESULT_BYTE_SEGMENTS_";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT_DISPLAY_DURATION_MS']"
			[Register ("RESULT_DISPLAY_DURATION_MS")]
			public const string ResultDisplayDurationMs = (string) "RESULT_DISPLAY_DURATION_MS";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT_ERROR_CORRECTION_LEVEL']"
			[Register ("RESULT_ERROR_CORRECTION_LEVEL")]
			public const string ResultErrorCorrectionLevel = (string) "SCAN_RESULT_ERROR_CORRECTION_LEVEL";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT_FORMAT']"
			[Register ("RESULT_FORMAT")]
			public const string ResultFormat = (string) "SCAN_RESULT_FORMAT";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT_ORIENTATION']"
			[Register ("RESULT_ORIENTATION")]
			public const string ResultOrientation = (string) "SCAN_RESULT_ORIENTATION";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='RESULT_UPC_EAN_EXTENSION']"
			[Register ("RESULT_UPC_EAN_EXTENSION")]
			public const string ResultUpcEanExtension = (string) "SCAN_RESULT_UPC_EAN_EXTENSION";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='SAVE_HISTORY']"
			[Register ("SAVE_HISTORY")]
			public const string SaveHistory = (string) "SAVE_HISTORY";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Scan']/field[@name='WIDTH']"
			[Register ("WIDTH")]
			public const string Width = (string) "SCAN_WIDTH";

			/// <summary>
			/// Returns the JNI class reference for Intents$Scan from the shared _members. The 'new'
			/// keyword hides the base class_ref, so a lookup made through Scan gets this class and
			/// not the base class.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Hands the base class this type's peer members, so inherited field and method lookups
			/// go to Intents$Scan instead of to java.lang.Object.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Supplies the JNI class that marks this binding's level in the hierarchy. It comes
			/// from the same _members as class_ref, so the two handles always agree.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// The managed counterpart of ThresholdClass. It is whatever type was passed to
			/// XAPeerMembers below, so changing that argument changes this value as well.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Used when a Java object of this class has to appear in C#. javaReference is the
			/// existing Java reference, and transfer tells the wrapper whether to take ownership of
			/// it or leave it with the caller. The class has no public constructor, so C# code
			/// never builds a Scan by itself.
			/// </summary>
			internal Scan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// The type initializer creates this before _members is first read, so class_ref and
			/// the overrides above can use it even though it is declared last. The JNI name and
			/// typeof(Intents.Scan) must describe the same class, or the handles and the managed
			/// type reported above fall out of step.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("brironix/velrodex/common/android/lib/Intents$Scan", typeof (Intents.Scan));
		}
	}
}
