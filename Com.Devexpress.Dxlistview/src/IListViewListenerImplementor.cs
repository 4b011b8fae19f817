/*
 * Defines event-argument types and a Java-callable listener object that turns each listener
 * callback into a call on a matching managed delegate field, always reporting the sender given at
 * construction. The query callbacks (the Can* methods) give the handlers an arguments object whose
 * Handled starts as true. They return whatever Handled holds after the handlers run. The
 * notification callbacks only raise their delegate when one is set. __IsEmpty lets a caller check
 * whether any of the eight delegate fields still has a handler.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Devexpress.Dxlistview
{
	public class CanDropEventArgs : global::System.EventArgs
	{

		public CanDropEventArgs (bool handled, int p0, int p1)
		{
			this.handled = handled;
			this.p0 = p0;
			this.p1 = p1;
		}

		bool handled;
		/// <summary>
		/// Handled is the only writable property, so it is the one value a handler can report back;
		/// P0 and P1 stay as passed to the constructor.
		/// </summary>
		public bool Handled {
			get { return handled; }
			set { this.handled = value; }
		}

		int p0;
		public int P0 {
			get { return p0; }
		}

		int p1;
		public int P1 {
			get { return p1; }
		}
	}


	public class CanLoadMoreEventArgs : global::System.EventArgs
	{

		public CanLoadMoreEventArgs (bool handled)
		{
			this.handled = handled;
		}

		bool handled;
		public bool Handled {
			get { return handled; }
			set { this.handled = value; }
		}
	}


	public class CanPullToRefreshEventArgs : global::System.EventArgs
	{

		public CanPullToRefreshEventArgs (bool handled)
		{
			this.handled = handled;
		}

		bool handled;
		public bool Handled {
			get { return handled; }
			set { this.handled = value; }
		}
	}


	public class CanStartDragEventArgs : global::System.EventArgs
	{

		public CanStartDragEventArgs (bool handled, int p0)
		{
			this.handled = handled;
			this.p0 = p0;
		}

		bool handled;
		public bool Handled {
			get { return handled; }
			set { this.handled = value; }
		}

		int p0;
		public int P0 {
			get { return p0; }
		}
	}


	public class DropEventArgs : global::System.EventArgs
	{

		public DropEventArgs (int p0, int p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}

		int p1;
		public int P1 {
			get { return p1; }
		}
	}


	public class ItemTapEventArgs : global::System.EventArgs
	{

		public ItemTapEventArgs (int p0)
		{
			this.p0 = p0;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/devexpress/dxlistview/ListViewListenerImplementor")]
	internal sealed class IListViewListenerImplementor : global::Java.Lang.Object, IListViewListener {
		object sender;

		/// <summary>
		/// Creates the Java-side instance through the no-argument constructor signature "()V" and
		/// takes ownership of the returned local reference. FinishCreateInstance must run on the
		/// new Handle before the object is used.
		/// </summary>
		public IListViewListenerImplementor (object sender) : 
				base (
					Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/devexpress/dxlistview/ListViewListenerImplementor", "()V"), 
					JniHandleOwnership.TransferLocalRef) 
		{
			Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		
		
		/// <summary>
		/// The handler fields are plain public delegates, so callers combine or remove handlers
		/// with += and -= directly; a null field means nothing is attached.
		/// </summary>
		public System.EventHandler<CanDropEventArgs> CanDropHandler;
		
		
		public System.EventHandler<CanLoadMoreEventArgs> CanLoadMoreHandler;
		
		
		public System.EventHandler<CanPullToRefreshEventArgs> CanPullToRefreshHandler;
		
		
		public System.EventHandler<CanStartDragEventArgs> CanStartDragHandler;
		
		
		public System.EventHandler<DropEventArgs> DropHandler;
		
		
		public System.EventHandler<ItemTapEventArgs> ItemTapHandler;
		
		
		public System.EventHandler LoadMoreHandler;
		
		
		public System.EventHandler PullToRefreshHandler;


		/// <summary>
		/// Returns false when no handler is set; otherwise the handlers start from Handled = true
		/// and must set it to false to refuse. For example, a handler that leaves the args
		/// untouched makes CanDrop(2, 4) return true. Combined handlers all share one args object,
		/// so the last write to Handled decides the result.
		/// </summary>
		public bool CanDrop (int p0, int p1)
		{
			// Copying the field to a local keeps the null check and the call on the same delegate
			// even if the field is reassigned in between.
			var __h = CanDropHandler;
			if (__h == null)
				return default (bool);
			var __e = new CanDropEventArgs (true, p0, p1);
			__h (this.sender, __e);
			return __e.Handled;
		}

		
		/// <summary>
		/// Follows the same rule as CanDrop: false with no handler, otherwise true unless a handler
		/// clears Handled.
		/// </summary>
		public bool CanLoadMore ()
		{
			var __h = CanLoadMoreHandler;
			if (__h == null)
				return default (bool);
			var __e = new CanLoadMoreEventArgs (true);
			__h (this.sender, __e);
			return __e.Handled;
		}

		
		public bool CanPullToRefresh ()
		{
			var __h = CanPullToRefreshHandler;
			if (__h == null)
				return default (bool);
			var __e = new CanPullToRefreshEventArgs (true);
			__h (this.sender, __e);
			return __e.Handled;
		}

		
		public bool CanStartDrag (int p0)
		{
			var __h = CanStartDragHandler;
			if (__h == null)
				return default (bool);
			var __e = new CanStartDragEventArgs (true, p0);
			__h (this.sender, __e);
			return __e.Handled;
		}

		
		/// <summary>
		/// Notifications do nothing when no handler is set and pass nothing back to the Java
		/// caller.
		/// </summary>
		public void Drop (int p0, int p1)
		{
			var __h = DropHandler;
			if (__h != null)
				__h (this.sender, new DropEventArgs (p0, p1));
		}

		
		public void ItemTap (int p0)
		{
			var __h = ItemTapHandler;
			if (__h != null)
				__h (this.sender, new ItemTapEventArgs (p0));
		}

		
		public void LoadMore ()
		{
			var __h = LoadMoreHandler;
			if (__h != null)
				__h (this.sender, new EventArgs ());
		}

		
		public void PullToRefresh ()
		{
			var __h = PullToRefreshHandler;
			if (__h != null)
				__h (this.sender, new EventArgs ());
		}

		/// <summary>
		/// True only when all eight handler fields are null, meaning no managed subscriber remains
		/// on this listener.
		/// </summary>
		internal static bool __IsEmpty (IListViewListenerImplementor value)
		{
			return value.CanDropHandler == null &&
				value.CanLoadMoreHandler == null &&
				value.CanPullToRefreshHandler == null &&
				value.CanStartDragHandler == null &&
				value.DropHandler == null &&
				value.ItemTapHandler == null &&
				value.LoadMoreHandler == null &&
				value.PullToRefreshHandler == null;
		}
	}
}
