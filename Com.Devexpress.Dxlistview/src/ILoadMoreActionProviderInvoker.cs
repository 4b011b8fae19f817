/*
 * Wraps a Java object that implements the load-more action provider interface, so managed code can
 * read its item count, ask whether more can load and start loading. It also provides static entry
 * points that forward Java-side calls to a managed ILoadMoreActionProvider. The wrapper checks the
 * handle's type before construction and keeps a global reference to the object's class until
 * Dispose. Method IDs are looked up lazily per instance, and callback delegates are created lazily
 * once and shared.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Devexpress.Dxlistview
{
	[Register ("com/devexpress/dxlistview/LoadMoreActionProvider", DoNotGenerateAcw=true)]
	internal class ILoadMoreActionProviderInvoker : global::Java.Lang.Object, ILoadMoreActionProvider {
		static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/devexpress/dxlistview/LoadMoreActionProvider", typeof (ILoadMoreActionProviderInvoker));

		IntPtr class_ref;

		public static Com.Devexpress.Dxlistview.ILoadMoreActionProvider GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.ILoadMoreActionProvider> (handle, transfer);
		}

		/// <summary>
		/// Throws InvalidCastException with the Java class name when the handle's object does not
		/// implement the interface, before the base constructor sees the handle.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.devexpress.dxlistview.LoadMoreActionProvider"));
			return handle;
		}

		/// <summary>
		/// Resetting class_ref after the delete keeps a repeated Dispose from freeing the same
		/// global reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The object's class is promoted from a local to a global reference, so later method ID
		/// lookups can still use it after this native call ends.
		/// </summary>
		public ILoadMoreActionProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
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

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		static Delegate cb_getItemsCount;
		IntPtr id_getItemsCount;
		static Delegate cb_canLoadMore;
		IntPtr id_canLoadMore;
		static Delegate cb_startLoadMore;
		IntPtr id_startLoadMore;

		static Delegate GetGetItemsCountHandler ()
		{
			if (cb_getItemsCount == null)
				cb_getItemsCount = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetItemsCount);
			return cb_getItemsCount;
		}

		/// <summary>
		/// Java-side calls to getItemsCount arrive here and are answered by the managed object's
		/// ItemsCount getter.
		/// </summary>
		static int n_GetItemsCount (IntPtr jnienv, IntPtr native__this)
		{
			Com.Devexpress.Dxlistview.ILoadMoreActionProvider __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.ILoadMoreActionProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ItemsCount;
		}

		/// <summary>
		/// Each read calls the Java getter (signature "()I", returning an int), so the count is not
		/// cached and reflects the Java object at the time of reading. Only the method ID is kept.
		/// </summary>
		public int ItemsCount {
			get {
				if (id_getItemsCount == IntPtr.Zero)
					id_getItemsCount = JNIEnv.GetMethodID (class_ref, "getItemsCount", "()I");
				int __result = JNIEnv.CallIntMethod (Handle, id_getItemsCount);
				return __result;
			}
		}



		static Delegate GetCanLoadMoreHandler ()
		{
			if (cb_canLoadMore == null)
				cb_canLoadMore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_CanLoadMore);
			return cb_canLoadMore;
		}

		static bool n_CanLoadMore (IntPtr jnienv, IntPtr native__this)
		{
			Com.Devexpress.Dxlistview.ILoadMoreActionProvider __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.ILoadMoreActionProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CanLoadMore ();
		}

		/// <summary>
		/// Calls canLoadMore with signature "()Z" and returns the Java boolean result unchanged.
		/// </summary>
		public bool CanLoadMore ()
		{
			if (id_canLoadMore == IntPtr.Zero)
				id_canLoadMore = JNIEnv.GetMethodID (class_ref, "canLoadMore", "()Z");
			bool __result = JNIEnv.CallBooleanMethod (Handle, id_canLoadMore);
			return __result;
		}

		static Delegate GetStartLoadMoreHandler ()
		{
			if (cb_startLoadMore == null)
				cb_startLoadMore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_StartLoadMore);
			return cb_startLoadMore;
		}

		static void n_StartLoadMore (IntPtr jnienv, IntPtr native__this)
		{
			Com.Devexpress.Dxlistview.ILoadMoreActionProvider __this = global::Java.Lang.Object.GetObject<Com.Devexpress.Dxlistview.ILoadMoreActionProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartLoadMore ();
		}

		/// <summary>
		/// Calls the Java startLoadMore with no arguments and no result, looking up its "()V"
		/// method ID on first use.
		/// </summary>
		public void StartLoadMore ()
		{
			if (id_startLoadMore == IntPtr.Zero)
				id_startLoadMore = JNIEnv.GetMethodID (class_ref, "startLoadMore", "()V");
			JNIEnv.CallVoidMethod (Handle, id_startLoadMore);
		}

	}
}
