// Stand-in for the Android host's Mono.Android/Java.Interop (not available here): peer members and the listener event helper bindings use.
using System;
using Android.Runtime;

namespace Java.Interop
{
	public struct JniObjectReference
	{
		public JniObjectReference (IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; }
	}

	public sealed class JniType
	{
		internal JniType (string name) { PeerReference = new JniObjectReference (JNIEnv.NewGlobalRef (JNIEnv.FindClass (name))); }
		public JniObjectReference PeerReference { get; }
	}

	public class JniPeerMembers
	{
		readonly string name;
		JniType type;
		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType) { name = jniPeerTypeName; ManagedPeerType = managedPeerType; }
		public Type ManagedPeerType { get; }
		public string JniPeerTypeName => name;
		public JniType JniPeerType => type ?? (type = new JniType (name));
	}

	/// <summary>Listener events of a binding: the first handler creates the implementor and sets it as listener; when the last goes, the listener is unset.</summary>
	public static class EventHelper
	{
		public static void AddEventHandler<TInterface, TImplementor> (ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor?.Target as TImplementor;
			if (impl == null) {
				impl = creator ();
				implementor = new WeakReference (impl, true);
				setListener (impl);
			}
			add (impl);
		}

		public static void RemoveEventHandler<TInterface, TImplementor> (ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor?.Target as TImplementor;
			if (impl == null)
				return;
			remove (impl);
			if (empty (impl)) {
				unsetListener (impl);
				implementor = null;
			}
		}
	}
}
