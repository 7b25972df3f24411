/*
 * Binds a Java PreferenceFragment subclass that also implements the shared-preference change
 * listener interface. C# can wrap an existing Java fragment or create one with the parameterless
 * constructor, which follows the same order of allocating, attaching the handle and then
 * constructing as the activity binding does. OnSharedPreferenceChanged passes its two arguments on
 * to the Java method of the same name.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Brironix.Velrodex.Common.Android.Lib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesFragment']"
	[global::Android.Runtime.Register ("brironix/velrodex/common/android/lib/PreferencesFragment", DoNotGenerateAcw=true)]
	public sealed class PreferencesFragment : global::Android.Preferences.PreferenceFragment, global::Android.Content.ISharedPreferencesOnSharedPreferenceChangeListener {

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

		internal PreferencesFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesFragment']/constructor[@name='PreferencesFragment' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe PreferencesFragment () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object exists for this wrapper, so no
			// second one is made.
			if (Handle != IntPtr.Zero)
				return;

			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// Attaching the handle between StartCreateInstance and FinishCreateInstance means the
			// Java constructor runs on an object this wrapper already owns.
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='brironix.velrodex.common.android.lib']/class[@name='PreferencesFragment']/method[@name='onSharedPreferenceChanged' and count(parameter)=2 and parameter[1][@type='android.content.SharedPreferences'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("onSharedPreferenceChanged", "(Landroid/content/SharedPreferences;Ljava/lang/String;)V", "")]
		public unsafe void OnSharedPreferenceChanged (global::Android.Content.ISharedPreferences? sharedPreferences, string? key)
		{
			// Turns the key into a Java string local reference before the try, so the finally can
			// always delete it.
			IntPtr native_key = global::Android.Runtime.JNIEnv.NewString (key);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null sharedPreferences is sent as IntPtr.Zero. Otherwise the interface is cast
				// to Java.Lang.Object, which throws InvalidCastException if the implementation is
				// not a Java.Lang.Object subclass.
				__args [0] = new JniArgumentValue ((sharedPreferences == null) ? IntPtr.Zero : ((global::Java.Lang.Object) sharedPreferences).Handle);
				__args [1] = new JniArgumentValue (native_key);
				// Invokes the Java method on this object's own Java instance through the instance
				// members, not through a static call. The key is the method name joined with its
				// JNI signature.
				_members.InstanceMethods.InvokeAbstractVoidMethod ("onSharedPreferenceChanged.(Landroid/content/SharedPreferences;Ljava/lang/String;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_key);
				// Keeps the preferences wrapper alive until Java is done with its handle. The key
				// needs no such call, because its Java string was created in this method and is
				// deleted just above.
				GC.KeepAlive (sharedPreferences);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("brironix/velrodex/common/android/lib/PreferencesFragment", typeof (PreferencesFragment));
	}
}
