/*
 * Calls three static Java methods through JNI. Two of them take an Android Context and return a
 * top-level-domain string, and the third tests a URL string and returns a bool. Each call packs
 * its argument into a one-slot JniArgumentValue buffer on the stack, invokes the method by its
 * name-plus-signature key through the shared _members, and then releases the argument or keeps it
 * alive. C# code does not construct this class; it uses the static methods.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Brironix.Velrodex.Common.Android.Lib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='LocaleManager']"
	[global::Android.Runtime.Register ("brironix/velrodex/common/android/lib/LocaleManager", DoNotGenerateAcw=true)]
	public sealed class LocaleManager : global::Java.Lang.Object {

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

		internal LocaleManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='LocaleManager']/method[@name='getBookSearchCountryTLD' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register ("getBookSearchCountryTLD", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetBookSearchCountryTLD (global::Android.Content.Context? context)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context becomes IntPtr.Zero, which Java sees as null; otherwise the JNI
				// handle of the wrapper is passed.
				__args [0] = new JniArgumentValue ((object) context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// The key joins the Java method name and its JNI signature. Both must match the
				// Java declaration exactly, or the lookup fails when the call is made.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("getBookSearchCountryTLD.(Landroid/content/Context;)Ljava/lang/String;", __args);
				// TransferLocalRef hands the returned local reference to GetString, which converts
				// it to a C# string and takes care of the reference. The trailing '!' only
				// silences the nullable-analysis warning and checks nothing at run time.
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the context wrapper reachable until the Java call returns, so the garbage
				// collector cannot finalize it while Java is still using its handle.
				global::System.GC.KeepAlive (context);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='LocaleManager']/method[@name='getProductSearchCountryTLD' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register ("getProductSearchCountryTLD", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetProductSearchCountryTLD (global::Android.Content.Context? context)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((object) context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// Same steps as GetBookSearchCountryTLD; only the Java method named in the key
				// differs.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("getProductSearchCountryTLD.(Landroid/content/Context;)Ljava/lang/String;", __args);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef)!;
			} finally {
				global::System.GC.KeepAlive (context);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='LocaleManager']/method[@name='isBookSearchUrl' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("isBookSearchUrl", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsBookSearchUrl (string url)
		{
			// Creates the Java string before the try, so the finally below deletes exactly the
			// local reference made here. The returned bool needs no release.
			IntPtr native_url = global::Android.Runtime.JNIEnv.NewString (url);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_url);
				return _members.StaticMethods.InvokeBooleanMethod ("isBookSearchUrl.(Ljava/lang/String;)Z", __args);
			} finally {
				// Runs even when the Java call throws, so this local reference never outlives the
				// call.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_url);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("brironix/velrodex/common/android/lib/LocaleManager", typeof (LocaleManager));
	}
}
