/*
 * Binds the outer Java Intents class and its integer constant FlagNewDoc; the Encode, Scan and
 * SearchBookContents files add nested classes to this same partial class. The value 524288 equals
 * 1 << 19, a single set bit. The JNI wiring is the same as in the nested classes, but the JNI name
 * here has no '$' part.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Brironix.Velrodex.Common.Android.Lib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents']"
	[global::Android.Runtime.Register ("brironix/velrodex/common/android/lib/Intents", DoNotGenerateAcw=true)]
	public sealed partial class Intents : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents']/field[@name='FLAG_NEW_DOC']"
		[Register ("FLAG_NEW_DOC")]
		public const int FlagNewDoc = 524288;

		/// <summary>
		/// Static handle for the outer class only. Each nested class keeps its own _members and
		/// does not share this one.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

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
		/// Wraps an existing Java reference. It is internal, so no code outside this assembly can
		/// construct an Intents.
		/// </summary>
		internal Intents (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Must name the outer Java class exactly; the nested classes resolve their own names
		/// separately.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("brironix/velrodex/common/android/lib/Intents", typeof (Intents));
	}
}
