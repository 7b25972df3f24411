/*
 * Binds the nested Java class that carries the book-contents search action and its ISBN extra key,
 * exposing both as C# constants and wrapping Java instances through JNI. The action value starts
 * with the same package name as the Scan action, while the ISBN key is simply the bare field name.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Brironix.Velrodex.Common.Android.Lib
{
	public partial class Intents
	{
		// Metadata.xml XPath class reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.SearchBookContents']"
		[global::Android.Runtime.Register ("brironix/velrodex/common/android/lib/Intents$SearchBookContents", DoNotGenerateAcw=true)]
		public sealed class SearchBookContents : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.SearchBookContents']/field[@name='ACTION']"
			[Register ("ACTION")]
			public const string Action = (string) "brironix.velrodex.common.android.lib.SEARCH_BOOK_CONTENTS";

			// Metadata.xml XPath field reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='Intents.SearchBookContents']/field[@name='ISBN']"
			[Register ("ISBN")]
			public const string Isbn = (string) "ISBN";

			/// <summary>
			/// Hides the base class_ref with the handle of Intents$SearchBookContents, taken from
			/// _members.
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

			/// <summary>
			/// ThresholdClass and ThresholdType both read the single _members instance, so they
			/// describe the same class.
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
			/// Only takes over an existing Java reference. There is no public way to create a
			/// SearchBookContents from C#.
			/// </summary>
			internal SearchBookContents (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Resolved by its JNI name, with '$' separating the outer class from the nested one; a
			/// mismatch here breaks every member lookup for this class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("brironix/velrodex/common/android/lib/Intents$SearchBookContents", typeof (Intents.SearchBookContents));
		}
	}
}
