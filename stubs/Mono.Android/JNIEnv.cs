// Stand-in for the Android host's Mono.Android JNIEnv (no Java VM here): an in-process table of stand-in Java objects named by handles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Android.Runtime
{
	/// <summary>A Java class in the stand-in's table: methods written in C# (the Java side), or a managed peer type whose Java calls go through [Register] connectors.</summary>
	public sealed class JavaClass
	{
		internal readonly List<string> Supers = new List<string> ();
		internal readonly Dictionary<string, Func<JavaObject, JValue [], JValue>> Methods = new Dictionary<string, Func<JavaObject, JValue [], JValue>> ();
		readonly Dictionary<string, Delegate> connectors = new Dictionary<string, Delegate> ();
		internal Type Peer;

		internal JavaClass (string name) { Name = name; }

		public string Name { get; }

		public JavaClass Method (string name, string signature, Func<JavaObject, JValue [], JValue> body)
		{
			Methods [name + signature] = body;
			return this;
		}

		/// <summary>A new instance (a local reference).</summary>
		public IntPtr NewObject () => JNIEnv.NewRef (new JavaObject (this), false);

		internal bool Is (string name) => name == Name || name == "java/lang/Object" || Supers.Contains (name);

		/// <summary>The delegate Java calls for a managed peer's method: the connector named in the [Register] of the method (or of the interface method it implements).</summary>
		internal Delegate Connector (string name, string signature)
		{
			if (Peer == null)
				return null;
			if (connectors.TryGetValue (name + signature, out var d))
				return d;
			var types = new List<Type> ();
			for (var t = Peer; t != null; t = t.BaseType)
				types.Add (t);
			types.AddRange (Peer.GetInterfaces ());
			var reg = types.SelectMany (t => t.GetMethods (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				.Select (m => (m, r: m.GetCustomAttribute<RegisterAttribute> ()))
				.FirstOrDefault (x => x.r != null && x.r.Name == name && x.r.Signature == signature && !string.IsNullOrEmpty (x.r.Connector));
			if (reg.r == null)
				return null;
			var parts = reg.r.Connector.Split (new [] { ':' }, 2);
			var owner = parts.Length > 1 ? Type.GetType (parts [1], true) : reg.m.DeclaringType;
			d = (Delegate) owner.GetMethod (parts [0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke (null, null);
			return connectors [name + signature] = d;
		}
	}

	/// <summary>A Java object in the stand-in's table; Fields hold the Java side's state.</summary>
	public sealed class JavaObject
	{
		internal JavaObject (JavaClass c) { Class = c; }
		public JavaClass Class { get; }
		public readonly Dictionary<string, object> Fields = new Dictionary<string, object> ();
	}

	public static partial class JNIEnv
	{
		static readonly Dictionary<IntPtr, (object target, bool global)> refs = new Dictionary<IntPtr, (object, bool)> ();
		static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass> ();
		static readonly Dictionary<object, Java.Lang.Object> peers = new Dictionary<object, Java.Lang.Object> ();
		static readonly HashSet<Assembly> indexed = new HashSet<Assembly> ();
		static readonly Dictionary<string, List<Type>> registered = new Dictionary<string, List<Type>> ();
		static readonly List<(string name, string sig)> methods = new List<(string, string)> ();
		static long next = 0x1000;

		/// <summary>Stand-in only: live global references (the phone's gref count).</summary>
		public static int GlobalRefCount { get; private set; }

		internal static IntPtr NewRef (object target, bool global)
		{
			var h = new IntPtr (next += 4);
			refs [h] = (target, global);
			if (global)
				GlobalRefCount++;
			return h;
		}

		static object Target (IntPtr h)
		{
			if (!refs.TryGetValue (h, out var r))
				throw new InvalidOperationException ("JNI ERROR: invalid or deleted reference 0x" + h.ToString ("x"));
			return r.target;
		}

		static JavaObject Obj (IntPtr h) => (JavaObject) Target (h);

		static void Delete (IntPtr h, bool global)
		{
			if (h == IntPtr.Zero)
				return;
			if (!refs.TryGetValue (h, out var r) || r.global != global)
				throw new InvalidOperationException ("JNI ERROR: attempt to delete an invalid " + (global ? "global" : "local") + " reference 0x" + h.ToString ("x"));
			refs.Remove (h);
			if (global)
				GlobalRefCount--;
		}

		public static IntPtr NewGlobalRef (IntPtr h) => h == IntPtr.Zero ? IntPtr.Zero : NewRef (Target (h), true);
		public static IntPtr NewLocalRef (IntPtr h) => h == IntPtr.Zero ? IntPtr.Zero : NewRef (Target (h), false);
		public static void DeleteGlobalRef (IntPtr h) => Delete (h, true);
		public static void DeleteLocalRef (IntPtr h) => Delete (h, false);
		public static bool IsSameObject (IntPtr a, IntPtr b) => a == b || (a != IntPtr.Zero && b != IntPtr.Zero && Target (a) == Target (b));

		/// <summary>Stand-in only: defines (or extends) a Java class of the Java side, with the classes and interfaces it extends.</summary>
		public static JavaClass DefineClass (string name, params string [] supers)
		{
			if (!classes.TryGetValue (name, out var c))
				classes [name] = c = new JavaClass (name);
			c.Supers.AddRange (supers.Except (c.Supers));
			return c;
		}

		static JavaClass Class (string name)
		{
			if (classes.TryGetValue (name, out var c))
				return c;
			// A class the app or a binding ships: the managed types registered under its name.
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic && indexed.Add (a)))
				foreach (var t in Types (asm)) {
					var n = t.GetCustomAttribute<RegisterAttribute> (false)?.Name;
					if (n != null)
						(registered.TryGetValue (n, out var l) ? l : registered [n] = new List<Type> ()).Add (t);
				}
			if (!registered.TryGetValue (name, out var types))
				throw new InvalidOperationException ("ClassNotFoundException: " + name);
			c = DefineClass (name);
			var acw = types.FirstOrDefault (t => t.IsClass && !t.GetCustomAttribute<RegisterAttribute> (false).DoNotGenerateAcw);
			if (acw != null)
				SetPeer (c, acw);
			return c;
		}

		static IEnumerable<Type> Types (Assembly a)
		{
			try {
				return a.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where (t => t != null);
			}
		}

		static void SetPeer (JavaClass c, Type t)
		{
			c.Peer = t;
			for (var b = t.BaseType; b != null; b = b.BaseType)
				AddSuper (c, b);
			foreach (var i in t.GetInterfaces ())
				AddSuper (c, i);
		}

		static void AddSuper (JavaClass c, Type t)
		{
			var n = t.GetCustomAttribute<RegisterAttribute> (false)?.Name;
			if (n != null && !c.Supers.Contains (n))
				c.Supers.Add (n);
		}

		/// <summary>The Java class of a managed type: its [Register] name, else its generated Java callable wrapper.</summary>
		static JavaClass ClassFor (Type t)
		{
			var reg = t.GetCustomAttribute<RegisterAttribute> (false);
			if (reg != null)
				return Class (reg.Name);
			// Android names such wrappers crc64 followed by a hash of the namespace. Here the
			// prefix is followed by the full type name with dots as slashes, so App.Views.Foo
			// becomes crc64/App/Views/Foo.
			var name = "crc64/" + t.FullName.Replace ('.', '/');
			if (!classes.TryGetValue (name, out var c))
				SetPeer (c = DefineClass (name), t);
			return c;
		}

		public static IntPtr FindClass (string name) => NewRef (Class (name), false);
		public static IntPtr GetObjectClass (IntPtr obj) => NewRef (Obj (obj).Class, false);
		public static string GetClassNameFromInstance (IntPtr obj) => Obj (obj).Class.Name.Replace ('/', '.');
		public static bool IsInstanceOf (IntPtr obj, IntPtr cls) => Obj (obj).Class.Is (((JavaClass) Target (cls)).Name);

		public static IntPtr StartCreateInstance (string jniClassName, string signature, params JValue [] args) => Class (jniClassName).NewObject ();
		internal static IntPtr StartCreateInstance (Type type, string signature) => ClassFor (type).NewObject ();

		/// <summary>Runs the Java side's constructor, if it has one.</summary>
		public static void FinishCreateInstance (IntPtr obj, string signature, params JValue [] args)
		{
			if (Obj (obj).Class.Methods.ContainsKey ("<init>" + signature))
				Call (obj, GetMethodID (GetObjectClass (obj), "<init>", signature), args);
		}

		/// <summary>A method id names a Java name and signature; the call dispatches on the object's own class, as Java's virtual calls do.</summary>
		public static IntPtr GetMethodID (IntPtr cls, string name, string signature)
		{
			// Only the class handle is checked, so any name and signature gets an id. A method
			// that does not exist surfaces later in Call as an AbstractMethodError, whereas JNI's
			// GetMethodID fails at once with NoSuchMethodError.
			Target (cls);
			var i = methods.IndexOf ((name, signature));
			if (i < 0) {
				methods.Add ((name, signature));
				i = methods.Count - 1;
			}
			return new IntPtr (i + 1);
		}

		internal static void RegisterPeer (IntPtr h, Java.Lang.Object peer) => peers [Target (h)] = peer;

		internal static void UnregisterPeer (IntPtr h, Java.Lang.Object peer)
		{
			var t = Target (h);
			if (peers.TryGetValue (t, out var p) && p == peer)
				peers.Remove (t);
		}

		internal static Java.Lang.Object GetPeer (IntPtr h) => peers.TryGetValue (Target (h), out var p) ? p : null;

		/// <summary>
		/// Only boolean, int and void calls exist here; Mono.Android's JNIEnv also has object,
		/// long, float, double and other return kinds.
		/// </summary>
		public static bool CallBooleanMethod (IntPtr obj, IntPtr method) => Call (obj, method, new JValue [0]).z != 0;
		public static unsafe bool CallBooleanMethod (IntPtr obj, IntPtr method, JValue* args) => Call (obj, method, Args (method, args)).z != 0;
		public static bool CallBooleanMethod (IntPtr obj, IntPtr method, params JValue [] args) => Call (obj, method, args).z != 0;
		public static int CallIntMethod (IntPtr obj, IntPtr method) => Call (obj, method, new JValue [0]).i;
		public static unsafe int CallIntMethod (IntPtr obj, IntPtr method, JValue* args) => Call (obj, method, Args (method, args)).i;
		public static int CallIntMethod (IntPtr obj, IntPtr method, params JValue [] args) => Call (obj, method, args).i;
		public static void CallVoidMethod (IntPtr obj, IntPtr method) => Call (obj, method, new JValue [0]);
		public static unsafe void CallVoidMethod (IntPtr obj, IntPtr method, JValue* args) => Call (obj, method, Args (method, args));
		public static void CallVoidMethod (IntPtr obj, IntPtr method, params JValue [] args) => Call (obj, method, args);

		static unsafe JValue [] Args (IntPtr method, JValue* p)
		{
			var a = new JValue [Params (methods [(int) method - 1].sig).Count];
			for (int k = 0; k < a.Length; k++)
				a [k] = p [k];
			return a;
		}

		static List<char> Params (string sig)
		{
			var r = new List<char> ();
			for (int k = 1; sig [k] != ')'; k++) {
				var c = sig [k];
				while (sig [k] == '[') {
					k++;
					c = 'L';
				}
				if (sig [k] == 'L') {
					k = sig.IndexOf (';', k);
					c = 'L';
				}
				r.Add (c);
			}
			return r;
		}

		static JValue Call (IntPtr obj, IntPtr method, JValue [] args)
		{
			var (name, sig) = methods [(int) method - 1];
			var o = Obj (obj);
			if (o.Class.Methods.TryGetValue (name + sig, out var body))
				return body (o, args);
			var d = o.Class.Connector (name, sig);
			if (d == null)
				throw new InvalidOperationException ("AbstractMethodError: " + o.Class.Name + "." + name + sig);
			var p = Params (sig);
			var a = new object [p.Count + 2];
			// A constant 1 stands where the phone passes the thread's JNIEnv pointer; the object's
			// handle follows as the connector's second argument.
			a [0] = new IntPtr (1);
			a [1] = obj;
			for (int k = 0; k < p.Count; k++) {
				var v = args [k];
				a [k + 2] = p [k] == 'Z' ? v.z != 0 : p [k] == 'I' ? v.i : p [k] == 'J' ? v.j : p [k] == 'F' ? v.f : p [k] == 'D' ? v.d : (object) v.l;
			}
			object result;
			try {
				result = d.DynamicInvoke (a);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
			switch (result) {
			case bool b: return new JValue (b);
			case int i: return new JValue (i);
			case long j: return new JValue (j);
			case float f: return new JValue (f);
			case double x: return new JValue (x);
			case IntPtr l: return new JValue (l);
			default: return default (JValue);
			}
		}
	}
}
