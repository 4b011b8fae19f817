/*
 * Binds a native list view to managed code and defines that list's Java methods at runtime.
 * Managed event subscriptions go through EventHelper to one shared implementor, which
 * SetListViewListener hands to the Java side, where it is kept as a global reference. A perform*
 * gesture on the Java side uses Ask and Tell to find the listener, resolve the named method on its
 * class and call it. The cached method id and the peer members are static and shared by every
 * instance.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Devexpress.Dxlistview
{
	/// <summary>
	/// The native list view's binding: it takes one ListViewListener and exposes the listener's
	/// calls as events. The first handler creates the implementor (with the list as sender) and
	/// sets it as listener; removing the last one unsets it.
	/// </summary>
	[Register ("com/devexpress/dxlistview/DXListView", DoNotGenerateAcw=true)]
	public partial class DXListView : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/devexpress/dxlistview/DXListView", typeof (DXListView));

		/// <summary>
		/// Runs once before the type is first used, so the Java methods exist before any instance
		/// is created or called.
		/// </summary>
		static DXListView ()
		{
			DefineJavaSide ();
		}

		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected DXListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// StartCreateInstance allocates the Java object with the no-argument signature, and the
		/// base takes ownership of that local reference. FinishCreateInstance then runs the Java
		/// constructor on Handle.
		/// </summary>
		public DXListView () : base (JNIEnv.StartCreateInstance ("com/devexpress/dxlistview/DXListView", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
		}

		/// <summary>
		/// Looked up on the first call and shared by every instance; zero means it has not been
		/// looked up yet.
		/// </summary>
		static IntPtr id_setListViewListener;

		[Register ("setListViewListener", "(Lcom/devexpress/dxlistview/ListViewListener;)V", "")]
		public unsafe void SetListViewListener (IListViewListener listener)
		{
			if (id_setListViewListener == IntPtr.Zero)
				id_setListViewListener = JNIEnv.GetMethodID (_members.JniPeerType.PeerReference.Handle, "setListViewListener", "(Lcom/devexpress/dxlistview/ListViewListener;)V");
			JValue* __args = stackalloc JValue [1];
			// A null listener goes across as a null reference, which the Java side stores in place
			// of the previous listener.
			__args [0] = new JValue (listener);
			JNIEnv.CallVoidMethod (Handle, id_setListViewListener, __args);
		}

		/// <summary>
		/// Held weakly so this list does not itself keep the implementor alive; every event below
		/// shares this one implementor.
		/// </summary>
		WeakReference weak_implementor_SetListViewListener;

		void AddListenerHandler (Action<IListViewListenerImplementor> add)
		{
			EventHelper.AddEventHandler<IListViewListener, IListViewListenerImplementor> (ref weak_implementor_SetListViewListener,
					() => new IListViewListenerImplementor (this), SetListViewListener, add);
		}

		void RemoveListenerHandler (Action<IListViewListenerImplementor> remove)
		{
			// __IsEmpty decides when the last handler is gone, and only then is the listener unset
			// by passing null.
			EventHelper.RemoveEventHandler<IListViewListener, IListViewListenerImplementor> (ref weak_implementor_SetListViewListener,
					IListViewListenerImplementor.__IsEmpty, __v => SetListViewListener (null), remove);
		}

		/// <summary>
		/// Each event adds or removes its handler only on its own field of the shared implementor,
		/// so handlers of different events never touch each other.
		/// </summary>
		public event EventHandler<CanDropEventArgs> CanDrop {
			add { AddListenerHandler (__h => __h.CanDropHandler += value); }
			remove { RemoveListenerHandler (__h => __h.CanDropHandler -= value); }
		}

		public event EventHandler<CanLoadMoreEventArgs> CanLoadMore {
			add { AddListenerHandler (__h => __h.CanLoadMoreHandler += value); }
			remove { RemoveListenerHandler (__h => __h.CanLoadMoreHandler -= value); }
		}

		public event EventHandler<CanPullToRefreshEventArgs> CanPullToRefresh {
			add { AddListenerHandler (__h => __h.CanPullToRefreshHandler += value); }
			remove { RemoveListenerHandler (__h => __h.CanPullToRefreshHandler -= value); }
		}

		public event EventHandler<CanStartDragEventArgs> CanStartDrag {
			add { AddListenerHandler (__h => __h.CanStartDragHandler += value); }
			remove { RemoveListenerHandler (__h => __h.CanStartDragHandler -= value); }
		}

		public event EventHandler<DropEventArgs> Drop {
			add { AddListenerHandler (__h => __h.DropHandler += value); }
			remove { RemoveListenerHandler (__h => __h.DropHandler -= value); }
		}

		public event EventHandler<ItemTapEventArgs> ItemTap {
			add { AddListenerHandler (__h => __h.ItemTapHandler += value); }
			remove { RemoveListenerHandler (__h => __h.ItemTapHandler -= value); }
		}

		public event EventHandler LoadMore {
			add { AddListenerHandler (__h => __h.LoadMoreHandler += value); }
			remove { RemoveListenerHandler (__h => __h.LoadMoreHandler -= value); }
		}

		public event EventHandler PullToRefresh {
			add { AddListenerHandler (__h => __h.PullToRefreshHandler += value); }
			remove { RemoveListenerHandler (__h => __h.PullToRefreshHandler -= value); }
		}

		/// <summary>
		/// The Java side of the list (shipped in the binding on the phone), on the stand-in's JNI
		/// table: it keeps a global reference to its listener, and each gesture (performItemTap,
		/// performLoadMore, performPullToRefresh, performDrop) asks the listener's can-question
		/// first, then tells it; a gesture answers whether the listener was told.
		/// </summary>
		static void DefineJavaSide ()
		{
			// The && chains stop at the first false answer. For example, performDrop(2, 5) asks
			// canStartDrag(2), then canDrop(2, 5), and only when both are true calls drop(2, 5)
			// and returns true. performItemTap asks no question and calls itemTap directly.
			JNIEnv.DefineClass ("com/devexpress/dxlistview/DXListView")
				.Method ("setListViewListener", "(Lcom/devexpress/dxlistview/ListViewListener;)V", (self, a) => {
					// Releases the previous listener's global reference before storing the new
					// one. Before the first call there is no field, and Listener gives zero.
					JNIEnv.DeleteGlobalRef (Listener (self));
					self.Fields ["listener"] = JNIEnv.NewGlobalRef (a [0].l);
					return default (JValue);
				})
				.Method ("performItemTap", "(I)Z", (self, a) => new JValue (Tell (self, "itemTap", "(I)V", a)))
				.Method ("performLoadMore", "()Z", (self, a) => new JValue (Ask (self, "canLoadMore", "()Z") && Tell (self, "loadMore", "()V")))
				.Method ("performPullToRefresh", "()Z", (self, a) => new JValue (Ask (self, "canPullToRefresh", "()Z") && Tell (self, "pullToRefresh", "()V")))
				.Method ("performDrop", "(II)Z", (self, a) => new JValue (Ask (self, "canStartDrag", "(I)Z", a [0]) && Ask (self, "canDrop", "(II)Z", a) && Tell (self, "drop", "(II)V", a)));
		}

		static IntPtr Listener (JavaObject self)
		{
			return self.Fields.TryGetValue ("listener", out var l) ? (IntPtr) l : IntPtr.Zero;
		}

		static IntPtr ListenerMethod (IntPtr listener, string name, string sig)
		{
			// The method id is resolved on the listener's own class at every call. The local class
			// reference is deleted right away, so repeated gestures do not pile up local
			// references.
			IntPtr c = JNIEnv.GetObjectClass (listener);
			IntPtr id = JNIEnv.GetMethodID (c, name, sig);
			JNIEnv.DeleteLocalRef (c);
			return id;
		}

		static bool Ask (JavaObject self, string name, string sig, params JValue [] a)
		{
			IntPtr l = Listener (self);
			// With no listener the answer is false and nothing is called.
			return l != IntPtr.Zero && JNIEnv.CallBooleanMethod (l, ListenerMethod (l, name, sig), a);
		}

		static bool Tell (JavaObject self, string name, string sig, params JValue [] a)
		{
			IntPtr l = Listener (self);
			if (l != IntPtr.Zero)
				JNIEnv.CallVoidMethod (l, ListenerMethod (l, name, sig), a);
			// True means only that a listener was called, not anything about what it did.
			return l != IntPtr.Zero;
		}
	}
}
