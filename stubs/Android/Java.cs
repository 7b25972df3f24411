// Stand-in for the Java.Lang/Java.IO/Java.Util/Java.Net/Java.Nio and Java.Interop members the apps call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Runtime
{
    /// <summary>
    /// Plain managed classes take the place of the Java bridge: handles and JNI strings are zero or
    /// null, and file and network calls go straight to .NET.
    /// </summary>
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }
    public interface IJavaPeerable : IDisposable { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) : this(name) { }
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute { public bool AllMembers; public bool Conditional; }
    public static class JNIEnv
    {
        public static IntPtr NewString(string s) => IntPtr.Zero;
        public static string GetString(IntPtr h, JniHandleOwnership o) => null;
        public static void DeleteLocalRef(IntPtr h) { }
    }
    public static class ResourceIdManager { public static void UpdateIdValues() { } }
}

namespace Java.Interop
{
    public struct JniArgumentValue { public JniArgumentValue(object v) { } }
    public partial class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType) { ManagedPeerType = managedPeerType; }
        public Type ManagedPeerType { get; }
    }
}

namespace Java.Lang
{
    public interface ICharSequence : IEnumerable<char> { }
    public partial class Object : Android.Runtime.IJavaObject, Android.Runtime.IJavaPeerable
    {
        public Object() { }
        protected Object(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public IntPtr Handle => IntPtr.Zero;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();
        public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
        public static implicit operator Object(string s) => new String(s);
        public static implicit operator Object(int i) => new Integer(i);
    }
    public class String : Object, ICharSequence
    {
        readonly string s;
        public String(string s) { this.s = s ?? ""; }
        public override string ToString() => s;
        public IEnumerator<char> GetEnumerator() => s.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => s.GetEnumerator();
    }
    public partial class Integer : Object
    {
        readonly int v;
        public Integer(int v) { this.v = v; }
        public int IntValue() => v;
        public static int ParseInt(string s) => int.Parse(s);
        public static int ParseInt(string s, int radix) => Convert.ToInt32(s, radix);
        public static Integer ValueOf(int i) => new Integer(i);
        public static Integer ValueOf(string s) => new Integer(int.Parse(s));
        public override string ToString() => v.ToString();
        public static string ToString(int i) => i.ToString();
    }
    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string m) : base(m) { }
        public void PrintStackTrace() => Console.Error.WriteLine(this);
    }
    public class InterruptedException : Exception { }
    public class NullPointerException : Exception { }
    public class IllegalArgumentException : Exception { }
    public class IllegalAccessException : Exception { }
    public class NoSuchFieldException : Exception { }
    namespace Reflect { public class Field : Object { public bool Accessible { get; set; } public Object Get(Object o) => null; } }
    public class Class : Object
    {
        public Type Type { get; private set; }
        public static Class FromType(Type t) => new Class { Type = t };
        public string Name => Type.FullName;
        /// <summary>
        /// Always throws, even for a field the type declares, where Java returns that field.
        /// </summary>
        public Reflect.Field GetDeclaredField(string name) => throw new NoSuchFieldException();
    }
    /// <summary>
    /// Only line.separator is answered as a property; any other key reads an environment variable,
    /// not a Java system property.
    /// </summary>
    public static class JavaSystem { public static string GetProperty(string key) => key == "line.separator" ? "\n" : Environment.GetEnvironmentVariable(key); }
    public static class Math
    {
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static int Min(int a, int b) => System.Math.Min(a, b);
    }
    public interface IRunnable { void Run(); }
    public class Runnable : Object, IRunnable
    {
        readonly Action a;
        public Runnable(Action a) { this.a = a; }
        public void Run() => a?.Invoke();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public File(File dir, string name) : this(System.IO.Path.Combine(dir.AbsolutePath, name)) { }
        public File(string dir, string name) : this(System.IO.Path.Combine(dir, name)) { }
        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
        /// <summary>
        /// Java returns false when the directory exists already. Here it is always true, and a
        /// failure throws instead.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(AbsolutePath); return true; }
        public bool IsDirectory => System.IO.Directory.Exists(AbsolutePath);
        public override string ToString() => AbsolutePath;
    }
}

namespace Java.Util
{
    public static class Collections { public static IList<T> List<T>(IEnumerable<T> e) => e.ToList(); }
}

namespace Java.Net
{
    public class NetworkInterface : Java.Lang.Object
    {
        readonly System.Net.NetworkInformation.NetworkInterface n;
        NetworkInterface(System.Net.NetworkInformation.NetworkInterface n) { this.n = n; }
        public string Name => n.Name;
        /// <summary>
        /// An interface without a hardware address gives an empty array here, where Java returns
        /// null.
        /// </summary>
        public byte[] GetHardwareAddress() => n.GetPhysicalAddress().GetAddressBytes();
        public static IEnumerable<NetworkInterface> NetworkInterfaces =>
            System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(i => new NetworkInterface(i)).ToList();
    }
}

namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
        readonly byte[] b;
        public ByteBuffer(byte[] b) { this.b = b; }
        public int Capacity() => b.Length;
        public ByteBuffer Get(byte[] dst) { Array.Copy(b, dst, System.Math.Min(b.Length, dst.Length)); return this; }
    }
}
