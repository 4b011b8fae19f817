/*
 * These tests drive the list view binding's listener glue through the JNI table in both
 * directions. From Java to .NET, Perform calls the list's Java methods by name and signature, and
 * the tests check which .NET handlers run and what boolean comes back. From .NET to Java, each
 * test defines a Java class on the table with lambda bodies, wraps its instance as a listener or
 * provider, and checks calls and results. The last tests cover refusing a handle of the wrong Java
 * type and how many global references Dispose releases.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Com.Devexpress.Dxlistview;
using Xunit;
using static Java.Lang.Object;

namespace SelfOrder.Tests
{
	// The list view binding's listener glue on the Mono.Android stand-in's JNI table, both directions.
	public class DXListViewTests
	{
		// A gesture on the native list, called as Java code would: a JNI call on the list's Java side.
		static bool Perform(DXListView list, string name, string sig, params JValue[] a)
			=> JNIEnv.CallBooleanMethod(list.Handle, JNIEnv.GetMethodID(JNIEnv.GetObjectClass(list.Handle), name, sig), a);

		[Fact]
		public void JavaListCallsDotNetHandlersWithTheListAsSender()
		{
			var list = new DXListView();
			var got = new List<string>();
			list.ItemTap += (s, e) => got.Add($"tap {e.P0} {s == list}");
			list.LoadMore += (s, e) => got.Add("more");
			list.PullToRefresh += (s, e) => got.Add("refresh");
			list.Drop += (s, e) => got.Add($"drop {e.P0} {e.P1}");
			list.CanLoadMore += (s, e) => { };
			list.CanPullToRefresh += (s, e) => { };
			list.CanStartDrag += (s, e) => { };
			list.CanDrop += (s, e) => { };
			// The Java side returns true here because a handler is attached, and the tap's index 3
			// reaches the handler as P0.
			Assert.True(Perform(list, "performItemTap", "(I)Z", new JValue(3)));
			Assert.True(Perform(list, "performLoadMore", "()Z"));
			Assert.True(Perform(list, "performPullToRefresh", "()Z"));
			Assert.True(Perform(list, "performDrop", "(II)Z", new JValue(1), new JValue(4)));
			Assert.Equal(new[] { "tap 3 True", "more", "refresh", "drop 1 4" }, got);
		}

		[Fact]
		public void CanQuestionsAnswerFalseWithoutHandlerAndFollowHandled()
		{
			var list = new DXListView();
			int drops = 0;
			list.Drop += (s, e) => drops++;
			// With only Drop attached and no CanStartDrag or CanDrop handler, the Java question
			// answers false, so this drop is refused and the Drop handler does not run.
			Assert.False(Perform(list, "performDrop", "(II)Z", new JValue(1), new JValue(2)));
			list.CanStartDrag += (s, e) => { };
			// Handled is false when the target is 2, so (1, 2) is refused and (1, 3) is accepted;
			// drops ends at 1 from that one accepted drop.
			list.CanDrop += (s, e) => e.Handled = e.P1 != 2;
			Assert.False(Perform(list, "performDrop", "(II)Z", new JValue(1), new JValue(2)));
			Assert.True(Perform(list, "performDrop", "(II)Z", new JValue(1), new JValue(3)));
			Assert.Equal(1, drops);
		}

		[Fact]
		public void RemovingTheLastHandlerDropsTheListener()
		{
			var list = new DXListView();
			EventHandler<ItemTapEventArgs> a = (s, e) => { }, b = (s, e) => { };
			list.ItemTap += a;
			list.ItemTap += b;
			list.ItemTap -= a;
			// b is still attached, so the tap is handled; once b is removed too, the call at the
			// next assert answers false.
			Assert.True(Perform(list, "performItemTap", "(I)Z", new JValue(0)));
			list.ItemTap -= b;
			Assert.False(Perform(list, "performItemTap", "(I)Z", new JValue(0)));
		}

		[Fact]
		public void DotNetCallsJavaListenerAndLoadMoreProvider()
		{
			var calls = new List<string>();
			JValue Log(string s) { calls.Add(s); return default; }
			// a[0].i reads the first JNI argument as an int; Log returns a default JValue because
			// the void methods need a return value.
			var listener = GetObject<IListViewListener>(JNIEnv.DefineClass("test/JavaListener", "com/devexpress/dxlistview/ListViewListener")
				.Method("canDrop", "(II)Z", (o, a) => new JValue(a[0].i < a[1].i))
				.Method("canLoadMore", "()Z", (o, a) => new JValue(true))
				.Method("canPullToRefresh", "()Z", (o, a) => new JValue(false))
				.Method("canStartDrag", "(I)Z", (o, a) => new JValue(a[0].i == 5))
				.Method("drop", "(II)V", (o, a) => Log($"drop {a[0].i} {a[1].i}"))
				.Method("itemTap", "(I)V", (o, a) => Log($"tap {a[0].i}"))
				.Method("loadMore", "()V", (o, a) => Log("more"))
				.Method("pullToRefresh", "()V", (o, a) => Log("refresh"))
				.NewObject(), JniHandleOwnership.TransferLocalRef);
			// canDrop answers a[0] < a[1], so (1, 2) gives true and (2, 1) gives false.
			Assert.True(listener.CanDrop(1, 2));
			Assert.False(listener.CanDrop(2, 1));
			Assert.True(listener.CanLoadMore());
			Assert.False(listener.CanPullToRefresh());
			Assert.True(listener.CanStartDrag(5));
			listener.Drop(1, 2);
			listener.ItemTap(7);
			listener.LoadMore();
			listener.PullToRefresh();
			var provider = GetObject<ILoadMoreActionProvider>(JNIEnv.DefineClass("test/JavaProvider", "com/devexpress/dxlistview/LoadMoreActionProvider")
				.Method("getItemsCount", "()I", (o, a) => new JValue(42))
				.Method("canLoadMore", "()Z", (o, a) => new JValue(true))
				.Method("startLoadMore", "()V", (o, a) => Log("start"))
				.NewObject(), JniHandleOwnership.TransferLocalRef);
			Assert.Equal(42, provider.ItemsCount);
			Assert.True(provider.CanLoadMore());
			provider.StartLoadMore();
			Assert.Equal(new[] { "drop 1 2", "tap 7", "more", "refresh", "start" }, calls);
		}

		[Fact]
		public void AHandleOfAnotherJavaTypeIsRefused()
		{
			IntPtr other = JNIEnv.DefineClass("test/NotAListener").NewObject();
			// DoNotTransfer leaves the handle with the caller; the cast is refused for both
			// interfaces because test/NotAListener implements neither.
			Assert.Throws<InvalidCastException>(() => GetObject<IListViewListener>(other, JniHandleOwnership.DoNotTransfer));
			Assert.Throws<InvalidCastException>(() => GetObject<ILoadMoreActionProvider>(other, JniHandleOwnership.DoNotTransfer));
		}

		[Fact]
		public void DisposingTwiceDeletesTheClassReferenceOnce()
		{
			var provider = GetObject<ILoadMoreActionProvider>(JNIEnv.DefineClass("test/OtherProvider", "com/devexpress/dxlistview/LoadMoreActionProvider").NewObject(), JniHandleOwnership.TransferLocalRef);
			int grefs = JNIEnv.GlobalRefCount;
			provider.Dispose();
			// A second Dispose must leave the count unchanged, so the class reference is released
			// only once.
			Assert.Equal(grefs - 2, JNIEnv.GlobalRefCount); // the object's and its class's
			provider.Dispose();
			Assert.Equal(grefs - 2, JNIEnv.GlobalRefCount);
		}
	}
}
