/*
 * Declares the listener the native list view calls: four questions that say whether a gesture may
 * go on, and four notifications that carry it out. Item positions are passed as Java ints.
 */
using System;
using Android.Runtime;

namespace Com.Devexpress.Dxlistview
{
	/// <summary>
	/// The Java interface com.devexpress.dxlistview.ListViewListener; each method names its Java
	/// method, JNI signature and the invoker's connector that gives Java the delegate to call.
	/// </summary>
	[Register ("com/devexpress/dxlistview/ListViewListener", "", "Com.Devexpress.Dxlistview.IListViewListenerInvoker")]
	public partial interface IListViewListener : IJavaObject {

		/// <summary>
		/// Gets both positions of a drop, in the same order that drop later receives them.
		/// </summary>
		[Register ("canDrop", "(II)Z", "GetCanDrop_IIHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		bool CanDrop (int p0, int p1);

		[Register ("canLoadMore", "()Z", "GetCanLoadMoreHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		bool CanLoadMore ();

		[Register ("canPullToRefresh", "()Z", "GetCanPullToRefreshHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		bool CanPullToRefresh ();

		/// <summary>
		/// Gets only the first position of a drop and is asked before canDrop.
		/// </summary>
		[Register ("canStartDrag", "(I)Z", "GetCanStartDrag_IHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		bool CanStartDrag (int p0);

		[Register ("drop", "(II)V", "GetDrop_IIHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		void Drop (int p0, int p1);

		/// <summary>
		/// Called for a tap without any question being asked first.
		/// </summary>
		[Register ("itemTap", "(I)V", "GetItemTap_IHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		void ItemTap (int p0);

		/// <summary>
		/// Called only after canLoadMore has answered true.
		/// </summary>
		[Register ("loadMore", "()V", "GetLoadMoreHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		void LoadMore ();

		[Register ("pullToRefresh", "()V", "GetPullToRefreshHandler:Com.Devexpress.Dxlistview.IListViewListenerInvoker, Com.Devexpress.Dxlistview")]
		void PullToRefresh ();
	}
}
