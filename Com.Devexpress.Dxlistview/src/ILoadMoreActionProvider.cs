/*
 * Declares a provider that reports how many items it holds, answers whether more can be loaded and
 * starts loading more. The invoker named in each Register attribute connects the Java methods to
 * these members.
 */
using System;
using Android.Runtime;

namespace Com.Devexpress.Dxlistview
{
	/// <summary>
	/// The Java interface com.devexpress.dxlistview.LoadMoreActionProvider; the Java getter
	/// getItemsCount becomes the read-only ItemsCount property.
	/// </summary>
	[Register ("com/devexpress/dxlistview/LoadMoreActionProvider", "", "Com.Devexpress.Dxlistview.ILoadMoreActionProviderInvoker")]
	public partial interface ILoadMoreActionProvider : IJavaObject {

		int ItemsCount {
			[Register ("getItemsCount", "()I", "GetGetItemsCountHandler:Com.Devexpress.Dxlistview.ILoadMoreActionProviderInvoker, Com.Devexpress.Dxlistview")] get;
		}

		[Register ("canLoadMore", "()Z", "GetCanLoadMoreHandler:Com.Devexpress.Dxlistview.ILoadMoreActionProviderInvoker, Com.Devexpress.Dxlistview")]
		bool CanLoadMore ();

		/// <summary>
		/// Has no return value; only CanLoadMore gives an answer.
		/// </summary>
		[Register ("startLoadMore", "()V", "GetStartLoadMoreHandler:Com.Devexpress.Dxlistview.ILoadMoreActionProviderInvoker, Com.Devexpress.Dxlistview")]
		void StartLoadMore ();
	}
}
