/*
 * Wraps a Java object that implements the list view listener interface, so managed code can call
 * it through IListViewListener. It also supplies static entry points for calls coming from Java
 * into a managed implementation. The constructor checks the handle's Java type, then keeps a
 * global reference to the object's class. Each outgoing method lazily looks up its Java method ID
 * on that class, packs its int arguments into a stack array of JValue and calls through JNIEnv.
 * Each incoming path pairs a lazily created static delegate with an n_ method that finds the
 * managed object behind the native this pointer and forwards the call. Dispose releases the class
 * reference.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Devexpress.Dxlistview
{
	[Register ("com/devexpress/dxlistview/ListViewListener", DoNotGenerateAcw=true)]
	internal class IListViewListenerInvoker : global::Java.Lang.Object, IListViewListener {
		/// <summary>
		/// _members describes the Java interface type and is shared by all instances;
		/// java_class_ref reads its class handle for the type check in Validate.
		/// </summary>
		static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/devexpress/dxlistview/ListViewListener", typeof (IListViewListenerInvoker));

		IntPtr class_ref;

		public static Com.Devexpress.Dxlistview.IListViewListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle. A handle whose object does not
		/// implement the interface raises InvalidCastException naming its actual Java class, and no
		/// wrapper is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.devexpress.dxlistview.ListViewListener"));
			return handle;
		}

		/// <summary>
		/// The field is reset to zero after the delete, so a second Dispose call skips freeing the
		/// same global reference again.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference, which is valid only during the current native
		/// call. It is promoted to a global reference kept for the wrapper's lifetime, and the
		/// local one is freed at once.
		/// </summary>
		public IListViewListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Hands the base class the runtime class of the wrapped object, as captured in class_ref
		/// by the constructor.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The static cb_ fields hold one delegate per callback, shared by all instances. The id_
		/// fields are per instance because method IDs are looked up on each object's own class_ref.
		/// </summary>
		static Delegate cb_canDrop_II;
		IntPtr id_canDrop_II;
		static Delegate cb_canLoadMore;
		IntPtr id_canLoadMore;
		static Delegate cb_canPullToRefresh;
		IntPtr id_canPullToRefresh;
		static Delegate cb_canStartDrag_I;
		IntPtr id_canStartDrag_I;
		static Delegate cb_drop_II;
		IntPtr id_drop_II;
		static Delegate cb_itemTap_I;
		IntPtr id_itemTap_I;
		static Delegate cb_loadMore;
		IntPtr id_loadMore;
		static Delegate cb_pullToRefresh;
		IntPtr id_pullToRefresh;




		/// <summary>
		/// Creates the delegate on the first request and returns the same one after that. The cast
		/// fixes the native shape as two pointers and two ints returning a boolean.
		/// </summary>
		static Delegate GetCanDrop_IIHandler ()
		{
			if (cb_canDrop_II == null)
				cb_canDrop_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_Z) n_CanDrop_II);
			return cb_canDrop_II;
		}

		/// <summary>
		/// Entry point for a Java-side call. It finds the managed object behind native__this
		/// without taking ownership of the reference and forwards p0 and p1 to its CanDrop.
		/// </summary>
		static bool n_CanDrop_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CanDrop (p0, p1);
		}

		/// <summary>
		/// The method ID is fetched once per instance with JNI signature "(II)Z", two ints
		/// returning a boolean. A call CanDrop(3, 7) puts 3 in __args[0] and 7 in __args[1],
		/// matching the Java parameter order.
		/// </summary>
		public unsafe bool CanDrop (int p0, int p1)
		{
			if (id_canDrop_II == IntPtr.Zero)
				id_canDrop_II = JNIEnv.GetMethodID (class_ref, "canDrop", "(II)Z");
			// stackalloc keeps the argument array on the stack, so it lives only for this call,
			// which is as long as CallBooleanMethod needs it.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			bool __result = JNIEnv.CallBooleanMethod (Handle, id_canDrop_II, __args);
			return __result;
		}

		static Delegate GetCanLoadMoreHandler ()
		{
			if (cb_canLoadMore == null)
				cb_canLoadMore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_CanLoadMore);
			return cb_canLoadMore;
		}

		static bool n_CanLoadMore (IntPtr jnienv, IntPtr native__this)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CanLoadMore ();
		}

		/// <summary>
		/// No arguments are passed, so only the method ID with signature "()Z" is needed, and no
		/// argument array is built.
		/// </summary>
		public bool CanLoadMore ()
		{
			if (id_canLoadMore == IntPtr.Zero)
				id_canLoadMore = JNIEnv.GetMethodID (class_ref, "canLoadMore", "()Z");
			bool __result = JNIEnv.CallBooleanMethod (Handle, id_canLoadMore);
			return __result;
		}

		static Delegate GetCanPullToRefreshHandler ()
		{
			if (cb_canPullToRefresh == null)
				cb_canPullToRefresh = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_CanPullToRefresh);
			return cb_canPullToRefresh;
		}

		static bool n_CanPullToRefresh (IntPtr jnienv, IntPtr native__this)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CanPullToRefresh ();
		}

		public bool CanPullToRefresh ()
		{
			if (id_canPullToRefresh == IntPtr.Zero)
				id_canPullToRefresh = JNIEnv.GetMethodID (class_ref, "canPullToRefresh", "()Z");
			bool __result = JNIEnv.CallBooleanMethod (Handle, id_canPullToRefresh);
			return __result;
		}

		static Delegate GetCanStartDrag_IHandler ()
		{
			if (cb_canStartDrag_I == null)
				cb_canStartDrag_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_Z) n_CanStartDrag_I);
			return cb_canStartDrag_I;
		}

		static bool n_CanStartDrag_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CanStartDrag (p0);
		}

		/// <summary>
		/// Signature "(I)Z" takes one int, so p0 fills the only slot of a one-element argument
		/// array.
		/// </summary>
		public unsafe bool CanStartDrag (int p0)
		{
			if (id_canStartDrag_I == IntPtr.Zero)
				id_canStartDrag_I = JNIEnv.GetMethodID (class_ref, "canStartDrag", "(I)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			bool __result = JNIEnv.CallBooleanMethod (Handle, id_canStartDrag_I, __args);
			return __result;
		}

		static Delegate GetDrop_IIHandler ()
		{
			if (cb_drop_II == null)
				cb_drop_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_Drop_II);
			return cb_drop_II;
		}

		static void n_Drop_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Drop (p0, p1);
		}

		/// <summary>
		/// Void Java methods go through CallVoidMethod with signature "(II)V"; nothing comes back
		/// to return.
		/// </summary>
		public unsafe void Drop (int p0, int p1)
		{
			if (id_drop_II == IntPtr.Zero)
				id_drop_II = JNIEnv.GetMethodID (class_ref, "drop", "(II)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_drop_II, __args);
		}

		static Delegate GetItemTap_IHandler ()
		{
			if (cb_itemTap_I == null)
				cb_itemTap_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_ItemTap_I);
			return cb_itemTap_I;
		}

		/// <summary>
		/// Same forwarding as the other n_ methods, for the one-int itemTap callback, which has no
		/// result.
		/// </summary>
		static void n_ItemTap_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ItemTap (p0);
		}

		public unsafe void ItemTap (int p0)
		{
			if (id_itemTap_I == IntPtr.Zero)
				id_itemTap_I = JNIEnv.GetMethodID (class_ref, "itemTap", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_itemTap_I, __args);
		}

		static Delegate GetLoadMoreHandler ()
		{
			if (cb_loadMore == null)
				cb_loadMore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_LoadMore);
			return cb_loadMore;
		}

		static void n_LoadMore (IntPtr jnienv, IntPtr native__this)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.LoadMore ();
		}

		/// <summary>
		/// loadMore and pullToRefresh take nothing and return nothing (signature "()V"), so the
		/// call needs only the handle and the cached method ID.
		/// </summary>
		public void LoadMore ()
		{
			if (id_loadMore == IntPtr.Zero)
				id_loadMore = JNIEnv.GetMethodID (class_ref, "loadMore", "()V");
			JNIEnv.CallVoidMethod (Handle, id_loadMore);
		}

		static Delegate GetPullToRefreshHandler ()
		{
			if (cb_pullToRefresh == null)
				cb_pullToRefresh = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_PullToRefresh);
			return cb_pullToRefresh;
		}

		static void n_PullToRefresh (IntPtr jnienv, IntPtr native__this)
		{
			Com.Devexpress.Dxlistview.IListViewListener __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.IListViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PullToRefresh ();
		}

		public void PullToRefresh ()
		{
			if (id_pullToRefresh == IntPtr.Zero)
				id_pullToRefresh = JNIEnv.GetMethodID (class_ref, "pullToRefresh", "()V");
			JNIEnv.CallVoidMethod (Handle, id_pullToRefresh);
		}

	}
}
