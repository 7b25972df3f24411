/*
 * Exposes the string keys for an encode request as C# constants, and binds the matching Java class
 * nested in Intents through JNI so that Java instances of it can be wrapped. These are const
 * members, so each value is copied into every assembly that compiles against it and does not
 * follow later changes on the Java side. The action value does not begin with the package name
 * that the Scan and SearchBookContents actions share, so anything keyed on that prefix will not
 * match it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Brironix.Velrodex.Common.Android.Lib
{
	public partial class Intents
	{
		// Metadata.xml XPath class reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Encode']"
		[global::Android.Runtime.Register ("brironix/velrodex/common/android/lib/Intents$Encode", DoNotGenerateAcw=true)]
		public sealed class Encode : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Encode']/field[@name='ACTION']"
			[Register ("ACTION")]
			public const string Action = (string) "com.google.zxing.client.android.ENCODE";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Encode']/field[@name='DATA']"
			[Register ("DATA")]
			public const string Data = (string) "ENCODE_DATA";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Encode']/field[@name='FORMAT']"
			[Register ("FORMAT")]
			public const string Format = (string) "ENCODE_FORMAT";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Encode']/field[@name='SHOW_CONTENTS']"
			[Register ("SHOW_CONTENTS")]
			public const string ShowContents = (string) "ENCODE_SHOW_CONTENTS";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.Encode']/field[@name='TYPE']"
			[Register ("TYPE")]
			public const string Type = (string) "ENCODE_TYPE";

			/// <summary>
			/// Hides the inherited class_ref with the JNI class handle of this nested class, read
			/// through _members instead of being cached in a field of its own.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Returning _members makes the inherited Java.Lang.Object code resolve fields and
			/// methods against Intents$Encode instead of against its base class.
			/// </summary>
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
			/// Wraps an existing Java reference, and transfer decides whether the wrapper takes
			/// that reference over. The constructor is internal, so no code outside this assembly
			/// can create an Encode.
			/// </summary>
			internal Encode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// The '$' in the JNI name addresses the nested class; the name must match the Java
			/// class exactly, or every lookup made through _members fails.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("brironix/velrodex/common/android/lib/Intents$Encode", typeof (Intents.Encode));
		}
	}
}
